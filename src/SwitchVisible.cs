/*
 * Shows or hides this object on matching switch messages by scaling it between zero and its placed
 * scale over 0.3 s, and turns all its child colliders on or off at once. With SwitchOnShow true,
 * Switch_On shows it and Start hides it instantly; with false the roles swap and the object is
 * left as placed. Hide deactivates the object only when the shrink ends. A Block_Broken message
 * naming this transform restores it to full size and active, then ignores every later message.
 */
using UnityEngine;
using DG.Tweening;

public class SwitchVisible : MessageListener
{
	public int		SwitchID;
	public bool		SwitchOnShow = true;

	private Vector3	_originScale;
	private bool	_disable = false;
	private Collider2D[]	_colliders;

	protected override void AwakeImpl()
	{
		base.AwakeImpl();

		// Captured before Start sets the scale to zero, so Show has the placed size to grow to.
		_originScale = transform.localScale;
		_colliders = GetComponentsInChildren<Collider2D>(true);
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

				if(SwitchOnShow == true)
				{
					Show();
				}
				else
				{
					Hide();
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

				if(SwitchOnShow == false)
				{
					Show();
				}
				else
				{
					Hide();
				}
			}
			break;

		case MessageID.Block_Broken:
			{
				BlockBase block = data as BlockBase;

				if(block.transform.Equals(transform))
				{
					_disable = true;
					gameObject.SetActive(true);
					transform.localScale = _originScale;
				}
			}
			break;
		}
	}

    private void Show()
    {
		// Colliders come back before the grow tween, so the object collides while it is still
		// growing.
		if(null != _colliders)
		{
			for(int i = 0; i < _colliders.Length; ++i)
			{ 
				_colliders[i].enabled = true;
			}
		}

        gameObject.SetActive(true);

		// Killing the tweens cancels a pending Hide, whose completion would otherwise deactivate
		// the object.
		transform.DOKill();
		transform.DOScale(_originScale, 0.3f).OnComplete(() => 
		{
		});
    }

    private void Hide()
    {
		if(null != _colliders)
		{
			for(int i = 0; i < _colliders.Length; ++i)
			{ 
				// Colliders go off at once, while the visible shrink still runs.
				_colliders[i].enabled = false;
			}
		}

		transform.DOKill();
		transform.DOScale(0.0f, 0.3f).OnComplete(() => 
		{
			gameObject.SetActive(false);
		});
    }

	private void Start()
    {
		if(SwitchOnShow == true)
		{
			transform.DOKill();
			transform.localScale = Vector3.zero;

			gameObject.SetActive(false);

			if(null != _colliders)
			{
				for(int i = 0; i < _colliders.Length; ++i)
				{ 
					_colliders[i].enabled = false;
				}
			}
		}
	}
}
