/*
 * Carries an effect name, start and end positions, and a float duration.
 */
using UnityEngine;


public class Msg_EffectMove
{
    public string EffectName;
    public Vector3 From;
    public Vector3 To;
    public float Duration;
}
