/*
 * Slides the object between its placed local position and MovePos with 0.2-second tweens on
 * matching switch messages. With SwitchOnMove true, Switch_On moves it to MovePos and Switch_Off
 * moves it back; with false the directions swap. Start puts it at the position that matches an off
 * switch. A Block_Broken message naming this transform kills its tweens and ignores every later
 * message.
 */
using UnityEngine;
using DG.Tweening;

public class SwitchMove : MessageListener
{
    public int          SwitchID;
    public bool         SwitchOnMove = true;
    public Vector3      MovePos;

	private Vector3	_originPos;
	private bool	_disable = false;

	protected override void AwakeImpl()
	{
		base.AwakeImpl();

		// Recorded in Awake so that MoveOff and Start have the placed position to return to.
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

				if(SwitchOnMove == true)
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

				if(SwitchOnMove == false)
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

    private void MoveOn()
    {
		// Each call starts a 0.2-second tween from wherever the object is at that moment.
		transform.DOLocalMove(MovePos, 0.2f);
    }

    private void MoveOff()
    {
		transform.DOLocalMove(_originPos, 0.2f);
    }

	private void Start()
    {
		transform.DOKill();
		
		if(SwitchOnMove == true)
		{
			transform.localPosition = _originPos;
		}
		else
		{
			// In the inverted mode the off state sits at MovePos, and Switch_On then moves the
			// object back to its placed position.
			transform.localPosition = MovePos;
		}
	}
}
