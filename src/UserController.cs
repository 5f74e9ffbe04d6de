using UnityEngine;
using JsonFx.Json;

/// <summary>
/// Persistent owner of the signed-in user: answers the sign-in chain, the user requests and the
/// progress and play-stat messages through UserData.
/// </summary>
public class UserController : MessageListener
{
	private UserDataManager _userDataManager = new UserDataManager();
	private UserData _user;
	private string _snsID = string.Empty;

	/// <summary>
	/// With no user set, the one of the last Facebook sign-in (LastLoginType 2) is made, else the
	/// guest.
	/// </summary>
	public UserData User
	{
		get
		{
			if (null == _user)
			{
				SetUser(_userDataManager.SetUser((int)NetController.LoginType.Facebook == PlayerPrefs.GetInt(PlayerPrefsKey.LastLoginType, (int)NetController.LoginType.Guest) ? PlayerPrefs.GetString(PlayerPrefsKey.LastLoginUserID, string.Empty) : UserDataManager.User_Guest));
			}

			return _user;
		}
	}

	protected override void AwakeImpl()
	{
		base.AwakeImpl();

		DontDestroyOnLoad(gameObject);
	}

	protected override void AddMessageListener()
	{
		base.AddMessageListener();

		AddListener(MessageID.Net_GuestLogin);
		AddListener(MessageID.Net_FacebookLogin);
		AddListener(MessageID.LoginComplete);
		AddListener(MessageID.LoginFailed);
		AddListener(MessageID.User_SetSNSID);
		AddListener(MessageID.SetNewUser);
		AddListener(MessageID.Net_Loaded);
		AddListener(MessageID.Friend_Reset);
		AddListener(MessageID.Friend_Add);
		AddListener(MessageID.Net_LoginCheckFriendUpdate);
		AddListener(MessageID.Net_Receive_FriendScores);
		AddListener(MessageID.Net_SaveReady);
		AddListener(MessageID.Net_FacebookLogout);
		AddListener(MessageID.Request_StartHeartCheck);
		AddListener(MessageID.Request_LastPlayLevel);
		AddListener(MessageID.Request_BoostUse);
		AddListener(MessageID.Request_ArchievementRewardCount);
		AddListener(MessageID.GameClear_Info);
		AddListener(MessageID.BoostUnlock_Check);
		AddListener(MessageID.FortuneReward);
		AddListener(MessageID.Coupon_Apply);
		AddListener(MessageID.Level_Info);
		AddListener(MessageID.Block_Broken);
		AddListener(MessageID.Ball_Shot);
		AddListener(MessageID.MapMark_CreateCheck);
	}

	protected override void OnMessage(MessageID msgID, object sender, object data)
	{
		base.OnMessage(msgID, sender, data);

		switch (msgID)
		{
			case MessageID.Net_GuestLogin:
			case MessageID.Net_FacebookLogin:
				_user = null;
				_snsID = string.Empty;
				break;

			case MessageID.LoginComplete:
				if (Singleton<SceneController>.Instance.CurrentLoadScene.Equals(SceneController.Scene.Login))
				{
					Singleton<SceneController>.Instance.LoadScene(SceneController.Scene.Main);
				}
				break;

			// A Facebook link declined on the Login scene goes on as the guest (LastLoginType 1), as a
			// declined sign-in outside the Main scene does.
			case MessageID.LoginFailed:
				SendMessage(MessageID.Popup_ShowToast, new Msg_Popup() { Text = TextManager.Instance.GetText(TextManager.Text.LoginFailed) });
				if (Singleton<SceneController>.Instance.CurrentLoadScene.Equals(SceneController.Scene.Login))
				{
					SendMessage(MessageID.Net_GuestLogin);
				}
				break;

			case MessageID.User_SetSNSID:
				_snsID = (string)data;
				break;

			case MessageID.SetNewUser:
			case MessageID.Net_Loaded:
				Msg_PlayerLoadData loadData = data as Msg_PlayerLoadData;
				SetUser(null == loadData ? _userDataManager.SetUser((string)data) : _userDataManager.LoadUser(loadData.PlayerID, loadData.LoadData));
				SendMessage(MessageID.Net_LevelRegist, new Msg_LevelRegist() { FBID = User.SNSID, FriendIDList = User.FriendIDList, LevelList = User.LevelDataList });
				break;

			case MessageID.Friend_Reset:
				User.ResetFriend();
				break;

			case MessageID.Friend_Add:
				Msg_AddFriend friend = data as Msg_AddFriend;
				User.AddFriend(friend.SNSID, friend.Name);
				break;

			case MessageID.Net_LoginCheckFriendUpdate:
				if (User.FriendUpdate)
				{
					User.FriendUpdate = false;
					SendMessage(MessageID.Net_UpdateFriendList, User.FriendIDList);
				}
				else
				{
					SendMessage(MessageID.Net_GameFriendInfo);
				}
				break;

			case MessageID.Net_Receive_FriendScores:
				Msg_FriendScore friendScore = data as Msg_FriendScore;
				for (int i = 0; i < friendScore.FriendScoreList.Count; ++i)
				{
					User.SetFriendScoreList(friendScore.FriendScoreList[i].SNSID, friendScore.FriendScoreList[i].LevelScoreList, friendScore.GuestMode);
				}
				break;

			case MessageID.Net_SaveReady:
				SendMessage(MessageID.Net_Save, User.GetData());
				break;

			case MessageID.Net_FacebookLogout:
				SendMessage(MessageID.Net_Save_LogOut, User.GetData());
				break;

			// Unlimited hearts pass without spending one; otherwise a heart is spent, and with none
			// left the heart shop is shown instead.
			case MessageID.Request_StartHeartCheck:
				if (null != User.HeartUnlimitedInfo)
				{
					SendMessage(MessageID.StartHeartCheckPass);
				}
				else if (0 < User.HeartInfo.Value)
				{
					User.HeartInfo.SpandValue();
					SendMessage(MessageID.StartHeartCheckPass);
				}
				else
				{
					SendMessage(MessageID.HeartShop_Show);
				}
				break;

			case MessageID.Request_LastPlayLevel:
				SendMessage(MessageID.LastPlayLevel, User.LastPlayLevel);
				break;

			case MessageID.Request_BoostUse:
				BoostData usedBoost = null;
				if (User.UseBoost((int)data, out usedBoost))
				{
					SendMessage(MessageID.Boost_Used, new Msg_BoostUsed() { BoostData = usedBoost });
				}
				break;

			case MessageID.Request_ArchievementRewardCount:
				SendMessage(MessageID.Archievement_RewardCount, User.ArchievementRewardCount);
				break;

			case MessageID.GameClear_Info:
				Msg_GameClear clearInfo = data as Msg_GameClear;
				User.LevelClear(clearInfo.Level, clearInfo.Score, clearInfo.StarCount, clearInfo.LastLevel);
				break;

			case MessageID.BoostUnlock_Check:
				BoostData unlockedBoost = null;
				User.UnlockCheckBoost((int)data, out unlockedBoost);
				break;

			// A wheel reward or a coupon's reward, the latter as JSON such as {"BoostID":2} or
			// {"Coin":100}: one boost of BoostID and Coin coins.
			case MessageID.FortuneReward:
			case MessageID.Coupon_Apply:
				Msg_FortuneReward reward = data as Msg_FortuneReward;
				if (null == reward)
				{
					reward = JsonReader.Deserialize<Msg_FortuneReward>((string)data);
				}
				User.AddBoost(reward.BoostID, 1);
				User.AddCoin(reward.Coin);
				SendMessage(MessageID.Net_UpdateCoin, User.Coin);
				break;

			case MessageID.Level_Info:
				User.UpdateStat_Games();
				break;

			case MessageID.Block_Broken:
				User.UpdateStat_BrockenCandy();
				break;

			case MessageID.Ball_Shot:
				User.UpdateStat_DonutsFired();
				break;

			// A friend whose last play level is the button's level gets a mark on that button.
			case MessageID.MapMark_CreateCheck:
				Msg_MapMarkCreateCheck markCheck = data as Msg_MapMarkCreateCheck;
				UserFriendData arrivalFriend = User.GetArrivalFriend(markCheck.Level);
				if (null != arrivalFriend)
				{
					SendMessage(MessageID.MapMark_Create, new Msg_MapMarkCreate() { Level = markCheck.Level, SNSID = arrivalFriend.SNSID, Transform = markCheck.Transform });
				}
				break;
		}
	}

	/// <summary>
	/// The Facebook ID kept from User_SetSNSID is given to the user made for that sign-in.
	/// </summary>
	private void SetUser(UserData user)
	{
		_user = user;
		if (false == string.IsNullOrEmpty(_snsID))
		{
			_user.SNSID = _snsID;
		}
	}
}
