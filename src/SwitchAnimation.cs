/*
 * Moves the object back and forth between its starting local position and MovePos in an endless
 * linear yoyo tween, and plays or pauses that tween when a Switch_On or Switch_Off message carries
 * this SwitchID. With SwitchOnAnimation true, Switch_On plays and Switch_Off pauses; with false
 * the roles swap and the tween starts running from Start. A Block_Broken message naming this
 * transform kills its tweens, and every later message is then ignored.
 */
using UnityEngine;
using DG.Tweening;

public class SwitchAnimation : MessageListener
{
	public int				SwitchID;
	public bool				SwitchOnAnimation = true;
    public Vector3          MovePos;
	public float			Duration = 1.0f;

	/// <summary>
	/// Captured in Awake so Start can reset the object to its placed position.
	/// </summary>
	private Vector3			_originPos;
	private Vector3			_endPos;
	private bool			_disable = false;
	/// <summary>
	/// Created once, on the first MoveOn; later calls only resume or pause this same tween.
	/// </summary>
	private Tween			_move;

	protected override void AwakeImpl()
	{
		base.AwakeImpl();

		_originPos = transform.localPosition;
	}

	protected override void AddMessageListener()
	{
		base.AddMessageListener();

		AddListener(MessageID.Switch_On);
		AddListener(MessageID.Switch_Off);
		AddListener(MessageID.Block_Broken);
	}

	protected override void OnMessage(MessageID msgID, System.Object sender, System.Object data)
	{
		base.OnMessage(msgID, sender, data);

		if(_disable == true)
		{
			return;
		}

		switch(msgID)
		{
		case MessageID.Switch_On:
			{
				int id = (int)data;
				if(id != SwitchID)
				{
					return;
				}

				if(SwitchOnAnimation == true)
				{
					MoveOn();
				}
				else
				{
					MoveOff();
				}
			}
			break;

		case MessageID.Switch_Off:
		{
			int id = (int)data;
			if(id != SwitchID)
			{
				return;
			}

			if(SwitchOnAnimation == false)
			{
				MoveOn();
			}
			else
			{
				MoveOff();
			}
		}
			break;

		case MessageID.Block_Broken:
			{
				BlockBase block = data as BlockBase;

				// Matches only when the broken block is this object itself; _disable then makes
				// OnMessage return early for every later message.
				if(block.transform.Equals(transform))
				{
					_disable = true;
					transform.DOKill();
					gameObject.SetActive(true);
				}
			}
			break;
		}
	}

    private void Start()
    {
		transform.DOKill();
		
		if(SwitchOnAnimation == true)
		{
			transform.localPosition = _originPos;
			_endPos = MovePos;
		}
		else
		{
			// In the inverted mode the object starts at MovePos, heads back toward its placed
			// position, and is already moving.
			transform.localPosition = MovePos;
			_endPos = _originPos;
			MoveOn();
		}
    }

    private void MoveOn()
    {
		if(null != _move)
		{
			_move.Play();
		}
		else
		{
			// Loops -1 with Yoyo runs forever, going to _endPos and back; with Duration 1 a full
			// round trip takes 2 seconds.
			_move = transform.DOLocalMove(_endPos, Duration).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);	
		}
    }

    private void MoveOff()
    {
        // Before the tween exists there is nothing to pause, so this does nothing.
        if(null != _move)
		{
			_move.Pause();
		}
    }
}
