/*
 * Drives a full-screen loading overlay with fade-in and fade-out, switched by Loading_Show and
 * Loading_Hide. The authored colors are captured when listeners are registered and serve as the
 * fade-in targets. A show can carry a Msg_Loading payload. With that payload the overlay sends the
 * destination message, then schedules its own Loading_Hide after LoadingDelay seconds. The _show
 * flag makes repeated show or hide messages no-ops, and _hideTween links a hide to a later show.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class UILoading : MessageListener
{
    public GameObject Window;

    public Image Background;
    public Image Shadow;
    public Image Title;
    public TextMeshProUGUI Tip;

    private Color _colorBackground;
    private Color _colorShadow;
    private Color _colorTitle;
    private Color _colorTip;

    /// <summary>
    /// True from the start of a show until a hide begins. It guards both message cases against
    /// repeats.
    /// </summary>
    private bool _show;

    /// <summary>
    /// The delayed deactivation scheduled by a hide. It is kept so that a show arriving within 0.31
    /// s can cancel it.
    /// </summary>
    private Tween _hideTween;

    private Msg_Loading _loadingData;

    protected override void AddMessageListener()
    {
        base.AddMessageListener();
        AddListener(MessageID.Loading_Show);
        AddListener(MessageID.Loading_Hide);

        // These authored colors are the fade-in targets. The show path overwrites the live alpha
        // with 0, so the colors must be read before any show.
        _colorBackground = Background.color;
        _colorShadow = Shadow.color;
        _colorTitle = Title.color;
        _colorTip = Tip.color;
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);
        switch (msgID)
        {
            case MessageID.Loading_Show:
                if(_show)
                {
                    return;
                }
                _loadingData = data as Msg_Loading;
                _show = true;

                Window.SetActive(true);

                // Each element is reset to its authored color with alpha 0, so every show fades in
                // from fully transparent.
                var alpha = _colorBackground;
                alpha.a = 0.0f;
                Background.color = alpha;
                alpha = _colorShadow;
                alpha.a = 0.0f;
                Shadow.color = alpha;
                alpha = _colorTitle;
                alpha.a = 0.0f;
                Title.color = alpha;
                alpha = _colorTip;
                alpha.a = 0.0f;
                Tip.color = alpha;

                // Stops any fade still running from a previous hide, so it cannot fight the new
                // fade-in.
                Background.DOKill();
                Shadow.DOKill();
                Title.DOKill();
                Tip.DOKill();
                Background.DOFade(_colorBackground.a, 0.3f);
                Shadow.DOFade(_colorShadow.a, 0.3f);
                Title.DOFade(_colorTitle.a, 0.3f);
                Tip.DOFade(_colorTip.a, 0.3f);

                // Cancels a pending deactivation. Without this, a show within 0.31 s of a hide
                // would have its window switched off mid-fade-in.
                if(_hideTween != null)
                {
                    _hideTween.Kill();
                    _hideTween = null;
                }

                // Without a Msg_Loading payload nothing sends Loading_Hide automatically, so the
                // overlay stays until someone else hides it.
                if (_loadingData != null)
                {
                    SendMessage(_loadingData.LoadingTo, _loadingData.LoadingToData, _loadingData.LoadingToDelay);
                    DOVirtual.DelayedCall(_loadingData.LoadingDelay, () =>
                    {
                        SendMessage(MessageID.Loading_Hide, null);
                    });
                }

                break;
            case MessageID.Loading_Hide:

                if(_show == false)
                {
                    return;
                }
                _show = false;

                Background.DOFade(0.0f, 0.3f);
                Shadow.DOFade(0.0f, 0.3f);
                Title.DOFade(0.0f, 0.3f);
                Tip.DOFade(0.0f, 0.3f);

                // The 0.31 s delay is just past the 0.3 s fades, so the window is switched off
                // only after it is fully transparent.
                _hideTween = DOVirtual.DelayedCall(0.31f, () => {
                    Window.SetActive(false);
                });
                break;
        }
    }

    /// <summary>
    /// The overlay starts hidden until the first Loading_Show.
    /// </summary>
    private void Start()
    {
        Window.SetActive(false);
        GameADManager.Instance.Reset();
    }
}
