/*
 * Carries a LastLevel number and a LevelData list that starts null.
 */
using System.Collections.Generic;

public class Msg_LevelDataList
{
    public int LastLevel;
    public List<LevelData> LevelDataList;
}
