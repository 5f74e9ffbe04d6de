/*
 * Holds a list of nested Friend entries, each an SNSID and a name; the list starts empty, not
 * null.
 */
using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;

public class Msg_FriendList
{
	public class Friend
	{
		public string SNSID;
		public string Name;
	}

	public List<Friend> FriendList = new List<Friend>();
}
