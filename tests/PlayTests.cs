using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using Probe = MessageTests.Probe;

/// <summary>
/// Ready, play and progress through the Main scene the example builds:
/// the level is a prefab of real blocks under Levels/&lt;n&gt;, shots come as the touch input would
/// send them, collisions as the engine delivers them.
/// </summary>
public class PlayTests
{
	static Probe bus;

	// Levels 1..count (mission: two Chocolate_1, stars at 100 / 200 / 300, the last one last)
	// each of two Chocolate_1 blocks; then the map, and a probe hearing every message.
	static void ToMap(int count = 2, int shots = 10)
	{
		World.Reset();
		for (int level = 1; level <= count; level++)
		{
			World.AddLevel(level, shots, "Chocolate_1", 2, 100, 200, 300, level == count);
			GameObject prefab = Host.CreatePrefab("Level" + level);
			for (int i = 0; i < 2; i++)
			{
				var go = new GameObject("Chocolate_1");
				go.transform.SetParent(prefab.transform, false);
				go.transform.localPosition = new Vector3(i, 2f, 0f);
				go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Blocks/Chocolate_1");
				go.AddComponent<BoxCollider2D>();
				BlockNormal block = Host.Fill(go.AddComponent<BlockNormal>());
				block.DoubleFrozen.SetActive(false);
				block.Frozen.SetActive(false);
			}
			Host.RegisterResource("Levels/" + level, prefab);
		}
		Assert.True(Scenes.RunToMap());
		bus = Probe.Make(Enum.GetValues(typeof(MessageID)).Cast<MessageID>().Distinct().ToArray());
	}

	static object[] Heard(MessageID id) => bus.Got.Where(g => g.Id == id).Select(g => g.Data).ToArray();

	static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

	static UserData User => Singleton<UserController>.Instance.User;

	// A collision as the engine delivers it, from an object of that tag.
	static void Hit(Component target, string tag)
	{
		var other = new GameObject(tag) { tag = tag };
		var collision = new Collision2D { collider = other.AddComponent<BoxCollider2D>() };
		collision.contacts = new[] { new ContactPoint2D { point = target.transform.position } };
		target.gameObject.SendMessage("OnCollisionEnter2D", collision);
	}

	// Every ball in the air lands on the bottom.
	static void Land()
	{
		foreach (BallBase ball in UnityEngine.Object.FindObjectsOfType(typeof(BallBase))) Hit(ball, "Col_Bottom");
		Host.Run(0.2f);
	}

	// A shot up (as the touch input sends it) and the balls' volley.
	static void Shoot()
	{
		bus.Send(MessageID.PlayInput_Up_Dir, Vector3.up);
		Host.Run(0.5f);
	}

	// Where the orthographic main camera shows a world point (Camera.ScreenToWorldPoint inverted).
	static Vector3 ScreenPoint(Vector3 world)
	{
		Camera camera = Camera.main;
		float half = Screen.height / 2f;
		return new Vector3((world.x - camera.transform.position.x) / camera.orthographicSize * half + Screen.width / 2f, (world.y - camera.transform.position.y) / camera.orthographicSize * half + half, 0f);
	}

	static BlockNormal[] Blocks() => UnityEngine.Object.FindObjectsOfType(typeof(BlockNormal)).Cast<BlockNormal>().ToArray();

	static void BreakAll()
	{
		foreach (BlockNormal block in Blocks()) Hit(block, Tag.Col_Ball);
	}

	// Level 1 (one shot) played to its clear, then home to the map.
	static void ClearLevel1()
	{
		Assert.True(Play(1));
		Shoot();
		BreakAll();
		Land();
		Host.Run(4f);
		bus.Send(MessageID.HomeButton_Click);
		Host.Run(3f);
	}

	// A tap on the level's button, then Play; true once the level's first ball is ready.
	static bool Play(int level)
	{
		bus.Send(MessageID.Request_LevelReady_Info, level);
		Host.Run(0.5f);
		Find<UILevelReady>().OnClickPlay();
		return Host.RunUntil(() => 0 < Heard(MessageID.Ball_First_EndAction).Length, 6f);
	}

	[Fact]
	public void Ready_ShowsMissionsAndStars_PlaySpendsAHeartAndLoadsTheLevel()
	{
		ToMap();
		User.LevelClear(1, 250, 2, false);
		bus.Send(MessageID.Request_LevelReady_Info, 1);
		Host.Run(0.5f);

		UILevelReady ready = Find<UILevelReady>();
		Assert.True(ready.Window.activeSelf);
		Assert.Equal(new[] { true, false, false, false }, ready.MissionInfoList.Select(m => m.gameObject.activeSelf));
		Assert.Equal("2", ready.MissionInfoList[0].Count.text);
		Assert.Equal("Chocolate_1", ready.MissionInfoList[0].Icon.sprite.name);
		Assert.Equal(new[] { true, true, false }, ready.StarList.Select(s => s.activeSelf));

		ready.OnClickPlay();
		Assert.True(Host.RunUntil(() => 0 < Heard(MessageID.Ball_First_EndAction).Length, 6f));
		Assert.Equal(4, User.HeartInfo.Value);
		var info = (Msg_LevelInfo)Assert.Single(Heard(MessageID.Level_Info));
		Assert.Equal((1, 10, 1), (info.LevelInfo.Level, info.LevelInfo.ShotCount, info.ClearCount));
		Assert.Equal(2, Blocks().Length);
		Assert.False(ready.Window.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	// No heart left: the heart shop, no level; unlimited hearts start it and spend none.
	[Fact]
	public void Play_WithNoHeartsShowsTheShop_UnlimitedHeartsSpendNone()
	{
		ToMap();
		for (int i = 0; i < 5; i++) User.HeartInfo.SpandValue();
		Assert.False(Play(1));
		Assert.Single(Heard(MessageID.HeartShop_Show));
		Assert.Empty(Heard(MessageID.Level_Info));

		User.EnableHeartUnlimited();
		Find<UILevelReady>().OnClickPlay();
		Assert.True(Host.RunUntil(() => 0 < Heard(MessageID.Ball_First_EndAction).Length, 6f));
		Assert.Equal(5, User.HeartInfo.Value);
		Assert.Empty(Host.Exceptions);
	}

	// A shot fires the balls in turn; the broken blocks score and end the mission; the clear
	// with no shot left gives its stars, is saved, and the map opens level 2.
	[Fact]
	public void Play_ShotBreaksTheMissionBlocks_ClearIsSavedAndTheNextLevelOpens()
	{
		ToMap(shots: 1);
		Assert.True(Play(1));
		bus.Send(MessageID.Ball_Add, new Msg_BallAdd { ResourceName = "Donut_1", Position = Vector3.zero });
		Host.Frame();
		Shoot();
		Assert.Equal(new[] { 1, 2 }, Heard(MessageID.Ball_Shot).Select(d => ((Msg_BallShot)d).ShotBallID));
		Assert.Equal(Vector3.up, ((Msg_BallShot)Heard(MessageID.Ball_Shot)[1]).ShotDir);

		BreakAll();
		Host.Frame();
		Assert.Equal(new object[] { 100, 100 }, Heard(MessageID.Block_BrokenScore));
		Assert.Empty(Heard(MessageID.GameClear_Info));
		Land();
		var clear = (Msg_GameClear)Assert.Single(Heard(MessageID.GameClear_Info));
		Assert.Equal((1, 200, 2, 1), (clear.Level, clear.Score, clear.StarCount, clear.LevelClearCount));
		Assert.Empty(Heard(MessageID.BonusShot_ModeBegin));
		Host.Run(4f);
		UIGameClear window = Find<UIGameClear>();
		Assert.Equal(new[] { true, true, false }, window.Stars.Select(s => s.activeSelf));
		Assert.Equal("200", window.ScoreValue.text);
		LevelData saved = User.GetLevelData(1);
		Assert.Equal((LevelData.State.Clear, 2, 200), (saved.LevelState, saved.Star, saved.Score));

		bus.Got.Clear();
		bus.Send(MessageID.HomeButton_Click);
		Host.Run(3f);
		Assert.False(window.gameObject.activeSelf);
		var main = (Msg_MainWindow)Assert.Single(Heard(MessageID.WindowUI_Main));
		Assert.True(main.NextLevelOpen);
		var map = (Msg_LevelDataList)Assert.Single(Heard(MessageID.Level_DataList));
		Assert.Equal(LevelData.State.Playing, map.LevelDataList[1].LevelState);
		Assert.True(Find<UIMain>().Window.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	// Out of shots: game over; GameContinue adds shots; GameEnd shows the end window with the
	// level's score (counted up while the game is paused).
	[Fact]
	public void Play_OutOfShotsIsGameOver_ContinueAddsShots_EndShowsTheEndWindow()
	{
		ToMap(shots: 1);
		Assert.True(Play(1));
		Shoot();
		Hit(Blocks()[0], Tag.Col_Ball);
		Land();
		Assert.Single(Heard(MessageID.GameOver_Show));
		Host.Run(1f);
		Assert.True(Find<UIGameOver>().gameObject.activeSelf);

		bus.Send(MessageID.GameOver_Hide);
		bus.Send(MessageID.GameContinue, 2);
		Host.Run(1f);
		Shoot();
		Land();
		Assert.Equal(2, Heard(MessageID.Ball_Shot).Length);
		Assert.Single(Heard(MessageID.GameOver_Show));
		Shoot();
		Land();
		Assert.Equal(2, Heard(MessageID.GameOver_Show).Length);

		bus.Send(MessageID.GameOver_Hide);
		bus.Send(MessageID.GameEnd);
		Host.Run(2f);
		var end = (Msg_GameEnd)Assert.Single(Heard(MessageID.GameEnd_Info));
		Assert.Equal((1, 100), (end.Level, end.Score));
		UIGameEnd endWindow = Find<UIGameEnd>();
		Assert.True(endWindow.gameObject.activeSelf);
		Assert.Equal("100", endWindow.ScoreValue.text);
		Assert.Empty(Heard(MessageID.GameClear_Info));

		// a retry's ready popup closed in game goes back to the map
		bus.Got.Clear();
		bus.Send(MessageID.Request_LevelReady_Info, 1);
		Host.Run(0.5f);
		Assert.True(((Msg_LevelReady)Assert.Single(Heard(MessageID.LevelReady_Info))).InGame);
		Find<UILevelReady>().OnClickClose();
		Host.Run(3f);
		Assert.Single(Heard(MessageID.Level_End));
		Assert.Equal(1, ((Msg_MainWindow)Assert.Single(Heard(MessageID.WindowUI_Main))).PlayedLevel);
		Assert.False(endWindow.gameObject.activeSelf);
		Assert.True(Find<UIMain>().Window.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	// The ready popup opened in game (a retry at the end window): Play ends the level in play,
	// unpauses and starts the selected one; the map's loading is not taken.
	[Fact]
	public void Ready_PlayInGameStartsTheSelectedLevel()
	{
		ToMap(shots: 1);
		Assert.True(Play(1));
		Shoot();
		Land();
		bus.Send(MessageID.GameOver_Hide);
		bus.Send(MessageID.GameEnd);
		Host.Run(2f);
		UIGameEnd endWindow = Find<UIGameEnd>();
		Assert.True(endWindow.gameObject.activeSelf);
		bus.Got.Clear();
		Assert.True(Play(1));
		Host.Run(3f);
		Assert.Equal(1, ((Msg_LevelInfo)Assert.Single(Heard(MessageID.Level_Info))).LevelInfo.Level);
		Assert.Empty(Heard(MessageID.WindowUI_Main));
		Assert.False(endWindow.gameObject.activeSelf);
		Shoot();
		Assert.Equal(1, ((Msg_BallShot)Assert.Single(Heard(MessageID.Ball_Shot))).ShotBallID);
		Assert.Empty(Host.Exceptions);
	}

	// A clear with shots left: the blocks go, a bonus block comes, the shots left fly as
	// bonus balls, and when the last lands the clear comes with their score.
	[Fact]
	public void Bonus_ShotsLeftAfterTheClearFlyAsBonusBalls_ThenTheClear()
	{
		ToMap(shots: 4);
		Assert.True(Play(1));
		Shoot();
		BreakAll();
		Land();
		Assert.Single(Heard(MessageID.BonusShot_ModeBegin));
		Assert.Empty(Heard(MessageID.GameClear_Info));
		Host.Run(3.5f);
		Assert.Equal(new object[] { 3 }, Heard(MessageID.BonusShot_Ready));
		BlockBonus bonus = Find<BlockBonus>();
		Assert.NotNull(bonus);
		Host.Run(3.5f);
		Assert.Equal(3, Heard(MessageID.BonusShot_BallShot).Length);

		bonus.gameObject.SendMessage("OnTriggerEnter2D", Find<BallBase>().GetComponent<Collider2D>());
		Land();
		Host.Run(1f);
		Assert.Single(Heard(MessageID.BonusShot_ModeEnd));
		var clear = (Msg_GameClear)Assert.Single(Heard(MessageID.GameClear_Info));
		Assert.Equal((250, 2), (clear.Score, clear.StarCount));
		Assert.Empty(Host.Exceptions);
	}

	// Level 8 unlocks the hand (three to start); a hand tap breaks the block under it and
	// is charged once; a lollibomb shot is charged when it lands; a boost with none left is not.
	[Fact]
	public void Boosts_UnlockByLevel_HandTapAndLollibombShotAreChargedOnce()
	{
		ToMap(count: 8, shots: 5);
		Assert.True(Play(8));
		bus.Send(MessageID.BoostUnlock_Check, 9);
		bus.Send(MessageID.BoostUnlock_Check, 13);
		bus.Send(MessageID.BoostUnlock_Check, 19);
		Host.Frame();
		var saved = new UserData();
		saved.Init(UserDataManager.User_Guest);
		Assert.Equal(new[] { (BoostData.State.Unlock, 3), (BoostData.State.Unlock, 3), (BoostData.State.Unlock, 3), (BoostData.State.Lock, 0) },
			saved.BoostDataList.Select(b => (b.BoostState, b.BoostCount)));

		BlockNormal other = Blocks().OrderBy(b => b.transform.position.x).First(), target = Blocks().First(b => b != other);
		bus.Send(MessageID.Boost_UseReady, BoostID.Hand);
		Host.Frame();
		Host.SetMouse(ScreenPoint(target.transform.position), true);
		Host.Frame();
		Host.SetMouse(Vector3.zero, false);
		Host.Frame();
		Host.SetMouse(ScreenPoint(other.transform.position), true);
		Host.Run(0.2f);
		Assert.Equal(new object[] { target }, Heard(MessageID.Block_Broken));
		Assert.Equal(new object[] { 150 }, Heard(MessageID.Block_BrokenScore));
		Assert.Equal(BoostID.Hand, ((Msg_BoostUsed)Assert.Single(Heard(MessageID.Boost_Used))).BoostData.BoostID);
		Assert.Equal(2, User.BoostDataList[0].BoostCount);

		bus.Send(MessageID.Boost_UseReady, BoostID.Lollibomb);
		Host.Frame();
		BallLollibomb bomb = Find<BallLollibomb>();
		Shoot();
		Assert.Single(Heard(MessageID.Boost_Used));
		Hit(bomb, "Block");
		Host.Run(1f);
		Assert.Equal(2, Heard(MessageID.Boost_Used).Length);
		Assert.Equal(2, User.BoostDataList[1].BoostCount);

		bus.Send(MessageID.Boost_UseReady, BoostID.Firework);
		Host.Frame();
		BallFirework firework = Find<BallFirework>();
		Shoot();
		firework.gameObject.SendMessage("OnTriggerEnter2D", new GameObject("Col_Wall") { tag = "Col_Wall" }.AddComponent<BoxCollider2D>());
		Host.Run(1f);
		Assert.Equal(new object[] { BoostID.Hand, BoostID.Lollibomb, BoostID.Firework }, Heard(MessageID.Request_BoostUse));
		Assert.Equal(2, Heard(MessageID.Boost_Used).Length);
		Assert.Empty(Host.Exceptions);
	}

	// A wall bounce at the usual speed varies the rebound, for the ball and the lollibomb alike.
	[Fact]
	public void Play_WallBounceVariesTheRebound()
	{
		ToMap();
		Assert.True(Play(1));
		Shoot();
		BallBase ball = Find<BallBase>();
		Hit(ball, "Col_Wall");
		Assert.True(11f < ball.GetComponent<Rigidbody2D>().velocity.y);
		Land();

		bus.Send(MessageID.Boost_UseReady, BoostID.Lollibomb);
		Host.Frame();
		BallLollibomb bomb = Find<BallLollibomb>();
		Shoot();
		Hit(bomb, "Col_Wall");
		Assert.True(11f < bomb.GetComponent<Rigidbody2D>().velocity.y);
		Assert.Empty(Host.Exceptions);
	}

	// Achievements, the UI part: a level's play raises the counters; back on the map the main button's
	// badge shows the rewards to claim, and one less once a tier is paid.
	[Fact]
	public void Achievements_PlayRaisesTheMainButtonBadge_AClaimLowersIt()
	{
		var table = (System.Collections.Generic.Dictionary<int, SData_Achievement>)typeof(AchievementSDataManager)
			.GetField("_dataList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(AchievementSDataManager.Instance);
		try
		{
			// 1 cleared levels, 2 total score, 3 broken candies, 4 games, 5 donuts fired
			for (int id = 1; id <= 5; id++) table[id] = new SData_Achievement() { ID = id, LimitedList = { 2, 5 }, RewardList = { 10, 30 } };
			ToMap(shots: 1);
			UIMainArchievementButton button = Find<UIMainArchievementButton>();
			Assert.False(button.Badge.activeSelf);

			ClearLevel1();
			Assert.True(button.Badge.activeSelf);
			Assert.Equal("2", button.NoticeNumber.text);

			Assert.True(User.CheckRewardArchievementData(3, out ArchievementData candy));
			Assert.Equal(110, User.Coin);
			bus.Send(MessageID.Request_ArchievementRewardCount);
			Host.Run(0.1f);
			Assert.Equal("1", button.NoticeNumber.text);
			Assert.Empty(Host.Exceptions);
		}
		finally
		{
			table.Clear();
		}
	}

	// The wheel, opened through its UILoader, spins, stops on the last segment the arrow
	// entered and pays its reward; opened again within 12 hours (the device's region changed in
	// between) it shows the time left.
	[Fact]
	public void FortuneWheel_SpinsStopsOnTheArrowsLastSegmentAndPays_ThenWaits12Hours()
	{
		var culture = CultureInfo.CurrentCulture;
		try
		{
			CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
			FortuneWheelSpinsAndWaits();
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	static void FortuneWheelSpinsAndWaits()
	{
		ToMap();
		bus.Send(MessageID.FortuneWheel_Show);
		Host.Run(4f);
		UIFortuneWheel wheel = Find<UIFortuneWheel>();
		Assert.False(wheel.DisableWindow.activeSelf);
		Assert.True(wheel.StopButton.interactable);

		wheel.OnClickStop();
		foreach (string segment in new[] { "2", "5" })
		{
			wheel.FFortuneWheelArrow.gameObject.SendMessage("OnTriggerEnter2D", wheel.Wheel.Find(segment).GetComponent<Collider2D>());
		}
		Assert.True(Host.RunUntil(() => 0 < Heard(MessageID.FortuneReward).Length, 8f));
		Host.Frame();
		Assert.True(wheel.ResultWindow.activeSelf);
		Assert.Equal(BoostID.Hand, ((Msg_FortuneReward)Assert.Single(Heard(MessageID.FortuneReward))).BoostID);
		Assert.Equal(1, User.BoostDataList[0].BoostCount);
		Assert.Equal(new object[] { 100 }, Heard(MessageID.Net_UpdateCoin));

		wheel.OnClickClose();
		Host.Run(1f);
		Assert.True(wheel == null);
		CultureInfo.CurrentCulture = new CultureInfo("en-US");
		bus.Send(MessageID.FortuneWheel_Show);
		Host.Run(2f);
		wheel = Find<UIFortuneWheel>();
		Assert.True(wheel.DisableWindow.activeSelf);
		Assert.StartsWith("11:59:5", wheel.StopText.text);

		// 12 hours on, it spins again
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("FortuneWheel", DateTime.UtcNow.AddHours(-12).ToString(CultureInfo.InvariantCulture));
		wheel.OnClickClose();
		bus.Send(MessageID.FortuneWheel_Show);
		Host.Run(4f);
		Assert.False(Find<UIFortuneWheel>().DisableWindow.activeSelf);
		Assert.True(Find<UIFortuneWheel>().StopButton.interactable);
		Assert.Empty(Host.Exceptions);
	}

	// After a clear and the map, the next level replaces the last one and plays from its start.
	[Fact]
	public void Play_NextLevelAfterTheMap_ReplacesTheLastOneAndPlaysAfresh()
	{
		ToMap(shots: 1);
		ClearLevel1();

		bus.Got.Clear();
		Assert.True(Play(2));
		Assert.Equal(2, Blocks().Length);
		Shoot();
		Assert.Equal(1, ((Msg_BallShot)Assert.Single(Heard(MessageID.Ball_Shot))).ShotBallID);
		BreakAll();
		Land();
		var clear = (Msg_GameClear)Assert.Single(Heard(MessageID.GameClear_Info));
		Assert.Equal((2, 200, 1), (clear.Level, clear.Score, clear.LevelClearCount));
		Host.Run(4f);
		Assert.True(Find<UIGameClear>().gameObject.activeSelf);
		Assert.Equal(LevelData.State.Clear, User.GetLevelData(2).LevelState);
		Assert.Equal(3, User.HeartInfo.Value);
		Assert.Empty(Host.Exceptions);
	}
}
