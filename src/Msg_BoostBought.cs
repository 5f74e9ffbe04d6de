/*
 * Carries a single BoostData value as its only public field.
 */
using GameSparks.Api.Messages;

public class Msg_BoostBought
{
		public BoostData BoostData;
}
