/// <summary>
/// Score calculator.
/// </summary>
public class ScoreCalculator
{
    /// <summary>
    /// Gets the brockne block score.
    /// </summary>
    /// <returns>The brockne block score.</returns>
    /// <param name="blockType">Block type.</param>
    /// <param name="collisonTag">Collision tag.</param>
    /// <param name="collisionCount"></param>
    public static int GetBrockenBlockScore(BlockType blockType, string collisonTag, int collisionCount)
    {
        // The score is built in two passes: a base value by block type, then an adjustment by tag
        // and collisionCount.
        int retValue = 0;

        // Score score distance. [100, 120, 150, 170]
        switch (blockType)
        {
            case BlockType.Item:
                {
                    retValue = 120;
                }
                break;
            case BlockType.Obstacle:
                {
                    retValue = 150;
                }
                break;
            case BlockType.Boost:
                {
                    retValue = 170;
                }
                break;
            case BlockType.Boss:
                {
                    // The Boss base is multiplied by collisionCount below, so 5 hits give 50 and a
                    // count of 0 gives 0.
                    retValue = 10;
                }
                break;
            case BlockType.WaterDrop:
                {
                    retValue = 50;
                }
                break;
            case BlockType.DropBlock:
                {
                    retValue = 200;
                }
                break;
            case BlockType.Bonus:
                {
                    retValue = 50;
                }
                break;
            case BlockType.FrozenBomb:
                {
                    retValue = 120;
                }
                break;
            case BlockType.Heavy:
                {
                    retValue = 200;
                }
                break;
            default:
                {
                    // Types without a case, including Normal, score 100.
                    retValue = 100;
                }
                break;
        }

        // Score plus.
        switch (blockType)
        {
            // Bonus keeps its base of 50 whatever the tag or count.
            case BlockType.Bonus:
                break;
            case BlockType.Boss:
                retValue *= collisionCount;
                break;
            default:
                {
                    // Boost tags add 50 before the multiplier, so the bonus is scaled too;
                    // collisonTag must not be null here.
                    if (collisonTag.Equals(Tag.Col_Hand) == true || collisonTag.Equals(Tag.Col_Lollibomb) == true
                        || collisonTag.Equals(Tag.Col_Dynamite) == true || collisonTag.Equals(Tag.Col_Firework) == true)
                    {
                        retValue += 50;
                    }

                    // Three or more hits give ×1.5 and exactly two give ×1.2, each truncated to an
                    // int; e.g. an Obstacle broken by Dynamite at count 3 scores (150 + 50) × 1.5
                    // = 300, and a Normal block broken by a ball at count 2 scores 120.
                    if (collisionCount >= 3)
                    {
                        retValue = (int)(retValue * 1.5f);
                    }
                    else if (collisionCount >= 2)
                    {
                        retValue = (int)(retValue * 1.2f);
                    }
                    break;
                }
        }
        return retValue;
    }
}
