/*
 * Runs the friend-invite window. Showing it requests the friend list, and each friend in the reply
 * gets a pooled UIFriend row. Two ID lists are kept: every friend, and the friends currently
 * selected. Row messages and the select-all toggle keep those lists and the toggle in step.
 * Inviting sends the selection if it is not empty, then hides the window.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class UIInvite : MessageListener
{
	private const float Friend_Base_Y = -70;
	private const float Friend_Base_Space = 140;

	public GameObject Window;
	public Transform Content;
	public Toggle SelectAllToggle;

	private ObjectSpawnPool _pool;
	private List<string> _originFriendSNSIDList = new List<string>();
	private List<string> _selectedFriendSNSIDList = new List<string>();
	/// <summary>
	/// False only while code sets SelectAllToggle.isOn itself, so OnToggleValueChange skips its
	/// broadcast once and then sets this back to true.
	/// </summary>
	private bool _selectToggleSendMessage = true;

	protected override void AwakeImpl()
	{
		base.AwakeImpl();

		_pool = GetComponent<ObjectSpawnPool>();
	}

	protected override void AddMessageListener()
	{
		base.AddMessageListener();

		AddListener(MessageID.Invite_Show);
		AddListener(MessageID.Invite_Hide);
		AddListener(MessageID.InviteFriendList);
		AddListener(MessageID.Friend_Select);
		AddListener(MessageID.Friend_Unselect);
	}

	protected override void OnMessage(MessageID msgID, object sender, object data)
	{
		base.OnMessage(msgID, sender, data);

		switch(msgID)
		{
		case MessageID.Invite_Show:
			Window.SetActive(true);
			SendMessage(MessageID.Request_InviteFriendList);

			GameAnalytics.Instance.SendEvent(GameAnalytics.Name.Facebook, GameAnalytics.Parameter.Facebook_InviteShow);
			break;
		case MessageID.Invite_Hide:
			// Destruction waits 0.32 seconds; the pooled rows are destroyed before this object.
			DOVirtual.DelayedCall(0.32f, ()=>
				{
					_pool.DestroyAll();
					Destroy(gameObject);
				});
			break;
		case MessageID.InviteFriendList:
			Msg_FriendList fList = data as Msg_FriendList;
			for(int iLoop = 0; iLoop < fList.FriendList.Count; ++iLoop)
			{
				GameObject go = _pool.Spawn("UIFriend");
				go.GetComponent<UIFriend>().SetInfo(fList.FriendList[iLoop].SNSID, fList.FriendList[iLoop].SNSID, fList.FriendList[iLoop].Name, 0);
				Vector3 pos = go.transform.localPosition;
				// Row i goes at -70 - i*140, so rows 0, 1 and 2 sit at -70, -210 and -350.
				pos.y = Friend_Base_Y - iLoop * Friend_Base_Space;
				go.transform.localPosition = pos;

				_originFriendSNSIDList.Add(fList.FriendList[iLoop].SNSID);
				// Every friend starts selected, so both lists begin equal.
				_selectedFriendSNSIDList.Add(fList.FriendList[iLoop].SNSID);
			}

			Vector2 contentSize = Content.GetComponent<RectTransform>().sizeDelta;
			// The content height covers all rows: three friends give 3 * 140 = 420.
			contentSize.y = fList.FriendList.Count * Friend_Base_Space;
			Content.GetComponent<RectTransform>().sizeDelta = contentSize;
			break;
		case MessageID.Friend_Select:
			string selectedSNSID = (string)data;
			if(0 > _selectedFriendSNSIDList.FindIndex(snsID=>snsID.Equals(selectedSNSID)))
			{
				_selectedFriendSNSIDList.Add(selectedSNSID);
			}

			// Only when the toggle is off, so setting it really changes the value and fires
			// OnToggleValueChange, which resets the flag.
			if(_selectedFriendSNSIDList.Count == _originFriendSNSIDList.Count
				&& false == SelectAllToggle.isOn)
			{
				_selectToggleSendMessage = false;
				SelectAllToggle.isOn = true;
			}
			break;
		case MessageID.Friend_Unselect:
			// Same guard as on select: the toggle is only set when its value changes, so the
			// suppressed callback actually runs.
			if(SelectAllToggle.isOn)
			{
				_selectToggleSendMessage = false;
				SelectAllToggle.isOn = false;
			}

			_selectedFriendSNSIDList.Remove((string)data);
			break;
		}
	}

	public void OnToggleValueChange()
	{
		// A change made by the user: broadcast select-all or deselect-all to the rows and make the
		// selection match.
		if(_selectToggleSendMessage)
		{
			if(SelectAllToggle.isOn)
			{
				SendMessage(MessageID.Friend_SelectAll, true);
				_selectedFriendSNSIDList = new List<string>(_originFriendSNSIDList);
			}
			else
			{
				SendMessage(MessageID.Friend_SelectAll, false);
				_selectedFriendSNSIDList.Clear();
			}

			Singleton<MessageManager>.Instance.SendMessage(MessageID.Audio_PlayFX, this, Audio.FX_Click);
		}
		_selectToggleSendMessage = true;
	}

	public void OnClickClose()
	{
		SendMessage(MessageID.Invite_Hide);
	}

	public void OnClickInvite()
	{
		// Nothing is sent with an empty selection, but the window hides either way.
		if(0 < _selectedFriendSNSIDList.Count)
		{
			SendMessage(MessageID.Net_FriendInvite, _selectedFriendSNSIDList);

			GameAnalytics.Instance.SendEvent(GameAnalytics.Name.Facebook, GameAnalytics.Parameter.Facebook_InviteSend);
		}

		SendMessage(MessageID.Invite_Hide);
	}

	// Use this for initialization
	void Start()
	{
	
	}
}
