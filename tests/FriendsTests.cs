using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GameSparks.Core;
using UnityEngine;
using Xunit;

public class FriendsTests
{
	// Signs "me" in with Facebook through the scenes the example builds, with game friends a and
	// b and invitable friends c and d, up to the map.
	static FB_StandInAccount SignIn(params FB_UserInfo[] friends)
	{
		var account = new FB_StandInAccount("me", "Me");
		// Friends passed in replace the default Ann and Bob; the invitable Cid and Dee are added
		// either way.
		account.Friends.AddRange(0 < friends.Length ? friends : new[] { new FB_UserInfo("a", "Ann"), new FB_UserInfo("b", "Bob") });
		account.InvitableFriends.Add(new FB_UserInfo("c", "Cid"));
		account.InvitableFriends.Add(new FB_UserInfo("d", "Dee"));
		FacebookStandIn.Account = account;
		PlayerPrefs.SetInt(PlayerPrefsKey.LastLoginType, 2);
		Assert.True(Scenes.RunToMap());
		return account;
	}

	// A friend window of the Main scene, opened by its show message.
	static T Window<T>(MessageID show) where T : MessageListener
	{
		MiscRig.Send(show);
		// The wait lets the window open before FindObjectOfType looks for it.
		Host.Run(0.2f);
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	static Texture2D Photo(FB_UserInfo friend) => friend.GetProfileImage(FB_ProfileImageSize.normal);

	static UIFriend[] Rows(Component window) => window.GetComponentsInChildren<UIFriend>();

	static string[] Names(Component window) => Rows(window).Select(r => r.Name.text).ToArray();

	[Fact]
	public void HeartsGoToFriendsNotSentToInTheLastSixHours()
	{
		World.Reset();
		SignIn();
		var sender = Window<UIHeartSender>(MessageID.HeartSender_Show);
		Assert.Equal(new[] { "Ann", "Bob" }, Names(sender));

		// Sent under one region and opened again under another.
		var culture = CultureInfo.CurrentCulture;
		try
		{
			// The hearts are sent under ko-KR and the list is reopened under en-US. The reopened
			// list must be empty, so the send time has to be read back the same way whatever the
			// culture.
			CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
			sender.OnClickSend();
			Host.Run(0.5f);
			// Unity's equality reports a destroyed object as null, so this checks that the window
			// closed itself after sending.
			Assert.True(sender == null);
			Assert.Equal(new[] { "me>a", "me>b" }, GSStandIn.Hearts.Select(h => h.From + ">" + h.To));

			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			Assert.Empty(Names(Window<UIHeartSender>(MessageID.HeartSender_Show)));
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
		MiscRig.Send(MessageID.HeartSender_Hide);
		Host.Run(0.5f);

		// Writing the send time 6.1 hours back in invariant culture puts it past the six-hour
		// wait, so both friends are offered again.
		PlayerPrefs.SetString("HeartSentDelay", DateTime.UtcNow.AddHours(-6.1).ToString(CultureInfo.InvariantCulture));
		Assert.Equal(new[] { "Ann", "Bob" }, Names(Window<UIHeartSender>(MessageID.HeartSender_Show)));
		Assert.Empty(Host.Exceptions);
	}

	// Ask for lives lists game and invitable friends, invite the invitable ones; both send an
	// app request to the friends still selected.
	[Theory]
	[InlineData(true, "Ann Bob Cid Dee", "b c d")]
	[InlineData(false, "Cid Dee", "d")]
	public void AskAndInviteSendToTheSelectedFriends(bool ask, string listed, string sentTo)
	{
		World.Reset();
		SignIn();
		// Called through dynamic because the two window types share no member visible here for
		// SelectAllToggle and the click methods.
		dynamic window = ask ? Window<UIAskFriend>(MessageID.AskFriend_Show) : Window<UIInvite>(MessageID.Invite_Show);
		Assert.Equal(listed, string.Join(" ", Names(window)));
		var first = Rows(window)[0].SelectToggle;

		// Clearing one row clears select-all. Select-all then sets every row, and clearing it
		// clears every row. Setting every row but the first leaves it off, and setting the first
		// turns it on. The first row is left cleared, so Ann is skipped when asking (b c d) and
		// Cid is skipped when inviting (d).
		first.isOn = false;
		Host.Run(0.1f);
		Assert.False(window.SelectAllToggle.isOn);
		window.SelectAllToggle.isOn = true;
		Host.Run(0.1f);
		Assert.True(first.isOn);
		window.SelectAllToggle.isOn = false;
		Host.Run(0.1f);
		Assert.All(Rows((Component)window), r => Assert.False(r.SelectToggle.isOn));
		foreach (var r in Rows((Component)window).Skip(1)) r.SelectToggle.isOn = true;
		Host.Run(0.1f);
		Assert.False(window.SelectAllToggle.isOn);
		first.isOn = true;
		Host.Run(0.1f);
		Assert.True(window.SelectAllToggle.isOn);
		first.isOn = false;
		Host.Run(0.1f);

		if (ask) window.OnClickAsk(); else window.OnClickInvite();
		Host.Run(0.5f);
		// Exactly one app request must go out, carrying every selected friend.
		var request = Assert.Single(FacebookStandIn.AppRequests);
		Assert.Equal(sentTo, string.Join(" ", request.To));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PhotosArriveForRowsInViewAndTheRankRowShowsRankAndScore()
	{
		World.Reset();
		SignIn();
		var invite = Window<UIInvite>(MessageID.Invite_Show);
		// The rank row gets a two-entry frame list before SetInfo gives it rank 2 and score 12345.
		var rank = MiscRig.Build<UIFriendTotalRank>(r => r.FrameList = new Sprite[2]);
		rank.SetInfo("me", "Me", 2, 12345, true);
		Host.Run(0.2f);

		var rows = Rows(invite);
		Assert.Same(Photo(FacebookStandIn.Account.InvitableFriends[0]), rows[0].Photo.sprite.texture);
		// Only the first invite row receives its photo; the second still has no sprite.
		Assert.Null(rows[1].Photo.sprite);
		Assert.Same(Photo(FacebookStandIn.Account.User), rank.Photo.sprite.texture);
		Assert.Equal("2", rank.Rank.text);
		// The score is formatted with N0 in the current culture, so 12345 shows as 12,345 under
		// en-US.
		Assert.Equal(12345.ToString("N0"), rank.Score.text);
		Assert.Empty(Host.Exceptions);
	}

	// A friend's mark stands on the button of the friend's last play level, with the
	// friend's photo; a friend with no game data gets none; the map built again keeps the marks.
	[Fact]
	public void FriendsMarksStandOnTheirLastPlayLevels()
	{
		World.Reset();
		for (int level = 1; level <= 4; level++) World.AddLevel(level, 20, "Chocolate_1", 5, 100, 200, 300);
		// Ann has three level scores and Bob one, so their marks belong on levels 3 and 1. Eve has
		// no player record, so she gets no mark.
		GSStandIn.Players["fb-a"] = new GSStandIn.Player { Id = "fb-a", FacebookId = "a", LevelScores = { 100, 100, 50 } };
		GSStandIn.Players["fb-b"] = new GSStandIn.Player { Id = "fb-b", FacebookId = "b", LevelScores = { 100 } };
		var account = SignIn(new FB_UserInfo("a", "Ann"), new FB_UserInfo("b", "Bob"), new FB_UserInfo("e", "Eve"));
		Host.Run(1f);

		void MarksOnLevels()
		{
			// Only marks whose back uses the second sprite of their list are counted, and exactly
			// two are expected: Ann's and Bob's.
			var marks = UnityEngine.Object.FindObjectsOfType(typeof(UIMark)).Cast<UIMark>().Where(m => m.Back.sprite == m.BackSpriteList[1]).ToArray();
			Assert.Equal(2, marks.Length);
			foreach (var (friend, level) in new[] { (account.Friends[0], 3), (account.Friends[1], 1) })
			{
				// Each friend's mark is found by its photo texture and must sit exactly on that
				// level's button.
				var mark = Assert.Single(marks, m => Photo(friend) == m.Photo.sprite?.texture);
				var button = UnityEngine.Object.FindObjectsOfType(typeof(UILevelButton)).Cast<UILevelButton>().Single(b => "Level" + level == b.transform.parent.name);
				Assert.Equal(button.transform.position, mark.transform.position);
			}
		}
		MarksOnLevels();

		// Going to the Game window and back to Main rebuilds the map; the marks must stand where
		// they were.
		MiscRig.Send(MessageID.WindowUI_Game);
		Host.Run(0.5f);
		MiscRig.Send(MessageID.WindowUI_Main, new Msg_MainWindow() { ScreenLevel = 1, PlayedLevel = 1 });
		Host.Run(1f);
		MarksOnLevels();
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SavedFriendLoadsBack()
	{
		World.Reset();
		// A second UserDataManager reads back the same user. The friend must keep its name, count
		// as a game user and total 10 + 20 = 30.
		var user = new UserDataManager().SetUser("fb-me");
		user.AddFriend("a", "Ann");
		user.SetFriendScoreList("a", new List<int> { 10, 20 }, false);

		var friend = new UserDataManager().SetUser("fb-me").GetFriendData("a");
		Assert.Equal("Ann", friend.Name);
		Assert.True(friend.GameUser);
		Assert.Equal(30, friend.GetTotalScore());
	}
}
