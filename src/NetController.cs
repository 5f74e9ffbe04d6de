/*
 * Connects the game's message bus to Facebook and the GameSparks backend: OnMessage turns incoming
 * message ids into Facebook SDK calls or GameSparks requests, and their asynchronous callbacks
 * reply with further messages. A Facebook login runs as a chain of one-shot callbacks (init, auth,
 * user data), hands the Facebook token to GameSparks, and then loads the friend and
 * invitable-friend lists; three flags record these three loads so Net_FacebookFriendInfo goes out
 * once all have finished. Several steps continue by sending ids this class also listens for, such
 * as Net_GameSparkLogin and Net_GameSparkLoginComplete. Most backend calls do nothing while the
 * login type is Guest, and many also need an authenticated GameSparks session. The current user,
 * the friend lists and cached profile sprites are fields shared by all these callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SA.Common.Pattern;
using SA.Android.Vending.Billing;
using GameSparks.Core;

public class NetController : MessageListener {

    /// <summary>
    /// Cast to int and stored under the "LastLoginType" preference, so the order of the members
    /// fixes the stored numbers.
    /// </summary>
    public enum LoginType
    {
        None,
        Guest,
        Facebook,
    }

    public delegate void ResultConnection(bool succeed);

    /// <summary>
    /// Starts as Guest, so every GameSparks method that checks the login type skips its request
    /// until LoginFacebook switches this to Facebook.
    /// </summary>
    private LoginType _loginType = LoginType.Guest;
    /// <summary>
    /// Set only after a Facebook user-data load succeeds; null makes Net_GameSparkLogin fall back
    /// and makes the friend-score, heart and mail requests return early.
    /// </summary>
    private FB_UserInfo _myUserInfo = null;
    /// <summary>
    /// Null means "not loaded yet"; a list, even an empty one, means a load succeeded, and the
    /// request methods only ask Facebook again while these stay null.
    /// </summary>
    private List<FB_UserInfo> _gameFriendList = null;
    private List<FB_UserInfo> _gameInviteFriendList = null;

    /// <summary>
    /// True while a Facebook list request is in flight, so repeated Net_GameSparkLoginComplete
    /// messages cannot start a second request or subscribe the callback twice.
    /// </summary>
    private bool _gameFriendListRequest = false;
    private bool _gameInviteFriendListRequest = false;

    //1: UserInfo取得, 2: friendsList取得, 3: InvitableFriendsList取得
    private bool _facebookLoadCheck1 = false;
    private bool _facebookLoadCheck2 = false;
    private bool _facebookLoadCheck3 = false;


    /// <summary>
    /// Maps a Facebook id to its user for both lists, so Net_SNSPhoto can find anyone by id;
    /// LoginFacebook clears it so ids from an earlier login are not added again.
    /// </summary>
    private Dictionary<string, FB_UserInfo> _gameAllFriendDic = new Dictionary<string, FB_UserInfo>();
    /// <summary>
    /// Caches the sprite built from each loaded profile image by Facebook id, so a repeated
    /// Net_SNSPhoto for the same id answers at once without another download.
    /// </summary>
    private Dictionary<string, Sprite> _photoDic = new Dictionary<string, Sprite>();

        
    protected override void AwakeImpl()
    {
        base.AwakeImpl();

        GS.GameSparksAvailable += OnGameSparksConnected;
    }

    /// <summary>
    /// Registers all 25 ids handled by the switch in OnMessage, including ids this class sends to
    /// drive its own login chain, such as Net_GameSparkLogin, Net_GameSparkLoginComplete, Net_Load
    /// and Net_FacebookFriendInfo.
    /// </summary>
    protected override void AddMessageListener()
    {
        base.AddMessageListener();

        AddListener(MessageID.Net_GuestLogin);
        AddListener(MessageID.Net_FacebookLogin);
        AddListener(MessageID.Net_FacebookLink);
        AddListener(MessageID.Net_GameSparkLogin);
        AddListener(MessageID.Net_GameSparkLoginComplete);
        AddListener(MessageID.Net_Load);
        AddListener(MessageID.Net_Save);
        AddListener(MessageID.Net_Save_LogOut);
        AddListener(MessageID.Net_LevelRegist);
        AddListener(MessageID.Net_GameFriendInfo);
        AddListener(MessageID.Net_UpdateFriendList);
        AddListener(MessageID.Net_FacebookFriendInfo);
        AddListener(MessageID.Net_FacebookLogout);
        AddListener(MessageID.Net_UpdateCoin);
        AddListener(MessageID.Net_LevelClear);
        AddListener(MessageID.Net_CouponCheck);
        AddListener(MessageID.Net_PurchaseCheck);
        AddListener(MessageID.Net_SNSPhoto);
        AddListener(MessageID.Request_FriendList);
        AddListener(MessageID.Request_InviteFriendList);
        AddListener(MessageID.Request_AllFriendList);
        AddListener(MessageID.Net_FriendInvite);
        AddListener(MessageID.Net_FriendAsk);
        AddListener(MessageID.Net_FriendSendHeart);
        AddListener(MessageID.Net_MailRead);
    }

    /// <summary>
    /// Dispatches each registered message id; data is cast per id (string, int, List&lt;string&gt;
    /// or a Msg_ type), so a sender must pass the type its case expects.
    /// </summary>
    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);

        switch (msgID)
        {
            case MessageID.Net_GuestLogin:

                Debug.Log("Net_GuestLogin");

                // Guest login finishes at once without contacting GameSparks; clearing
                // "LastLoginGameID" means a later Facebook login will not match the stored id and
                // takes the account-change path in ResultFacebookGameSparks.
                _loginType = LoginType.Guest;

                PlayerPrefs.SetInt("LastLoginType", (int)LoginType.Guest);
                PlayerPrefs.SetString("LastLoginGameID", string.Empty);
                SendMessage(MessageID.LoginComplete, null);

                break;

            case MessageID.Net_FacebookLogin:

                Debug.Log("Net_FacebookLogin");

                LoginFacebook();

                break;


            case MessageID.Net_FacebookLink:

                // Only the stored preference changes here; _loginType keeps its value until a
                // login message is handled after the Login scene loads.
                PlayerPrefs.SetInt("LastLoginType", (int)LoginType.Facebook);

                Singleton<SceneController>.Instance.LoadScene(SceneController.Scene.Login);

                break;


            case MessageID.Net_FacebookLogout:

                SendMessage(MessageID.Loading_Show, null);
                // Stores Guest and clears the last game id before logging out of Facebook, so the
                // stored state no longer names the previous player.
                PlayerPrefs.SetInt("LastLoginType", (int)LoginType.Guest);
                PlayerPrefs.SetString("LastLoginGameID", string.Empty);
                LogoutFacebook();

                break;
               
            case MessageID.Net_UpdateCoin:

                GS_UpdateCoin((int)data);

                break;

            case MessageID.Net_LevelClear:

                Msg_NetLevelClear levelClearData = data as Msg_NetLevelClear;
                GS_LevelClear(levelClearData.Level, levelClearData.Score);

                break;

            case MessageID.Net_GameSparkLogin:

                // Goes to GameSparks only when the Facebook user data has loaded; OnUserDataLoaded
                // sends this id even after an error, and then _myUserInfo is null and the fallback
                // below runs.
                if (SPFacebook.Instance.IsLoggedIn == true && _myUserInfo != null)
                {
                    LoginGameSparksFacebook(SPFacebook.Instance.userInfo.Id, SPFacebook.Instance.AccessToken);
                }
                else
                {
                    // Outside the Main scene the game still continues with LoginComplete; inside
                    // Main the same failure is reported as LoginFailed.
                    if (!Singleton<SceneController>.Instance.LastLoadScene.Equals(SceneController.Scene.Main))
                    {
                        SendMessage(MessageID.LoginComplete, null);
                    }
                    else
                    {
                        SendMessage(MessageID.LoginFailed, null);
                    }
                    
                }
                break;

            case MessageID.Net_GameSparkLoginComplete:

                // Starts both Facebook list loads; each one, when done or skipped, sets its load
                // flag, which can complete the three-flag check.
                RequestGameFriendListRequest();
                RequestGameInviteFriendListRequest();

                break;

            case MessageID.Net_GameFriendInfo:

                // Requests received hearts and friend scores together; GS_FriendScores is the step
                // that sends LoginComplete for a logged-in Facebook user.
                GS_MailReceive();
                GS_FriendScores();
                break;

            case MessageID.Net_Load:

                GS_Load((string)data);

                break;

            case MessageID.Net_Save:

                GS_Save((string)data, false);
                break;

            case MessageID.Net_Save_LogOut:

                GS_Save((string)data, true);

                break;

            case MessageID.Net_LevelRegist:
                
                GS_LevelRegist(data as Msg_LevelRegist);
                break;

            case MessageID.Net_UpdateFriendList:
                GS_MailReceive();
                GS_FriendUpdate(data as List<string>);

                break;

            case MessageID.Net_FacebookFriendInfo:

                if (_gameFriendList != null)
                {
                    Debug.Log("Net_FacebookFriendInfo");

                    // Friend_Reset comes first so the receivers rebuild their list instead of
                    // appending the same friends again on a repeated load.
                    SendMessage(MessageID.Friend_Reset);
                    
                    for (int i = 0; i < _gameFriendList.Count; i++)
                    {
                        SendMessage(MessageID.Friend_Add, new Msg_AddFriend() { SNSID = _gameFriendList[i].Id, Name = _gameFriendList[i].Name });
                    }
                }

                // Sent even when the friend list is null, such as after a failed friends load, so
                // the login flow continues either way.
                SendMessage(MessageID.Net_LoginCheckFriendUpdate);

                break;

            case MessageID.Net_CouponCheck:
                var coupon = (string)data;
                // The code is lowercased before it is sent, so "ABC123" and "abc123" reach the
                // backend as the same "abc123".
                coupon = coupon.ToLower();
                SendMessage(MessageID.UIInputDefender_Disable);
                // Without a session, only a guest can get one here through device authentication
                // before the check; any other login type gets a connection-error toast and no
                // check.
                if (!GS.Authenticated)
                {
                    switch (_loginType)
                    {
                        case LoginType.Guest:

                            new GameSparks.Api.Requests.DeviceAuthenticationRequest().Send((response) =>
                            {
                                if (!response.HasErrors)
                                {
                                    GS_CouponCheck(coupon);
                                }
                                else
                                {
                                    SendMessage(MessageID.Popup_ShowToast, new Msg_Popup { Text = TextManager.Instance.GetText(TextManager.Text.ConnectionError) });
                                }
                            });

                            break;

                        default:

                            SendMessage(MessageID.Popup_ShowToast, new Msg_Popup { Text = TextManager.Instance.GetText(TextManager.Text.ConnectionError) });

                            break;
                    }
                }
                else
                {
                    GS_CouponCheck(coupon);
                }

                break;

            case MessageID.Net_PurchaseCheck:

                Msg_PurchaseCheck msgData = data as Msg_PurchaseCheck;
                // Same authentication rule as the coupon check: a guest authenticates by device
                // first, other login types without a session only see the error toast.
                if (!GS.Authenticated)
                {
                    switch (_loginType)
                    {
                        case LoginType.Guest:

                            new GameSparks.Api.Requests.DeviceAuthenticationRequest().Send((response) =>
                            {
                                if (!response.HasErrors)
                                {
                                    // msgData is captured by the callback, so the signature and
                                    // signed data from this message are verified once
                                    // authentication answers.
                                    GS_Android_PurcharceCheck(msgData.Signature, msgData.SignedData);
                                }
                                else
                                {
                                    SendMessage(MessageID.Popup_ShowToast, new Msg_Popup { Text = TextManager.Instance.GetText(TextManager.Text.ConnectionError) });
                                }
                            });

                            break;

                        default:

                            SendMessage(MessageID.Popup_ShowToast, new Msg_Popup { Text = TextManager.Instance.GetText(TextManager.Text.ConnectionError) });

                            break;
                    }
                }
                else
                {
                    GS_Android_PurcharceCheck(msgData.Signature, msgData.SignedData);
                }

                break;

            case MessageID.Net_SNSPhoto:

                if (SPFacebook.Instance.IsLoggedIn == true)
                {
                    string requestId = (string)data;
                    FB_UserInfo user = null;

                    // TryGetValue leaves user null when the id is not one of the loaded friends;
                    // the current user is checked next because it is never put in the friend map.
                    _gameAllFriendDic.TryGetValue(requestId, out user);

                    if (user == null)
                    {
                        if (_myUserInfo != null && _myUserInfo.Id.Equals(requestId))
                        {
                            user = _myUserInfo;
                        }
                    }

                    if (user != null)
                    {
                        Sprite face = null;
                        _photoDic.TryGetValue(requestId, out face);

                        // No cached sprite yet: the load is asynchronous and OnLoadProfileImage
                        // sends Net_SNSPhoto_Loaded later; with a cached one the reply is sent
                        // straight away.
                        if (null == face)
                        {
                            // The handler removes itself in OnLoadProfileImage, so each load
                            // request keeps one subscription for exactly one callback.
                            user.OnProfileImageLoaded += OnLoadProfileImage;
                            user.LoadProfileImage(FB_ProfileImageSize.normal);
                        }
                        else
                        {
                            Msg_PhotoLoaded msg = new Msg_PhotoLoaded()
                            {
                                SNSID = user.Id,
                                Photo = face
                            };

                            SendMessage(MessageID.Net_SNSPhoto_Loaded, msg);
                        }
                    }
                }

                break;

            case MessageID.Request_FriendList:

                if (_gameFriendList != null)
                {
                    Msg_FriendList friendList = new Msg_FriendList();

                    for (int i = 0; i < _gameFriendList.Count; i++)
                    {
                        Msg_FriendList.Friend friend = new Msg_FriendList.Friend
                        {
                            Name = _gameFriendList[i].Name,
                            SNSID = _gameFriendList[i].Id,
                        };
                        friendList.FriendList.Add(friend);
                    }

                    // Nothing is sent while the list is null, so a requester gets no reply until
                    // the Facebook friends load has succeeded.
                    SendMessage(MessageID.FriendList, friendList);
                }

                break;

            case MessageID.Request_InviteFriendList:

                if (_gameInviteFriendList != null)
                {
                    Msg_FriendList friendList = new Msg_FriendList();

                    for (int i = 0; i < _gameInviteFriendList.Count; i++)
                    {
                        Msg_FriendList.Friend friend = new Msg_FriendList.Friend
                        {
                            Name = _gameInviteFriendList[i].Name,
                            SNSID = _gameInviteFriendList[i].Id,
                        };
                        friendList.FriendList.Add(friend);
                    }

                    SendMessage(MessageID.InviteFriendList, friendList);
                }

                break;

            case MessageID.Request_AllFriendList:

                // Unlike the two requests above, this always replies, with friends first and
                // invitable friends after, possibly an empty list when neither has loaded.
                Msg_FriendList allFriendList = new Msg_FriendList();

                if (_gameFriendList != null)
                {
                    for (int i = 0; i < _gameFriendList.Count; i++)
                    {
                        Msg_FriendList.Friend friend = new Msg_FriendList.Friend
                        {
                            Name = _gameFriendList[i].Name,
                            SNSID = _gameFriendList[i].Id
                        };
                        allFriendList.FriendList.Add(friend);
                    }
                }

                if (_gameInviteFriendList != null)
                {
                    for (int i = 0; i < _gameInviteFriendList.Count; i++)
                    {
                        Msg_FriendList.Friend friend = new Msg_FriendList.Friend
                        {
                            Name = _gameInviteFriendList[i].Name,
                            SNSID = _gameInviteFriendList[i].Id
                        };
                        allFriendList.FriendList.Add(friend);
                    }
                }

                SendMessage(MessageID.AllFriendList, allFriendList);

                break;

            case MessageID.Net_FriendInvite:

                {
                    List<string> userID = data as List<string>;

                    string chooseFilter = "";

                    // Passes the chosen ids with a localized message text; data must be a
                    // List<string>, because ToArray is called on it directly.
                    SPFacebook.Instance.SendInvite("Hello", TextManager.Instance.GetText(TextManager.Text.IPlayGamesTogether), chooseFilter, userID.ToArray());
                }
                break;

            case MessageID.Net_FriendAsk:

                {
                    List<string> userID = data as List<string>;

                    string chooseFilter = "";

                    SPFacebook.Instance.SendInvite("Hello", TextManager.Instance.GetText(TextManager.Text.PleaseSendSomeLives), chooseFilter, userID.ToArray());
                }

                break;


            case MessageID.Net_FriendSendHeart:

                GS_HeartSend(data as List<string>);
                break;


            case MessageID.Net_MailRead:
                // Input is blocked before the heart request, and GS_MailRead sends
                // UIInputDefender_Disable on each of its paths, including the early return and
                // both network results.
                this.SendMessage(MessageID.UIInputDefender_Enable);
                GS_MailRead(data as List<string>);
                break;
        }
    }

    #region Facebook

    /// <summary>
    /// Resets every piece of Facebook state first, so the three load flags and lists describe only
    /// this login; the flow then goes init, auth, user data.
    /// </summary>
    private void LoginFacebook()
    {
        _facebookLoadCheck1 = false;
        _facebookLoadCheck2 = false;
        _facebookLoadCheck3 = false;

        _gameFriendListRequest = false;
        _gameInviteFriendListRequest = false;

        // Cleared here because the friend callbacks use Dictionary.Add, which throws on an id that
        // is already present.
        _gameAllFriendDic.Clear();

        _myUserInfo = null;
        _gameFriendList = null;
        _gameInviteFriendList = null;

        _loginType = LoginType.Facebook;
        
        // If the SDK is already initialized the next step runs directly; otherwise OnFBInited is
        // subscribed before Init so the completion event is not missed.
        if (SPFacebook.Instance.IsInited == true)
        {
            OnFBInited();
        }
        else
        {
            SPFacebook.OnInitCompleteAction += OnFBInited;
            SPFacebook.Instance.Init();
        }
    }

    private void OnFBInited()
    {
        // Unsubscribes first so this handler runs only once per login, even if the SDK raises the
        // init event again.
        SPFacebook.OnInitCompleteAction -= OnFBInited;

        if (SPFacebook.Instance.IsLoggedIn == true)
        {
            // OnAuth ignores its argument and reads IsLoggedIn itself, so passing null is enough
            // when a session already exists.
            OnAuth(null);
        }
        else
        {
            Debug.Log("OnFBInited Login");

            SPFacebook.OnAuthCompleteAction += OnAuth;
            SPFacebook.Instance.Login();
        }
    }

    private void OnAuth(FB_Result result)
    {
        // Removed before checking, so a later auth event from another login attempt does not run
        // this handler twice.
        SPFacebook.OnAuthCompleteAction -= OnAuth;

        if (SPFacebook.Instance.IsLoggedIn == true)
        {
            SPFacebook.OnUserDataRequestCompleteAction += OnUserDataLoaded;
            SPFacebook.Instance.LoadUserData();
        }
        else
        {
            // Failed or cancelled auth outside Main stores Guest as the last login type and
            // continues with LoginComplete; inside Main it reports LoginFailed.
            if (!Singleton<SceneController>.Instance.LastLoadScene.Equals(SceneController.Scene.Main))
            {
                PlayerPrefs.SetInt("LastLoginType", (int)LoginType.Guest);
                SendMessage(MessageID.LoginComplete, null);
            }
            else
            {
                SendMessage(MessageID.LoginFailed, null);
            }
        }
    }

    private void OnUserDataLoaded(FB_Result result)
    {
        SPFacebook.OnUserDataRequestCompleteAction -= OnUserDataLoaded;

        // On error _myUserInfo stays null from LoginFacebook, so the Net_GameSparkLogin sent next
        // takes its fallback branch instead of connecting to GameSparks.
        if (string.IsNullOrEmpty(result.Error))
        {
            _myUserInfo = SPFacebook.Instance.userInfo;

            SendMessage(MessageID.User_SetSNSID, _myUserInfo.Id);
        }
        SendMessage(MessageID.Net_GameSparkLogin);

        // Marks the first of the three loads done whether the user data succeeded or not, so the
        // check can still complete.
        _facebookLoadCheck1 = true;

        CheckComplateFacebookLoad();
    }

    private void OnLoadProfileImage(FB_UserInfo userInfo)
    {
        // Unsubscribes this user's handler so a later image load for the same user does not fire
        // it twice.
        userInfo.OnProfileImageLoaded -= OnLoadProfileImage;

        Texture2D texture = userInfo.GetProfileImage(FB_ProfileImageSize.normal);

        if (null != texture)
        {
            Rect rect = new Rect(0, 0, texture.width, texture.height);
            // The sprite covers the whole texture with a centered pivot (0.5, 0.5); for a 100 by
            // 100 image the rect is (0, 0, 100, 100).
            Sprite sprite = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f));

            // Replaces an existing entry instead of calling Add, which would throw if a sprite for
            // this id is already cached.
            if (_photoDic.ContainsKey(userInfo.Id))
            {
                _photoDic[userInfo.Id] = sprite;

            }
            else
            {
                _photoDic.Add(userInfo.Id, sprite);
            }

            Msg_PhotoLoaded msg = new Msg_PhotoLoaded()
            {
                SNSID = userInfo.Id,
                Photo = sprite
            };

            SendMessage(MessageID.Net_SNSPhoto_Loaded, msg);
        }
    }

    private void LogoutFacebook()
    {
        // Clears only the user and the lists; the friend map is cleared on the next LoginFacebook
        // and the photo cache is kept.
        _myUserInfo = null;
        _gameFriendList = null;
        _gameInviteFriendList = null;
        
        SPFacebook.Instance.Logout();
    }

    #endregion

    #region GameSparks

    private void LoginGameSparksFacebook(string fbID, string accessToken)
    {
        Debug.Log("LoginGameSparksFacebook fbID:" + fbID);

        // Links the Facebook token to the current GameSparks player and switches to an existing
        // player if one already owns that token; the result goes to ResultFacebookGameSparks.
        new GameSparks.Api.Requests.FacebookConnectRequest()
            .SetAccessToken(accessToken)
            .SetDoNotLinkToCurrentPlayer(false)
            .SetSwitchIfPossible(true)
                .Send(ResultFacebookGameSparks);
    }

    private void OnGameSparksConnected(bool isConnected)
    {
    }

    private void FacebookToGameSparks()
    {
    }

    /// <summary>
    /// Fire-and-forget: guests and unauthenticated sessions skip it silently, and the response is
    /// ignored.
    /// </summary>
    private void GS_UpdateCoin(int coin)
    {
        if (_loginType.Equals(LoginType.Guest))
        {
            return;
        }

        if (GS.Authenticated)
        {
            new GameSparks.Api.Requests.LogEventRequest()
						.SetEventKey("UPDATE_COIN")
						.SetEventAttribute("COIN", coin)
						.Send((response) => {
						});
        }
    }

    /// <summary>
    /// Same rules as GS_UpdateCoin: guests and unauthenticated sessions send nothing, and the
    /// response is not read.
    /// </summary>
    private void GS_LevelClear(int level, int score)
    {
        if (_loginType.Equals(LoginType.Guest))
        {
            return;
        }

        if (GS.Authenticated)
        {
            new GameSparks.Api.Requests.LogEventRequest()
						.SetEventKey("LEVEL_CLEAR")
						.SetEventAttribute("LEVEL", level)
                        .SetEventAttribute("SCORE", score)
						.Send((response) => {
						});
        }
    }

    private class UsedCoupon
    {
        public List<string> CodeList = new List<string>();
    }

    /// <summary>
    /// Needs an authenticated session, which the Net_CouponCheck case arranges before calling; the
    /// result arrives as couponResult in the script data.
    /// </summary>
    private void GS_CouponCheck(string coupon)
    {
        
        new GameSparks.Api.Requests.LogEventRequest()
                .SetEventKey("CHECK_COUPON")
                .SetEventAttribute("COUPON_CODE", coupon)
                .Send((response) =>
                {
                    if (!response.HasErrors)
                    {
                        // result is a nullable int from the script data, so a missing field leads
                        // to the invalid-coupon branch below.
                        var resultData = response.ScriptData.GetGSData("couponResult");
                        var result = resultData.GetInt("result");
                        var reward = resultData.GetString("reward");
                        var type = resultData.GetString("type");

                        // The analytics event is sent with the returned type before the result
                        // code is looked at, so failed codes are recorded too.
                        GameAnalytics.Instance.SendEvent(GameAnalytics.Name.Coupon, GameAnalytics.Parameter.Coupon_Use, type);
                        
                        string text = string.Empty;
                        if (result != null)
                        {
                            // Result codes: 0 applies the reward and reports success, 1 means
                            // already used, 2 expired, and any other number is treated as invalid.
                            switch (result.Value)
                            {
                                case 0:
                                    text = TextManager.Instance.GetText(TextManager.Text.CouponApplied);
                                    SendMessage(MessageID.Coupon_Apply, reward);
                                    SendMessage(MessageID.Coupon_Apply_Succeed);
                                    break;
                                case 1:
                                    text = TextManager.Instance.GetText(TextManager.Text.CouponAlreadyUsed);
                                    SendMessage(MessageID.Coupon_Apply_Faild);
                                    break;
                                case 2:
                                    text = TextManager.Instance.GetText(TextManager.Text.CouponExpired);
                                    SendMessage(MessageID.Coupon_Apply_Faild);
                                    break;
                                default:
                                    text = TextManager.Instance.GetText(TextManager.Text.CouponInvalid);
                                    SendMessage(MessageID.Coupon_Apply_Faild);
                                    break;
                            }
                        }
                        else
                        {
                            text = TextManager.Instance.GetText(TextManager.Text.CouponInvalid);
                            SendMessage(MessageID.Coupon_Apply_Faild);
                        }

                        // One toast shows the chosen text for every result on a successful
                        // response; a failed response only shows the connection error.
                        SendMessage(MessageID.Popup_ShowToast, new Msg_Popup { Text = text });
                    }
                    else
                    {
                        SendMessage(MessageID.Popup_ShowToast, new Msg_Popup { Text = TextManager.Instance.GetText(TextManager.Text.ConnectionError) });
                    }
                });
    }

    /// <summary>
    /// When logout is true, GS_Logout runs after the save response whatever it contains; a guest or
    /// unauthenticated session neither saves nor returns to the Login scene.
    /// </summary>
    private void GS_Save(string saveData, bool logout)
    {
        if (_loginType.Equals(LoginType.Guest))
        {
            return;
        }

        if (GS.Authenticated)
        {
            new GameSparks.Api.Requests.LogEventRequest()
						.SetEventKey("SAVE_DATA")
						.SetEventAttribute("DATA", saveData)
						.Send((response) => {
                                if (logout == true)
                                {
                                    GS_Logout();
                                }
						});
        }
    }
    
    private void GS_Logout()
    {
        // The Login scene loads in the callback, after the server has answered the end-session
        // request, whether or not it reported errors.
        new GameSparks.Api.Requests.EndSessionRequest().Send((response) => {
            Singleton<SceneController>.Instance.LoadScene(SceneController.Scene.Login);
        });
    }

    /// <summary>
    /// Sends LoginComplete after the response, even an error, or at once without a session; a guest
    /// or a missing Facebook user returns without sending it.
    /// </summary>
    private void GS_FriendScores()
    {
        if (_loginType.Equals(LoginType.Guest) || _myUserInfo == null)
        {
            return;
        }

        if (GS.Authenticated)
        {
            new GameSparks.Api.Requests.LogEventRequest()
						.SetEventKey("FRIEND_SCORE")
                        .SetEventAttribute("FBID", _myUserInfo.Id)
						.Send((response) => {
							if (!response.HasErrors)
							{
                                // Each entry carries a Facebook id and a list of level scores; a
                                // null friendsList sends no score message but still reaches
                                // LoginComplete below.
                                var list = response.ScriptData.GetGSDataList("friendsList");

                                if (list != null)
                                {
                                    var data = new Msg_FriendScore();
                                    data.GuestMode = false;

                                    for (int i = 0; i < list.Count; i++)
                                    {
                                        var score = new Msg_FriendScore.Data
                                        {
                                            SNSID = list[i].GetString("fbId"),
                                            LevelScoreList = list[i].GetIntList("level")
                                        };
                                        data.FriendScoreList.Add(score);
                                    }

                                    SendMessage(MessageID.Net_Receive_FriendScores, data);
                                }
							}
                            SendMessage(MessageID.LoginComplete, null);
                        });
        }
        else
        {
            SendMessage(MessageID.LoginComplete, null);
        }
    }

    /// <summary>
    /// Loads the saved data of the given player id; a successful response is forwarded as
    /// Net_Loaded, an error or a missing session as LoginFailed, and a guest gets no reply.
    /// </summary>
    private void GS_Load(string loadId)
    {
        if (_loginType.Equals(LoginType.Guest))
        {
            return;
        }

        if (GS.Authenticated)
        {
            new GameSparks.Api.Requests.LogEventRequest()
						.SetEventKey("LOAD_DATA")
                        .SetEventAttribute("ID", loadId)
						.Send((response) => {
                            if (!response.HasErrors)
                            {
                                var loadData = response.ScriptData.GetGSData("loadData");
                                var data = loadData.GetString("data");

                                SendMessage(MessageID.Net_Loaded, new Msg_PlayerLoadData() { PlayerID = loadId, LoadData = data });
							}
							else
							{
                                SendMessage(MessageID.LoginFailed, null);
							}
						});
        }
        else
        {
            SendMessage(MessageID.LoginFailed, null);
        }
    }



    /// <summary>
    /// Sends all level scores, friend ids and the Facebook id in one event, then continues the
    /// login chain without waiting for the response.
    /// </summary>
    private void GS_LevelRegist(Msg_LevelRegist msgData)
    {
        if (_loginType.Equals(LoginType.Guest))
        {
            return;
        }

        if (GS.Authenticated)
        {
            string serialData = string.Empty;

            var scoreList = new List<int>();
            for (int i = 0; i < msgData.LevelList.Count; i++)
            {
                scoreList.Add(msgData.LevelList[i].Score);
            }

            // Wraps the score list in a JSON object; scores 100, 0 and 250 become
            // {"level":[100,0,250]}, with list order as level order.
            serialData = "{\"level\":" + JsonFx.Json.JsonWriter.Serialize(scoreList) + "}";

            // Same wrapping for friend ids; ids "a" and "b" become {"friend":["a","b"]}.
            var friend = "{\"friend\":" + JsonFx.Json.JsonWriter.Serialize(msgData.FriendIDList) + "}";

            GameSparks.Api.Requests.LogEventRequest request = new GameSparks.Api.Requests.LogEventRequest()
						.SetEventKey("REGIST_LEVEL_INFO")
						.SetEventAttribute("DATA", serialData)
                        .SetEventAttribute("FFID", friend)
                        .SetEventAttribute("FBID", msgData.FBID);
            request.Send((response) =>
            {
            });

            // Sent right after the request, not in its callback, so the friend-list loads start
            // whether or not the registration succeeds.
            SendMessage(MessageID.Net_GameSparkLoginComplete);
        }
        else
        {
            SendMessage(MessageID.LoginFailed, null);
        }
    }

    /// <summary>
    /// Sends the friend id list, then refreshes friend scores; GS_FriendScores runs after any
    /// response, or at once when there is no session.
    /// </summary>
    private void GS_FriendUpdate(List<string> friendList)
    {
        if (_loginType.Equals(LoginType.Guest))
        {
            return;
        }

        var data = "{\"friend\":" + JsonFx.Json.JsonWriter.Serialize(friendList) + "}";

        if (GS.Authenticated)
        {
            new GameSparks.Api.Requests.LogEventRequest()
						.SetEventKey("UPDATE_FRIEND_LIST")
						.SetEventAttribute("FFID", data)
						.Send((response) => {

                            GS_FriendScores();
						});
        }
        else
        {
            GS_FriendScores();
        }
    }

    /// <summary>
    /// Sends a heart to each listed friend, from the current Facebook user; the response is
    /// ignored.
    /// </summary>
    private void GS_HeartSend(List<string> friendList)
    {
        if (_loginType.Equals(LoginType.Guest) || _myUserInfo == null)
        {
            return;
        }

        var data = "{\"friend\":" + JsonFx.Json.JsonWriter.Serialize(friendList) + "}";

        if (GS.Authenticated)
        {
            new GameSparks.Api.Requests.LogEventRequest()
                        .SetEventKey("HEART_SEND")
                        .SetEventAttribute("FFID", data)
                        .SetEventAttribute("FBID", _myUserInfo.Id)
                        .Send((response) =>
                        {
                        });
        }
    }


    /// <summary>
    /// Consumes the listed heart mails; Net_MailRead_Succeed echoes the same id list only when the
    /// server reports no errors.
    /// </summary>
    private void GS_MailRead(List<string> mailIDList)
    {
        Debug.Log("GS_MailRead:" + mailIDList);
        if (_loginType.Equals(LoginType.Guest) || _myUserInfo == null)
        {
            this.SendMessage(MessageID.UIInputDefender_Disable);
            return;
        }

        // Ids "m1" and "m2" become {"heart":["m1","m2"]}, sent as the HEARTIDS attribute.
        var data = "{\"heart\":" + JsonFx.Json.JsonWriter.Serialize(mailIDList) + "}";

        if (GS.Authenticated)
        {
            new GameSparks.Api.Requests.LogEventRequest()
                        .SetEventKey("HEART_USE")
                        .SetEventAttribute("HEARTIDS", data)
                        .Send((response) =>
                        {
                            if (response.HasErrors)
                            {
                                SendMessage(MessageID.Popup_ShowToast, new Msg_Popup { Text = TextManager.Instance.GetText(TextManager.Text.ConnectionError) });
                            }
                            else
                            {
                                SendMessage(MessageID.Net_MailRead_Succeed, mailIDList);
                            }
                            SendMessage(MessageID.UIInputDefender_Disable);
                        });
        }
        else
        {
            SendMessage(MessageID.Popup_ShowToast, new Msg_Popup { Text = TextManager.Instance.GetText(TextManager.Text.ConnectionError) });
            SendMessage(MessageID.UIInputDefender_Disable);
        }
    }

    /// <summary>
    /// Fetches the hearts sent to the current Facebook user; nothing is sent when heartList is
    /// missing or the response has errors.
    /// </summary>
    private void GS_MailReceive()
    {
        if (_loginType.Equals(LoginType.Guest) || _myUserInfo == null)
        {
            return;
        }

        if (GS.Authenticated)
        {
            new GameSparks.Api.Requests.LogEventRequest()
                        .SetEventKey("HEART_RECEIVE")
                        .SetEventAttribute("FBID", _myUserInfo.Id)
                        .Send((response) =>
                        {
                            if (!response.HasErrors)
                            {
                                Dictionary<string, string> data = null;
                                var list = response.ScriptData.GetGSDataList("heartList");
                                if (list != null)
                                {
                                    data = new Dictionary<string, string>();

                                    for (int i = 0; i < list.Count; i++)
                                    {
                                        // Key is the mail's $oid inside _id and value is the
                                        // sender from "from"; Dictionary.Add requires every key in
                                        // one response to be distinct.
                                        data.Add(list[i].GetGSData("_id").GetString("$oid"), list[i].GetString("from"));
                                    }

                                    SendMessage(MessageID.Net_ReceiveMail, data);
                                }
							}
                        });
        }
    }
    

    private void GS_IOS_PurcharceCheck(string receipt)
    {
        Debug.Log("GS_IOS_PurcharceCheck");

        new GameSparks.Api.Requests.IOSBuyGoodsRequest()
                        .SetReceipt(receipt)
                        .SetSandbox(false)
                        .SetUniqueTransactionByPlayer(false)
                        .Send((response) =>
                        {
                            if (!response.HasErrors)
                            {
                                GameInAppPurchaseManager.Instance.ResultPurchaseCheck(true, null);
                            }
                            else
                            {
                                Debug.Log("GS_IOS_PurcharceCheck");
                                GameInAppPurchaseManager.Instance.ResultPurchaseCheck(false, response.Errors.JSON);
                            }
                        });
    }

    /// <summary>
    /// Verifies an Android purchase on GameSparks and reports the outcome to
    /// GameInAppPurchaseManager: true with null, or false with the error JSON.
    /// </summary>
    private void GS_Android_PurcharceCheck(string signature, string signedData)
    {
        new GameSparks.Api.Requests.GooglePlayBuyGoodsRequest()
                        .SetSignature(signature)
                        .SetSignedData(signedData)
                        .Send((response) =>
                        {
                            if (!response.HasErrors)
                            {
                                GameInAppPurchaseManager.Instance.ResultPurchaseCheck(true, null);
                            }
                            else
                            {
                                GameInAppPurchaseManager.Instance.ResultPurchaseCheck(false, response.Errors.JSON);
                            }
                        });
    }

    #endregion

    #region 外部処理
    /// <summary>
    /// Decides what follows a GameSparks Facebook login by comparing the returned player id with
    /// the one stored from the last login.
    /// </summary>
    private void ResultFacebookGameSparks(GameSparks.Api.Responses.AuthenticationResponse fbauth_response)
    {
        if (!fbauth_response.HasErrors)
        {
            var playerId = fbauth_response.UserId;

            PlayerPrefs.SetInt("LastLoginType", (int)LoginType.Facebook);
            // Guest login and Facebook logout clear this stored id, so after either of them the
            // next Facebook login takes the account-change branch.
            var lastGsID = PlayerPrefs.GetString("LastLoginGameID", string.Empty);
            

            if (lastGsID != playerId) //アカウントの変更
            {
                // Example: stored "P0", returned "P1": NewPlayer true sends SetNewUser, false
                // sends Net_Load to fetch P1's saved data, and null skips both and continues with
                // the friend loads.
                if (fbauth_response.NewPlayer != null)
                {
                    if (true == fbauth_response.NewPlayer)
                    {
                        SendMessage(MessageID.SetNewUser, playerId);
                    }
                    else
                    {
                        SendMessage(MessageID.Net_Load, playerId);
                    }
                }
                else
                {
                    SendMessage(MessageID.Net_GameSparkLoginComplete);
                }

                // Stored only on the account-change path, so the next login as the same player
                // takes the else branch.
                PlayerPrefs.SetString("LastLoginGameID", playerId);
            }
            else
            {
                // Same player as last time: no load is needed, so the game is told saving may
                // start, then the friend loads begin.
                SendMessage(MessageID.Net_SaveReady);
                SendMessage(MessageID.Net_GameSparkLoginComplete, null, 0.1f);
            }
        }
        else
        {
            // A failed GameSparks login still continues to the friend-list loads, so the three
            // load flags can complete.
            SendMessage(MessageID.Net_GameSparkLoginComplete);
        }
    }
        
    /// <summary>
    /// Loads up to 50 Facebook friends once per login; while the list is loaded or a request is in
    /// flight it does nothing and leaves the second flag as it is.
    /// </summary>
    private void RequestGameFriendListRequest()
    {
        Debug.Log("RequestGameFriendListRequest:" + SPFacebook.Instance.IsLoggedIn + ":" + _gameFriendListRequest);

        // Without a Facebook session there is nothing to load, so the flag is set directly to keep
        // the three-flag check from waiting forever.
        if (SPFacebook.Instance.IsLoggedIn == false)
        {
            _facebookLoadCheck2 = true;
            
            CheckComplateFacebookLoad();
        }
        else
        {
            if (_gameFriendList == null && _gameFriendListRequest == false)
            {
                _gameFriendListRequest = true;

                int limit = 50;

                SPFacebook.OnFriendsDataRequestCompleteAction += OnFriendsDataLoaded;
                SPFacebook.Instance.LoadFrientdsInfo(limit);
            }
        }
    }
    
    private void OnFriendsDataLoaded(FB_Result res)
    {
        SPFacebook.OnFriendsDataRequestCompleteAction -= OnFriendsDataLoaded;
        Debug.Log("OnFriendsDataLoaded");

        if (string.IsNullOrEmpty(res.Error))
        {
            Debug.Log("OnFriendsDataLoaded !!");

            // Copies the SDK's list so later changes to friendsList do not alter the stored list.
            _gameFriendList = new List<FB_UserInfo>(SPFacebook.Instance.friendsList);
            for (int i = 0; i < _gameFriendList.Count; i++)
            {
                // Add throws on an id already in the map, which LoginFacebook prevents for ids
                // from an earlier login by clearing it.
                _gameAllFriendDic.Add(_gameFriendList[i].Id, _gameFriendList[i]);
            }
        }
        else
        {
            Debug.Log("Facebook : OnFriendsDataLoaded Error:"+res.Error);
        }

        // Cleared on success and on error; after an error the list stays null, so a later call can
        // request it again.
        _gameFriendListRequest = false;

        // Set even after an error, so a failed friends load still lets Net_FacebookFriendInfo go
        // out once the other two loads finish.
        _facebookLoadCheck2 = true;

        CheckComplateFacebookLoad();
    }

    /// <summary>
    /// Same pattern as RequestGameFriendListRequest for invitable friends, with the same limit of
    /// 50 and the third load flag.
    /// </summary>
    private void RequestGameInviteFriendListRequest()
    {
        if (SPFacebook.Instance.IsLoggedIn == false)
        {
            _facebookLoadCheck3 = true;
            CheckComplateFacebookLoad();
        }
        else
        {
            if (_gameInviteFriendList == null && _gameInviteFriendListRequest == false)
            {
                _gameInviteFriendListRequest = true;
                int limit = 50;

                SPFacebook.OnInvitableFriendsDataRequestCompleteAction += OnInvitableFriendsDataLoaded;
                SPFacebook.Instance.LoadInvitableFrientdsInfo(limit);
            }
        }
    }

    private void OnInvitableFriendsDataLoaded(FB_Result res)
    {
        SPFacebook.OnInvitableFriendsDataRequestCompleteAction -= OnInvitableFriendsDataLoaded;

        if (string.IsNullOrEmpty(res.Error))
        {
            // Copied from the SDK list and added to the shared map, so Net_SNSPhoto can find
            // invitable friends by id as well.
            _gameInviteFriendList = new List<FB_UserInfo>(SPFacebook.Instance.InvitableFriendsList);
            for (int i = 0; i < _gameInviteFriendList.Count; i++)
            {
                _gameAllFriendDic.Add(_gameInviteFriendList[i].Id, _gameInviteFriendList[i]);
            }
        }
        else
        {
            Debug.Log("Facebook : OnInvitableFriendsDataLoaded Error:"+res.Error);
        }

        // The in-flight flag is cleared and the third flag set whether the load succeeded or not.
        _gameInviteFriendListRequest = false;
        _facebookLoadCheck3 = true;

        CheckComplateFacebookLoad();
    }

    /// <summary>
    /// Called by each of the three loads as it finishes, in any order; only the call that sees all
    /// three flags set sends Net_FacebookFriendInfo.
    /// </summary>
    private void CheckComplateFacebookLoad()
    {
        if (_facebookLoadCheck1 == true && _facebookLoadCheck2 == true && _facebookLoadCheck3 == true)
        {
            SendMessage(MessageID.Net_FacebookFriendInfo);
            // Resetting the flags means a later completion needs all three loads to finish again,
            // so one finished login does not make the next one send early.
            _facebookLoadCheck1 = false;
            _facebookLoadCheck2 = false;
            _facebookLoadCheck3 = false;
        }
    }
    #endregion
}
