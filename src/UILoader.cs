/*
 * Opens a UI window prefab on demand when a configured message arrives. The message is named by
 * the OpenMessage string, parsed once in AwakeImpl and then registered as a listener. When that
 * message comes in, the prefab is loaded from Resources, instantiated under this object, and
 * handed the same message directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoader : MessageListener
{
    public string OpenMessage;

    public string ResourceName;

    private MessageID _openMessage;

    protected override void AwakeImpl()
    {
        base.AwakeImpl();
        _openMessage = Util.StringToEnum<MessageID>(OpenMessage);
    }

    protected override void AddMessageListener()
    {
        base.AddMessageListener();
        AddListener(_openMessage);
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);
        if (msgID.Equals(_openMessage))
        {
            // The path is relative to a Resources folder, so a ResourceName of "Setting" loads
            // "UI/Setting". Each matching message instantiates a fresh copy.
            var resource = Resources.Load("UI/" + ResourceName);
            var windowObject = (Instantiate(resource, transform) as GameObject);
            // The new window's listeners did not exist when the message was broadcast, so they are
            // handed it directly. GetComponentsInChildren without arguments skips inactive
            // children, so only active listeners receive it.
            var messageListeners = windowObject.GetComponentsInChildren<MessageListener>();
            for(var i=0; i<messageListeners.Length; ++i)
            {
                messageListeners[i].DirectMessage(msgID, sender, data);
            }
        }
    }
}
