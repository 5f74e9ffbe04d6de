/// <summary>
/// Block kinds as scored by ScoreCalculator.
/// </summary>
public enum BlockType
{
    Normal,
    Item,
    Obstacle,
    Boost,
    Boss,
    WaterDrop,
    DropBlock,
    Bonus,
    FrozenBomb,
    Heavy,
    Case,
}
