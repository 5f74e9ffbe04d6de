/*
 * Lets the player pick friends to ask. AskFriend_Show opens the window and requests the full
 * friend list, and the AllFriendList reply spawns one pooled UIFriend row per friend, stacked
 * downward. Every friend starts in the selected list. Friend_Select and Friend_Unselect from the
 * rows keep that list current and keep the select-all toggle in step without it broadcasting back.
 * OnClickAsk sends the selected IDs and hides, and hiding destroys the rows and this object.
 */
using System.Collections.Generic;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class UIAskFriend : MessageListener
{
    public GameObject Window;
    public Transform Content;
    public Toggle SelectAllToggle;

    /// <summary>
    /// Row i sits at y = -70 - 140 * i, so the third row (i = 2) is at -350. The scroll content is
    /// 140 units tall per row.
    /// </summary>
    private const float Friend_Base_Y = -70f;
    private const float Friend_Base_Space = 140f;
    private ObjectSpawnPool _pool;
    /// <summary>
    /// _originFriendSNSIDList holds every friend shown; _selectedFriendSNSIDList holds the ones
    /// currently picked and never holds duplicates.
    /// </summary>
    private List<string> _originFriendSNSIDList = new List<string>();
    private List<string> _selectedFriendSNSIDList = new List<string>();
    /// <summary>
    /// Cleared just before code changes SelectAllToggle.isOn, so OnToggleValueChange does not
    /// rebroadcast Friend_SelectAll for a change the user did not make.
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

        AddListener(MessageID.AskFriend_Show);
        AddListener(MessageID.AskFriend_Hide);
        AddListener(MessageID.AllFriendList);
        AddListener(MessageID.Friend_Select);
        AddListener(MessageID.Friend_Unselect);
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);

        switch (msgID)
        {
            case MessageID.AskFriend_Show:
                Window.SetActive(true);

                SendMessage(MessageID.Request_AllFriendList, null);
                GameAnalytics.Instance.SendEvent(GameAnalytics.Name.Facebook, GameAnalytics.Parameter.Facebook_AskShow, string.Empty);
                break;
            case MessageID.AskFriend_Hide:
                // After 0.32 s on unscaled time, the pooled rows and this whole object are
                // destroyed, so a later AskFriend_Show needs a new instance.
                DOVirtual.DelayedCall(0.32f, delegate { _pool.DestroyAll(); Destroy(gameObject); }, true);
                break;
            case MessageID.AllFriendList:
                {
                    Msg_FriendList msg = data as Msg_FriendList;
                    for (int i = 0; i < msg.FriendList.Count; i++)
                    {
                        var friend = _pool.Spawn("UIFriend");
                        // The SNS ID doubles as the photo ID, and an icon index of -1 makes the
                        // row hide its icon.
                        friend.GetComponent<UIFriend>().SetInfo(msg.FriendList[i].SNSID, msg.FriendList[i].SNSID, msg.FriendList[i].Name, -1);

                        Vector3 pos = friend.transform.localPosition;
                        pos.y = Friend_Base_Y - i * Friend_Base_Space;
                        friend.transform.localPosition = pos;

                        // Both lists get every friend, so the selection starts out full.
                        _originFriendSNSIDList.Add(msg.FriendList[i].SNSID);
                        _selectedFriendSNSIDList.Add(msg.FriendList[i].SNSID);
                    }

                    var size = Content.GetComponent<RectTransform>().sizeDelta;
                    size.y = msg.FriendList.Count * Friend_Base_Space;
                    Content.GetComponent<RectTransform>().sizeDelta = size;

                    break;
                }
            case MessageID.Friend_Select:
                string selectedSNSID = (string)data;
                // The ID is added only if it is missing, so the list stays free of duplicates and
                // its count can be compared with the full list. Example: with 3 friends, unticking
                // B leaves 2; ticking B again gives 3 == 3, so the select-all toggle is switched
                // on silently.
                if (-1 == _selectedFriendSNSIDList.FindIndex(delegate (string snsID) { return snsID.Equals(selectedSNSID); }))
                    _selectedFriendSNSIDList.Add(selectedSNSID);

                if (_selectedFriendSNSIDList.Count == _originFriendSNSIDList.Count && !SelectAllToggle.isOn)
                {
                    _selectToggleSendMessage = false;
                    SelectAllToggle.isOn = true;
                }

                break;
            case MessageID.Friend_Unselect:
                // Any unselect means not everyone is picked, so the select-all toggle is turned
                // off silently before the ID is removed.
                if (SelectAllToggle.isOn)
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
        if (_selectToggleSendMessage)
        {
            // A user-made change broadcasts Friend_SelectAll so every row updates its own toggle;
            // the local list is rebuilt as a copy of all friends or cleared to match.
            if (SelectAllToggle.isOn)
            {
                SendMessage(MessageID.Friend_SelectAll, true);
                _selectedFriendSNSIDList = new List<string>(_originFriendSNSIDList);
            }
            else
            {
                SendMessage(MessageID.Friend_SelectAll, false);
                _selectedFriendSNSIDList.Clear();
            }

            MessageManager.Instance.SendMessage(MessageID.Audio_PlayFX, this, Audio.FX_Click, 0);
        }
        // Reset after every change, so a silent change suppresses only the callback it caused.
        _selectToggleSendMessage = true;
    }

    public void OnClickClose()
    {
        SendMessage(MessageID.AskFriend_Hide, null);
    }

    public void OnClickAsk()
    {
        // The ask is sent only when at least one friend is picked, but the window hides either
        // way.
        if (0 < _selectedFriendSNSIDList.Count)
        {
            SendMessage(MessageID.Net_FriendAsk, _selectedFriendSNSIDList);
            GameAnalytics.Instance.SendEvent(GameAnalytics.Name.Facebook, GameAnalytics.Parameter.Facebook_AskSend, string.Empty);
        }

        SendMessage(MessageID.AskFriend_Hide, null);
    }

    private void Start()
    {
    }
}
