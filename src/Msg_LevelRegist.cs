/*
 * Carries an FBID, a friend ID list and a LevelData list, both lists created empty.
 */
using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;

public class Msg_LevelRegist
{
	public string FBID;
	public List<string> FriendIDList = new List<string>();
	public List<LevelData> LevelList = new List<LevelData>();
}
