/*
 * Carries an effect name and a Vector3 position, with no behaviour.
 */
using UnityEngine;

public class Msg_Effect
{
    public string EffectName;
    public Vector3 Position;
}
