/// <summary>
/// Text effect name.
/// </summary>
public class TextEffectName
{
    /// <summary>
    /// Each block's BrokenImpl sends this name with its points in a Msg_TextEffect.
    /// </summary>
    public const string Score = "TextEffect_Score";
    public const string FirstGood = "TextEffect_FirstGood";
    public const string SecondGood = "TextEffect_SecondGood";
    public const string Awesome = "TextEffect_Awesome";
}
