/*
 * Holds a shot count plus mission names and counts in two separate arrays, all public fields Unity
 * serializes.
 */
using UnityEngine;

public class LevelInfo : MonoBehaviour
{
	public int ShotCount;
	public string[] MissionNames;
	public int[] MissionCounts;
}
