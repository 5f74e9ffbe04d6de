/// <summary>
/// Layer.
/// </summary>
public class Layer
{
    /// <summary>
    /// Unity's built-in UI layer number.
    /// </summary>
    public const int UI = 5;
}
