/*
 * Runs a loading overlay driven by LoadingLight_Show and LoadingLight_Hide messages, fading the
 * background and text with DOTween over 0.3 seconds. _show makes a repeated Show or Hide message
 * do nothing until the opposite message arrives. Hide fades both to zero and deactivates the
 * window through a delayed tween kept in _hideTween, so that a Show arriving soon after can cancel
 * it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UILightLoading : MessageListener
{
    public GameObject Window;
    public Image Background;
    public TMPro.TextMeshProUGUI Text;

    /// <summary>
    /// Colours captured when the listeners register; their alpha is the fade-in target, so a
    /// background alpha of 0.8 fades from 0 up to 0.8.
    /// </summary>
    private Color _colorBackground;
    private Color _colorText;

    private bool _show;
    private Tween _hideTween;

    private Msg_Loading _loadingData;

    protected override void AddMessageListener()
    {
        base.AddMessageListener();
        AddListener(MessageID.LoadingLight_Show);
        AddListener(MessageID.LoadingLight_Hide);

        _colorBackground = Background.color;
        _colorText = Text.color;
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);

        switch (msgID)
        {
            case MessageID.LoadingLight_Show:
                {
                    if (_show == false)
                    {
                        // Becomes null when the message data is not a Msg_Loading.
                        _loadingData = data as Msg_Loading;

                        _show = true;
                        Window.SetActive(true);
                        var backColor = _colorBackground;
                        backColor.a = 0;
                        Background.color = backColor;
                        var textColor = _colorText;
                        textColor.a = 0;
                        Text.color = textColor;
                        // Fades and the deactivate left from a recent Hide are killed, so they do
                        // not undo this Show.
                        Background.DOKill();
                        Text.DOKill();
                        if (_hideTween != null)
                        {
                            _hideTween.Kill();
                            _hideTween = null;
                        }
                        Background.DOFade(_colorBackground.a, 0.3f);
                        ((Graphic)Text).DOFade(_colorText.a, 0.3f);
                    }
                }
                break;
            case MessageID.LoadingLight_Hide:
                {
                    if (_show)
                    {
                        _show = false;
                        Background.DOFade(0, 0.3f);
                        ((Graphic)Text).DOFade(0, 0.3f);
                        // The 0.31-second delay is just longer than the 0.3-second fades, so the
                        // window is switched off only after they finish.
                        _hideTween = DOVirtual.DelayedCall(0.31f, () => { Window.SetActive(false); });
                    }
                }
                break;
        }
    }

    void Start()
    {
        // The overlay starts hidden, which matches _show starting false.
        Window.SetActive(false);
    }
}
