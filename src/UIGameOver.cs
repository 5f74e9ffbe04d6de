/*
 * Shows the game-over screen with end and continue buttons, an info window and a coin panel that
 * all animate in on unscaled time. It keeps the current level from Level_Info for an analytics
 * event and rewrites the continue price whenever a ContinuePrice message arrives; Show itself
 * sends Request_ContinuePrice. Show needs no stored result, only an inactive object. Back hides
 * the screen and then sends GameEnd.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIGameOver : MessageListener {

    public Image         Background;

    public Transform     InfoWindow;

    public Transform     EndButton;
    public Transform     ContinueButton;

    public Transform     CoinInfo;
    public TextMeshProUGUI ContinueValue;

    /// <summary>
    /// Both panels start 1200 units above and leave to 1200 below; their landing Y values are read
    /// in AwakeImpl.
    /// </summary>
    private const float  InfoWindowReadyPositionY = 1200.0f;
    private const float  CoinInfoReadyPositionY = 1200.0f;
    private const float  InfoWindowHidePositionY = -1200.0f;
    private const float  CoinInfoHidePositionY = -1200.0f;

    private Color        _backgroundColor;
    private float        _infoWindowShowPositionY;
    private float        _coinInfoShowPositionY;

    /// <summary>
    /// Last level from Level_Info, reported in the game-over analytics event.
    /// </summary>
    private int _currentLevel;

    private bool  _backRegister;

    protected override void AwakeImpl()
	{
		base.AwakeImpl();

        AddListener(MessageID.Level_Info);
        AddListener(MessageID.ContinuePrice);
        AddListener(MessageID.GameOver_Show);
        AddListener(MessageID.GameOver_Hide);
        AddListener(MessageID.BackKey_Back);

        _backgroundColor    = Background.color;
        _infoWindowShowPositionY = InfoWindow.localPosition.y;
        _coinInfoShowPositionY = CoinInfo.transform.localPosition.y;
	}

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);

        switch (msgID)
        {
            case MessageID.Level_Info:
                var info = data as Msg_LevelInfo;
                _currentLevel = info.LevelInfo.Level;
                break;

            case MessageID.ContinuePrice:
                // data must be a boxed int here; the price is shown as plain digits.
                var continuePrice = (int)data;
                ContinueValue.SetText(continuePrice.ToString());
                break;

            case MessageID.GameOver_Show:
                if (!gameObject.activeSelf)
                {
                    SendMessage(MessageID.BackKey_Disable, null);

                    gameObject.SetActive(true);

                    // Start states: transparent background, both panels raised, buttons at zero
                    // scale.
                    Color bgColor = _backgroundColor;
                    bgColor.a = 0.0f;
                    Background.color = bgColor;

                    Vector3 windowPosition = InfoWindow.transform.localPosition;
                    windowPosition.y  = InfoWindowReadyPositionY;
                    InfoWindow.transform.localPosition = windowPosition;

                    Vector3  coinInfoPos    = CoinInfo.transform.localPosition;
                    coinInfoPos.y           = CoinInfoReadyPositionY;
                    CoinInfo.transform.localPosition   = coinInfoPos;

                    EndButton.localScale      = Vector3.zero;
                    ContinueButton.localScale = Vector3.zero;

                    // Like every tween in Show, the background fade runs on unscaled time.
                    Background.DOFade(_backgroundColor.a, 1.0f).SetUpdate(true);

                    // Both panels slide for 0.7 s after a 0.7 s delay; OnStart plays the sound
                    // when the slide begins, after the delay, not when Show runs.
                    InfoWindow.DOLocalMoveY(_infoWindowShowPositionY, 0.7f).SetUpdate(true).OnStart(() => {
                        SendMessage(MessageID.Audio_PlayFX, Audio.FX_GameOver);
                    }).SetDelay(0.7f);

                    CoinInfo.DOLocalMoveY(_coinInfoShowPositionY, 0.7f).SetUpdate(true).SetDelay(0.7f);

                    // Buttons scale in from 1.5 to 2.0 s, and the back key is re-enabled at 2.0 s
                    // as they finish.
                    EndButton.DOScale(1.0f, 0.5f).SetUpdate(true).SetDelay(1.5f);
                    ContinueButton.DOScale(1.0f, 0.5f).SetUpdate(true).SetDelay(1.5f);

                    DOVirtual.DelayedCall(2.0f, () =>
                    {
                        SendMessage(MessageID.BackKey_Enable, null);
                    }).SetUpdate(true);
                    
                    // The price label is not set here; the ContinuePrice case updates it.
                    SendMessage(MessageID.Request_ContinuePrice, null);

                    GameAnalytics.Instance.SendEvent( GameAnalytics.Name.Level,GameAnalytics.Parameter.Level_GameOver, _currentLevel.ToString() );

                    _backRegister = true;
                    SendMessage(MessageID.BackKey_Register, BackKeyController.Window.GameOver);
                }
                break;

            case MessageID.GameOver_Hide:
                if (gameObject.activeSelf)
                {
                    // Exit tweens take 0.3 s and deactivation follows at 0.35 s.
                    Background.DOFade(0.0f, 0.3f).SetUpdate(true);
                    InfoWindow.DOLocalMoveY(InfoWindowHidePositionY, 0.3f).SetUpdate(true);
                    CoinInfo.DOLocalMoveY(CoinInfoHidePositionY, 0.3f).SetUpdate(true);

                    DOVirtual.DelayedCall(0.35f, () =>
                    {
                        gameObject.SetActive(false);
                    }).SetUpdate(true);

                    if (_backRegister)
                    {
                        SendMessage(MessageID.BackKey_Unregister, BackKeyController.Window.GameOver);
                    }
                }

                _backRegister = false;
                break;

            case MessageID.BackKey_Back:
                // _backRegister is cleared first so the Hide that follows does not send
                // BackKey_Unregister for this window.
                if (((BackKeyController.Window)data).Equals(BackKeyController.Window.GameOver))
                {
                    _backRegister = false;
                    SendMessage(MessageID.GameOver_Hide, null);
                    SendMessage(MessageID.GameEnd, null);
                }
                break;
        }
    }

    // Use this for initialization
    void Start () {
                
        // Starts inactive so the first GameOver_Show passes its guard.
        gameObject.SetActive(false);
        
	}
}
