/*
 * Carries a Vector3 position and a resource name string, with no behaviour.
 */
using UnityEngine;

public class Msg_BallAdd
{
    public Vector3 Position;
    public string ResourceName;
}
