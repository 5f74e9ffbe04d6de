/// <summary>
/// Every message on the MessageManager bus. UILoader, UIBackBase and UIWindowShowHide also parse
/// members from strings set on them; the window show / hide pairs that only those need are
/// marked below.
/// </summary>
public enum MessageID
{
    // The default: a Msg_Loading with no LoadingTo sends this, which nobody listens to.
    None,

    Achievement_Hide,  // parsed from a string (UIBackBase / UIWindowShowHide)
    Achievement_Show,

    AllFriendList,

    Archievement_RewardCount,

    AskFriend_Hide,
    AskFriend_Show,

    Audio_MuteBGM,
    Audio_MuteFX,
    Audio_PlayBGM,
    Audio_PlayFX,

    BackKey_Back,
    BackKey_Disable,
    BackKey_Enable,
    BackKey_Register,
    BackKey_Unregister,

    Background_Change,
    Background_Change_Frist,

    BallAll_Collision_Bottom,

    Ball_Add,
    Ball_Collision_Bottom,
    Ball_Create,
    Ball_First_EndAction,
    Ball_First_StartAction,
    Ball_SetAnimationPositionX,
    Ball_SetGameStartPositionX,
    Ball_SetPositionX,
    Ball_SetReadyPositionX,
    Ball_Shot,

    BannerAd_Show,

    Block_Broken,
    Block_BrokenScore,
    Block_CaseRemoveNumber,

    BonusShot_BallReady,
    BonusShot_BallShot,
    BonusShot_BeginAction,
    BonusShot_BonusCountdown,
    BonusShot_EndAction,
    BonusShot_ModeBegin,
    BonusShot_ModeEnd,
    BonusShot_Ready,
    BonusShot_Start,

    BoostShop_Hide,  // parsed from a string (UIBackBase / UIWindowShowHide)
    BoostShop_Show,  // parsed from a string (UIBackBase / UIWindowShowHide)

    BoostUnlock_Check,
    BoostUnlock_Hide,  // parsed from a string (UIBackBase / UIWindowShowHide)
    BoostUnlock_Show,  // parsed from a string (UIBackBase / UIWindowShowHide)

    Boost_Broken_AddItem,
    Boost_UseReady,
    Boost_UseReady_Cancel,
    Boost_Used,

    Camera_Shake_Big,
    Camera_Shake_Small,

    CoinShop_Hide,  // parsed from a string (UIBackBase / UIWindowShowHide)
    CoinShop_Show,  // parsed from a string (UIBackBase / UIWindowShowHide)

    ContinuePrice,

    Coupon_Apply,
    Coupon_Apply_Faild,
    Coupon_Apply_Succeed,

    CreatedBlock,

    Effect_MovePlay,
    Effect_Play,

    FastArrow_Hide,
    FastArrow_Show,

    FirstLoadingEnd,

    FortuneReward,

    FortuneWheel_Hide,
    FortuneWheel_Result_Hide,
    FortuneWheel_Result_Show,
    FortuneWheel_Show,

    FriendList,

    Friend_Add,
    Friend_Reset,
    Friend_Select,
    Friend_SelectAll,
    Friend_Unselect,

    GameBegin_UserSNSID,

    GameClear_Hide,
    GameClear_Info,
    GameClear_Show,

    GameContinue,

    GameEnd,
    GameEnd_Hide,
    GameEnd_Info,
    GameEnd_Show,

    GameOver,
    GameOver_Hide,
    GameOver_Show,

    GamePause_Hide,
    GamePause_Show,

    GameStart_SelectLevel,

    HeartSender_Hide,
    HeartSender_Show,

    HeartShop_Hide,  // parsed from a string (UIBackBase / UIWindowShowHide)
    HeartShop_Show,

    HomeButton_Click,

    InviteFriendList,

    Invite_Hide,
    Invite_Show,

    Language_Change,

    LastPlayLevel,

    LevelReady_Hide,
    LevelReady_Info,
    LevelReady_Show,

    Level_DataList,
    Level_End,
    Level_Info,
    Level_Loaded,
    Level_Loaded_LevelNumber,
    Level_NextLevelNumber,
    Level_StartAction_End,

    LoadingLight_Hide,
    LoadingLight_Show,

    Loading_Hide,
    Loading_Show,

    LoginComplete,

    LoginFailed,

    MapMark_Create,
    MapMark_CreateCheck,
    MapMark_DisableCheck,

    Net_CouponCheck,
    Net_FacebookFriendInfo,
    Net_FacebookLink,
    Net_FacebookLogin,
    Net_FacebookLogout,
    Net_FriendAsk,
    Net_FriendInvite,
    Net_FriendSendHeart,
    Net_GameFriendInfo,
    Net_GameSparkLogin,
    Net_GameSparkLoginComplete,
    Net_GuestLogin,
    Net_LevelClear,
    Net_LevelRegist,
    Net_Load,
    Net_Loaded,
    Net_LoginCheckFriendUpdate,
    Net_MailRead,
    Net_MailRead_Succeed,
    Net_PurchaseCheck,
    Net_ReceiveMail,
    Net_Receive_FriendScores,
    Net_SNSPhoto,
    Net_SNSPhoto_Loaded,
    Net_Save,
    Net_SaveReady,
    Net_Save_LogOut,
    Net_UpdateCoin,
    Net_UpdateFriendList,

    PlayInput_Disable,
    PlayInput_Down,
    PlayInput_DragAngle,
    PlayInput_Enable,
    PlayInput_Out,
    PlayInput_Up,
    PlayInput_Up_Dir,

    Play_Ready,
    Play_Shot,
    Play_UpdateScore,

    Popup_ShowDialog_YesNo,
    Popup_ShowToast,

    Request_AllFriendList,
    Request_ArchievementRewardCount,
    Request_BoostInfo,
    Request_BoostUse,
    Request_ContinuePrice,
    Request_FriendList,
    Request_FriendRank,
    Request_InviteFriendList,
    Request_LastPlayLevel,
    Request_LevelReady_Info,
    Request_ScreenShot,
    Request_StartHeartCheck,

    RightMenu_SelectTap,

    ScreenShot_Texture,

    SetNewUser,

    Setting_Hide,
    Setting_Show,

    SpecialShop_Hide,  // parsed from a string (UIBackBase / UIWindowShowHide)
    SpecialShop_Show,

    StartHeartCheckPass,

    Switch_Off,
    Switch_On,

    TextEffect_Awesome_Play,
    TextEffect_Good1Play_Play,
    TextEffect_Good2Play_Play,
    TextEffect_Score_Play,

    Tutorial_Check,
    Tutorial_Hide,  // parsed from a string (UIBackBase / UIWindowShowHide)
    Tutorial_Show,  // parsed from a string (UIBackBase / UIWindowShowHide)

    UIInputDefender_Disable,
    UIInputDefender_Enable,

    UserDataSent_MainUI,

    User_SetSNSID,

    WindowUI_Game,
    WindowUI_Main,
}
