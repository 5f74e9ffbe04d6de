/*
 * Switches the main window with the game state. The main screen restores normal time, shows the
 * window and plays the main music. Entering a game hides the window and alternates between two
 * play tracks. Each switch reports a screen to analytics, and a banner message creates a banner
 * ad.
 */
using UnityEngine;
using DG.Tweening;

public class UIMain : MessageListener
{
	private const float TopInfo_Hide_PosY = 750;
	private const float BottomInfo_Hide_PosY = -830;
	private const float LevelInfo_Hide_PosY = -68;

	public GameObject Window;

	protected override void AwakeImpl()
	{
		base.AwakeImpl();
	}

	protected override void AddMessageListener()
	{
		base.AddMessageListener();

		AddListener(MessageID.WindowUI_Game);
		AddListener(MessageID.WindowUI_Main);
		AddListener(MessageID.LoginComplete);
		AddListener(MessageID.BannerAd_Show);
	}

	protected override void OnMessage(MessageID msgID, object sender, object data)
	{
		base.OnMessage(msgID, sender, data);

		switch(msgID)
		{
		case MessageID.WindowUI_Main:
			TimeManager.Normal();

			Window.SetActive(true);

			SendMessage(MessageID.Audio_PlayBGM, Audio.BGM_Main);

			GameAnalytics.Instance.SendScreen(GameAnalytics.Screen.Main);
			break;
		case MessageID.WindowUI_Game:
			Window.SetActive(false);

			// BGMOrder is kept in PlayerPrefs and flips between 0 and 1 on each game start, so
			// games alternate Play01 and Play02. Any other stored value plays nothing and is left
			// as it is.
			int bgmOreder = PlayerPrefs.GetInt("BGMOrder", 0);
			if(0 == bgmOreder)
			{
				SendMessage(MessageID.Audio_PlayBGM, Audio.BGM_Play01);
				PlayerPrefs.SetInt("BGMOrder", 1);
			}
			else if(1 == bgmOreder)
			{
				SendMessage(MessageID.Audio_PlayBGM, Audio.BGM_Play02);
				PlayerPrefs.SetInt("BGMOrder", 0);
			}

			GameAnalytics.Instance.SendScreen(GameAnalytics.Screen.Game);
			break;
		case MessageID.BannerAd_Show:
			GameADManager.Instance.CreateBannerAd();
			break;
		}
	}

	// Use this for initialization
	void Start()
	{
		Window.SetActive(false);
	}
	
	// Update is called once per frame
	void Update()
	{
		// The W key opens the special shop.
		if(Input.GetKeyDown(KeyCode.W))
		{
			SendMessage(MessageID.SpecialShop_Show);
		}
	}
}
