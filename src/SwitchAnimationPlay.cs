/*
 * Plays or pauses the AnimationTween of a BlockAnimation component on the same object, in response
 * to Switch_On and Switch_Off messages that carry this SwitchID. SwitchOnAnimation sets the
 * polarity: when true, Switch_On plays and Switch_Off pauses, and the reverse when false. Start
 * waits one frame, then puts the tween into the state that matches an off switch. A Block_Broken
 * message naming this transform kills its tweens and makes every later message return early.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class SwitchAnimationPlay : MessageListener
{
	public int		SwitchID;
	public bool		SwitchOnAnimation = true;
	
	private Vector3	_originPos;
	private Vector3	_endPos;
	private bool	_disable = false;
	private Tween	_move;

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

				// Only a break of this very object disables the handler.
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

	private IEnumerator Start()
	{		
		// Waiting one frame moves the tween lookup past every Start call of the first frame.
		yield return null;

		if(SwitchOnAnimation == true)
		{
			MoveOff();
		}
		else
		{
			MoveOn();
		}
	}

	private void MoveOn()
	{
		// Looked up on each call; without a BlockAnimation or its tween, the call does nothing.
		BlockAnimation slider = GetComponent<BlockAnimation>();

		if(null != slider)
		{
			if(null != slider.AnimationTween)
				slider.AnimationTween.Play();
		}
	}

	private void MoveOff()
	{
		Debug.Log("MoveOff");

		BlockAnimation slider = GetComponent<BlockAnimation>();

		if(null != slider)
		{
			if(null != slider.AnimationTween)
			{
				Debug.Log("MoveOff Pause");
				slider.AnimationTween.Pause();
			}
		}
	}
}
