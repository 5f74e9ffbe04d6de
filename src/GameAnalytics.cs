/*
 * Sends screen views, events and transactions to Google Analytics through one shared instance, and
 * creates a Firebase analytics object at start-up. Init runs once, and its enable flag decides
 * whether tracking starts. Every send method does nothing while the flag is false. Enum names are
 * sent as text, so renaming a member changes what the reports receive.
 */
using UnityEngine;

public class GameAnalytics
{
    public static GameAnalytics Instance = new GameAnalytics();

    /// <summary>
    /// Each member's name is sent as the screen name; for example, Screen.Main is sent as "Main".
    /// </summary>
    public enum Screen
    {
        Logo,
        Main,
        Game,
    }

    public enum Name
    {
        Boost,
        Level,
        LevelClear,
        Menu,
        Coin,
        Special,
        Heart,
        Achievement,
        Setting,
        Facebook,
        Coupon,
        Agree,
        Rating,
        RemoveAds,
        Roulette,
    }

    /// <summary>
    /// Each member's prefix before its first underscore spells a member of Name.
    /// </summary>
    public enum Parameter
    {
        Boost_Buy,
        Boost_Use,
        Boost_1_UseLevel,
        Boost_2_UseLevel,
        Boost_3_UseLevel,
        Boost_4_UseLevel,

        Level_Ready,
        Level_Start,
        Level_Clear,
        Level_GameOver,
        Level_Continue,
        Level_GameEnd,
        Level_Retry,

        LevelClear_Lv,

        Menu_Mail,
        Menu_Leaderboard,
        Menu_Achievement,
        Menu_Setting,

        Coin_Free,
        Coin_ShopOpen,

        Special_RemoveAds_Open,

        Heart_Full,

        Achievement_ClearLevel,
        Achievement_CumulativeScore,
        Achievement_BrokenCandy,
        Achievement_NumberOfGames,
        Achievement_NumberOfDonutsFired,
        Achievement_Visits,

        Setting_SoundFxOn,
        Setting_SoundFxOff,
        Setting_Pause_SoundFxOn,
        Setting_Pause_SoundFxOff,
        Setting_SoundBGMOn,
        Setting_SoundBGMOff,
        Setting_Pause_SoundBGMOn,
        Setting_Pause_SoundBGMOff,
        Setting_Support,

        Coupon_Use,

        Agree_Exit,

        Facebook_HeartSendShow,
        Facebook_HeartSend,
        Facebook_InviteShow,
        Facebook_InviteSend,
        Facebook_AskShow,
        Facebook_AskSend,
        Facebook_Login_Invite,
        Facebook_Login_Ask,
        Facebook_Login_Menu,
        Facebook_Login_Setting,
        Facebook_Logout,

        Rating_Show,
        Rating_Refuse,
        Rating_Postpone,
        Rating_Rate,
        Rating_Feedback,

        RemoveAds_Buy,
        RemoveAds_Restore,

        Roulette_Show,
        Roulette_Stop,
        Roulette_Item,
    }

    private bool _init;
    /// <summary>
    /// Starts true, so send calls are not blocked before Init runs.
    /// </summary>
    private bool _enable = true;
    private GameFirebaseAnalytics _FirebaseAnalytics;

    public void Init(bool enable = true)
    {
        // Later calls return at once, so the first call fixes the enable flag for the rest of the
        // run.
        if (_init)
        {
            return;
        }

        _enable = enable;

        _init = true;

        if (_enable)
        {
            Debug.Log("StartTracking");
            SA.Analytics.Google.Manager.StartTracking();
            // The Firebase object is created only when tracking is enabled.
            _FirebaseAnalytics = new GameFirebaseAnalytics();
        }
    }

    public void SendScreen(Screen screen)
    {
        if (_enable)
        {
            SA.Analytics.Google.Manager.Client.SendScreenHit(screen.ToString());
        }
    }

    public void SendEvent(Name name, string parameter, string value = "")
    {
        if (_enable)
        {
            // This overload lets callers send a parameter that is not in the Parameter enum.
            SA.Analytics.Google.Manager.Client.SendEventHit(name.ToString(), parameter, value, -1, false);
        }
    }

    public void SendEvent(Name name, Parameter parameter, string value = "")
    {
        if (_enable)
        {
            // Example: SendEvent(Name.Level, Parameter.Level_Start) sends "Level" and
            // "Level_Start" with an empty value string.
            SA.Analytics.Google.Manager.Client.SendEventHit(name.ToString(), parameter.ToString(), value, -1, false);
        }
    }

    public void SendTransaction(string id, float revenue)
    {
        if (_enable)
        {
            // Every transaction is tagged "CoinStore" in USD, and revenue is passed through as
            // given.
            SA.Analytics.Google.Manager.Client.SendTransactionHit(id, "CoinStore", "USD", revenue, 0f, 0f);
        }
    }
}
