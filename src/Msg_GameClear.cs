/// <summary>
/// Carries a level number, score, star count, last-level flag and level clear count.
/// </summary>
public class Msg_GameClear
{
	public int  Level;
	public int  Score;
	public int  StarCount;
	public bool LastLevel;
	public int	LevelClearCount;
}
