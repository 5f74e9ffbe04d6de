/*
 * Holds nested Mail entries of mail ID, SNSID and name in a list created empty.
 */
using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;

public class Msg_MailList
{
	public class Mail
	{
		public string MailID;
		public string SNSID;
		public string Name;
	}

	public List<Mail> MailList = new List<Mail>();
}
