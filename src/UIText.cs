/*
 * Fills a TextMeshPro label with the localized string for TextID, both at wake and on each
 * Language_Change. It prefers a UI TextMeshProUGUI on the same object and falls back to a
 * world-space TextMeshPro. With TextID set to None, or neither component present, the text is left
 * as authored.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIText : MessageListener
{
    public TextManager.Text TextID;

    protected override void AwakeImpl()
    {
        base.AwakeImpl();
        UpdateText();
    }

    protected override void AddMessageListener()
    {
        base.AddMessageListener();
        AddListener(MessageID.Language_Change);
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);
        switch (msgID)
        {
            case MessageID.Language_Change:
                UpdateText();
                break;
        }
    }

    /// <summary>
    /// The lookup happens on every call, so after a language change the label shows the current
    /// language's string.
    /// </summary>
    public void UpdateText()
    {
        if (TextManager.Text.None != TextID)
        {
            var textUI = GetComponent<TextMeshProUGUI>();
            if (null != textUI)
            {
                textUI.SetText(TextManager.Instance.GetText(TextID));
            }
            else
            {
                var text3D = GetComponent<TextMeshPro>();
                if (null != text3D)
                {
                    text3D.SetText(TextManager.Instance.GetText(TextID));
                }
            }
        }
    }
}
