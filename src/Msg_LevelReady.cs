using UnityEngine;

/// <summary>
/// StarCount and InGame go along with the level setup data.
/// </summary>
public class Msg_LevelReady
{
	public SData_LevelInfo	LevelInfo;
	public int		StarCount;					//깬 별의 수
	public bool		InGame;						//활성 scene이 인게임일 수도 있다(인게임에서 시작할 경우있음)
}
