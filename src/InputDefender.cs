/*
 * An input blocker that hides itself in Start. After that, UIInputDefender_Enable shows it and
 * UIInputDefender_Disable hides it again; a repeated message of either kind leaves it as it is.
 */
using UnityEngine;

public class InputDefender : MessageListener
{
    protected override void AddMessageListener()
    {
        base.AddMessageListener();

        AddListener(MessageID.UIInputDefender_Enable);
        AddListener(MessageID.UIInputDefender_Disable);
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);

        switch (msgID)
        {
            case MessageID.UIInputDefender_Enable:
                gameObject.SetActive(true);
                break;
            case MessageID.UIInputDefender_Disable:
                gameObject.SetActive(false);
                break;
        }
    }

    private void Start()
    {
        gameObject.SetActive(false);
    }
}
