/*
 * Carries a target MessageID with its data object, plus two separate float delay values.
 */
using UnityEngine;

public class Msg_Loading
{
	public MessageID	LoadingTo;
	public object		LoadingToData;

	public float		LoadingToDelay;
	public float		LoadingDelay;
}
