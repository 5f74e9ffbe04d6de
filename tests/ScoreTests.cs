using Xunit;

/// <summary>
/// ScoreCalculator: base value per block type, boost-tag bonus, repeat-hit multiplier, boss per hit.
/// </summary>
public class ScoreTests
{
	[Theory]
	[InlineData(BlockType.Normal, Tag.Col_Ball, 1, 100)]
	[InlineData(BlockType.Item, Tag.Col_Ball, 1, 120)]
	[InlineData(BlockType.Obstacle, Tag.Col_Ball, 1, 150)]
	[InlineData(BlockType.Boost, Tag.Col_Ball, 1, 170)]
	[InlineData(BlockType.WaterDrop, Tag.Col_Ball, 1, 50)]
	[InlineData(BlockType.DropBlock, Tag.Col_Ball, 1, 200)]
	[InlineData(BlockType.FrozenBomb, Tag.Col_Ball, 1, 120)]
	[InlineData(BlockType.Heavy, Tag.Col_Ball, 1, 200)]
	[InlineData(BlockType.Case, Tag.Col_Ball, 1, 100)]
	// boost tags add 50, other tags nothing
	[InlineData(BlockType.Normal, Tag.Col_Hand, 1, 150)]
	[InlineData(BlockType.Normal, Tag.Col_Lollibomb, 1, 150)]
	[InlineData(BlockType.Normal, Tag.Col_Dynamite, 1, 150)]
	[InlineData(BlockType.Normal, Tag.Col_Firework, 1, 150)]
	[InlineData(BlockType.Normal, Tag.Col_HeavyBomb, 1, 100)]
	// two hits x1.2, three or more x1.5, after the bonus
	[InlineData(BlockType.Boost, Tag.Col_Ball, 2, 204)]
	[InlineData(BlockType.Normal, Tag.Col_Ball, 4, 150)]
	[InlineData(BlockType.Item, Tag.Col_Hand, 3, 255)]
	// boss: 10 per hit, no bonus; bonus block: always 50
	[InlineData(BlockType.Boss, Tag.Col_Hand, 7, 70)]
	[InlineData(BlockType.Bonus, Tag.Col_Dynamite, 3, 50)]
	public void Score_BrokenBlock(BlockType type, string tag, int hits, int expected)
	{
		Assert.Equal(expected, ScoreCalculator.GetBrockenBlockScore(type, tag, hits));
	}
}
