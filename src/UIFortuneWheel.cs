/*
 * Runs a fortune wheel that can be spun once per 12 hours. On FortuneWheel_Show, it reads the last
 * finish time from ObscuredPrefs and either starts spinning or shows a countdown. Update speeds
 * the wheel up until the Stop button unlocks, then slows it with random steps after Stop is
 * clicked, and finally reports the slot the arrow last touched. FortuneWheel_Result_Show turns
 * that slot into a reward, sends FortuneReward and saves the finish time, which starts the next
 * cooldown. The back key is registered while the window is open and blocked during the stop.
 */
using System;
using System.Globalization;

using CodeStage.AntiCheat.ObscuredTypes;

using DG.Tweening;

using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIFortuneWheel : MessageListener
{
    /// <summary>
    /// The cooldown is 43200 seconds, which is 12 hours.
    /// </summary>
    public const int DelaySceond = 43200;

    public GameObject Window;
    public Transform Wheel;
    public GameObject Light1;
    public GameObject Light2;
    public GameObject ResultWindow;
    public GameObject DisableWindow;

    public Image RewardItemIcon;
    public TextMeshProUGUI RewardItemName;
    public Color StopTextDisable;
    public Button StopButton;
    public TextMeshProUGUI StopText;

    public Sprite[] IconSprite;

    public UIFortuneWheelArrow FFortuneWheelArrow;

    /// <summary>
    /// _rotate marks the speeding-up phase and _rotateStop the slowing-down phase; _speed scales
    /// the per-frame turn and starts at 0.1.
    /// </summary>
    private bool _stop;
    private bool _rotate;
    private bool _rotateStop;
    private float _speed = 0.1f;
    private float _stopSpeed = 0.5f;
    private Vector3 _rotationValue;
    /// <summary>
    /// _leftSecond counts down the cooldown, and _checkSecond collects frame time until a full
    /// second has passed.
    /// </summary>
    private int _leftSecond;
    private float _checkSecond;
    private TimeSpan _timeSpan;
    /// <summary>
    /// True from the Stop click until the result arrives; it blocks OnClickClose during that time.
    /// </summary>
    private bool _disableClose;
    /// <summary>
    /// Tracks whether the back key is registered, so BackKey_Unregister is sent at most once.
    /// </summary>
    private bool _backRegister;
    private Tween _blinkTween;

    protected override void AwakeImpl()
    {
        base.AwakeImpl();

        // Each frame the wheel turns by this vector times deltaTime times _speed. At the top speed
        // of 60, that is 300 degrees per second around z.
        _rotationValue = new Vector3(0, 0, -5);
    }

    protected override void AddMessageListener()
    {
        base.AddMessageListener();

        AddListener(MessageID.FortuneWheel_Show);
        AddListener(MessageID.FortuneWheel_Hide);
        AddListener(MessageID.FortuneWheel_Result_Show);
        AddListener(MessageID.BackKey_Back);
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);

        switch (msgID)
        {
            case MessageID.FortuneWheel_Show:
                Window.SetActive(true);

                // Stop stays locked until the wheel reaches top speed, and the wheel is reset to
                // its starting angle.
                StopText.color = StopTextDisable;
                StopButton.interactable = false;

                Wheel.DOKill();
                Wheel.localRotation = Quaternion.identity;

                string prevFinishTime = ObscuredPrefs.GetString("FortuneWheel", string.Empty);
                // With no stored time, the cooldown counts as passed. Example: a finish 10 hours
                // ago gives 36000 s, which is under 43200, so 7200 s remain and show as 2:00:00.
                int passedSecond = DelaySceond;
                if (false == string.IsNullOrEmpty(prevFinishTime))
                {
                    // Written and read in the invariant culture, so a change of the device's
                    // region between them does not matter.
                    passedSecond = (int)(DateTime.UtcNow - Convert.ToDateTime(prevFinishTime, CultureInfo.InvariantCulture)).TotalSeconds;
                }

                if (DelaySceond <= passedSecond)
                {
                    StartRotation();
                }
                else
                {
                    DisableWindow.SetActive(true);
                    Light1.SetActive(false);
                    Light2.SetActive(false);

                    _leftSecond = DelaySceond - passedSecond;
                    UpdateTime(_leftSecond);
                }

                _backRegister = true;
                SendMessage(MessageID.BackKey_Register, BackKeyController.Window.FortuneRoulette);
                break;
            case MessageID.FortuneWheel_Hide:
                // After 0.32 s on unscaled time, the endless blink tween is killed and the object
                // destroyed; unregistering happens at once, and only if still registered.
                DOVirtual.DelayedCall(0.32f, delegate
                {
                    if (null != _blinkTween)
                        _blinkTween.Kill();
                    Destroy(gameObject);
                }, true);

                if (_backRegister)
                {
                    _backRegister = false;
                    SendMessage(MessageID.BackKey_Unregister, BackKeyController.Window.FortuneRoulette);
                }
                break;
            case MessageID.FortuneWheel_Result_Show:
                // The index is the number in the name of the slot collider the arrow touched last.
                int stopIndex = (int)data;
                switch (stopIndex)
                {
                    case 1:
                        RewardItemIcon.sprite = IconSprite[1];
                        RewardItemName.SetText(TextManager.Instance.GetText(TextManager.Text.Boost_Lollibomb));
                        SendMessage(MessageID.FortuneReward, new Msg_FortuneReward() { BoostID = BoostID.Lollibomb });
                        break;
                    case 2:
                    case 6:
                        RewardItemIcon.sprite = IconSprite[3];
                        RewardItemName.SetText(TextManager.Instance.GetText(TextManager.Text.Boost_Firework));
                        SendMessage(MessageID.FortuneReward, new Msg_FortuneReward() { BoostID = BoostID.Firework });
                        break;
                    case 3:
                    case 7:
                        RewardItemIcon.sprite = IconSprite[2];
                        RewardItemName.SetText(TextManager.Instance.GetText(TextManager.Text.Boost_Dynamite));
                        SendMessage(MessageID.FortuneReward, new Msg_FortuneReward() { BoostID = BoostID.Dynamite });
                        break;
                    case 5:
                        RewardItemIcon.sprite = IconSprite[0];
                        RewardItemName.SetText(TextManager.Instance.GetText(TextManager.Text.Boost_Hand));
                        SendMessage(MessageID.FortuneReward, new Msg_FortuneReward() { BoostID = BoostID.Hand });
                        break;
                    default:
                        RewardItemIcon.sprite = IconSprite[4];
                        RewardItemName.SetText(10 + " " + TextManager.Instance.GetText(TextManager.Text.Coins));
                        SendMessage(MessageID.FortuneReward, new Msg_FortuneReward() { Coin = 10 });
                        break;
                }
                RewardItemIcon.SetNativeSize();

                // The time is saved only here, so closing before a result does not use up the
                // spin.
                ObscuredPrefs.SetString("FortuneWheel", DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));

                // Closing and the back key become available again once the result is shown.
                _disableClose = false;
                SendMessage(MessageID.BackKey_Enable, null);
                GameAnalytics.Instance.SendEvent(GameAnalytics.Name.Roulette, GameAnalytics.Parameter.Roulette_Item, stopIndex.ToString());
                SendMessage(MessageID.Audio_PlayFX, Audio.FX_WheelReward);
                break;
            case MessageID.BackKey_Back:
                if (((BackKeyController.Window)data).Equals(BackKeyController.Window.FortuneRoulette))
                {
                    // Cleared first, so the following FortuneWheel_Hide does not send
                    // BackKey_Unregister for this window.
                    _backRegister = false;
                    SendMessage(MessageID.FortuneWheel_Result_Hide);
                    SendMessage(MessageID.FortuneWheel_Hide);
                }
                break;
        }
    }

    private void StartRotation()
    {
        DisableWindow.SetActive(false);
        // The wheel starts turning 1 s after the call. The lights are set up so that LightBlink's
        // first flip leaves Light1 off and Light2 on, and they alternate every second after that.
        DOVirtual.DelayedCall(1f, delegate { _rotate = true; }, true);
        Light1.SetActive(true);
        Light2.SetActive(false);
        LightBlink();
    }

    private void LightBlink()
    {
        Light1.SetActive(!Light1.activeSelf);
        Light2.SetActive(!Light2.activeSelf);

        // This reschedules itself every second until FortuneWheel_Hide kills it with the window.
        _blinkTween = DOVirtual.DelayedCall(1f, delegate { LightBlink(); }, true);
    }

    public void OnClickStop()
    {
        // Slowing down starts after a random delay of 0 to 1 s. Meanwhile Stop, closing and the
        // back key are locked until the result.
        DOVirtual.DelayedCall(UnityEngine.Random.Range(0f, 1f), delegate { _rotate = false; _rotateStop = true; }, true);
        StopText.color = StopTextDisable;
        StopButton.interactable = false;
        _disableClose = true;
        SendMessage(MessageID.BackKey_Disable, null);
        GameAnalytics.Instance.SendEvent(GameAnalytics.Name.Roulette, GameAnalytics.Parameter.Roulette_Stop, string.Empty);
    }

    public void OnClickClose()
    {
        if (_disableClose)
            return;

        SendMessage(MessageID.FortuneWheel_Result_Hide);
        SendMessage(MessageID.FortuneWheel_Hide);
    }

    private void Start()
    {
        ResultWindow.SetActive(false);
    }

    private void Update()
    {
        if (_rotate)
        {
            Wheel.Rotate(_rotationValue * (Time.deltaTime * _speed));
            // Speed grows by 12% per frame rather than per second. From 0.1 it passes 60 after
            // about 57 frames (1.12^57 > 600), then it is held at 60 and Stop is unlocked once.
            _speed += _speed * 0.12f;
            if (60f < _speed)
            {
                _speed = 60f;

                if (false == StopButton.interactable)
                {
                    StopText.color = Color.white;
                    StopButton.interactable = true;
                }
            }
        }
        if (_rotateStop)
        {
            Wheel.Rotate(_rotationValue * (Time.deltaTime * _speed));
            // Subtracting 0.5 to 0.9 per frame takes about 67 to 120 frames to bring 60 below
            // zero, so the final angle varies.
            _speed = _speed - UnityEngine.Random.Range(0.5f, 0.9f);
            if (0 > _speed)
            {
                ResultWindow.SetActive(true);
                // The arrow's StopIndex is the slot it last entered, read at the frame the wheel
                // stops.
                SendMessageImmediate(MessageID.FortuneWheel_Result_Show, FFortuneWheelArrow.StopIndex);

                _rotateStop = false;
            }
        }

        // The countdown uses scaled frame time and drops any leftover fraction at each tick, so it
        // pauses when Time.timeScale is 0.
        if (0 < _leftSecond)
        {
            _checkSecond += Time.deltaTime;
            if (1f <= _checkSecond)
            {
                _checkSecond = 0f;
                _leftSecond--;

                UpdateTime(_leftSecond);
            }
        }
    }

    private void UpdateTime(int second)
    {
        // At zero the label goes back to the Stop text and spinning starts, but the button stays
        // locked until top speed.
        if (0 == second)
        {
            StopText.SetText(TextManager.Instance.GetText(TextManager.Text.Stop));
            StartRotation();
        }
        else
        {
            _timeSpan = TimeSpan.FromSeconds(second);
            // Only the Hours component is shown, which is enough here since the cooldown never
            // exceeds 12:00:00.
            StopText.SetText(string.Format("{0}:{1:D2}:{2:D2}", _timeSpan.Hours, _timeSpan.Minutes, _timeSpan.Seconds));
        }
    }
}
