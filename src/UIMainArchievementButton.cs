/*
 * Shows a badge with the pending achievement reward count. Enabling the button requests the count.
 * The reply hides the badge at zero or pops it in with the number, and a click opens the
 * achievement screen.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class UIMainArchievementButton : MessageListener
{
	public GameObject Badge;
	public TextMeshProUGUI NoticeNumber;

	protected override void AwakeImpl()
	{
		base.AwakeImpl();

		GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnClick);
	}

	protected override void AddMessageListener()
	{
		base.AddMessageListener();

		AddListener(MessageID.Archievement_RewardCount);
	}

	protected override void OnMessage(MessageID msgID, object sender, object data)
	{
		base.OnMessage(msgID, sender, data);

		switch(msgID)
		{
		case MessageID.Archievement_RewardCount:
			int rewardCount = (int)data;
			if(0 == rewardCount)
			{
				Badge.SetActive(false);
			}
			else
			{
				Badge.SetActive(true);
				NoticeNumber.SetText( rewardCount.ToString() );

				// The scale restarts at zero, so each nonzero count pops the badge up to 0.8 after
				// half a second with an overshoot ease.
				Badge.transform.localScale = Vector3.zero;
				Badge.transform.DOScale(0.8f, 0.5f).SetDelay(0.5f).SetEase( Ease.OutBack );
			}
			break;
		}
	}

	private void OnEnable()
	{
		SendMessage(MessageID.Request_ArchievementRewardCount);
	}

	private void OnClick()
	{
		SendMessage(MessageID.Achievement_Show, null);
	}

	// Use this for initialization
	void Start()
	{
		Badge.SetActive(false);
	}
}
