/*
 * Records the on or off state of the switch with its SwitchID and acts only when a
 * BallAll_Collision_Bottom message arrives. If the switch is on at that moment, the object is
 * shown when SwitchOnShow is true and hidden otherwise. Start hides the object up front when
 * SwitchOnShow is true.
 */
using UnityEngine;

public class SwitchLevel : MessageListener
{
    public int          SwitchID;
	public bool			SwitchOnShow = true;

	/// <summary>
	/// Starts false and changes only on switch messages carrying this SwitchID.
	/// </summary>
	private bool		_switchOn;

	protected override void AwakeImpl()
	{
		base.AwakeImpl();
	}

	protected override void AddMessageListener()
	{
		base.AddMessageListener();

		AddListener(MessageID.Switch_On);
		AddListener(MessageID.Switch_Off);
		AddListener(MessageID.BallAll_Collision_Bottom);
	}

	protected override void OnMessage(MessageID msgID, System.Object sender, System.Object data)
	{
		base.OnMessage(msgID, sender, data);

		switch(msgID)
		{
		case MessageID.Switch_On:
			{
				int id = (int)data;
				if(id != SwitchID)
				{
					return;
				}

				_switchOn = true;
			}
			break;

		case MessageID.Switch_Off:
			{
				int id = (int)data;
				if(id != SwitchID)
				{
					return;
				}

				_switchOn = false;
			}
			break;

		case MessageID.BallAll_Collision_Bottom:
			{
				// While the switch is off, the collision message leaves the object as it is.
				if(true == _switchOn)
				{
					if(true == SwitchOnShow)
					{
						Show();
					}
					else
					{
						Hide();
					}
				}
			}
			break;
		}
	}

    private void Show()
    {
        gameObject.SetActive(true);
    }

    private void Hide()
    {
		gameObject.SetActive(false);
    }

	private void Start()
    {
		if(SwitchOnShow == true)
		{
			gameObject.SetActive(false);
		}
	}
}
