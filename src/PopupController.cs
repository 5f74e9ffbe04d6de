using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows the toast (Popup_ShowToast) and the yes/no dialog (Popup_ShowDialog_YesNo) asked for with a
/// Msg_Popup. The dialog's buttons call OnClickYes / OnClickNo; the back key answers no. The answer
/// goes to the Msg_Popup's CallBack.
/// </summary>
public class PopupController : MessageListener
{
    public delegate void PopupResult(bool yes);

    /// <summary>
    /// Seconds a toast stays up, ignoring time scale.
    /// </summary>
    private const float Toast_ShowSecond = 2.0f;

    public GameObject ToastWindow;
    public TextMeshProUGUI ToastText;
    public GameObject DialogWindow;
    public TextMeshProUGUI DialogText;

    private bool _showDialog;
    private PopupResult _callBack;
    private Tween _toastTween;

    protected override void AddMessageListener()
    {
        base.AddMessageListener();
        AddListener(MessageID.Popup_ShowToast);
        AddListener(MessageID.Popup_ShowDialog_YesNo);
        AddListener(MessageID.BackKey_Back);
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);
        switch (msgID)
        {
            case MessageID.Popup_ShowToast:
                // A new toast replaces the shown one and restarts its time.
                ToastText.SetText((data as Msg_Popup).Text);
                ToastWindow.SetActive(true);
                if (null != _toastTween)
                {
                    _toastTween.Kill();
                }
                _toastTween = DOVirtual.DelayedCall(Toast_ShowSecond, () => { ToastWindow.SetActive(false); }, true);
                break;
            case MessageID.Popup_ShowDialog_YesNo:
                {
                    // A dialog asked for while one is open replaces its text and callback.
                    var msg = data as Msg_Popup;
                    if (false == _showDialog)
                    {
                        _showDialog = true;
                        SendMessage(MessageID.BackKey_Register, BackKeyController.Window.Popup);
                    }
                    DialogText.SetText(msg.Text);
                    _callBack = msg.CallBack;
                    DialogWindow.SetActive(true);
                }
                break;
            case MessageID.BackKey_Back:
                // The back key controller has already popped the entry.
                if (((BackKeyController.Window)data).Equals(BackKeyController.Window.Popup))
                {
                    Answer(false, false);
                }
                break;
        }
    }

    public void OnClickYes()
    {
        Answer(true, true);
    }

    public void OnClickNo()
    {
        Answer(false, true);
    }

    private void Answer(bool yes, bool unregister)
    {
        if (false == _showDialog)
        {
            return;
        }

        if (unregister)
        {
            SendMessage(MessageID.BackKey_Unregister, BackKeyController.Window.Popup);
        }
        _showDialog = false;
        DialogWindow.SetActive(false);
        var callBack = _callBack;
        _callBack = null;
        if (null != callBack)
        {
            callBack(yes);
        }
    }
}
