/*
 * Carries a level number and a Transform reference, without an SNSID.
 */
using UnityEngine;

public class Msg_MapMarkCreateCheck
{
	public int 		Level;
    public Transform Transform;
}
