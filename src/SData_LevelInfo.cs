using UnityEngine;
using System.Collections.Generic;

public class SData_LevelInfo {
	public class MissionInfo
	{
		public string MissionSpriteName;
		public int MissionCount;
	}
	public int Level; //레벨
	public int ShotCount; //슛 횟수
	public List<MissionInfo> MissionList = new List<MissionInfo> (); //미션 블럭 아이디
	public int Star1Score; //1점
	public int Star2Score; //2점
	public int Star3Score; //3점
	public int MaxScore; //점수
	public bool LastLevel; //마지막 레벨
};

public class SData_ResourceInfo
{
	public int ID; //ID
	public string ResourceName; //이름
}

public class SData_Stage
{

};
