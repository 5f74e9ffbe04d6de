using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using UnityEngine;
using Xunit;

public class FriendsTests
{
	// Signs "me" in with Facebook through NetController and UserController, with game friends
	// a and b and invitable friends c and d.
	static void SignIn()
	{
		var account = new FB_StandInAccount("me", "Me");
		account.Friends.Add(new FB_UserInfo("a", "Ann"));
		account.Friends.Add(new FB_UserInfo("b", "Bob"));
		account.InvitableFriends.Add(new FB_UserInfo("c", "Cid"));
		account.InvitableFriends.Add(new FB_UserInfo("d", "Dee"));
		FacebookStandIn.Account = account;
		MiscRig.Build<UserController>(null, false, typeof(NetController));
		var done = MiscRig.Listen(MessageID.LoginComplete);
		MiscRig.Send(MessageID.Net_FacebookLogin);
		Assert.True(Host.RunUntil(() => done.Has(MessageID.LoginComplete), 5f));
	}

	// A friend window with its pool of "UIFriend" rows (listed friends start selected), the
	// select-all toggle and each row's toggle wired as in the scene, under a canvas scale that
	// puts the first row in view.
	static T Window<T>(MessageID show) where T : MessageListener
	{
		var prefab = Host.CreatePrefab("UIFriend");
		var row = prefab.AddComponent<UIFriend>();
		row.IconList = new Sprite[2];
		row.FrameList = new Sprite[2];
		Host.Fill(row).SelectToggle.isOn = true;
		T window = MiscRig.Build<T>(w =>
		{
			w.transform.localScale = Vector3.one * 0.01f;
			w.GetComponent<ObjectSpawnPool>().PrefabList = new[] { prefab };
			Host.Fill(w);
		}, false, typeof(RectTransform), typeof(ObjectSpawnPool));
		dynamic all = window;
		all.SelectAllToggle.isOn = true;
		((UnityEngine.UI.Toggle)all.SelectAllToggle).onValueChanged.AddListener(_ => all.OnToggleValueChange());
		MiscRig.Send(show);
		Host.Run(0.2f);
		foreach (var r in Rows(window)) r.SelectToggle.onValueChanged.AddListener(_ => r.OnToggleValueChange());
		return window;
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

		sender.OnClickSend();
		Host.Run(0.5f);
		Assert.True(sender == null);
		Assert.Equal(new[] { "me>a", "me>b" }, GSStandIn.Hearts.Select(h => h.From + ">" + h.To));

		Assert.Empty(Names(Window<UIHeartSender>(MessageID.HeartSender_Show)));
		MiscRig.Send(MessageID.HeartSender_Hide);
		Host.Run(0.5f);

		PlayerPrefs.SetString("HeartSentDelay", DateTime.UtcNow.AddHours(-6.1).ToString());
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
		dynamic window = ask ? Window<UIAskFriend>(MessageID.AskFriend_Show) : Window<UIInvite>(MessageID.Invite_Show);
		Assert.Equal(listed, string.Join(" ", Names(window)));
		var first = Rows(window)[0].SelectToggle;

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
		var rank = MiscRig.Build<UIFriendTotalRank>(r => r.FrameList = new Sprite[2]);
		rank.SetInfo("me", "Me", 2, 12345, true);
		Host.Run(0.2f);

		var rows = Rows(invite);
		Assert.Same(Photo(FacebookStandIn.Account.InvitableFriends[0]), rows[0].Photo.sprite.texture);
		Assert.Null(rows[1].Photo.sprite);
		Assert.Same(Photo(FacebookStandIn.Account.User), rank.Photo.sprite.texture);
		Assert.Equal("2", rank.Rank.text);
		Assert.Equal(12345.ToString("N0"), rank.Score.text);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SavedFriendLoadsBack()
	{
		World.Reset();
		var user = new UserDataManager().SetUser("fb-me");
		user.AddFriend("a", "Ann");
		user.SetFriendScoreList("a", new List<int> { 10, 20 }, false);

		var friend = new UserDataManager().SetUser("fb-me").GetFriendData("a");
		Assert.Equal("Ann", friend.Name);
		Assert.True(friend.GameUser);
		Assert.Equal(30, friend.GetTotalScore());
	}
}
