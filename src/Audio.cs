/// <summary>
/// Sound clips, loaded by AudioController from Audios/ under their member name.
/// </summary>
public enum Audio
{
    None,

    FX_Click,
    FX_Wall_Hit,
    FX_NormalBlock_Break,
    FX_IceBlock_Hit,
    FX_ObstacleBlock_Break,
    FX_WaterDrop_Break,
    FX_AddItem_Break,
    FX_Boss_Hit,
    FX_Boss_Boom,
    FX_Switch,
    FX_BoostBoom,
    FX_Frozen,
    FX_FrozenCountdown,
    FX_FireworkFire,
    FX_BonusStart,
    FX_Bonus_Create,
    FX_GameClear,
    FX_GameOver,
    FX_HeartBreak,
    FX_LevelOpen,
    FX_WheelTick,
    FX_WheelReward,

    BGM_Main,
    BGM_Play01,
    BGM_Play02,
}
