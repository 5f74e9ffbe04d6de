/*
 * Tests that UserData state round-trips through PlayerPrefs. Every test resets the world first,
 * and most then load a UserData for an id, change it, load a new one for the same id and compare
 * the two. Age rewinds the saved charge time under a key, so a later load treats that time as
 * elapsed. This drives the heart, unlimited-heart and free-coin timers. Two tests run through
 * UserController and messages instead, and the achievement test fills the private achievement
 * table and clears it in finally.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using JsonFx.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// UserData over the PlayerPrefs / ObscuredPrefs / JsonFx stand-ins: what one UserData writes the
/// next one for the same user reads; hearts and timers; achievements.
/// </summary>
public class UserDataTests
{
	/// <summary>
	/// Init reads whatever is saved under the id, so a second Load models a restart.
	/// </summary>
	static UserData Load(string id)
	{
		var user = new UserData();
		user.Init(id);
		return user;
	}

	/// <summary>
	/// Levels(3) adds levels 1 to 3, each with 10 shots and star scores of 100, 200 and 300, and
	/// marks level 3 as LastLevel.
	/// </summary>
	static void Levels(int count)
	{
		for (int i = 1; i <= count; i++) World.AddLevel(i, 10, "m", 1, 100, 200, 300, i == count);
	}

	/// <summary>
	/// Moves the clock: the saved ChargeChecker time goes that many seconds back.
	/// </summary>
	static void Age(string key, int seconds)
	{
		// The time is parsed and rewritten with the invariant culture, so the helper works
		// whatever CurrentCulture is; Age("c_Heart", 1860) makes the next load see 31 minutes
		// gone.
		var save = JsonReader.Deserialize<ChargeChecker.SaveData>(PlayerPrefs.GetString(key));
		save.ChargeCheckTime = Convert.ToDateTime(save.ChargeCheckTime, CultureInfo.InvariantCulture).AddSeconds(-seconds).ToString(CultureInfo.InvariantCulture);
		PlayerPrefs.SetString(key, JsonWriter.Serialize(save));
	}

	[Fact]
	public void UserData_WrittenByOneIsReadBackByTheNext()
	{
		World.Reset();
		Levels(3);
		var user = Load("u");
		user.AddCoin(50);
		user.SpendCoin(30);
		user.AddBoost(2, 4);
		user.LevelClear(1, 500, 2, false);
		user.UpdateStat_Games();
		user.UpdateStat_BrockenCandy();
		user.UpdateStat_DonutsFired();
		user.AddFriend("f1", "Ann");
		user.SetFriendScoreList("f1", new List<int> { 10, 20 }, false);

		var again = Load("u");
		// 100 starting coins, as the unused id below shows, plus 50 minus 30.
		Assert.Equal(120, again.Coin);
		Assert.Equal(4, again.BoostDataList[1].BoostCount);
		var level = again.GetLevelData(1);
		Assert.Equal((LevelData.State.Clear, 2, 500, 1), (level.LevelState, level.Star, level.Score, level.ClearCount));
		// Clearing level 1 moves the last played level on to 2.
		Assert.Equal(2, again.LastPlayLevel);
		// the whole snapshot, play stats and timers included
		Assert.Equal(user.GetData(), again.GetData());
		// UserFriendData saves and loads under the same key
		var friend = again.GetFriendData("f1");
		Assert.Equal("Ann", friend.Name);
		Assert.Equal(new[] { 10, 20 }, friend.LevelScores);
		// Another id starts from defaults, so saves are kept per id.
		Assert.Equal(100, Load("other").Coin);
	}

	[Fact]
	public void UserData_CloudSnapshotRestoresAndIsSavedLocally()
	{
		World.Reset();
		Levels(3);
		var user = Load("a");
		user.SNSID = "sns1";
		user.AddCoin(7);
		user.AddBoost(3, 2);
		user.LevelClear(1, 300, 1, false);
		user.LevelClear(2, 400, 3, false);
		user.UpdateStat_DonutsFired();
		string json = user.GetData();

		var other = Load("b");
		// Loading the snapshot from id a into id b also saves it under b, as the reload shows.
		other.SetData(json);

		Assert.Equal(json, other.GetData());
		var again = Load("b");
		Assert.Equal(json, again.GetData());
		// With levels 1 and 2 cleared, level 3 is the last played, and the restored user with
		// SNSID set is not a guest.
		Assert.Equal(3, again.LastPlayLevel);
		Assert.False(again.IsGuest);
	}

	// Saved on a Korean device, read after the region changed: local timers and the cloud snapshot.
	[Fact]
	public void UserData_SavedUnderOneCultureReadsBackUnderAnother()
	{
		World.Reset();
		var culture = CultureInfo.CurrentCulture;
		try
		{
			// ko-KR and en-US format dates differently, so saving under one and reading under the
			// other checks that the heart timer and the snapshot survive the switch.
			CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
			var user = Load("k");
			user.HeartInfo.SpandValue();
			string json = user.GetData();

			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			var again = Load("k");
			Assert.Equal(4, again.HeartInfo.Value);
			// Spending one of five hearts starts a 1800-second charge; the range allows for time
			// passing during the test.
			Assert.InRange(again.HeartInfo.LeftChargeSecond, 1798, 1800);
			var other = Load("o");
			other.SetData(json);
			Assert.Equal(again.GetData(), other.GetData());
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void Hearts_OnePerStart_BackAfter30Minutes_UnlimitedFor2Hours()
	{
		World.Reset();
		UserController controller = null;
		Host.Build(() => controller = new GameObject("User").AddComponent<UserController>());
		var probe = MessageTests.Probe.Make(MessageID.StartHeartCheckPass, MessageID.HeartShop_Show);
		// Start expects exactly one reply from the probe per request, either a pass or the heart
		// shop; Restart sends Net_GuestLogin so the controller reloads its user from saves.
		MessageID Start()
		{
			probe.Got.Clear();
			probe.Send(MessageID.Request_StartHeartCheck);
			Host.Run(0.1f);
			return Assert.Single(probe.Got).Id;
		}
		void Restart()
		{
			probe.Send(MessageID.Net_GuestLogin);
			Host.Frame();
		}

		// Five hearts allow five starts, and the sixth finds none and opens the heart shop.
		for (int i = 0; i < 5; i++) Assert.Equal(MessageID.StartHeartCheckPass, Start());
		Assert.Equal(MessageID.HeartShop_Show, Start());

		Restart();
		// Rewinding 1800 seconds returns exactly one heart, so one start passes and the next shows
		// the shop.
		Age("Guest_Heart", 1800);
		Assert.Equal(MessageID.StartHeartCheckPass, Start());
		Assert.Equal(MessageID.HeartShop_Show, Start());

		// Unlimited hearts refill to five, and a start spends none while they last.
		controller.User.EnableHeartUnlimited();
		Assert.Equal(5, controller.User.HeartInfo.Value);
		Assert.Equal(MessageID.StartHeartCheckPass, Start());
		Assert.Equal(5, controller.User.HeartInfo.Value);
		Restart();
		// About 7200 seconds, two hours, remain after the reload.
		Assert.InRange(controller.User.HeartUnlimitedInfo.LeftChargeSecond, 7190, 7200);

		// Once the two hours are aged away, the reload drops HeartUnlimitedInfo and the next start
		// spends a heart again, going from 5 to 4.
		Age("Guest_HeartUnlimited", 7200);
		Restart();
		Assert.Equal(MessageID.StartHeartCheckPass, Start());
		Assert.Null(controller.User.HeartUnlimitedInfo);
		Assert.Equal(4, controller.User.HeartInfo.Value);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Charge_HeartsOneByOneUpToMax_FreeCoinsAllAtOnce()
	{
		World.Reset();
		var user = Load("c");
		user.HeartInfo.SpandValue();
		user.HeartInfo.SpandValue();
		Assert.Equal(3, user.HeartInfo.Value);
		Assert.InRange(user.HeartInfo.LeftChargeSecond, 1798, 1800);

		// Rewinding 1860 seconds, 31 minutes, returns one heart and leaves 1800 - 60 = 1740
		// seconds on the next one.
		Age("c_Heart", 1860);
		user = Load("c");
		Assert.Equal(4, user.HeartInfo.Value);
		Assert.InRange(user.HeartInfo.LeftChargeSecond, 1738, 1740);
		// Five hours cover both missing hearts, and the count stops at five.
		Age("c_Heart", 5 * 3600);
		Assert.Equal(5, Load("c").HeartInfo.Value);

		// the free coin timer starts only once both are taken, then gives both back
		user.ShopFreeCoinInfo.SpandValue();
		Assert.Equal((1, 0), (user.ShopFreeCoinInfo.Value, user.ShopFreeCoinInfo.LeftChargeSecond));
		user.ShopFreeCoinInfo.SpandValue();
		Assert.Equal(0, user.ShopFreeCoinInfo.Value);
		// With both coins taken, a 3000-second timer runs.
		Assert.InRange(user.ShopFreeCoinInfo.LeftChargeSecond, 2998, 3000);
		// Rewinding 2990 seconds leaves 10 to go, so no coin is back yet; the last 10 seconds
		// return both coins at once.
		Age("c_ShopFreeCoin", 2990);
		Assert.Equal(0, Load("c").ShopFreeCoinInfo.Value);
		Age("c_ShopFreeCoin", 10);
		Assert.Equal(2, Load("c").ShopFreeCoinInfo.Value);
	}

	[Fact]
	public void Achievements_CountedFromPlay_ClaimPaysTierAndMovesOn()
	{
		World.Reset();
		Levels(2);
		// The private achievement table is filled through reflection and emptied in finally, so
		// later tests find it empty again.
		var table = (Dictionary<int, SData_Achievement>)typeof(AchievementSDataManager).GetField("_dataList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AchievementSDataManager.Instance);
		try
		{
			// 1 cleared level, 2 total score, 3 candies, 4 games, 5 donuts, 6 visits
			for (int id = 1; id <= 6; id++)
			{
				// Each of the six achievements gets tiers at 1 and 3 that pay 10 and 30 coins.
				table[id] = new SData_Achievement() { ID = id, LimitedList = { 1, 3 }, RewardList = { 10, 30 } };
			}
			UIMainArchievementButton button = null;
			Host.Build(() =>
			{
				new GameObject("User").AddComponent<UserController>();
				var go = new GameObject("Achievement");
				go.AddComponent<Button>();
				button = Host.Fill(go.AddComponent<UIMainArchievementButton>());
			});
			var probe = MessageTests.Probe.Make();
			Host.Run(0.1f);
			// Before any play, only one achievement has reached its first tier.
			Assert.Equal("1", button.NoticeNumber.text);

			// One game, one candy, one donut and a clear of level 1 for 500 points bring all six
			// to their first tier.
			probe.Send(MessageID.Level_Info, new Msg_LevelInfo());
			probe.Send(MessageID.Block_Broken);
			probe.Send(MessageID.Ball_Shot);
			probe.Send(MessageID.GameClear_Info, new Msg_GameClear() { Level = 1, Score = 500, StarCount = 3 });
			Host.Frame();
			// The button is toggled off and on so that it shows the new count.
			button.gameObject.SetActive(false);
			button.gameObject.SetActive(true);
			Host.Run(0.1f);
			Assert.True(button.Badge.activeSelf);
			Assert.Equal("6", button.NoticeNumber.text);

			var user = Load(UserDataManager.User_Guest);
			// Claiming candy tier 1 pays 10, giving 100 + 10 = 110; a second claim fails while the
			// count of 1 is below the next limit of 3.
			Assert.True(user.CheckRewardArchievementData(3, out ArchievementData candy));
			Assert.Equal((110, 1), (user.Coin, candy.ProvideNumber));
			Assert.False(user.CheckRewardArchievementData(3, out candy));
			// Five achievements are still waiting to be claimed.
			Assert.Equal(5, user.ArchievementRewardCount);

			user.UpdateStat_BrockenCandy();
			user.UpdateStat_BrockenCandy();
			// Three candies reach tier 2, so candy counts again, making 6.
			Assert.Equal(6, user.ArchievementRewardCount);
			Assert.True(user.CheckRewardArchievementData(3, out candy));
			// Tier 2 pays 30, giving 110 + 30 = 140.
			Assert.Equal(140, user.Coin);
			// every tier paid: no longer counted
			Assert.Equal(5, Load(UserDataManager.User_Guest).ArchievementRewardCount);
			// Index 2 holds achievement 3, with both of its tiers provided.
			Assert.Equal(2, Load(UserDataManager.User_Guest).ArchievementDataList[2].ProvideNumber);
			Assert.Empty(Host.Exceptions);
		}
		finally
		{
			table.Clear();
		}
	}
}
