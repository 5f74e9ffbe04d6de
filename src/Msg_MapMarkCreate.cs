/*
 * Carries a level number, an SNSID and a Transform reference.
 */
using UnityEngine;

public class Msg_MapMarkCreate
{
	public int 		Level;
    public string 	SNSID;
    public Transform Transform;
}
