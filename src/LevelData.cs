/// <summary>
/// Level data.
/// </summary>
public class LevelData
{
    /// <summary>
    /// Clear is 1, so Close is 2 and Playing is 3; new data starts as Close.
    /// </summary>
    public enum State
    {
        Clear = 1,
        Close,
        Playing,
    }

    public State LevelState = State.Close;
    public int Level;
    public int Star;
    public int Score;
    public int ClearCount;
}
