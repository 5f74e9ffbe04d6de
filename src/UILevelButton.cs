/*
 * Drives one level node on the map. SetLevelData picks the locked, playing or cleared look, the
 * stars and whether a click counts, then reports the node's transform for map marks. OpenAction
 * plays the unlock sequence, and clicking any level that is not locked asks for that level's ready
 * info.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class UILevelButton : MessageListener
{
	public Button Button;
	public GameObject Close;
	public GameObject Playing;
	public GameObject Open;
	public TextMeshProUGUI Level;
	public Transform PlayginEffect;
	public GameObject[] OpenStarList;

	private int _level = -1;
	private bool _levelEnable = false;

	// Use this for initialization
	protected override void AwakeImpl()
	{
		base.AwakeImpl();

		Button.onClick.AddListener(OnClick);
	}

	protected override void AddMessageListener()
	{
		base.AddMessageListener();
	}

	protected override void OnMessage(MessageID msgID, object sender, object data)
	{
		base.OnMessage(msgID, sender, data);
	}

	public void SetLevelData(LevelData levelData)
	{
		// The parent slot is renamed after the level, e.g. Level12.
		transform.parent.name = "Level" + levelData.Level;

		_level = levelData.Level;
		// Playing and Clear levels both count as enabled; only Close blocks clicks.
		_levelEnable = (LevelData.State.Close != levelData.LevelState);

		Close.SetActive(false);
		Playing.SetActive(false);
		Open.SetActive(false);
		Level.SetText(levelData.Level.ToString());
		switch(levelData.LevelState)
		{
		case LevelData.State.Close:
			Close.SetActive(true);
			break;
		case LevelData.State.Playing:
			OpenLevel();
			break;
		case LevelData.State.Clear:
			Open.SetActive(true);
			for(int iLoop = 0; iLoop < OpenStarList.Length; ++iLoop)
			{
				// Star i is lit when Star > i: two stars out of three lights the first two.
				if(levelData.Star > iLoop)
				{
					OpenStarList[iLoop].SetActive(true);
				}
				else
				{
					OpenStarList[iLoop].SetActive(false);
				}
			}
			break;
		}

		SendMessage(MessageID.MapMark_CreateCheck, new Msg_MapMarkCreateCheck(){Level = _level, Transform = transform});
	}

	public void OpenAction()
	{
		// Shows the locked look for 1.5 seconds, then switches to the playing look and plays the
		// open sound.
		Close.SetActive(true);
		Open.SetActive(false);
		Playing.SetActive(false);

		PlayginEffect.transform.DOKill();
		DOVirtual.DelayedCall(1.5f, ()=>
			{
				Close.SetActive(false);
				OpenLevel();
				SendMessage(MessageID.Audio_PlayFX, Audio.FX_LevelOpen);
			});
	}

	private void OpenLevel()
	{
		Playing.SetActive(true);
		// Killing and resetting first keeps repeated calls from stacking spins; the loop turns 360
		// degrees every 5 seconds forever.
		PlayginEffect.transform.DOKill();
		PlayginEffect.localRotation = Quaternion.identity;
		PlayginEffect.DOLocalRotate(new Vector3(0, 0, 360), 5.0f, RotateMode.FastBeyond360 ).SetEase(Ease.Linear ).SetLoops ( -1, LoopType.Restart );
	}

	private void OnDisable()
	{
		// Reports the disable with this transform and stops the spin, so a pooled, hidden node
		// does not keep animating.
		SendMessage(MessageID.MapMark_DisableCheck, transform);
		PlayginEffect.transform.DOKill();
	}

	private void OnClick()
	{
		if(_levelEnable)
		{
			SendMessage(MessageID.Request_LevelReady_Info, _level);
		}
	}
}
