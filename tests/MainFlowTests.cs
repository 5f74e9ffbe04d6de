using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameSparks.Core;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The Main scene after sign-in (the example's scenes): level map, settings, coupons, cloud save,
/// purchase check and banner.
/// </summary>
public class MainFlowTests
{
	// Saved progress (levels 1-34 cleared) gives three maps plus the spare one; the map
	// scrolls so the play level (35, first place of the third map) sits at y -2 with the mark on
	// it, the first map is off screen with no buttons; a tap on a closed level does nothing, on
	// the open one asks for the ready popup.
	[Fact]
	public void MapShowsSavedProgressScrollsToThePlayLevelAndATapAsksForTheReadyPopup()
	{
		World.Reset();
		Levels(36);
		var saved = new UserData();
		saved.Init(UserDataManager.User_Guest);
		for (int level = 1; level <= 34; level++)
		{
			saved.LevelClear(level, 100, 2, false);
		}
		Assert.True(Scenes.RunToMap());
		Host.Run(0.5f);

		Assert.Equal(4, Object.FindObjectsOfType(typeof(UILevelMap)).Length);
		Assert.Null(Button(1));
		Assert.True(Button(34).Open.activeSelf);
		Assert.True(Button(35).Playing.activeSelf);
		Assert.False(Button(35).Close.activeSelf);
		Assert.True(Button(36).Close.activeSelf);
		Assert.Equal(-2f, Button(35).transform.position.y, 3);
		Assert.Equal(Button(35).transform.position, Object.FindObjectOfType<UIMark>().transform.position);

		var asked = Listen(MessageID.Request_LevelReady_Info, MessageID.LevelReady_Info);
		Button(36).Button.onClick.Invoke();
		Host.Run(0.1f);
		Assert.Empty(asked);
		Button(35).Button.onClick.Invoke();
		Host.Run(0.1f);
		Assert.Equal(35, asked[0]);
		Assert.Equal(35, ((Msg_LevelReady)asked[1]).LevelInfo.Level);
		Assert.Empty(Host.Exceptions);
	}

	// Back from a first clear of level 1 (2 stars), the map shows level 1 cleared with its
	// stars, opens level 2 (closed, then playing alone), moves the mark there and asks for its ready
	// popup.
	[Fact]
	public void FirstClearOpensTheNextLevelOnTheWayBack()
	{
		World.Reset();
		Levels(3);
		Assert.True(Scenes.RunToMap());
		var asked = Listen(MessageID.Request_LevelReady_Info);
		Send(MessageID.GameStart_SelectLevel, 1);
		Host.Run(0.5f);
		Send(MessageID.GameClear_Info, new Msg_GameClear { Level = 1, Score = 250, StarCount = 2, LevelClearCount = 1 });
		Send(MessageID.HomeButton_Click);
		Host.Run(3.5f);

		Assert.True(Button(1).Open.activeSelf);
		Assert.Equal(new[] { true, true, false }, Button(1).OpenStarList.Select(s => s.activeSelf));
		Assert.True(Button(2).Close.activeSelf);
		Assert.False(Button(2).Playing.activeSelf);
		Assert.Empty(asked);
		Host.Run(3f);
		Assert.True(Button(2).Playing.activeSelf);
		Assert.False(Button(2).Close.activeSelf);
		Assert.Equal(Button(2).transform.position, Object.FindObjectOfType<UIMark>().transform.position);
		Assert.Equal(new object[] { 2 }, asked);
		Assert.Empty(Host.Exceptions);
	}

	// Home with no level played (screen level 0) still puts the mark on the play level.
	[Fact]
	public void HomeWithNoLevelPlayedKeepsTheMapAndMark()
	{
		World.Reset();
		Levels(3);
		Assert.True(Scenes.RunToMap());
		Send(MessageID.HomeButton_Click);
		Host.Run(3.5f);
		Assert.True(Button(1).Playing.activeSelf);
		Assert.Equal(Button(1).transform.position, Object.FindObjectOfType<UIMark>().transform.position);
		Assert.Empty(Host.Exceptions);
	}

	// The mute buttons reach AudioController (music paused, effects silent) and are kept:
	// the next Main scene shows them off and a click turns them back on.
	[Fact]
	public void SettingsMuteReachesTheSoundPlayerAndIsKept()
	{
		World.Reset();
		Assert.True(Scenes.RunToMap());
		var audio = Object.FindObjectOfType<AudioController>();
		var setting = Object.FindObjectOfType<UISetting>();
		setting.OnClickSoundOnOff();
		setting.OnClickMusicOnOff();
		Send(MessageID.Audio_PlayFX, Audio.FX_Click);
		Host.Run(0.1f);
		Assert.False(audio.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(0, audio.GetComponent<ObjectSpawnPool>().SpawnCount);

		UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
		Host.Run(2f);
		setting = Object.FindObjectOfType<UISetting>();
		Assert.Same(setting.SoundFXOff, setting.SoundFX.sprite);
		Assert.Same(setting.SoundBGMOff, setting.SoundBGM.sprite);
		setting.OnClickMusicOnOff();
		setting.OnClickSoundOnOff();
		Host.Run(0.1f);
		Assert.True(audio.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(0, PlayerPrefs.GetInt("FXMute"));
		Assert.Empty(Host.Exceptions);
	}

	// The settings window opens on the current language's name.
	[Fact]
	public void SettingsOpenOnTheCurrentLanguageName()
	{
		World.Reset();
		Assert.True(Scenes.RunToMap());
		Send(MessageID.Setting_Show);
		Host.Run(0.5f);
		Assert.Equal(TextManager.Instance.GetCurrentLanguageName(), Object.FindObjectOfType<UISetting>().LanguageText.text);
		Assert.Empty(Host.Exceptions);
	}

	// A coupon typed in settings is sent lowercased and the window closes; the guest
	// whose session dropped signs in by device first, and the reward reaches the user.
	[Fact]
	public void CouponEntrySignsTheGuestInAgainAndAppliesTheReward()
	{
		World.Reset();
		GSStandIn.Coupons["gift"] = new GSStandIn.Coupon { Reward = "{\"Coin\":100}", Type = "event" };
		Assert.True(Scenes.RunToMap());
		var setting = Object.FindObjectOfType<UISetting>();
		setting.OnClickCoupon();
		setting.CouponCode.text = "GIFT";
		setting.OnClickCouponOK();
		Host.Run(0.5f);

		Assert.False(setting.CouponWindow.gameObject.activeSelf);
		Assert.False(setting.CouponWindowBack.activeSelf);
		Assert.True(GS.Authenticated);
		Assert.Equal("gift", GSStandIn.Events.Single().GetString("COUPON_CODE"));
		Assert.Equal(200, Singleton<UserController>.Instance.User.Coin);
		Assert.Empty(Host.Exceptions);
	}

	// Each answer gives its one toast; only an applied coupon pays.
	[Theory]
	[InlineData("gift", "CouponApplied", 200)]
	[InlineData("used", "CouponAlreadyUsed", 100)]
	[InlineData("old", "CouponExpired", 100)]
	[InlineData("nothing", "CouponInvalid", 100)]
	[InlineData("down", "ConnectionError", 100)]
	public void CouponAnswersGiveTheirToast(string code, string toast, int coin)
	{
		World.Reset();
		GSStandIn.Coupons["gift"] = new GSStandIn.Coupon { Reward = "{\"Coin\":100}" };
		GSStandIn.Coupons["used"] = new GSStandIn.Coupon { Reward = "{\"Coin\":100}", UsedBy = { "guest-device" } };
		GSStandIn.Coupons["old"] = new GSStandIn.Coupon { Reward = "{\"Coin\":100}", ExpiresUtc = DateTime.UtcNow.AddDays(-1) };
		Assert.True(Scenes.RunToMap());
		GS.Authenticated = true;
		GS.Available = "down" != code;
		using (new MarkedTexts())
		{
			Send(MessageID.Net_CouponCheck, code);
			Host.Run(0.5f);
			Assert.Equal(toast, Object.FindObjectOfType<PopupController>().ToastText.text);
		}
		Assert.True(Object.FindObjectOfType<PopupController>().ToastWindow.activeSelf);
		Assert.Equal(coin, Singleton<UserController>.Instance.User.Coin);
		Assert.Empty(Host.Exceptions);
	}

	// A Facebook player's save goes to the cloud; a load gives it back as a new user
	// (local changes since are dropped). A guest sends nothing and keeps its user. (A
	// Facebook session that dropped is not restored for a coupon: connection error.)
	[Fact]
	public void FacebookPlayerSavesToTheCloudAndLoadsItBackGuestsStayLocal()
	{
		World.Reset();
		Levels(2);
		Assert.True(Scenes.RunToMap());
		var setting = Object.FindObjectOfType<UISetting>();
		UserData guest = Singleton<UserController>.Instance.User;
		setting.OnClickSave();
		setting.OnClickLoad();
		Host.Run(1f);
		Assert.Empty(GSStandIn.Events);
		Assert.Same(guest, Singleton<UserController>.Instance.User);

		UserData user = SignInWithFacebook();
		setting = Object.FindObjectOfType<UISetting>();
		user.AddCoin(50);
		setting.OnClickSave();
		Host.Run(0.5f);
		Assert.Equal(user.GetData(), GSStandIn.Players["fb-100"].SaveData);

		user.AddCoin(25);
		setting.OnClickLoad();
		Host.Run(1f);
		UserData loaded = Singleton<UserController>.Instance.User;
		Assert.NotSame(user, loaded);
		Assert.Equal(150, loaded.Coin);
		Assert.Equal("100", loaded.SNSID);
		Assert.Contains(GSStandIn.Events, e => "LOAD_DATA" == e.GetString("eventKey") && "fb-100" == e.GetString("ID"));

		GS.Authenticated = false;
		using (new MarkedTexts())
		{
			Send(MessageID.Net_CouponCheck, "gift");
			Host.Run(0.5f);
			Assert.Equal("ConnectionError", Object.FindObjectOfType<PopupController>().ToastText.text);
		}
		Assert.DoesNotContain(GSStandIn.Events, e => "CHECK_COUPON" == e.GetString("eventKey"));
		Assert.Empty(Host.Exceptions);
	}

	// The Facebook button links a guest (Login again, Facebook sign-in) and signs a
	// Facebook player out: its data saved to the cloud, the session ended, back to a guest.
	[Fact]
	public void FacebookButtonLinksTheGuestAndSignsOutSavingFirst()
	{
		World.Reset();
		Levels(2);
		Assert.True(Scenes.RunToMap());
		UserData user = SignInWithFacebook();
		user.AddCoin(50);
		string data = user.GetData();

		Object.FindObjectOfType<UISetting>().OnClickFacebook();
		Assert.True(Host.RunUntil(() => Singleton<UserController>.Instance.User.IsGuest && Scenes.MapShown, 10f));

		Assert.Equal(data, GSStandIn.Players["fb-100"].SaveData);
		Assert.False(GS.Authenticated);
		Assert.False(SPFacebook.Instance.IsLoggedIn);
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKey.LastLoginType));
		Assert.Empty(Host.Exceptions);
	}

	// A purchase check is never paid: the failure reaches GameInAppPurchaseManager (its
	// billing-error toast), also after a guest's device sign-in; with the server down the guest
	// gets a connection error.
	[Theory]
	[InlineData(true, true, "BillingError")]
	[InlineData(false, true, "BillingError")]
	[InlineData(false, false, "ConnectionError")]
	public void PurchaseCheckFails(bool authenticated, bool available, string toast)
	{
		World.Reset();
		Assert.True(Scenes.RunToMap());
		GS.Authenticated = authenticated;
		GS.Available = available;
		using (new MarkedTexts())
		{
			Send(MessageID.Net_PurchaseCheck, new Msg_PurchaseCheck { Signature = "sig", SignedData = "data" });
			Host.Run(0.5f);
			Assert.Equal(toast, Object.FindObjectOfType<PopupController>().ToastText.text);
		}
		Assert.Empty(Host.Exceptions);
	}

	// The banner comes with the map unless the user bought NoAds.
	[Theory]
	[InlineData(false, 1)]
	[InlineData(true, 0)]
	public void BannerAfterTheMapUnlessNoAds(bool noAds, int banners)
	{
		World.Reset();
		// GameADManager keeps its banner ID across tests (World.Reset does not renew it).
		GameADManager.Instance = new GameADManager();
		if (noAds)
		{
			var saved = new UserData();
			saved.Init(UserDataManager.User_Guest);
			saved.SetDisableAds();
		}
		Assert.True(Scenes.RunToMap());
		Assert.Equal(banners, UM_AdManager.Banners.Values.Count(b => b.IsVisible));
		Assert.Empty(Host.Exceptions);
	}

	// ---- helpers ----

	static void Levels(int count)
	{
		for (int level = 1; level <= count; level++)
		{
			World.AddLevel(level, 20, "Chocolate_1", 5, 100, 200, 300, count == level);
		}
	}

	static UILevelButton Button(int level)
	{
		return Object.FindObjectsOfType(typeof(UILevelButton)).Cast<UILevelButton>().FirstOrDefault(b => "Level" + level == b.transform.parent.name);
	}

	static void Send(MessageID id, object data = null)
	{
		Singleton<MessageManager>.Instance.SendMessage(id, null, data);
	}

	static List<object> Listen(params MessageID[] ids)
	{
		var heard = new List<object>();
		foreach (MessageID id in ids)
		{
			Singleton<MessageManager>.Instance.AddListener(id, (msgID, sender, data) => heard.Add(data));
		}
		return heard;
	}

	// From the map: the Facebook button links the guest to a new Facebook player "100".
	static UserData SignInWithFacebook()
	{
		FacebookStandIn.Account = new FB_StandInAccount("100", "Ann");
		Object.FindObjectOfType<UISetting>().OnClickFacebook();
		Assert.True(Host.RunUntil(() => false == Singleton<UserController>.Instance.User.IsGuest && Scenes.MapShown, 10f));
		Assert.Equal("100", Singleton<UserController>.Instance.User.SNSID);
		return Singleton<UserController>.Instance.User;
	}

	/// <summary>
	/// While alive, TextManager gives each text its key name (the shipped table is hidden and
	/// empty), so a toast tells which text it shows.
	/// </summary>
	sealed class MarkedTexts : IDisposable
	{
		readonly TextManager _shared = TextManager.Instance;

		public MarkedTexts()
		{
			TextManager.Instance = new TextManager();
			var table = (Dictionary<TextManager.Language, Dictionary<int, string>>)typeof(TextManager).GetField("_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(TextManager.Instance);
			foreach (TextManager.Text text in Enum.GetValues(typeof(TextManager.Text)))
			{
				table[TextManager.Instance.CurrentLanguage][(int)text] = text.ToString();
			}
		}

		public void Dispose()
		{
			TextManager.Instance = _shared;
		}
	}
}
