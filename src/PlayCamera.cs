/*
 * Shakes this transform with DOTween when small or big shake messages arrive, resetting it to its
 * awake-time local position before each shake.
 */
using UnityEngine;
using DG.Tweening;
using HT;


public class PlayCamera : MessageListener
{
    //init pos
    private Vector3 _originPos;


    protected override void AwakeImpl()
    {
        base.AwakeImpl();

        // Captured once, this is the rest position every shake starts from.
        _originPos = transform.localPosition;

    }

    protected override void AddMessageListener()
    {
        base.AddMessageListener();

        AddListener(MessageID.Camera_Shake_Small);
        AddListener(MessageID.Camera_Shake_Big);
    }

    protected override void OnMessage(MessageID msgID, System.Object sender, System.Object data)
    {
        base.OnMessage(msgID, sender, data);

        switch (msgID)
        {
            case MessageID.Camera_Shake_Small:

                // Killing the running tween and then resetting keeps an interrupted shake from
                // leaving its offset as the new baseline.
                transform.DOKill();
                transform.localPosition = _originPos;
                transform.DOShakePosition(0.3f, 0.2f, 10);

                break;

            case MessageID.Camera_Shake_Big:

                transform.DOKill();
                transform.localPosition = _originPos;
                // Same duration as the small shake, with more strength and vibrato.
                transform.DOShakePosition(0.3f, 0.3f, 20);

                break;
        }
    }

    void Update()
    {

    }
}
