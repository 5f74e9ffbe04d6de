/*
 * Spins the object around its local Z axis by -360 degrees every Duration seconds, looping
 * forever, and stops it by killing every tween on the transform, so it rests at its current angle.
 * With SwitchOnRotate true, Switch_On starts the spin; with false the spin begins in Start and
 * Switch_On stops it. A Block_Broken message naming this transform stops the spin and makes every
 * later message return early.
 */
using UnityEngine;
using DG.Tweening;

public class SwitchRotate : MessageListener
{
	public int		SwitchID;
	public bool		SwitchOnRotate = true;
	public float	Duration;

	private bool	_disable = false;	

	protected override void AwakeImpl()
	{
		base.AwakeImpl();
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

				if(SwitchOnRotate == true)
				{
					RotateOn();
				}
				else
				{
					RotateOff();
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

				if(SwitchOnRotate == false)
				{
					RotateOn();
				}
				else
				{
					RotateOff();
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

    private void RotateOn()
    {
		// LocalAxisAdd turns the object relative to its current angle, so it restarts from
		// wherever it stopped; with Duration 2 it turns 180 degrees per second.
		transform.DOLocalRotate(new Vector3(0.0f, 0.0f, -360.0f), Duration, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
    }

    private void RotateOff()
    {
		// Kills every tween on this transform, not only the spin.
		transform.DOKill();
    }

	private void Start()
    {
		transform.DOKill();

		if(SwitchOnRotate == true)
		{
			RotateOff();
		}
		else
		{
			RotateOn();
		}
    }
}
