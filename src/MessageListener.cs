using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every component on the message bus. Awake runs AwakeImpl and then AddMessageListener,
/// so the IDs a subclass listens to may depend on fields it set up in AwakeImpl. Listeners stay
/// registered while the object is inactive and are removed when it is destroyed.
/// </summary>
public class MessageListener : MonoBehaviour
{
    private List<MessageID> _listenIDList = new List<MessageID>();

    void Awake()
    {
        AwakeImpl();
        AddMessageListener();
    }

    void OnDestroy()
    {
        // Singleton returns null once MessageManager itself has been destroyed on quitting.
        var manager = 0 < _listenIDList.Count ? Singleton<MessageManager>.Instance : null;
        if (null == manager)
        {
            return;
        }

        for (var i = 0; i < _listenIDList.Count; ++i)
        {
            manager.RemoveListener(_listenIDList[i], OnMessage);
        }
        _listenIDList.Clear();
    }

    protected virtual void AwakeImpl()
    {
    }

    protected virtual void AddMessageListener()
    {
    }

    protected virtual void OnMessage(MessageID msgID, object sender, object data)
    {
    }

    protected void AddListener(MessageID msgID)
    {
        _listenIDList.Add(msgID);
        Singleton<MessageManager>.Instance.AddListener(msgID, OnMessage);
    }

    /// <summary>
    /// Hands a message to this listener alone, at once, whether or not it listens to the ID.
    /// </summary>
    public void DirectMessage(MessageID msgID, object sender, object data)
    {
        OnMessage(msgID, sender, data);
    }

    /// <summary>
    /// Delivered next frame, or after delay seconds of scaled time; this listener is the sender.
    /// </summary>
    protected void SendMessage(MessageID msgID, object data = null, float delay = 0)
    {
        Singleton<MessageManager>.Instance.SendMessage(msgID, this, data, delay);
    }

    protected void SendMessageImmediate(MessageID msgID, object data = null)
    {
        Singleton<MessageManager>.Instance.SendMessageImmediate(msgID, this, data);
    }
}
