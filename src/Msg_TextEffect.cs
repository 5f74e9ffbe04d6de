/*
 * Carries an effect name, an integer number and a Vector3 position.
 */
using UnityEngine;

public class Msg_TextEffect
{
    public string EffectName;
    public int    Number;
    public Vector3 Position;
}
