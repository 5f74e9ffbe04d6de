/// <summary>
/// Player prefs key.
/// </summary>
public class PlayerPrefsKey
{
    public const string LastLoginType = "LastLoginType";
    /// <summary>
    /// The stored key string differs from the constant's name; saved data is found by the string.
    /// </summary>
    public const string LastLoginUserID = "LastLoginGameID";

    /// <summary>
    /// Keys under which heart-sending state is saved.
    /// </summary>
    public const string HeartSentList = "HeartSentList";
    public const string HeartSentDelay = "HeartSentDelay";

    public const string Notification = "Notification";
    public const string SpecialItem = "SpecialItem";
}
