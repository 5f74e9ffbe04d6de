/*
 * Each 2D trigger entry parses the colliding object's name as an integer and stores it as
 * StopIndex, then plays a tick sound; the wheel reads this index when it stops.
 */
using System;

using UnityEngine;

public class UIFortuneWheelArrow : MessageListener
{
    public int StopIndex
    {
        get
        {
            return _stopIndex;
        }
    }

    private int _stopIndex;

    protected override void AddMessageListener()
    {
        base.AddMessageListener();
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        _stopIndex = Convert.ToInt32(collision.name);

        SendMessage(MessageID.Audio_PlayFX, Audio.FX_WheelTick);
    }
}
