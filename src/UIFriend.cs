/*
 * One selectable friend row. SetInfo fills in the name and icon. Toggling reports Friend_Select or
 * Friend_Unselect with the row's SNS ID, and Friend_SelectAll moves the toggle without sending
 * those messages. The photo is requested once, when the row first comes above a set height, and is
 * applied when a matching Net_SNSPhoto_Loaded arrives.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class UIFriend : MessageListener
{
    public Image Photo;
    public Image Frame;
    public Image Icon;
    public Text Name;
    public Toggle SelectToggle;
    public Sprite[] FrameList;
    public Sprite[] IconList;

    private string _snsID;
    private string _photoID;
    private bool _requestPhoto;
    /// <summary>
    /// Set to false before a code-driven toggle change so the callback only swaps the frame and
    /// sends nothing.
    /// </summary>
    private bool _toggleMessageSend = true;

    protected override void AddMessageListener()
    {
        base.AddMessageListener();

        AddListener(MessageID.Friend_SelectAll);
        AddListener(MessageID.Net_SNSPhoto_Loaded);
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);

        switch (msgID)
        {
            case MessageID.Friend_SelectAll:
                {
                    bool toggleOn = (bool)data;
                    // The toggle is set only when it differs. A Toggle raises its change event
                    // only on a real change, which is what resets the flag; setting it otherwise
                    // would leave the flag false and swallow the user's next click.
                    if (toggleOn != SelectToggle.isOn)
                    {
                        _toggleMessageSend = false;
                        SelectToggle.isOn = toggleOn;
                    }
                    break;
                }
            case MessageID.Net_SNSPhoto_Loaded:
                {
                    Msg_PhotoLoaded msg = data as Msg_PhotoLoaded;
                    // Matched against _photoID, which the shown callers set equal to the SNS ID.
                    if (msg.SNSID.Equals(_photoID))
                    {
                        Photo.sprite = msg.Photo;
                    }
                    break;
                }
        }
    }

    public void SetInfo(string snsID, string photoID, string friendName, int iconIndex)
    {
        _snsID = snsID;
        _photoID = photoID;

        Name.text = friendName;

        // A negative index hides the icon. Either way SetNativeSize runs on the icon.
        if (0 > iconIndex)
        {
            Icon.gameObject.SetActive(false);
        }
        else
        {
            Icon.sprite = IconList[iconIndex];
        }
        Icon.SetNativeSize();
    }

    public void OnToggleValueChange()
    {
        if (_toggleMessageSend)
        {
            if (SelectToggle.isOn)
            {
                // FrameList[0] is the selected frame and FrameList[1] the unselected one; the
                // silent path below applies the same choice.
                Frame.sprite = FrameList[0];
                SendMessage(MessageID.Friend_Select, _snsID);
            }
            else
            {
                Frame.sprite = FrameList[1];
                SendMessage(MessageID.Friend_Unselect, _snsID);
            }

            MessageManager.Instance.SendMessage(MessageID.Audio_PlayFX, this, Audio.FX_Click, 0);
        }
        else
        {
            if (SelectToggle.isOn)
            {
                Frame.sprite = FrameList[0];
            }
            else
            {
                Frame.sprite = FrameList[1];
            }
        }
        _toggleMessageSend = true;
    }

    private void Update()
    {
        if (false == _requestPhoto)
        {
            // The photo is requested only once, the first frame the row's world y is above -2, so
            // rows further down wait until they are scrolled into range.
            if (-2f < transform.position.y)
            {
                SendMessage(MessageID.Net_SNSPhoto, _photoID);
                _requestPhoto = true;
            }
        }
    }
}
