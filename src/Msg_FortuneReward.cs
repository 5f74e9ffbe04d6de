/// <summary>
/// A fortune wheel reward: one boost of BoostID, or Coin coins when BoostID is 0.
/// </summary>
public class Msg_FortuneReward
{
    public int BoostID;
    public int Coin;
}
