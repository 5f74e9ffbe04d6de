/*
 * Controls the level-ready popup. LevelReady_Info fills in the title, mission icons and stars, and
 * LevelReady_Show opens the popup. The play button asks for a heart check; passing it hides the
 * popup and loads the game for the stored level. _onClick blocks double taps until a show, info,
 * hide or heart-shop message clears it. When the info came from inside a game, hiding asks for the
 * last played level. The LastPlayLevel reply then closes the game windows and loads the main
 * window.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class UILevelReady : MessageListener
{
	private const float Mission_IconSpaceX = 130.0f;

	public GameObject Window;
	public TextMeshProUGUI Level;
	public UIPlayMission[] MissionInfoList;
	public GameObject[] StarList;

	private int _level = 0;
	private bool _onClick = false;

	private bool _inGame = false;

	protected override void AddMessageListener()
	{
		base.AddMessageListener();

		AddListener(MessageID.LevelReady_Info);
		AddListener(MessageID.LevelReady_Show);
		AddListener(MessageID.LevelReady_Hide);
		AddListener(MessageID.StartHeartCheckPass);
		AddListener(MessageID.HeartShop_Show);
		AddListener(MessageID.LastPlayLevel);
	}

	protected override void OnMessage(MessageID msgID, object sender, object data)
	{
		base.OnMessage(msgID, sender, data);

		switch(msgID)
		{
		case MessageID.LevelReady_Info:
			Msg_LevelReady levelInfo = data as Msg_LevelReady;
			Level.SetText(TextManager.Instance.GetText(TextManager.Text.Level) + " " + levelInfo.LevelInfo.Level);
			for(int iLoop = 0; iLoop < MissionInfoList.Length; ++iLoop)
			{
				// All slots go off first, so slots left over from a level with more missions do
				// not show.
				MissionInfoList[iLoop].gameObject.SetActive(false);
			}
			for(int iLoop = 0; iLoop < levelInfo.LevelInfo.MissionList.Count; ++iLoop)
			{
				MissionInfoList[iLoop].gameObject.SetActive(true);
				MissionInfoList[iLoop].SetMission(levelInfo.LevelInfo.MissionList[iLoop].MissionSpriteName, levelInfo.LevelInfo.MissionList[iLoop].MissionCount);
			}
			Vector3 missionPos = MissionInfoList[0].transform.localPosition;
			// Icons are centred on x = 0, 130 apart: two at -65 and 65; three at -130, 0 and 130;
			// four at -195, -65, 65 and 195. Other counts keep their old positions. Only x
			// changes; y and z are copied from slot 0.
			switch(levelInfo.LevelInfo.MissionList.Count)
			{
			case 1:
				missionPos.x = 0;
				MissionInfoList[0].transform.localPosition = missionPos;
				break;
			case 2:
				missionPos.x = -Mission_IconSpaceX / 2.0f;
				MissionInfoList[0].transform.localPosition = missionPos;
				missionPos.x = Mission_IconSpaceX / 2.0f;
				MissionInfoList[1].transform.localPosition = missionPos;
				break;
			case 3:
				missionPos.x = -Mission_IconSpaceX;
				MissionInfoList[0].transform.localPosition = missionPos;
				missionPos.x = 0;
				MissionInfoList[1].transform.localPosition = missionPos;
				missionPos.x = Mission_IconSpaceX;
				MissionInfoList[2].transform.localPosition = missionPos;
				break;
			case 4:
				missionPos.x = -Mission_IconSpaceX * 1.5f;
				MissionInfoList[0].transform.localPosition = missionPos;
				missionPos.x = -Mission_IconSpaceX / 2.0f;
				MissionInfoList[1].transform.localPosition = missionPos;
				missionPos.x = Mission_IconSpaceX / 2.0f;
				MissionInfoList[2].transform.localPosition = missionPos;
				missionPos.x = Mission_IconSpaceX * 1.5f;
				MissionInfoList[3].transform.localPosition = missionPos;
				break;
			}
			for(int iLoop = 0; iLoop < StarList.Length; ++iLoop)
			{
				// Star i shows when StarCount > i.
				if(levelInfo.StarCount > iLoop)
				{
					StarList[iLoop].SetActive(true);
				}
				else
				{
					StarList[iLoop].SetActive(false);
				}
			}

			_level = levelInfo.LevelInfo.Level;
			_onClick = false;

			GameAnalytics.Instance.SendEvent(GameAnalytics.Name.Level, GameAnalytics.Parameter.Level_Ready, _level.ToString());

			// Remembered so that hiding and LastPlayLevel can tell an in-game popup from one
			// opened on the map.
			_inGame = levelInfo.InGame;

			break;
		case MessageID.LevelReady_Show:
			Window.gameObject.SetActive(true);
			_onClick = false;

			SendMessage(MessageID.Request_FriendRank, _level, 0.25f);
			break;
		case MessageID.LevelReady_Hide:
			// The window turns off after 0.31 seconds, but _onClick is cleared at once.
			DOVirtual.DelayedCall(0.31f, ()=>
				{
					Window.gameObject.SetActive(false);
				});
				
			_onClick = false;

			if(_inGame)
			{
				SendMessage(MessageID.Request_LastPlayLevel);
			}
			break;
		case MessageID.StartHeartCheckPass:
			SendMessage(MessageID.LevelReady_Hide);

			Msg_Loading loading = new Msg_Loading();
			loading.LoadingTo = MessageID.GameStart_SelectLevel;
			// The stored level goes through the loading screen as the data for
			// GameStart_SelectLevel.
			loading.LoadingToData = _level;
			loading.LoadingToDelay = 1.9f;
			loading.LoadingDelay = 2.0f;
			SendMessage(MessageID.Loading_Show, loading, 0.2f);
			break;
		case MessageID.HeartShop_Show:
			// Opening the heart shop unlocks the buttons, so the popup works again afterwards.
			_onClick = false;
			break;
		case MessageID.LastPlayLevel:
			if(_inGame)
			{
				// Cleared at once, so a later LastPlayLevel does nothing until another in-game
				// info sets it again.
				_inGame = false;

				int playedLevel = (int)data;
				SendMessage(MessageID.GameOver_Hide);
				SendMessage(MessageID.GameEnd_Hide);
				SendMessage(MessageID.GameClear_Hide);
				SendMessage(MessageID.GamePause_Hide);
				
				SendMessage(MessageID.Level_End);
				
				Msg_Loading loading2 = new Msg_Loading();
				loading2.LoadingTo = MessageID.WindowUI_Main;
				// The main window gets the popup's level as the screen level and the reply as the
				// played level.
				loading2.LoadingToData = new Msg_MainWindow(){ScreenLevel = _level, PlayedLevel = playedLevel};
				loading2.LoadingToDelay = 1.5f;
				loading2.LoadingDelay = 2.0f;
				SendMessage(MessageID.Loading_Show, loading2, 0.2f);
			}
			break;
		}
	}

	// Use this for initialization
	void Start()
	{
		Window.gameObject.SetActive(false);
	}

	public void OnClickClose()
	{
		// Both buttons share _onClick, so after one tap neither responds until a handler above
		// clears it.
		if(false == _onClick)
		{
			_onClick = true;
			SendMessage(MessageID.LevelReady_Hide);
		}
	}

	public void OnClickPlay()
	{
		if(false == _onClick)
		{
			_onClick = true;
			SendMessage(MessageID.Request_StartHeartCheck);
		}
	}
}
