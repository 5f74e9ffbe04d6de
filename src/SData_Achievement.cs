/*
 * One achievement row, with the two lists filled from colon-separated columns.
 */
using UnityEngine;
using System.Collections.Generic;

public class SData_Achievement {

	public int ID;
	public int TextID;
	public List<int> LimitedList = new List<int> ();
	public List<int> RewardList = new List<int> ();
};
