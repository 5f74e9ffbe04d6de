using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The start (Logo, consent, sign-in, Main) through the scenes the example builds.
/// </summary>
public class StartTests
{
	// Logo shows for 2 s, then Login (consent only for a Korean system language until
	// agreed); the guest sign-in loads Main, which sends the user's map and drops the cover.
	[Theory]
	[InlineData(SystemLanguage.English, 0)]
	[InlineData(SystemLanguage.Korean, 1)]
	public void LogoLoginAndGuestSignInShowTheMap(SystemLanguage language, int agreed)
	{
		World.Reset();
		World.AddLevel(1, 20, "Chocolate_1", 5, 100, 200, 300);
		World.AddLevel(2, 20, "Chocolate_1", 5, 100, 200, 300);
		Host.SystemLanguage = language;
		PlayerPrefs.SetInt("Agree", agreed);
		var loaded = new List<string>();
		Msg_LevelDataList map = null;
		Listen(MessageID.Level_DataList, data => map = (Msg_LevelDataList)data);

		Scenes.Register(loaded.Add);
		SceneManager.LoadScene("Logo");
		Host.Run(1.9f);
		Assert.Equal(new[] { "Logo" }, loaded);
		Assert.True(Host.RunUntil(() => Scenes.MapShown, 5f));

		Assert.Equal(new[] { "Logo", "Login", "Main" }, loaded);
		UserData user = Singleton<UserController>.Instance.User;
		Assert.True(user.IsGuest);
		Assert.Same(user.LevelDataList, map.LevelDataList);
		Assert.Equal(LevelData.State.Playing, map.LevelDataList[0].LevelState);
		Assert.True(Object.FindObjectOfType<UIMain>().Window.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKey.LastLoginType));
		Assert.Empty(GSStandIn.Events);
		Assert.Empty(Host.Exceptions);
	}

	// Consent needs both buttons on (a second click withdraws one); then Agree = 1 and Login.
	[Fact]
	public void ConsentNeedsBothButtonsThenStoresAgreeAndLoadsLogin()
	{
		World.Reset();
		Host.SystemLanguage = SystemLanguage.Korean;
		var loaded = new List<string>();
		Scenes.Register(loaded.Add);
		SceneManager.LoadScene("Logo");
		Assert.True(Host.RunUntil(() => 2 == loaded.Count, 3f));
		Assert.Equal("Agree", loaded[1]);
		Host.Frame();
		UIAgree agree = Object.FindObjectOfType<UIAgree>();

		agree.PolicyButton.onClick.Invoke();
		agree.PolicyButton.onClick.Invoke();
		agree.PrivacyButton.onClick.Invoke();
		Host.Run(0.5f);
		Assert.Equal(0, PlayerPrefs.GetInt("Agree", 0));
		Assert.Equal(2, loaded.Count);
		Assert.Same(agree.OffSprite, agree.PolicyButton.image.sprite);
		Assert.Same(agree.OnSprite, agree.PrivacyButton.image.sprite);

		agree.PolicyButton.onClick.Invoke();
		Assert.Equal(1, PlayerPrefs.GetInt("Agree", 0));
		Assert.All(agree.HideObjects, hidden => Assert.False(hidden.activeSelf));
		Assert.True(Host.RunUntil(() => Scenes.MapShown, 3f));
		Assert.Equal(new[] { "Logo", "Agree", "Login", "Main" }, loaded);
		Assert.False(Host.QuitRequested);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ClosingConsentQuits()
	{
		World.Reset();
		Scenes.Register();
		SceneManager.LoadScene("Agree");
		Host.Frame();

		Object.FindObjectOfType<UIAgree>().CloseButton.onClick.Invoke();

		Assert.True(Host.QuitRequested);
		Assert.Equal(0, PlayerPrefs.GetInt("Agree", 0));
	}

	// A Facebook player new to the server gets a new user, which registers its levels and
	// friends; then the map shows.
	[Fact]
	public void NewFacebookPlayerGetsANewUserAndRegistersItsLevels()
	{
		World.Reset();
		World.AddLevel(1, 20, "Chocolate_1", 5, 100, 200, 300);
		World.AddLevel(2, 20, "Chocolate_1", 5, 100, 200, 300);
		var account = new FB_StandInAccount("100", "Ann");
		account.Friends.Add(new FB_UserInfo("200", "Bob"));

		UserData user = SignInWithFacebook(account);

		Assert.Equal("100", user.SNSID);
		Assert.Equal(new[] { "200" }, user.FriendIDList);
		GSData regist = GSStandIn.Events.Find(e => "REGIST_LEVEL_INFO" == e.GetString("eventKey"));
		Assert.Equal("100", regist.GetString("FBID"));
		Assert.Equal(2, GSStandIn.Players["fb-100"].LevelScores.Count);
		Assert.Equal(new[] { "200" }, GSStandIn.Players["fb-100"].Friends);
		Assert.Equal("fb-100", PlayerPrefs.GetString(PlayerPrefsKey.LastLoginUserID));
		Assert.Equal(2, PlayerPrefs.GetInt(PlayerPrefsKey.LastLoginType));
	}

	// An existing player signing in on this device for the first time gets its cloud save.
	[Fact]
	public void ExistingFacebookPlayerLoadsItsCloudData()
	{
		World.Reset();
		World.AddLevel(1, 20, "Chocolate_1", 5, 100, 200, 300);
		GSStandIn.Players["fb-100"] = new GSStandIn.Player { Id = "fb-100", FacebookId = "100", SaveData = Saved("cloud", 677) };

		UserData user = SignInWithFacebook(new FB_StandInAccount("100", "Ann"));

		Assert.Equal(777, user.Coin);
		Assert.Equal("100", user.SNSID);
		Assert.Contains(GSStandIn.Events, e => "LOAD_DATA" == e.GetString("eventKey") && "fb-100" == e.GetString("ID"));
		Assert.Contains(GSStandIn.Events, e => "REGIST_LEVEL_INFO" == e.GetString("eventKey"));
	}

	// The same player as last time keeps its local data and saves it to the cloud.
	[Fact]
	public void SameFacebookPlayerSavesItsLocalData()
	{
		World.Reset();
		World.AddLevel(1, 20, "Chocolate_1", 5, 100, 200, 300);
		GSStandIn.Players["fb-100"] = new GSStandIn.Player { Id = "fb-100", FacebookId = "100" };
		PlayerPrefs.SetString(PlayerPrefsKey.LastLoginUserID, "fb-100");
		Saved("fb-100", 400);

		UserData user = SignInWithFacebook(new FB_StandInAccount("100", "Ann"));

		Assert.Equal(500, user.Coin);
		Assert.Contains("\"Coin\":500", GSStandIn.Players["fb-100"].SaveData);
		Assert.DoesNotContain(GSStandIn.Events, e => "LOAD_DATA" == e.GetString("eventKey"));
	}

	// Declined at start: the game goes on as a guest and will not try Facebook next time.
	[Fact]
	public void DeclinedFacebookSignInAtStartGoesOnAsGuest()
	{
		World.Reset();

		UserData user = SignInWithFacebook(null);

		Assert.True(user.IsGuest);
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKey.LastLoginType));
		Assert.Empty(GSStandIn.Events);
	}

	// Declined when linking from the Main scene: LoginFailed, told by toast, then back to the map
	// as the guest, who will not try Facebook next time.
	[Fact]
	public void DeclinedFacebookLinkFromTheMainSceneShowsLoginFailedAndGoesBackAsGuest()
	{
		World.Reset();
		Assert.True(Scenes.RunToMap());
		Msg_Popup toast = null;
		Listen(MessageID.Popup_ShowToast, data => toast = (Msg_Popup)data);

		Object.FindObjectOfType<UISetting>().OnClickFacebook();
		Assert.True(Host.RunUntil(() => null != toast, 1f));
		Assert.Equal(TextManager.Instance.GetText(TextManager.Text.LoginFailed), toast.Text);
		Assert.True(Object.FindObjectOfType<PopupController>().ToastWindow.activeSelf);
		Assert.True(Host.RunUntil(() => Scenes.MapShown, 5f));

		Assert.Empty(GSStandIn.Events);
		Assert.True(Singleton<UserController>.Instance.User.IsGuest);
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKey.LastLoginType));
		Assert.Empty(Host.Exceptions);
	}

	private static UserData SignInWithFacebook(FB_StandInAccount account)
	{
		PlayerPrefs.SetInt(PlayerPrefsKey.LastLoginType, 2);
		FacebookStandIn.Account = account;
		Assert.True(Scenes.RunToMap());
		Assert.Empty(Host.Exceptions);
		return Singleton<UserController>.Instance.User;
	}

	// The data of a user of that ID with extra coins (100 to start), as saved to the cloud.
	private static string Saved(string id, int coin)
	{
		var user = new UserData();
		user.Init(id);
		user.AddCoin(coin);
		user.Save();
		return user.GetData();
	}

	private static void Listen(MessageID id, System.Action<object> heard)
	{
		Singleton<MessageManager>.Instance.AddListener(id, (msgID, sender, data) => heard(data));
	}
}
