/// <summary>
/// Archievement identifier.
/// </summary>
public class ArchievementID
{
    /// <summary>
    /// Achievement kinds numbered 1 through 6, one integer per kind.
    /// </summary>
    public const int Level = 1;
    public const int Score = 2;
    public const int Broken = 3;
    public const int Games = 4;
    public const int DonutsFired = 5;
    public const int Visits = 6;
}
