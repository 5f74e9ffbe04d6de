/*
 * Holds inspector references to the board's frame, frame back and background image, and registers
 * for Level_Info messages.
 */
using UnityEngine;

public class PlayBoard : MessageListener {

	public GameObject Frame;
	public GameObject FrameBack;
	public GameObject BackgroundImage;

	protected override void AddMessageListener ()
	{
		base.AddMessageListener ();

		AddListener (MessageID.Level_Info);
	}
	
	protected override void OnMessage (MessageID msgID, object sender, object data)
	{
		base.OnMessage (msgID, sender, data);
		switch (msgID) {
		case MessageID.Level_Info :
			break;
		}
	}
}
