/// <summary>
/// Resource path.
/// </summary>
public class ResourcePath
{
    /// <summary>
    /// Each prefix ends with a slash, so a resource name can be appended directly.
    /// </summary>
    public const string Blocks = "Blocks/";
    public const string Levels = "Levels/";
    public const string Data = "Data/";
    public const string Prefabs = "Prefabs/";
    public const string Backgrounds = "Backgrounds/";
}
