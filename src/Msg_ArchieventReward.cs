/// <summary>
/// Carries a single ArchievementData entry as its only field, with no behaviour.
/// </summary>
public class Msg_ArchieventReward
{
    public ArchievementData ArchievementData;
}
