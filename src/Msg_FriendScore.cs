/*
 * Holds a guest-mode flag and per-SNSID lists of integer level scores; the outer and inner lists
 * both start empty rather than null.
 */
using System.Collections.Generic;
using UnityEngine;

	public class Msg_FriendScore
	{
		public class Data
		{
			public string SNSID;
			public List<int> LevelScoreList = new List<int>();
		}

		public bool 	 GuestMode;
		public List<Data> FriendScoreList = new List<Data>();
	}	
