/*
 * Backs the settings panel: sound toggles, language picker, coupon entry, and Facebook, save and
 * load buttons. Mute states are read from PlayerPrefs on wake, and the icons are updated to match.
 * Toggles send Audio_MuteFX or Audio_MuteBGM before updating the icon. The language and coupon
 * popups open by scaling from 0 to 1 with an overshoot, and close by hiding their backdrop at
 * once, shrinking to 0 over 0.2 s and then deactivating. Language_Change refreshes the shown
 * language name. This panel sends that message itself after a pick, so it refreshes too.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISetting : MessageListener
{
    public Text LanguageText;

    public Transform CouponWindow;
    public GameObject CouponWindowBack;
    public Transform LanguageWindow;
    public GameObject LanguageWindowBack;

    public TextMeshProUGUI CouponCode;

    public Image[] LanguageButtonImageList;
    public Sprite SelectedLanguageButtonImage;
    public Sprite UnselectedLanguageButtonImage;

    public Image SoundFX;
    public Sprite SoundFXOn;
    public Sprite SoundFXOff;

    public Image SoundBGM;
    public Sprite SoundBGMOn;
    public Sprite SoundBGMOff;

    /// <summary>
    /// These mirror the shown icons and are the current state that each toggle inverts.
    /// </summary>
    private bool _soundFxMute;
    private bool _soundBGMMute;

    protected override void AwakeImpl()
    {
        base.AwakeImpl();
        // A stored 1 means muted; a missing key reads as 0, so sound starts on. Only the icon and
        // flag are set here, and no Audio message is sent.
        SoundFXMute(1 == PlayerPrefs.GetInt("FXMute", 0));
        SoundBGMMute(1 == PlayerPrefs.GetInt("BGMMute", 0));
    }

    protected override void AddMessageListener()
    {
        base.AddMessageListener();
        AddListener(MessageID.RightMenu_SelectTap);
        AddListener(MessageID.Setting_Show);
        AddListener(MessageID.Setting_Hide);
        AddListener(MessageID.Language_Change);
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);
        switch (msgID)
        {
            case MessageID.Setting_Show:
                LanguageText.text = TextManager.Instance.GetCurrentLanguageName();
                break;
            case MessageID.Setting_Hide:
                break;
            case MessageID.Language_Change:
                LanguageText.text = TextManager.Instance.GetCurrentLanguageName();
                break;
        }
    }

    public void OnClickClose()
    {
        SendMessage(MessageID.Setting_Hide, null);
    }

    /// <summary>
    /// Example: when effects are on, a click sends Audio_MuteFX with true and switches the icon to
    /// SoundFXOff.
    /// </summary>
    public void OnClickSoundOnOff()
    {
        var mute = !_soundFxMute;
        SendMessage(MessageID.Audio_MuteFX, mute);
        SoundFXMute(mute);
    }

    public void OnClickMusicOnOff()
    {
        var mute = !_soundBGMMute;
        SendMessage(MessageID.Audio_MuteBGM, mute);
        SoundBGMMute(mute);
    }

    public void OnClickChangeLanguage()
    {
        LanguageWindow.gameObject.SetActive(true);
        LanguageWindowBack.gameObject.SetActive(true);
        LanguageWindow.transform.localScale = Vector3.zero;
        LanguageWindow.transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutBack);

        // Buttons are matched to language values shifted by one: value 1 highlights button 0,
        // value 3 highlights button 2, and value 0 highlights none.
        var languageIndex = (int)TextManager.Instance.CurrentLanguage;
        for (var i=0; i<LanguageButtonImageList.Length; ++i)
        {
            if(languageIndex-1 == i)
            {
                LanguageButtonImageList[i].sprite = SelectedLanguageButtonImage;
            }
            else
            {
                LanguageButtonImageList[i].sprite = UnselectedLanguageButtonImage;
            }
        }
    }

    public void OnClickFacebook()
    {
        // A guest account gets a link request; any other account gets a logout.
        if (Singleton<UserController>.Instance.User.IsGuest)
        {
            SendMessage(MessageID.Net_FacebookLink);
        }
        else
        {
            SendMessage(MessageID.Net_FacebookLogout);
        }
    }

    public void OnClickSupport()
    {

    }

    public void OnClickRestorePurchase()
    {

    }

    public void OnClickCoupon()
    {
        CouponWindow.gameObject.SetActive(true);
        CouponWindowBack.gameObject.SetActive(true);
        CouponWindow.transform.localScale = Vector3.zero;
        CouponWindow.transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// The button's index is cast straight to TextManager.Language, so it must be the language's
    /// enum value, not the button's array position.
    /// </summary>
    public void OnClickLanguage(int index)
    {
        TextManager.Instance.ChangeLanguage((TextManager.Language)index);
        Singleton<MessageManager>.Instance.SendMessage(MessageID.Language_Change, this, null);

        // The language window closes after every pick.
        OnClickLanuageWindowClose();
    }

    public void OnClickLanuageWindowClose()
    {
        LanguageWindowBack.gameObject.SetActive(false);
        LanguageWindow.transform.DOScale(0.0f, 0.2f).OnComplete(()=> {
            LanguageWindow.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// The coupon window closes right after the code is sent, without waiting for a reply.
    /// </summary>
    public void OnClickCouponOK()
    {
        SendMessage(MessageID.Net_CouponCheck, CouponCode.text);
        OnClickCouponWindowClose();
    }

    public void OnClickCouponWindowClose()
    {
        CouponWindowBack.gameObject.SetActive(false);
        CouponWindow.transform.DOScale(0.0f, 0.2f).OnComplete(() => {
            CouponWindow.gameObject.SetActive(false);
        });
    }

    public void OnClickLeaderboard()
    {

    }

    public void OnClickMoreGames()
    {

    }

    public void OnClickSave()
    {
        SendMessage(MessageID.Net_SaveReady);
    }

    public void OnClickLoad()
    {
        // When no last login id is stored, an empty string is sent.
        SendMessage(MessageID.Net_Load, PlayerPrefs.GetString(PlayerPrefsKey.LastLoginUserID, string.Empty));
    }

    private void Start()
    {
        
    }

    /// <summary>
    /// Keeps the icon and the _soundFxMute flag in step. All effect mute changes in this class go
    /// through here.
    /// </summary>
    private void SoundFXMute(bool mute)
    {
        if(mute)
        {
            SoundFX.sprite = SoundFXOff;
        }
        else
        {
            SoundFX.sprite = SoundFXOn;
        }
        _soundFxMute = mute;
    }

    private void SoundBGMMute(bool mute)
    {
        if (mute)
        {
            SoundBGM.sprite = SoundBGMOff;
        }
        else
        {
            SoundBGM.sprite = SoundBGMOn;
        }
        _soundBGMMute = mute;
    }
}
