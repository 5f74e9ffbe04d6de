/// <summary>
/// Game define.
/// </summary>
public class GameDefine
{
    // Background change condition.
    public const int BackgroundChangeLevelCycle = 20;
}
