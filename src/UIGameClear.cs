/*
 * Plays the level-clear result screen as a timed sequence of DOTween animations driven by
 * messages. GameClear_Info stores the result data, and a later GameClear_Show builds the screen
 * from it. Show resets every element to a hidden start state, then schedules fades, slides, star
 * reveals and button pops on one timeline of delays that ends at 3.8 seconds. GameClear_Hide stops
 * the looping tweens, slides the window away, deactivates the object and drops the stored data, so
 * Info must arrive again before the next Show. _backRegister records whether this screen holds a
 * back-key registration, so Hide only unregisters one it made.
 */
using DG.Tweening;
using EasyMobile;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIGameClear : MessageListener {

    public Image         Background;

    /// <summary>
    /// Show turns these on by index, the first StarCount of them, one after another.
    /// </summary>
    public GameObject[]  Stars;
    /// <summary>
    /// Its child images are the star backgrounds; Show makes each transparent white and fades them
    /// in after 2.8 s.
    /// </summary>
    public GameObject    StarBack;
    public Image         Grow;

    public TextMeshProUGUI  Level;
    public TextMeshProUGUI  Score;
    public TextMeshProUGUI  LevelValue;
    public TextMeshProUGUI  ScoreValue;

    public Transform     ClearText;
    public Transform     InfoWindow;
    
    public Transform     HomeButton;
    public Transform     NextLevelButton;
    public Transform     ShareButton;
    public Transform     RetryButton;

    public Image         Sunshine;
    public GameObject    ConfettiRightEffect;
    public GameObject    ConfettiLeftEffect;

    /// <summary>
    /// The info window starts 1200 units above its landing Y and leaves to 1200 below; the landing
    /// Y is the designed position captured in AwakeImpl.
    /// </summary>
    private const float  InfoWindowReadyPositionY = 1200.0f;
    private const float  InfoWindowHidePositionY = -1200.0f;

    /// <summary>
    /// These designed values are read once so every Show can fade and slide back to them after a
    /// Hide has changed them.
    /// </summary>
    private Color        _backgroundColor;
    private Color        _sunshineColor;
    private float        _infoWindowShowPositionY;

    /// <summary>
    /// Set by GameClear_Info and cleared by Hide; Show does nothing while it is null.
    /// </summary>
    private Msg_GameClear  _clearInfo;

    /// <summary>
    /// True while this screen holds a back-key registration; Hide sends BackKey_Unregister only
    /// when it is set.
    /// </summary>
    private bool  _backRegister;

    protected override void AwakeImpl()
	{
		base.AwakeImpl();

        _backgroundColor    = Background.color;
        _sunshineColor      = Sunshine.color;
        _infoWindowShowPositionY = InfoWindow.localPosition.y;
    }

    protected override void AddMessageListener()
    {
        base.AddMessageListener();

        AddListener(MessageID.GameClear_Info);
        AddListener(MessageID.GameClear_Show);
        AddListener(MessageID.GameClear_Hide);
        AddListener(MessageID.BackKey_Back);
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);

        switch (msgID)
        {
            case MessageID.GameClear_Info:
                    _clearInfo = data as Msg_GameClear;
                break;

            case MessageID.GameClear_Show:
                // A Show that arrives while the screen is visible, or before any result data, is
                // ignored.
                if (!gameObject.activeSelf && _clearInfo != null)
                {
                    // The back key stays disabled until 3.8 s, when the buttons have finished
                    // scaling in.
                    SendMessage(MessageID.BackKey_Disable, null);

                    SendMessage(MessageID.Audio_PlayFX, Audio.FX_GameClear);

                    gameObject.SetActive(true);

                    TimeManager.Normal();

                    LevelValue.SetText(_clearInfo.Level.ToString());
                    ScoreValue.SetText("0");

                    // Everything goes back to a hidden start state before tweens are queued, since
                    // a previous Show may have left these elements at their end states.
                    for (int i = 0; i < Stars.Length; i++)
                    {
                        Stars[i].SetActive(false);
                    }                    

                    HomeButton.localScale       = Vector3.zero;
                    NextLevelButton.localScale  = Vector3.zero;
                    ShareButton.localScale      = Vector3.zero;
                    RetryButton.localScale      = Vector3.zero;
                    ClearText.localScale = Vector3.zero;
                    
                    StarBack.SetActive(true);
                    for (int i = 0; i < StarBack.transform.childCount; i++)
                    {
                        StarBack.transform.GetChild(i).GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                    }
                    Vector3 windowPosition = InfoWindow.localPosition;
                    windowPosition.y = InfoWindowReadyPositionY;
                    InfoWindow.localPosition = windowPosition;

                    Color levelValueColor = LevelValue.color;
                    levelValueColor.a = 0.0f;
                    LevelValue.color = levelValueColor;
                    Color levelColor = Level.color;
                    levelColor.a = 0.0f;
                    Level.color = levelColor;

                    Color scoreValueColor = ScoreValue.color;
                    scoreValueColor.a = 0.0f;
                    ScoreValue.color = scoreValueColor;
                    Color scoreColor = Score.color;
                    scoreColor.a = 0.0f;
                    Score.color = scoreColor;

                    // The background fades back to its designed alpha, not to 1.
                    Color bgColor = _backgroundColor;
                    bgColor.a = 0.0f;
                    Background.color = bgColor;

                    Grow.gameObject.SetActive(true);
                    Color growColor = Grow.color;
                    growColor.a = 0.0f;
                    Grow.color = growColor;

                    Sunshine.gameObject.SetActive(true);
                    Color sunColor = _sunshineColor;
                    sunColor.a = 0.0f;
                    Sunshine.color = sunColor;

                    // The sunshine and Grow fades start at 3.3 s, after the stars begin appearing.
                    Sunshine.DOFade(_sunshineColor.a, 0.3f).SetDelay(3.3f);
                    // Rotation is reset first because LocalAxisAdd adds to the current angle; the
                    // loop then adds 360 degrees every 5 s, linearly, until Hide kills it.
                    Sunshine.transform.localRotation = Quaternion.identity;
                    Sunshine.transform.DOLocalRotate(new Vector3(0, 0, 360), 5.0f, RotateMode.LocalAxisAdd)
                        .SetLoops(-1, LoopType.Restart)
                        .SetEase(Ease.Linear);

                    //Confetti
                    if (UnityEngine.Random.Range(0.0f, 1.0f) <= 0.5f)
                    {
                        // A coin flip picks which confetti side fires first, and the other follows
                        // 0.7 s later; the false argument makes that delay follow Time.timeScale.
                        ConfettiRightEffect.SetActive(true);
                        DOVirtual.DelayedCall(0.7f, () =>
                        {
                            ConfettiLeftEffect.SetActive(true);
                        }, false);
                    }
                    else
                    {
                        ConfettiLeftEffect.SetActive(true);
                        DOVirtual.DelayedCall(0.7f, () =>
                        {
                            ConfettiRightEffect.SetActive(true);
                        }, false);
                    }

                    // The clear text bounces in over 0.5 s, holds for 1.5 s and shrinks away,
                    // ending at about 2.3 s, as the info window starts sliding in.
                    ClearText.DOScale(1.0f, 0.5f).SetEase(Ease.OutBounce)
                        .OnComplete(() => { ClearText.DOScale(0.0f, 0.3f).SetDelay(1.5f); });

                    Background.DOFade(_backgroundColor.a, 1.0f);

                    // The window slides in from 2.3 to 2.7 s and then wobbles: Y goes 1.02, 0.98,
                    // 1.0 while X goes 0.98, 1.02, 1.0, each step 0.08 s, so it squashes and
                    // stretches in opposite phase.
                    InfoWindow.DOLocalMoveY(_infoWindowShowPositionY, 0.4f).SetDelay(2.3f)
                        .OnComplete(() =>
                        {
                            InfoWindow.DOScaleY(1.02f, 0.08f).OnComplete(() => {
                                InfoWindow.DOScaleY(0.98f, 0.08f).OnComplete(() => {
                                    InfoWindow.DOScaleY(1.0f, 0.08f);
                                });
                            });

                            InfoWindow.DOScaleX(0.98f, 0.08f).OnComplete(() => {
                                InfoWindow.DOScaleX(1.02f, 0.08f).OnComplete(() => {
                                    InfoWindow.DOScaleX(1.0f, 0.08f);
                                });
                            });
                            // Friend ranking is requested only once the window has landed.
                            SendMessage(MessageID.Request_FriendRank, _clearInfo.Level);
                        });
                    // Grow reaches full alpha at 3.6 s, then pulses between 1.0 and 0.6 each
                    // second in a yoyo loop until Hide calls DOKill.
                    Grow.DOFade(1.0f, 0.3f).SetDelay(3.3f).OnComplete(() => 
                    {
                        Grow.DOFade(0.6f, 1.0f).SetLoops(-1, LoopType.Yoyo); 
                    });

                    for (int i = 0; i < StarBack.transform.childCount; i++)
                    {
                        StarBack.transform.GetChild(i).GetComponent<Image>().DOFade(1.0f, 0.3f).SetDelay(2.8f);
                    }

                    // Each star appears at 3.0 s plus 0.3 s per index: with StarCount 3 they show
                    // at 3.0, 3.3 and 3.6 s, each with a sound.
                    for (int i = 0; i < _clearInfo.StarCount; i++)
                    {
                        // A per-iteration local is captured so each callback reveals its own star;
                        // capturing i would see its final value when the delays fire.
                        GameObject star = Stars[i];
                        DOVirtual.DelayedCall(3.0f + 0.3f * i, () =>
                            {
                                star.SetActive(true);
                                SendMessage(MessageID.Audio_PlayFX, Audio.FX_BonusStart);
                            }, false
                        );
                    }
                    LevelValue.DOFade(1.0f, 0.3f).SetDelay(3.0f);
                    ScoreValue.DOFade(1.0f, 0.3f).SetDelay(3.0f);
                    Level.DOFade(1.0f, 0.3f).SetDelay(3.0f);
                    Score.DOFade(1.0f, 0.3f).SetDelay(3.0f);
                    
                    // The count-up runs from 3.1 to 4.1 s, with the setter writing back to the
                    // local the getter reads. N0 adds group separators and no decimals, so 12345
                    // shows as 12,345 in an English culture.
                    int score = 0;
                    DOTween.To(() => score, (x) => 
                    {
                        score = x;
                        ScoreValue.SetText( x.ToString( "N0" ) );
                    }, _clearInfo.Score, 1.0f).SetDelay(3.1f);

                    // Buttons grow from zero to their own target scales between 3.5 and 3.8 s;
                    // Retry joins only when LevelClearCount is above 1.
                    HomeButton.DOScale(0.8f, 0.3f).SetDelay(3.5f);
                    NextLevelButton.DOScale(1.0f, 0.3f).SetDelay(3.5f);
                    ShareButton.DOScale(0.7f, 0.3f).SetDelay(3.5f);

                    // No ignoreTimeScale argument is passed here, so DOTween's default of true
                    // applies, unlike the star and confetti calls.
                    DOVirtual.DelayedCall(3.8f, () =>
                    {
                        SendMessage(MessageID.BackKey_Enable, null);
                    });

                    if (_clearInfo.LevelClearCount > 1)
                    {
                        RetryButton.DOScale(0.7f, 0.3f).SetDelay(3.5f);
                    }

                    // RateCheck may schedule the rating dialog for 3.8 s, the moment the back key
                    // is re-enabled.
                    RateCheck();

                    _backRegister = true;
                    SendMessage(MessageID.BackKey_Register, BackKeyController.Window.GameClear);
                }
                break;

            case MessageID.GameClear_Hide:
                // Hide animates only when visible, but _backRegister is cleared in every case.
                if (gameObject.activeSelf)
                {
                    Background.DOFade(0.0f, 0.3f);
                    ConfettiLeftEffect.SetActive(false);
                    ConfettiRightEffect.SetActive(false);
                    // The infinite rotation and Grow pulse are killed here; without this they
                    // would keep running after the screen closes.
                    Sunshine.transform.DOKill();
                    Sunshine.gameObject.SetActive(false);
                    InfoWindow.DOLocalMoveY(InfoWindowHidePositionY, 0.3f);

                    Grow.DOKill();
                    Grow.gameObject.SetActive(false);
                    StarBack.SetActive(false);
                    for (int i = 0; i < Stars.Length; i++)
                    {
                        Stars[i].SetActive(false);
                    }

                    // Deactivation waits 0.35 s so the 0.3 s fade and slide can finish first.
                    DOVirtual.DelayedCall(0.35f, () =>
                    {
                        gameObject.SetActive(false);
                    }, false);
                    // Clearing the data means the next Show needs a fresh GameClear_Info.
                    _clearInfo = null;

                    if (_backRegister)
                    {
                        SendMessage(MessageID.BackKey_Unregister, BackKeyController.Window.GameClear);
                    }
                }

                _backRegister = false;
                break;

            // Back closes through HomeButton_Click; _backRegister is cleared first so a Hide that
            // follows does not send BackKey_Unregister for this window.
            case MessageID.BackKey_Back:
                if (((BackKeyController.Window)data).Equals(BackKeyController.Window.GameClear))
                {
                    _backRegister = false;
                    SendMessage(MessageID.HomeButton_Click, null);
                }
                break;
        }
    }

    // Use this for initialization
    void Start () {
                
        // Starts inactive so the first GameClear_Show passes its activeSelf check.
        gameObject.SetActive(false);
        
	}

    /// <summary>
    /// Shows the native rating dialog on every tenth call that passes CanRequestRating; an early
    /// return leaves the count unchanged. The count defaults to 1, so with no saved value calls see
    /// 1 through 9, the tenth sees 10 and shows it, and later ones show at 20, 30 and so on.
    /// </summary>
    private void RateCheck()
    {
        if (!MobileNativeRatingRequest.CanRequestRating())
        {
            return;
        }

        const string  PlayAgainCountKey = "PA_Check";

        int  playAgainCount = PlayerPrefs.GetInt( PlayAgainCountKey, 1 );

        if( playAgainCount % 10 == 0 )
        {
            // PlayAgainが10の倍数で表示
            GameAnalytics.Instance.SendEvent( GameAnalytics.Name.Rating, GameAnalytics.Parameter.Rating_Show, string.Empty );
            // All dialog strings come from TextManager, and the Android rating message is
            // formatted with the title as its argument.
            RatingDialogContent content  = new RatingDialogContent(
                TextManager.Instance.GetText( TextManager.Text.Title ),
                string.Format( TextManager.Instance.GetText( TextManager.Text.Rate_AndroidRate ), TextManager.Instance.GetText( TextManager.Text.Title ) ),
                TextManager.Instance.GetText( TextManager.Text.Rate_BadRate ),
                TextManager.Instance.GetText( TextManager.Text.Rate_GoodRate ),
                TextManager.Instance.GetText( TextManager.Text.Rate_RemindMeLater ),
                TextManager.Instance.GetText( TextManager.Text.Rate_DontAskAgain ),
                TextManager.Instance.GetText( TextManager.Text.Rate_RateNow ),
                TextManager.Instance.GetText( TextManager.Text.Rate_Cancel ),
                TextManager.Instance.GetText( TextManager.Text.Rate_SendFeedback ) );

            DOVirtual.DelayedCall(3.8f, () =>
            {
                MobileNativeRatingRequest.RequestRating(content);
            });
           
        }

        playAgainCount++;

        PlayerPrefs.SetInt( PlayAgainCountKey, playAgainCount );
        
    }
}
