/// <summary>
/// Carries a collision name as its single string field, with no behaviour.
/// </summary>
public class Msg_DestroyNormalBlock
{
	public string CollisionName;
}
