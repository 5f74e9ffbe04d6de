/*
 * Shows a loading window when it starts, announces FirstLoadingEnd, and waits for
 * UserDataSent_MainUI. When that message arrives, it fades out the window's images and texts and
 * then destroys itself.
 */
using DG.Tweening;

using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FirstLoading : MessageListener
{
    public GameObject Window;

    private void Start()
    {
        Window.SetActive(true);

        SendMessage(MessageID.FirstLoadingEnd, null);
    }

    protected override void AddMessageListener()
    {
        base.AddMessageListener();

        AddListener(MessageID.UserDataSent_MainUI);
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        // Messages that arrive while this object is inactive are ignored, so the fade only starts
        // while the loader is showing.
        if (false == gameObject.activeSelf)
        {
            return;
        }

        base.OnMessage(msgID, sender, data);

        switch (msgID)
        {
            case MessageID.UserDataSent_MainUI:
                Hide();
                break;
        }
    }

    private void Hide()
    {
        // GetComponentsInChildren skips inactive children by default, so only the parts of the
        // window that are currently active get faded.
        Image[] imageList = Window.GetComponentsInChildren<Image>();
        if (null != imageList)
        {
            for (int i = 0; i < imageList.Length; i++)
            {
                // Each fade waits 1 s and then runs for 0.3 s. SetUpdate(true) runs it on unscaled
                // time, so it still finishes when Time.timeScale is 0.
                imageList[i].DOFade(0, 0.3f).SetDelay(1).SetUpdate(true);
            }
        }

        TextMeshProUGUI[] textList = Window.GetComponentsInChildren<TextMeshProUGUI>();
        if (null != textList)
        {
            for (int i = 0; i < textList.Length; i++)
            {
                textList[i].DOFade(0, 0.3f).SetDelay(1).SetUpdate(true);
            }
        }

        // The object is destroyed at 1.3 s, once the delayed fades have finished.
        DOVirtual.DelayedCall(1.3f, delegate { Destroy(gameObject); }, true);
    }
}
