/*
 * Routes messages by MessageID to registered delegates. Listeners for an ID are combined into one
 * multicast delegate, and senders either dispatch in the same call or through a coroutine that
 * waits one frame or a given delay. The dictionary is the only shared state, and Clear drops every
 * listener.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MessageManager : Singleton<MessageManager>
{
    public delegate void MessageDelegate(MessageID msgID, object sender, object data);

    private Dictionary<MessageID, MessageDelegate> _eventDic = new Dictionary<MessageID, MessageDelegate>();

    public void AddListener(MessageID msgId, MessageDelegate regEventFunc)
    {
        // Adding to an existing entry combines delegates, so registering the same function twice
        // makes it run twice per message.
        if (_eventDic.ContainsKey(msgId))
            _eventDic[msgId] += regEventFunc;
        else
            _eventDic.Add(msgId, regEventFunc);
    }

    public void RemoveListener(MessageID msgId, MessageDelegate regEventFunc)
    {
        // Removing the last function leaves the key mapped to null, which Send and
        // SendMessageImmediate skip.
        if (_eventDic.ContainsKey(msgId))
            _eventDic[msgId] -= regEventFunc;
    }

    public void SendMessage(MessageID msgID, object sender, object args, float delay = 0)
    {
        // A delay of zero or less still defers dispatch by one frame via SendCoroutine; only
        // SendMessageImmediate runs within the calling code.
        if (0 < delay)
        {
            StartCoroutine(SendDealyCoroutine(msgID, sender, args, delay));
        }
        else
        {
            StartCoroutine(SendCoroutine(msgID, sender, args));
        }
    }

    IEnumerator SendCoroutine(MessageID msgID, object sender, object args)
    {
        yield return null;
        Send(msgID, sender, args);
    }

    IEnumerator SendDealyCoroutine(MessageID msgID, object sender, object args, float delay)
    {
        yield return new WaitForSeconds(delay);
        Send(msgID, sender, args);
    }

    void Send(MessageID msgID, object sender, object args)
    {
        MessageDelegate msgDelegate = null;
        if (_eventDic.TryGetValue(msgID, out msgDelegate))
        {
            if (msgDelegate != null)
                msgDelegate(msgID, sender, args);
        }
    }

    public void SendMessageImmediate(MessageID msgID, object sender, object args)
    {
        MessageDelegate msgDelegate = null;
        if (_eventDic.TryGetValue(msgID, out msgDelegate))
        {
            if (msgDelegate != null)
                msgDelegate(msgID, sender, args);
        }
    }

    public void Clear()
    {
        _eventDic.Clear();
    }
}
