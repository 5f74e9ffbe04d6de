/*
 * Swaps between two objects on switch messages. The object being shown gets its Rigidbody2D made
 * dynamic and its colliders enabled, then grows from zero to its stored scale in 0.3 s. The other
 * object becomes kinematic, loses its colliders and shrinks to zero before it is deactivated.
 * SwitchOnChange true means Switch_On shows Object1; false swaps the roles. The newly shown object
 * is moved to the world position of the last shown one, so the swap happens in place. Start sets
 * the off state at once without tweens, and breaking either object stops swapping and hides the
 * other one.
 */
using UnityEngine;
using DG.Tweening;

public class SwitchChange : MessageListener
{
	public int			SwitchID;
	public bool			SwitchOnChange = true;

	public GameObject	Object1;
	public GameObject	Object2;

	private bool		_disable = false;
	
	/// <summary>
	/// Transform of the object shown last; it is null until the first change, so Start's call
	/// places nothing.
	/// </summary>
	private Transform	_currentTransform;
	private Vector3		_object1Scale;
	private Vector3		_object2Scale;
	private Collider2D[]	_object1Colliders;
	private Collider2D[]	_object2Colliders;

	protected override void AwakeImpl()
	{
		base.AwakeImpl();

		// Scales are recorded in Awake, before Start's immediate Hide zeroes one of them, so Show
		// can grow back to the placed size.
		_object1Scale = Object1.transform.localScale;
		_object2Scale = Object2.transform.localScale;
		// Passing true also collects colliders on inactive children, so they can be switched even
		// while an object is hidden.
		_object1Colliders = Object1.GetComponentsInChildren<Collider2D>(true);
		_object2Colliders = Object2.GetComponentsInChildren<Collider2D>(true);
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

				if(SwitchOnChange == true)
				{
					ChangeOn();
				}
				else
				{
					ChangeOff();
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

				if(SwitchOnChange == false)
				{
					ChangeOn();
				}
				else
				{
					ChangeOff();
				}
			}
			break;

		case MessageID.Block_Broken:
			{
				BlockBase block = data as BlockBase;

				// The broken object stays as it is and the other one is deactivated for good,
				// since _disable blocks every later message.
				if(block.transform.Equals(Object1.transform))
				{
					_disable = true;
					Object2.SetActive(false);
				}
				else if(block.transform.Equals(Object2.transform))
				{
					_disable = true;
					Object1.SetActive(false);
				}
			}
			break;
		}
	}

	private void ChangeOn(bool immediate = false)
	{
		if(null != _currentTransform)
		{
			Object1.transform.position = _currentTransform.position;
		}

		Show(Object1, _object1Scale, _object1Colliders, immediate);
		Hide(Object2, _object2Scale, _object2Colliders, immediate);

		_currentTransform = Object1.transform;
	}

	private void ChangeOff(bool immediate = false)
	{
		if(null != _currentTransform)
		{
			Object2.transform.position = _currentTransform.position;
		}

		Show(Object2, _object2Scale, _object2Colliders, immediate);
		Hide(Object1, _object1Scale, _object1Colliders, immediate);

		_currentTransform = Object2.transform;
	}

	private void Start()
    {
		transform.DOKill();

		if(SwitchOnChange == true)
		{
			// Example: with SwitchOnChange true the switch is taken to start off, so Object2 is
			// shown and Object1 hidden immediately.
			ChangeOff(immediate:true);
		}
		else
		{
			ChangeOn(immediate:true);
		}
    }

	private void Show(GameObject obj, Vector3 originScale, Collider2D[] colliders, bool immediate)
    {
        Rigidbody2D rigidbody = obj.GetComponent<Rigidbody2D>();

        if(null != rigidbody)
        {
            rigidbody.isKinematic = false;
        }

		if(null != colliders)
		{
			for(int i = 0; i < colliders.Length; ++i)
			{ 
				colliders[i].enabled = true;
			}
		}

		obj.SetActive(true);

		if(true == immediate)
		{
			// Killing first stops a running scale tween from overwriting the scale set here.
			obj.transform.DOKill();
			obj.transform.localScale = originScale;
		}
		else
		{
			obj.transform.DOKill();
			obj.transform.localScale = Vector3.zero;
			obj.transform.DOScale(originScale, 0.3f);
		}
    }

	private void Hide(GameObject obj, Vector3 originScale, Collider2D[] colliders, bool immediate)
    {
        Rigidbody2D rigidbody = obj.GetComponent<Rigidbody2D>();

        if(null != rigidbody)
        {
            rigidbody.isKinematic = true;
        }

		if(null != colliders)
		{
			for(int i = 0; i < colliders.Length; ++i)
			{ 
				colliders[i].enabled = false;
			}
		}

		if(true == immediate)
		{
			obj.transform.DOKill();
			obj.transform.localScale = Vector3.zero;

			obj.SetActive(false);
		}
		else
		{
			obj.transform.DOKill();
			obj.transform.localScale = originScale;
			// Deactivation waits for the shrink to finish; a Show call before then kills this
			// tween with DOKill, so the deactivation does not fire.
			obj.transform.DOScale(0.0f, 0.3f).OnComplete(() => 
		   	{
			   	obj.SetActive(false);
		   	});
		}        
    }
}
