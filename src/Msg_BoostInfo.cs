/*
 * Wraps a list of BoostData that starts null until assigned.
 */
using System.Collections.Generic;
using GameSparks.Api.Messages;

public class Msg_BoostInfo
{
		public List<BoostData> BoostDataList;
}
