/*
 * Runs the visual transition into bonus-shot mode. It blocks input, slides a title through the
 * screen, shrinks and then destroys every child of the current level object, and spawns one bonus
 * block under a fixed parent. The level object comes from Level_Loaded, so that message must
 * arrive before BonusShot_ModeBegin. The spawned block is destroyed again on Level_End, on a
 * respawn, or when this component is disabled.
 */
using UnityEngine;
using DG.Tweening;

public class PlayBonus : MessageListener
{
	public Transform Title;
	public Object BonusBlock;
	public Transform BonusBlockParent;

	private GameObject _levelObject;
	private GameObject _bonusBlock;
		
	protected override void AwakeImpl ()
	{
		base.AwakeImpl ();
	}
	
	protected override void AddMessageListener ()
	{
		base.AddMessageListener ();

		AddListener (MessageID.Level_Loaded);
		AddListener (MessageID.Level_End);
		AddListener (MessageID.BonusShot_ModeBegin);
		AddListener (MessageID.BonusShot_ModeEnd);
	}
	
	protected override void OnMessage (MessageID msgID, object sender, object data)
	{
		base.OnMessage (msgID, sender, data);
		switch (msgID) {

		case MessageID.BonusShot_ModeBegin :
			StartBonus ();
			break;
		case MessageID.Level_End :
			if (null != _bonusBlock) {
				Destroy (_bonusBlock);
				_bonusBlock = null;
			}
			break;
		case MessageID.BonusShot_ModeEnd :
			EndBonus ();
			break;

			//스테이지
		case MessageID.Level_Loaded :
			_levelObject = data as GameObject;
			break;
		}
	}

	private void StartBonus ()
	{
		SendMessage (MessageID.PlayInput_Disable);

		SendMessage (MessageID.BonusShot_BeginAction, null, 0.5f);
		
		// Title timeline: it snaps to y -10, rises to 1.2 from 0.5 s to 1.0 s with the start
		// sound, drifts to 1.3 by 1.8 s, then leaves to y 10 by 2.3 s.
		Vector3 titleScreenPosition = Title.transform.position;
		titleScreenPosition.y = -10f;
		Title.transform.position = titleScreenPosition;
		Title.transform.DOMoveY (1.2f, 0.5f).SetDelay (0.5f).OnStart (() => {
			SendMessage (MessageID.Audio_PlayFX, Audio.FX_BonusStart);
		});
		Title.transform.DOMoveY (1.3f, 0.8f).SetDelay (1.0f);
		Title.transform.DOMoveY (10f, 0.5f).SetDelay (1.8f);
		
		// The level's pieces shrink to zero from 1.9 s to 2.2 s, just before the 3 s callback
		// removes them.
		for (int i=0; i<_levelObject.transform.childCount; i++) {
			_levelObject.transform.GetChild (i).DOScale (0f, 0.3f).SetDelay (1.9f);
		}

		// Destroy takes effect at the end of the frame, so indexing up to childCount still reaches
		// every child.
		DOVirtual.DelayedCall (3f, () => {
			for (int i=0; i<_levelObject.transform.childCount; i++) {
				Destroy (_levelObject.transform.GetChild (i).gameObject);	
			}
			// PlayController answers BonusShot_EndAction by laying out the bonus balls.
			SpawnBlock ();
			SendMessage (MessageID.BonusShot_EndAction);
		});
	}

	private void EndBonus ()
	{
	}

	private void SpawnBlock ()
	{
		// Removes any earlier block so only one exists.
		if (null != _bonusBlock) {
			Destroy (_bonusBlock);
			_bonusBlock = null;
		}

		_bonusBlock = Instantiate (BonusBlock) as GameObject;
		// Parented without keeping its world position, then centred on the parent.
		_bonusBlock.transform.SetParent (BonusBlockParent, false);
		_bonusBlock.transform.localPosition = Vector3.zero;
	}

	void OnDisable ()
	{
		if (null != _bonusBlock) {
			Destroy (_bonusBlock);
			_bonusBlock = null;
		}
	}

	public void Update ()
	{
	}
}
