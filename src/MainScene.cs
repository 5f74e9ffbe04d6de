/*
 * Steps between the level map and a level in play in response to messages. It keeps three pieces
 * of state: the loaded level (_playLevel), whether play is in progress (_inGame), and whether the
 * latest clear opened a new level (_nextLevelOpen). Selecting a level destroys any previous level
 * object, instantiates that level's prefab and broadcasts its data. A clear sets _nextLevelOpen,
 * and the home button then asks a loading screen to return to the main window carrying that state.
 */
using UnityEngine;

public class MainScene : MessageListener {

	private GameObject _level;
	private int _playLevel;
	private bool _inGame;
	private bool _nextLevelOpen;

	protected override void AddMessageListener()
	{
		base.AddMessageListener();

		AddListener(MessageID.FirstLoadingEnd);
		AddListener(MessageID.WindowUI_Main);
		AddListener(MessageID.Request_LevelReady_Info);
		AddListener(MessageID.GameStart_SelectLevel);
		AddListener(MessageID.GameClear_Info);
		AddListener(MessageID.HomeButton_Click);
	}

	protected override void OnMessage(MessageID msgID, object sender, object data)
	{
		base.OnMessage(msgID, sender, data);

		UserData user = Singleton<UserController>.Instance.User;
		switch(msgID)
		{
		// The map itself follows from WindowUI_Main below.
		case MessageID.FirstLoadingEnd:
			// On first load, the last played level serves as both the screen level and the played
			// level.
			int lastLevel = user.LastPlayLevel;
			SendMessage(MessageID.WindowUI_Main, new Msg_MainWindow(){ScreenLevel = lastLevel, PlayedLevel = lastLevel});
			SendMessage(MessageID.Background_Change_Frist, lastLevel);
			SendMessage(MessageID.GameBegin_UserSNSID, user.SNSID);
			// Only a NoAds value of 0 shows the banner.
			if(0 == user.NoAds)
			{
				SendMessage(MessageID.BannerAd_Show);
			}
			SendMessage(MessageID.UserDataSent_MainUI);
			break;
		// Every return to the main window rebuilds the map, which scrolls to the level and opens
		// the next one as the window's Msg_MainWindow asks.
		case MessageID.WindowUI_Main:
			_inGame = false;
			SendMessage(MessageID.Level_DataList, new Msg_LevelDataList(){LastLevel = user.LastPlayLevel, LevelDataList = user.LevelDataList});
			break;
		case MessageID.Request_LevelReady_Info:
			// data is a boxed int. GetLevelData's result is read for Star without a null check.
			int readyLevel = (int)data;
			// InGame is true between GameStart_SelectLevel and the next WindowUI_Main, so the
			// popup can tell whether it was opened during play.
			SendMessage(MessageID.LevelReady_Info, new Msg_LevelReady(){LevelInfo = LevelInfoSDataManager.Instance.GetData(readyLevel), StarCount = user.GetLevelData(readyLevel).Star, InGame = _inGame});
			SendMessage(MessageID.LevelReady_Show);
			break;
		case MessageID.GameStart_SelectLevel:
			_playLevel = (int)data;
			_inGame = true;
			// Reset so that a clear from an earlier level does not affect this level's trip home.
			_nextLevelOpen = false;
			SendMessage(MessageID.WindowUI_Game);
			// Only one level object exists at a time. The prefab path is ResourcePath.Levels
			// followed by the level number.
			if(null != _level)
			{
				Destroy(_level);
			}
			_level = Instantiate(Resources.Load(ResourcePath.Levels + _playLevel)) as GameObject;
			// Sent in this order: Level_Info lets listeners reset per-level state before
			// Level_Loaded hands over the level object and the start action begins.
			SendMessage(MessageID.Level_Info, new Msg_LevelInfo(){LevelInfo = LevelInfoSDataManager.Instance.GetData(_playLevel), ClearCount = user.GetLevelData(_playLevel).ClearCount});
			SendMessage(MessageID.Level_Loaded, _level);
			SendMessage(MessageID.Level_Loaded_LevelNumber, _playLevel);
			SendMessage(MessageID.Level_StartAction_End);
			break;
		case MessageID.GameClear_Info:
			Msg_GameClear clearInfo = data as Msg_GameClear;
			// LevelClearCount already includes this clear, so 1 means the first clear. Example:
			// first clear of a non-final level opens the next; a second clear of the same level
			// does not.
			_nextLevelOpen = (1 == clearInfo.LevelClearCount && false == clearInfo.LastLevel);
			break;
		// The mark starts on the level just cleared when the next one opens, else on the last
		// play level.
		case MessageID.HomeButton_Click:
			SendMessage(MessageID.GameOver_Hide);
			SendMessage(MessageID.GameEnd_Hide);
			SendMessage(MessageID.GameClear_Hide);

			SendMessage(MessageID.Level_End);

			Msg_Loading loading = new Msg_Loading();
			loading.LoadingTo = MessageID.WindowUI_Main;
			// Example: a first clear of level 7 gives ScreenLevel 7, PlayedLevel 7, NextLevelOpen
			// true. Replaying level 3 when the last play level is 12 gives ScreenLevel 3,
			// PlayedLevel 12, NextLevelOpen false.
			loading.LoadingToData = new Msg_MainWindow(){ScreenLevel = _playLevel, PlayedLevel = _nextLevelOpen ? _playLevel : user.LastPlayLevel, NextLevelOpen = _nextLevelOpen};
			loading.LoadingToDelay = 1.5f;
			loading.LoadingDelay = 2.0f;
			SendMessage(MessageID.Loading_Show, loading, 0.2f);
			break;
		}
	}

	void Start ()
	{
	}
	
}
