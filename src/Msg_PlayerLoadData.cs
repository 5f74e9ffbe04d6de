/*
 * Carries a player ID string and a load-data string, with no behaviour.
 */
using GameSparks.Core;
using UnityEngine;

public class Msg_PlayerLoadData
{
    public string PlayerID;
    public string LoadData;
}
