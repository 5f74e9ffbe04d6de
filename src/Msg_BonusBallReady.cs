/*
 * Carries a ball ID and a Vector3 position, with no behaviour.
 */
using UnityEngine;

public class Msg_BonusBallReady
{
    public int BallID;
    public Vector3 Position;
}
