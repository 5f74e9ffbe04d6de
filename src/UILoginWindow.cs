using DG.Tweening;
using TMPro;
using UnityEngine;

public class UILoginWindow : MonoBehaviour
{
    /// <summary>
    /// Pulses the login text between its alpha and 0.3 forever.
    /// </summary>
    public TextMeshProUGUI LoadingText;

    private void Start()
    {
        LoadingText.DOFade(0.3f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);

        // LastLoginType 2 is a Facebook sign-in; anything else signs in as guest.
        Singleton<MessageManager>.Instance.SendMessage((int)NetController.LoginType.Facebook == PlayerPrefs.GetInt(PlayerPrefsKey.LastLoginType, (int)NetController.LoginType.Guest) ? MessageID.Net_FacebookLogin : MessageID.Net_GuestLogin, this, null);
    }
}
