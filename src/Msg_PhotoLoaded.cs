/*
 * Pairs an SNSID string with a Sprite held in Photo.
 */
using UnityEngine;

public class Msg_PhotoLoaded
{
    public string SNSID;
    public Sprite Photo;
}
