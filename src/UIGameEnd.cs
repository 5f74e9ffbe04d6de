/*
 * Shows the game-end result screen, which pauses the game and animates in over about 1.2 seconds.
 * GameEnd_Info stores the result, and GameEnd_Show needs both that result and an inactive object.
 * Show then pauses time and runs every tween and delayed call with SetUpdate(true) so they advance
 * on unscaled time. GameEnd_Hide slides the window out, restores normal time, drops the stored
 * result and unregisters the back key if this screen registered it.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIGameEnd : MessageListener {

    public Image         Background;

    public Transform     InfoWindow;

    public Transform     HomeButton;
    public Transform     RetryButton;

    public TextMeshProUGUI LevelValue;
    public TextMeshProUGUI ScoreValue;

    /// <summary>
    /// The info window starts 1200 units above its landing Y and leaves to 1200 below; the landing
    /// Y is the designed position read in AwakeImpl.
    /// </summary>
    private const float  InfoWindowReadyPositionY = 1200.0f;
    private const float  InfoWindowHidePositionY = -1200.0f;

    private Color        _backgroundColor;
    private float        _infoWindowShowPositionY;

    /// <summary>
    /// Set by GameEnd_Info and cleared by Hide; Show is ignored while it is null.
    /// </summary>
    private Msg_GameEnd  _gameEndInfo;

    private bool         _backRegister;

    protected override void AwakeImpl()
	{
		base.AwakeImpl();

        AddListener(MessageID.GameEnd_Info);
        AddListener(MessageID.GameEnd_Show);
        AddListener(MessageID.GameEnd_Hide);
        AddListener(MessageID.BackKey_Back);


        // Designed alpha and Y are read once so every Show can fade and slide back to them.
        _backgroundColor    = Background.color;
        _infoWindowShowPositionY = InfoWindow.transform.localPosition.y;
	}

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);

        switch (msgID)
        {
            case MessageID.GameEnd_Info:                
                _gameEndInfo = data as Msg_GameEnd;                
                break;

            case MessageID.GameEnd_Show:
                if (!gameObject.activeSelf && _gameEndInfo != null)
                {
                    SendMessage(MessageID.BackKey_Disable, null);

                    gameObject.SetActive(true);

                    // Time is paused before the tweens are queued, and each of them sets
                    // SetUpdate(true) so they still advance.
                    TimeManager.Pause();

                    // The labels and background start transparent and the window starts 1200 units
                    // up.
                    Color levelValueColor = LevelValue.color;
                    levelValueColor.a = 0.0f;
                    LevelValue.color = levelValueColor;

                    Color scoreValueColor = ScoreValue.color;
                    scoreValueColor.a = 0.0f;
                    ScoreValue.color = scoreValueColor;

                    Color bgColor = _backgroundColor;
                    bgColor.a = 0.0f;
                    Background.color = bgColor;

                    Vector3 windowPosition = InfoWindow.transform.localPosition;
                    windowPosition.y = InfoWindowReadyPositionY;
                    InfoWindow.transform.localPosition = windowPosition;

                    LevelValue.SetText(_gameEndInfo.Level.ToString());
                    ScoreValue.SetText("0");

                    // Timeline: background fades 0 to 0.3 s, window slides 0.3 to 0.7 s, score
                    // counts 0.7 to 1.2 s, labels fade 0.9 to 1.2 s, and the back key returns at
                    // 1.2 s.
                    LevelValue.DOFade(1.0f, 0.3f).SetUpdate( true ).SetDelay(0.9f);
                    ScoreValue.DOFade(1.0f, 0.3f).SetUpdate(true).SetDelay(0.9f);

                    Background.DOFade(_backgroundColor.a, 0.3f).SetUpdate(true);

                    InfoWindow.DOLocalMoveY(_infoWindowShowPositionY, 0.4f).SetUpdate(true).SetDelay(0.3f)
                        .OnComplete(() =>
                            {
                                // Sound and wobble start when the window lands; Y and X scale in
                                // opposite phase over three 0.08 s steps, each nested tween on
                                // unscaled time as well.
                                SendMessage(MessageID.Audio_PlayFX, Audio.FX_HeartBreak);

                                InfoWindow.DOScaleY(1.02f, 0.08f).OnComplete(() =>
                                {
                                    InfoWindow.DOScaleY(0.98f, 0.08f).OnComplete(() =>
                                    {
                                        InfoWindow.DOScaleY(1.0f, 0.08f).SetUpdate(true);
                                    }).SetUpdate(true);
                                }).SetUpdate(true);

                                InfoWindow.DOScaleX(0.98f, 0.08f).OnComplete(() =>
                                {
                                    InfoWindow.DOScaleX(1.02f, 0.08f).OnComplete(() =>
                                    {
                                        InfoWindow.DOScaleX(1.0f, 0.08f).SetUpdate(true);
                                    }).SetUpdate(true);
                                }).SetUpdate(true);

                                // Friend ranking is requested only after the window has landed.
                                SendMessage(MessageID.Request_FriendRank, _gameEndInfo.Level);
                            }).SetUpdate( true );

                    int score = 0;
                    // The count-up also runs on unscaled time, as the game is paused.
                    DOTween.To(() => score, (x) => 
                    {
                        score = x;
                        ScoreValue.SetText( x.ToString( "N0" ) );
                    }, _gameEndInfo.Score, 0.5f).SetDelay(0.7f).SetUpdate(true);

                    DOVirtual.DelayedCall(1.2f, () =>
                    {
                        SendMessage(MessageID.BackKey_Enable, null);
                    })
                    .SetUpdate(true);

                    _backRegister = true;
                    SendMessage(MessageID.BackKey_Register, BackKeyController.Window.GameEnd);
                }
                break;

            case MessageID.GameEnd_Hide:
                if (gameObject.activeSelf)
                {
                    Background.DOFade(0.0f, 0.3f).SetUpdate( true );
                    InfoWindow.DOLocalMoveY(InfoWindowHidePositionY, 0.3f).SetUpdate(true);

                    // Deactivation follows at 0.35 s, after the 0.3 s exit tweens end.
                    DOVirtual.DelayedCall(0.35f, () =>
                    {
                        gameObject.SetActive(false);
                    }).SetUpdate( true );
                    _gameEndInfo = null;
                    // Normal time is restored here, matching the Pause in Show.
                    TimeManager.Normal();

                    if (_backRegister)
                    {
                        SendMessage(MessageID.BackKey_Unregister, BackKeyController.Window.GameEnd);
                    }
                }

                // Cleared even when already hidden, so the flag stays set only while the screen is
                // up.
                _backRegister = false;
                break;

            case MessageID.BackKey_Back:
                // Back goes to the home flow; clearing _backRegister first keeps a following Hide
                // from sending BackKey_Unregister.
                if (((BackKeyController.Window)data).Equals(BackKeyController.Window.GameEnd))
                {
                    _backRegister = false;
                    SendMessage(MessageID.HomeButton_Click, null);
                }
                break;
        }
    }

    // Use this for initialization
    void Start () {
                
        // Starts inactive so the first GameEnd_Show passes its guard.
        gameObject.SetActive(false);
        
	}
}
