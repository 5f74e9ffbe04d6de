/// <summary>
/// Boost data.
/// </summary>
public class BoostData
{
    /// <summary>
    /// Lock is 1, so Unlock is 2.
    /// </summary>
    public enum State
    {
        Lock = 1,
        Unlock,
    }

    public State BoostState;
    public int BoostUnlockLevel;
    public int BoostID;
    /// <summary>
    /// Defaults to 3 for each boost.
    /// </summary>
    public int BoostCount = 3;
}
