/// <summary>
/// Archievement data.
/// </summary>
public class ArchievementData
{
    // SData.
    public SData_Achievement SData;
    // Check number.
    public int CheckNumber;
    // Provide number.
    public int ProvideNumber;
}
