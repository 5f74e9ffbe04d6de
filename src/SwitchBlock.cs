/*
 * Acts as a toggle hit by objects tagged Col_Ball: each hit flips which of On and Off is active
 * and broadcasts Switch_Off or Switch_On with SwitchID as data. Only switching on also requests
 * the switch sound effect.
 */
using UnityEngine;


public class SwitchBlock : MonoBehaviour
{
    public int          SwitchID;

	public GameObject	On;
	public GameObject	Off;

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if(collision.collider.CompareTag("Col_Ball"))
		{
			// The active flag of On is the switch state, so the scene's initial setup decides
			// which message the first hit sends.
			if(On.activeSelf == true)
			{
				On.SetActive(false);
				Off.SetActive(true);

				Singleton<MessageManager>.Instance.SendMessage(MessageID.Switch_Off, this, SwitchID);
			}
			else
			{
				On.SetActive(true);
				Off.SetActive(false);

				Singleton<MessageManager>.Instance.SendMessage(MessageID.Switch_On, this, SwitchID);
				Singleton<MessageManager>.Instance.SendMessage(MessageID.Audio_PlayFX, this, Audio.FX_Switch);
			}
		}
	}
}
