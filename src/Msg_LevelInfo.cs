/*
 * Pairs an SData_LevelInfo reference with an integer clear count.
 */
using UnityEngine;

public class Msg_LevelInfo
{
    public SData_LevelInfo LevelInfo;
    public int ClearCount;
}
