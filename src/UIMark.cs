/*
 * Shows a map marker that follows a world transform and displays a user's profile photo. Set picks
 * the back sprite and stores the SNS id, then requests the photo over the message bus. The reply,
 * Net_SNSPhoto_Loaded, is matched by id, because every marker receives every reply.
 * SetTargetTransform starts the following, and a matching MapMark_DisableCheck stops it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMark : MessageListener
{
    public Image Back;
    public Image Photo;
    public Sprite[] BackSpriteList;

    /// <summary>
    /// Identifies which Net_SNSPhoto_Loaded replies belong to this marker.
    /// </summary>
    private string _snsID;
    /// <summary>
    /// Once set, PhotoLoad sends no more requests.
    /// </summary>
    private bool _photoLoaded;
    private Transform _target;

    protected override void AddMessageListener()
    {
        base.AddMessageListener();
        AddListener(MessageID.Net_SNSPhoto_Loaded);
        AddListener(MessageID.MapMark_DisableCheck);
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);
        switch (msgID)
        {
            case MessageID.Net_SNSPhoto_Loaded:
                var photoData = data as Msg_PhotoLoaded;
                // Replies for other markers' ids are ignored.
                if (photoData.SNSID.Equals(_snsID))
                {
                    Photo.sprite = photoData.Photo;
                    _photoLoaded = true;
                }
                break;
            case MessageID.MapMark_DisableCheck:
                var targetTransform = data as Transform;
                // Only the marker following this exact transform stops; it then keeps its last
                // position.
                if(targetTransform.Equals(_target))
                {
                    _target = null;
                }
                break;
        }
    }

    /// <summary>
    /// BackSpriteList must hold at least two sprites: index 0 is used when me is true, index 1
    /// otherwise.
    /// </summary>
    public void Set(string snsID, bool me)
    {
        if(me)
        {
            Back.sprite = BackSpriteList[0];
        }
        else
        {
            Back.sprite = BackSpriteList[1];
        }
        _snsID = snsID;

        PhotoLoad();
    }

    public void SetTargetTransform(Transform targetTransform)
    {
        _target = targetTransform;
    }

    public void PhotoLoad()
    {
        // Requests are skipped when no id is set or a photo already arrived, so calling this
        // repeatedly is harmless.
        if (!string.IsNullOrEmpty(_snsID) && !_photoLoaded)
        {
            SendMessage(MessageID.Net_SNSPhoto, _snsID);
        }
    }

    /// <summary>
    /// Copies the target's position every physics step, so the marker tracks it at the fixed
    /// timestep rate.
    /// </summary>
    private void FixedUpdate()
    {
        if(null != _target)
        {
            transform.position = _target.position;
        }
    }
}
