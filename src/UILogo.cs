/*
 * Plays the startup logo, then moves to the next scene. After a 0.1 s wait it initializes
 * analytics and reports the Logo screen. The logo fades in over 0.3 s, fades out from 1.3 s to 1.6
 * s, and at 2.0 s a scene is loaded. The Agree scene loads when the stored "Agree" value is 0 and
 * the system language is Korean; otherwise Login loads. Receiving WindowUI_Main hides the window.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UILogo : MessageListener
{
    public GameObject Window;
    public Image Logo;

    protected override void AddMessageListener()
    {
        base.AddMessageListener();
        AddListener(MessageID.WindowUI_Main);
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);
        switch(msgID)
        {
            case MessageID.WindowUI_Main:
                Window.SetActive(false);
                break;
        }
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.1f);

        GameAnalytics.Instance.Init(true);
        GameAnalytics.Instance.SendScreen(GameAnalytics.Screen.Logo);

        var alpha = Logo.color;
        alpha.a = 0.0f;
        Logo.color = alpha;

        Logo.DOFade(1.0f, 0.3f).SetEase(Ease.Linear);
        // SetDelay keeps this fade-out from starting until 1.3 s. Until then the 0.3 s fade-in and
        // the logo's hold at full alpha play out.
        Logo.DOFade(0.0f, 0.3f).SetEase(Ease.Linear).SetDelay(1.3f);

        // A missing "Agree" key reads as 0, so on a first launch with a Korean system language the
        // Agree scene is chosen.
        if (PlayerPrefs.GetInt("Agree", 0) == 0 && Application.systemLanguage.Equals(SystemLanguage.Korean))
        {
            DOVirtual.DelayedCall(2.0f, ()=> {
                Singleton<SceneController>.Instance.LoadScene(SceneController.Scene.Agree);
            });
        }
        else
        {
            DOVirtual.DelayedCall(2.0f, () => {
                Singleton<SceneController>.Instance.LoadScene(SceneController.Scene.Login);
            });
        }
    }
}
