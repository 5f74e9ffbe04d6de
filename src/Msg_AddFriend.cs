/*
 * Carries a name and an SNSID, which defaults to an empty string rather than null.
 */
using GameSparks.Core;
using UnityEngine;

public class Msg_AddFriend
{
    public string Name;
    public string SNSID = string.Empty;
}
