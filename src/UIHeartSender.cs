/*
 * Lets the player send hearts to friends who have not had one recently. HeartSender_Show clears
 * the stored sent list if no send time exists or the last send was over 6 hours ago, then requests
 * the friend list. The FriendList reply spawns rows only for friends missing from the sent list.
 * Selection works as in the ask-friend picker. OnClickSend sends the picked IDs, adds them to the
 * saved JSON sent list, stamps the time and hides.
 */
using System;
using System.Collections.Generic;

using DG.Tweening;

using JsonFx.Json;

using UnityEngine;
using UnityEngine.UI;

public class UIHeartSender : MessageListener
{
    public GameObject Window;
    public Transform Content;
    public Toggle SelectAllToggle;

    private const float Friend_Base_Y = -70f;
    private const float Friend_Base_Space = 140f;
    private ObjectSpawnPool _pool;
    private List<string> _originFriendSNSIDList = new List<string>();
    private List<string> _selectedFriendSNSIDList = new List<string>();
    private bool _selectToggleSendMessage = true;
    /// <summary>
    /// Holds the IDs already sent to, loaded from PlayerPrefs and extended on each send.
    /// </summary>
    private List<string> _sentList = new List<string>();

    protected override void AwakeImpl()
    {
        base.AwakeImpl();

        _pool = GetComponent<ObjectSpawnPool>();
    }

    protected override void AddMessageListener()
    {
        base.AddMessageListener();

        AddListener(MessageID.HeartSender_Show);
        AddListener(MessageID.HeartSender_Hide);
        AddListener(MessageID.FriendList);
        AddListener(MessageID.Friend_Select);
        AddListener(MessageID.Friend_Unselect);
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);

        switch (msgID)
        {
            case MessageID.HeartSender_Show:
                Window.SetActive(true);

                GameAnalytics.Instance.SendEvent(GameAnalytics.Name.Facebook, GameAnalytics.Parameter.Facebook_HeartSendShow, string.Empty);

                // HeartSentDelay is rewritten on every send, so the 6 hours count from the latest
                // send. Example: sending A at hour 0 and B at hour 5 keeps both hidden at hour 7,
                // and both return after hour 11.
                string prevSendTime = PlayerPrefs.GetString("HeartSentDelay", string.Empty);
                if (false == string.IsNullOrEmpty(prevSendTime))
                {
                    DateTime now = DateTime.UtcNow;
                    DateTime prev = Convert.ToDateTime(prevSendTime, System.Globalization.CultureInfo.InvariantCulture);
                    TimeSpan span = now - prev;
                    if (6 < span.TotalHours)
                    {
                        PlayerPrefs.SetString("HeartSentList", string.Empty);
                    }
                }
                else
                {
                    PlayerPrefs.SetString("HeartSentList", string.Empty);
                }

                SendMessage(MessageID.Request_FriendList, null);
                break;
            case MessageID.HeartSender_Hide:
                // After 0.32 s on unscaled time, the pooled rows and this object are destroyed.
                DOVirtual.DelayedCall(0.32f, delegate { _pool.DestroyAll(); Destroy(gameObject); }, true);
                break;
            case MessageID.FriendList:
                {
                    string senList = PlayerPrefs.GetString("HeartSentList", string.Empty);
                    _sentList.Clear();
                    Dictionary<string, bool> check = new Dictionary<string, bool>();
                    if (false == string.IsNullOrEmpty(senList))
                    {
                        // If the stored text is not a string array, parsed is null and no friend
                        // is filtered out.
                        string[] parsed = JsonReader.Deserialize(senList) as string[];
                        if (null != parsed)
                        {
                            for (int i = 0; i < parsed.Length; i++)
                            {
                                check.Add(parsed[i], true);
                                _sentList.Add(parsed[i]);
                            }
                        }
                    }

                    Msg_FriendList msg = data as Msg_FriendList;
                    // add counts only the rows actually shown, so there are no gaps. Example:
                    // friends A, B and C with B already sent puts A at -70 and C at -210, with a
                    // content height of 280.
                    int add = 0;
                    for (int i = 0; i < msg.FriendList.Count; i++)
                    {
                        if (check.ContainsKey(msg.FriendList[i].SNSID))
                        {
                            continue;
                        }

                        var friend = _pool.Spawn("UIFriend");
                        // Icon index 1 makes every row show IconList[1].
                        friend.GetComponent<UIFriend>().SetInfo(msg.FriendList[i].SNSID, msg.FriendList[i].SNSID, msg.FriendList[i].Name, 1);
                        
                        Vector3 pos = friend.transform.localPosition;
                        pos.y = Friend_Base_Y - add * Friend_Base_Space;
                        friend.transform.localPosition = pos;
                        
                        _originFriendSNSIDList.Add(msg.FriendList[i].SNSID);
                        _selectedFriendSNSIDList.Add(msg.FriendList[i].SNSID);

                        add++;
                    }
                    
                    var size = Content.GetComponent<RectTransform>().sizeDelta;
                    size.y = add * Friend_Base_Space;
                    Content.GetComponent<RectTransform>().sizeDelta = size;

                    break;
                }
            case MessageID.Friend_Select:
                {
                    string selectedSNSID = (string)data;
                    // The ID is added only if missing, so the count can be compared with the full
                    // list; when all are picked, the select-all toggle is switched on silently.
                    if (-1 == _selectedFriendSNSIDList.FindIndex(delegate (string snsID) { return snsID.Equals(selectedSNSID); }))
                        _selectedFriendSNSIDList.Add(selectedSNSID);

                    if (_selectedFriendSNSIDList.Count == _originFriendSNSIDList.Count && !SelectAllToggle.isOn)
                    {
                        _selectToggleSendMessage = false;
                        SelectAllToggle.isOn = true;
                    }

                    break;
                }
            case MessageID.Friend_Unselect:
                {
                    // Any unselect means not everyone is picked, so the select-all toggle is
                    // switched off silently before removal.
                    if (SelectAllToggle.isOn)
                    {
                        _selectToggleSendMessage = false;
                        SelectAllToggle.isOn = false;
                    }

                    _selectedFriendSNSIDList.Remove((string)data);
                    break;
                }
        }
    }

    public void OnToggleValueChange()
    {
        // A user-made change broadcasts Friend_SelectAll so each row follows, and the local list
        // is copied from all friends or cleared; the flag is reset afterwards in every case.
        if (_selectToggleSendMessage)
        {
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
        _selectToggleSendMessage = true;
    }

    public void OnClickClose()
    {
        SendMessage(MessageID.HeartSender_Hide, null);
    }

    public void OnClickSend()
    {
        if (0 < _selectedFriendSNSIDList.Count)
        {
            SendMessage(MessageID.Net_FriendSendHeart, _selectedFriendSNSIDList);
            // _sentList already holds the loaded entries, so the saved JSON is the old list plus
            // the new IDs, and the new time restarts the 6-hour window.
            _sentList.AddRange(_selectedFriendSNSIDList);
            PlayerPrefs.SetString("HeartSentList", JsonWriter.Serialize(_sentList));
            PlayerPrefs.SetString("HeartSentDelay", DateTime.UtcNow.ToString(System.Globalization.CultureInfo.InvariantCulture));
            GameAnalytics.Instance.SendEvent(GameAnalytics.Name.Facebook, GameAnalytics.Parameter.Facebook_HeartSend, string.Empty);
        }

        SendMessage(MessageID.HeartSender_Hide, null);
    }

    private void Start()
    {
    }
}
