/*
 * Holds RankInfo rows of a Me flag, rank, long score, name and SNSID; the list starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class Msg_FriendRank
{
	public class RankInfo
	{
		public bool Me;
		public int Rank;
		public long Score;
		public string Name;
		public string SNSID;
	}

	public List<RankInfo> RankList = new List<RankInfo>();
}
