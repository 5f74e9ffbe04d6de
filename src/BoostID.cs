/// <summary>
/// Boost identifier.
/// </summary>
public class BoostID
{
    /// <summary>
    /// Values are 1 to 4 and index the boost buttons minus one; 0 means no boost.
    /// </summary>
    public const int Hand = 1;
    public const int Lollibomb = 2;
    public const int Dynamite = 3;
    public const int Firework = 4;
}
