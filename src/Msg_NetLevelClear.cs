/*
 * Carries a level number and a score as two int fields.
 */
using GameSparks.Api;
using UnityEngine;

public class Msg_NetLevelClear
{
	public int Level;
	public int Score;
}
