/*
 * Shows the play area only while the game window is up: WindowUI_Game activates it and
 * WindowUI_Main deactivates it. Start hides it so the scene opens on the map.
 */
using UnityEngine;
using DG.Tweening;

public class PlayGround : MessageListener
{		
	protected override void AwakeImpl ()
	{
		base.AwakeImpl ();
	}
	
	protected override void AddMessageListener ()
	{
		base.AddMessageListener ();
		AddListener (MessageID.WindowUI_Game);
		AddListener (MessageID.WindowUI_Main);
	}
	
	protected override void OnMessage (MessageID msgID, object sender, object data)
	{
		base.OnMessage (msgID, sender, data);
		switch (msgID) {
		case MessageID.WindowUI_Game :
			gameObject.SetActive (true);
			break;

		case MessageID.WindowUI_Main :
			gameObject.SetActive (false);
			break;
		}
	}

	void Start ()
	{
		gameObject.SetActive (false);
	}
}
