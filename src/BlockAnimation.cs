/*
 * Optional motion for a block: after each enable it waits one frame and stops any earlier
 * movement. It then moves the block between its start position and ArrivalMovePos and, if set,
 * spins it endlessly. Movement either ping-pongs without pause or runs leg by leg with waits.
 * AnimationTween always holds the current stage so Stop can kill it.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockAnimation : MonoBehaviour
{
    public bool Move = false;
    /// <summary>
    /// Target local position; its z is replaced by the block's own z.
    /// </summary>
    public Vector2 ArrivalMovePos = Vector2.zero;
    /// <summary>
    /// Used as the duration in seconds of each leg, not as a speed.
    /// </summary>
    public float MoveSpeed = 1f;
    public float MoveDelay = 0f;
    public float MoveEndDelay = 0f;

    public bool Rotate = false;
    public bool RotateCW = true;
    public float RoateSpeed = 1f;

    /// <summary>
    /// Captured in Awake: the rotation Stop restores and the start point of return legs.
    /// </summary>
    private Quaternion _originRot;
    private Vector3 _beginPos;
    private Vector3 _endPos;

    private Tween _animationTween = null;
    private Tween _rotateTween = null;
    public Tween AnimationTween
    {
        get { return _animationTween; }
    }

    private void Awake()
    {
        _originRot = transform.localRotation;
        _beginPos = transform.localPosition;
    }

    private void OnEnable()
    {
        StartCoroutine(StartAnimation());
    }

    IEnumerator StartAnimation()
    {
        yield return null;

        Stop();

        if(true == Move)
        {
            _endPos = Vector3.zero;
            _endPos = ArrivalMovePos;
            _endPos.z = transform.localPosition.z;
            MoveAni(MoveDelay, MoveEndDelay, true);
        }

        if(true == Rotate)
        {
            // The spin of an earlier enable is killed so that only one runs.
            if(null != _rotateTween)
            {
                _rotateTween.Kill();
            }

            if(true == RotateCW)
            {
                _rotateTween = transform.DOLocalRotate(new Vector3(0f, 0f, 360f), RoateSpeed, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);
            }
            else
            {
                _rotateTween = transform.DOLocalRotate(new Vector3(0f, 0f, -360f), RoateSpeed, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);
            }
        }
    }

    void MoveAni(float moveDelay, float moveEndDelay, bool arrivalCheck)
    {
        Vector3 arrivalPos;
        if (true == arrivalCheck)
        {
            arrivalPos = _endPos;
        }
        else
        {
            arrivalPos = _beginPos;
        }

        // Exact zero selects the branch, so only a pause of exactly 0 counts as none. With no end
        // pause, the move is a yoyo loop and MoveDelay is waited only once.
        if(0f == moveEndDelay)
        {
            if (0f == moveDelay)
            {
                _animationTween = transform.DOLocalMove(arrivalPos, MoveSpeed).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            }
            else
            {
                _animationTween = DOVirtual.DelayedCall(moveDelay, () =>
                {
                    _animationTween = transform.DOLocalMove(arrivalPos, MoveSpeed).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                });
            }
        }
        else
        {
            // With an end pause, each leg is a single move followed by the pause, and then MoveAni
            // recurses with the target flipped; MoveDelay precedes every leg. Example: delay 1,
            // end pause 0.5, MoveSpeed 2 gives wait 1, move 2, wait 0.5, then back the same way, 7
            // s per round trip.
            if (0f == moveDelay)
            {
                _animationTween = transform.DOLocalMove(arrivalPos, MoveSpeed).SetEase(Ease.Linear).OnComplete(() =>
                {
                    _animationTween = DOVirtual.DelayedCall(moveEndDelay, () =>
                    {
                        MoveAni(moveDelay, moveEndDelay, !arrivalCheck);
                    });
                });
            }
            else
            {
                _animationTween = DOVirtual.DelayedCall(moveDelay, () =>
                {
                    _animationTween = transform.DOLocalMove(arrivalPos, MoveSpeed).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        _animationTween = DOVirtual.DelayedCall(moveEndDelay, () =>
                        {
                            MoveAni(moveDelay, moveEndDelay, !arrivalCheck);
                        });
                    });
                });
            }
        }
    }

    /// <summary>
    /// Kills the current movement stage and restores the original rotation; BlockBase.Broken calls
    /// it.
    /// </summary>
    public void Stop()
    {
        if(null != _animationTween)
        {
            _animationTween.Kill();
            _animationTween = null;
        }

        transform.localRotation = _originRot;       
    }
}
