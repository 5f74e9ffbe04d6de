/*
 * One row of a friend ranking. SetInfo shows the name, rank and formatted score, and picks frame 0
 * for the player's own row and frame 1 otherwise. The photo is requested once, when the row first
 * rises above a world y of -4, and is applied when a Net_SNSPhoto_Loaded with the same SNS ID
 * arrives.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIFriendTotalRank : MessageListener
{
    public Image Photo;
    public Image Frame;
    public Text Name;
    public TextMeshProUGUI Rank;
    public TextMeshProUGUI Score;

    public Sprite[] FrameList;

    private string _snsID;
    private bool _requestPhoto;

    protected override void AddMessageListener()
    {
        base.AddMessageListener();

        AddListener(MessageID.Net_SNSPhoto_Loaded);
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);
        switch (msgID)
        {
            case MessageID.Net_SNSPhoto_Loaded:
                {
                    Msg_PhotoLoaded msg = data as Msg_PhotoLoaded;
                    if (msg.SNSID.Equals(_snsID))
                    {
                        Photo.sprite = msg.Photo;
                    }
                    break;
                }
        }
    }

    public void SetInfo(string snsID, string friendName, int rank, long score, bool me)
    {
        _snsID = snsID;
        Name.text = friendName;
        Rank.SetText(rank.ToString());
        // "N0" adds group separators with no decimals, so 1234567 shows as "1,234,567" in an
        // English culture.
        Score.SetText(score.ToString("N0"));

        if (me)
        {
            Frame.sprite = FrameList[0];
        }
        else
        {
            Frame.sprite = FrameList[1];
        }
    }

    private void Update()
    {
        if (false == _requestPhoto)
        {
            // Rows are asked for their photo only once they come near the visible area, here above
            // y = -4.
            if (-4f < transform.position.y)
            {
                SendMessage(MessageID.Net_SNSPhoto, _snsID);
                _requestPhoto = true;
            }
        }
    }
}
