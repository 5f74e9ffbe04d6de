/*
 * Wraps a list of ArchievementData that is not created here, so it starts null.
 */
using System.Collections.Generic;

public class Msg_ArchieventDataList
{
    public List<ArchievementData> ArchievementDataList;
}
