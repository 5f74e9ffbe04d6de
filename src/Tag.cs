/// <summary>
/// Tag.
/// </summary>
public class Tag
{
    /// <summary>
    /// The col ball.
    /// </summary>
    public const string Col_Ball = "Col_Ball";
    public const string Col_Bottom = "Col_Bottom";
    public const string Col_Wall = "Col_Wall";

    /// <summary>
    /// These four boost tags add +50 to the score of blocks broken by boosts.
    /// </summary>
    public const string Col_Hand = "Col_Hand";
    /// <summary>
    /// The col bomb dynamite.
    /// </summary>
    public const string Col_Dynamite = "Col_Dynamite";
    /// <summary>
    /// The col lollibomb.
    /// </summary>
    public const string Col_Lollibomb = "Col_Lollibomb";
    /// <summary>
    /// The col firework.
    /// </summary>
    public const string Col_Firework = "Col_Firework";

    public const string Col_AddBall = "Col_AddBall";
    public const string Col_RopeReward = "Col_RopeReward";
    public const string Col_Heavy = "Col_Heavy";
    /// <summary>
    /// Used by the blast trigger; it is not a boost tag, so it gets no bonus.
    /// </summary>
    public const string Col_HeavyBomb = "Col_HeavyBomb";
}
