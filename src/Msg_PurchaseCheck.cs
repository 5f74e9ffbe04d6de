/*
 * Carries a signature, the signed data and a receipt, all as strings.
 */
using GameSparks.Api.Messages;

public class Msg_PurchaseCheck
{
		public string Signature;
		public string SignedData;
		public string Receipt;
}
