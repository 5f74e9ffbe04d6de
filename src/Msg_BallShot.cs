/*
 * Carries a ball ID and a Vector3 direction, with no behaviour.
 */
using UnityEngine;

public class Msg_BallShot
{
	public int ShotBallID;
	public Vector3 ShotDir;
}
