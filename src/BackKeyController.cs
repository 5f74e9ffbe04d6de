/*
 * Turns the Escape key into back navigation. Open windows are pushed and popped through register
 * and unregister messages. Escape closes the newest window by broadcasting BackKey_Back with it.
 * With no window open, Escape shows the pause popup during play or a quit dialog on the main
 * screen. Screen messages set the state, and the disable and enable messages suspend and restore
 * it, so Escape is ignored in between.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackKeyController : MessageListener
{
    public enum State
    {
        None,
        Main,
        Game,
    }

    public enum Window
    {
        None,
        LevelReady,
        CoinShop,
        HeartShop,
        SpecialShop,
        Popup,
        HeartSender,
        Invite,
        AskFriend,
        Menu,
        Menu_Coupon,
        Menu_Language,
        GameClear,
        GameOver,
        GameEnd,
        GamePause,
        BoostUnlock,
        BoostShop,
        Tutorial,
        FortuneRoulette,
    }

    private Stack<Window> _windowStack = new Stack<Window>();

    /// <summary>
    /// While the state is None, Escape is ignored.
    /// </summary>
    private State _currentState = State.Main;
    private bool _showExitPop;

    /// <summary>
    /// Holds the state to restore on BackKey_Enable; screen messages update it too, so a later
    /// enable lands on the current screen.
    /// </summary>
    private State _saveState;

    protected override void AwakeImpl()
    {
        base.AwakeImpl();

        DontDestroyOnLoad(gameObject);
    }

    protected override void AddMessageListener()
    {
        base.AddMessageListener();

        AddListener(MessageID.BackKey_Register);
        AddListener(MessageID.BackKey_Unregister);
        AddListener(MessageID.WindowUI_Main);
        AddListener(MessageID.WindowUI_Game);
        AddListener(MessageID.Level_Info);
        AddListener(MessageID.GameClear_Show);
        AddListener(MessageID.GameOver_Show);
        AddListener(MessageID.GameEnd_Show);
        AddListener(MessageID.BackKey_Enable);
        AddListener(MessageID.BackKey_Disable);
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);

        switch (msgID)
        {
            case MessageID.WindowUI_Main:
            case MessageID.GameClear_Show:
            case MessageID.GameOver_Show:
            case MessageID.GameEnd_Show:
                // Result screens count as Main, so Escape with no window open offers to quit.
                _currentState = State.Main;
                _saveState = State.Main;
                break;

            case MessageID.WindowUI_Game:
            case MessageID.Level_Info:
                _currentState = State.Game;
                _saveState = State.Game;
                break;

            case MessageID.BackKey_Register:
                // Pushes are not checked for duplicates here; UIBackBase keeps a window from
                // registering twice.
                _windowStack.Push((Window)data);
                break;

            case MessageID.BackKey_Unregister:
                // Removes the newest entry whatever window the data names, and leaves an empty
                // stack as it is.
                if (0 < _windowStack.Count)
                {
                    _windowStack.Pop();
                }
                break;

            case MessageID.BackKey_Enable:
                _currentState = _saveState;
                break;

            case MessageID.BackKey_Disable:
                // The current state is saved before it is cleared, so Enable can put it back.
                _saveState = _currentState;
                _currentState = State.None;
                break;
        }
    }

    private bool PopBack()
    {
        bool popped = false;

        if (0 < _windowStack.Count)
        {
            // The popped window is sent with BackKey_Back so its UI can hide itself.
            SendMessage(MessageID.BackKey_Back, _windowStack.Pop());
            popped = true;
        }

        return popped;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("Escape _currentState:" + _currentState);

            if (!_currentState.Equals(State.None))
            {
                // Escape falls through to the popups only when no window was open.
                if (false == PopBack())
                {
                    switch (_currentState)
                    {
                        case State.Game:
                            ShowPausePopup();
                            break;
                        case State.Main:
                            ShowExitPopup();
                            break;
                    }
                }
            }
        }
    }

    private void ShowPausePopup()
    {
        SendMessage(MessageID.GamePause_Show, null);
    }

    private void ShowExitPopup()
    {
        Msg_Popup msg = new Msg_Popup();
        msg.Text = TextManager.Instance.GetText(TextManager.Text.QuitGame);
        msg.CallBack = (bool yes) =>
        {
            if (yes)
            {
                SendMessage(MessageID.UIInputDefender_Enable, null);
                SendMessage(MessageID.Loading_Show, null);
                // The save request goes out through SendMessageImmediate, ahead of the 0.3-second
                // quit delay.
                SendMessageImmediate(MessageID.Net_SaveReady, null);
                // The last argument makes the delay run on unscaled time, so it still elapses
                // while the time scale is zero.
                DG.Tweening.DOVirtual.DelayedCall(0.3f, () =>
                {
                    Application.Quit();
                }, true);
            }
            else
            {
                _showExitPop = false;
            }
        };

        SendMessage(MessageID.Popup_ShowDialog_YesNo, msg);
    }

    private void OnApplicationPause(bool pause)
    {
        // Leaving the app during play opens the pause popup, so it is showing on return.
        if (pause && _currentState.Equals(State.Game))
        {
            ShowPausePopup();
        }
    }
}
