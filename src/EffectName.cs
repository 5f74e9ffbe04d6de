/// <summary>
/// Effect name.
/// </summary>
public class EffectName
{
    /// <summary>
    /// Break effects: BlockNormal picks the plain, blue, orange or red one by resource name.
    /// </summary>
    public const string NormalBlockBoom = "Effect_BlockBoom";
    public const string BlockBoomBlue = "Effect_BlockBoomBlue";
    public const string BlockBoomOrange = "Effect_BlockBoomOrange";
    public const string BlockBoomRed = "Effect_BlockBoomRed";
    public const string BlockBoomBrown = "Effect_BlockBoomBrown";
    public const string BossBlockBoom = "Effect_BlockBigBoom";
    /// <summary>
    /// Played by BlockWaterDrop when it breaks.
    /// </summary>
    public const string WtaerDropBlockBoom = "Effect_WtaerDropBlockBoom";
    /// <summary>
    /// Played when the rope-hung reward breaks on reaching the bottom.
    /// </summary>
    public const string AddBlockBoom = "Effect_AddBlockBoom";
    // Wall hit.
    public const string BlockHit = "Effect_BlockHit";
    /// <summary>
    /// Played at the contact point when a ball hits a heavy block or an unbroken obstacle.
    /// </summary>
    public const string WallHit = "Effect_WallHit";

    // Obstacle.
    public const string ObstacleBlockBoom = "Effect_ObstacleBlockBoom";
    /// <summary>
    /// Played for each hit that moves an obstacle or rope block to its next crack stage.
    /// </summary>
    public const string ObstacleBlockHit = "Effect_ObstacleBlockHit";
    // Dynamite.
    public const string DynamiteBlockBoom = "Effect_DynamiteBlockBoom";

    // Frozen Bomb Boom.
    public const string FrozenBombBoom = "Effect_FrozenBombBoom";
    // Frozen Hit
    public const string IceBlockHit = "Effect_IceBlockHit";

    // Lollibomb
    public const string LollibombBoom = "Effect_LollibombBoom";
    // Boss hit.
    public const string BossBlockHit_Pink = "Effect_BossBlockHit_Pink";
    /// <summary>
    /// One boss hit effect per colour; the names differ only in the colour suffix.
    /// </summary>
    public const string BossBlockHit_Orange = "Effect_BossBlockHit_Orange";
    public const string BossBlockHit_Blue = "Effect_BossBlockHit_Blue";
    public const string BossBlockHit_Green = "Effect_BossBlockHit_Green";

    public const string BonusShoot = "Effect_BonusShoot";

    public const string LevelOpen = "Effect_LevelOpen";
}
