/// <summary>
/// Carries a level number and a score as two int fields.
/// </summary>
public class Msg_GameEnd
{
	public int  Level;
    public int  Score;
}
