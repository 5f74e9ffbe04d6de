// Stand-in for the SPFacebook sign-in plugin (SPFacebook, FB_UserInfo, FB_Result,
// FB_ProfileImageSize): no Facebook here. It signs in only when the host or a test set
// FacebookStandIn.Account, else the login declines; friend loads answer from that account and app
// requests succeed and are recorded. Callbacks are raised synchronously.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum FB_ProfileImageSize
{
    large,
    normal,
    small,
}

public class FB_Result
{
    public FB_Result(string rawData, string error)
    {
        Error = error;
    }

    /// <summary>Null or empty when the request succeeded.</summary>
    public string Error { get; private set; }

    public bool IsSucceeded
    {
        get { return string.IsNullOrEmpty(Error); }
    }
}

public class FB_UserInfo
{
    private readonly Dictionary<FB_ProfileImageSize, Texture2D> _images = new Dictionary<FB_ProfileImageSize, Texture2D>();

    public FB_UserInfo(string id, string name)
    {
        Id = id;
        Name = name;
    }

    public string Id { get; private set; }
    public string Name { get; private set; }

    public event Action<FB_UserInfo> OnProfileImageLoaded;

    /// <summary>The loaded image of that size, null before LoadProfileImage.</summary>
    public Texture2D GetProfileImage(FB_ProfileImageSize size)
    {
        Texture2D image;
        _images.TryGetValue(size, out image);
        return image;
    }

    /// <summary>Loads a blank image and raises OnProfileImageLoaded at once.</summary>
    public void LoadProfileImage(FB_ProfileImageSize size)
    {
        if (!_images.ContainsKey(size))
        {
            // No picture is downloaded from Facebook as the plugin does: a new square texture
            // stands in, 200 pixels for large, 50 for small and 100 otherwise, and a repeated load
            // of a size keeps the first texture and only raises the event again.
            int side = size == FB_ProfileImageSize.large ? 200 : size == FB_ProfileImageSize.small ? 50 : 100;
            _images[size] = new Texture2D(side, side);
        }

        if (OnProfileImageLoaded != null)
        {
            OnProfileImageLoaded(this);
        }
    }
}

public class SPFacebook
{
    private static SPFacebook _instance;

    public static event Action OnInitCompleteAction;
    public static event Action<FB_Result> OnAuthCompleteAction;
    public static event Action<FB_Result> OnUserDataRequestCompleteAction;
    public static event Action<FB_Result> OnFriendsDataRequestCompleteAction;
    public static event Action<FB_Result> OnInvitableFriendsDataRequestCompleteAction;

    public static SPFacebook Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SPFacebook();
            }
            return _instance;
        }
    }

    public bool IsInited { get; private set; }
    public bool IsLoggedIn { get; private set; }
    public string AccessToken { get; private set; }
    public FB_UserInfo userInfo { get; private set; }
    public List<FB_UserInfo> friendsList { get; private set; }
    public List<FB_UserInfo> InvitableFriendsList { get; private set; }

    private SPFacebook()
    {
        friendsList = new List<FB_UserInfo>();
        InvitableFriendsList = new List<FB_UserInfo>();
    }

    public void Init()
    {
        IsInited = true;
        if (OnInitCompleteAction != null)
        {
            OnInitCompleteAction();
        }
    }

    /// <summary>Signs in with FacebookStandIn.Account; without one the login declines.</summary>
    public void Login()
    {
        FB_StandInAccount account = FacebookStandIn.Account;
        FB_Result result;
        if (account != null && account.User != null)
        {
            IsLoggedIn = true;
            // Not a Facebook token but the user ID behind a fixed prefix, which
            // GSStandIn.FacebookConnect turns back into the ID through
            // FacebookStandIn.UserIdFromToken to pick the player.
            AccessToken = FacebookStandIn.TokenFor(account.User.Id);
            result = new FB_Result("logged in", null);
        }
        else
        {
            IsLoggedIn = false;
            AccessToken = null;
            result = new FB_Result(null, "login declined (no account set on the stand-in)");
        }

        Debug.Log("SPFacebook stand-in: Login " + (IsLoggedIn ? account.User.Id : "declined"));
        if (OnAuthCompleteAction != null)
        {
            OnAuthCompleteAction(result);
        }
    }

    public void Logout()
    {
        IsLoggedIn = false;
        AccessToken = null;
        userInfo = null;
        friendsList = new List<FB_UserInfo>();
        InvitableFriendsList = new List<FB_UserInfo>();
    }

    public void LoadUserData()
    {
        FB_Result result = Check();
        if (result.IsSucceeded)
        {
            userInfo = FacebookStandIn.Account.User;
        }
        if (OnUserDataRequestCompleteAction != null)
        {
            OnUserDataRequestCompleteAction(result);
        }
    }

    public void LoadFrientdsInfo(int limit)
    {
        FB_Result result = Check();
        if (result.IsSucceeded)
        {
            friendsList = Take(FacebookStandIn.Account.Friends, limit);
        }
        if (OnFriendsDataRequestCompleteAction != null)
        {
            OnFriendsDataRequestCompleteAction(result);
        }
    }

    public void LoadInvitableFrientdsInfo(int limit)
    {
        FB_Result result = Check();
        if (result.IsSucceeded)
        {
            InvitableFriendsList = Take(FacebookStandIn.Account.InvitableFriends, limit);
        }
        if (OnInvitableFriendsDataRequestCompleteAction != null)
        {
            OnInvitableFriendsDataRequestCompleteAction(result);
        }
    }

    /// <summary>An app request (invite, ask for lives): succeeds and is recorded in
    /// FacebookStandIn.AppRequests.</summary>
    public void SendInvite(string title, string message, string filter, string[] to)
    {
        // Unlike the plugin, which opens Facebook's request dialog, nothing is shown; the
        // recipients are cloned so later changes to the caller's array leave the record as sent.
        FacebookStandIn.AppRequests.Add(new FB_StandInAppRequest
        {
            Title = title,
            Message = message,
            Filter = filter,
            To = to == null ? new string[0] : (string[])to.Clone(),
        });
    }

    internal static void ResetState()
    {
        _instance = null;
        OnInitCompleteAction = null;
        OnAuthCompleteAction = null;
        OnUserDataRequestCompleteAction = null;
        OnFriendsDataRequestCompleteAction = null;
        OnInvitableFriendsDataRequestCompleteAction = null;
    }

    private FB_Result Check()
    {
        if (!IsLoggedIn || FacebookStandIn.Account == null || FacebookStandIn.Account.User == null)
        {
            return new FB_Result(null, "not logged in");
        }
        return new FB_Result("ok", null);
    }

    private static List<FB_UserInfo> Take(List<FB_UserInfo> list, int limit)
    {
        var result = new List<FB_UserInfo>();
        if (list != null)
        {
            for (int i = 0; i < list.Count && (limit <= 0 || i < limit); i++)
            {
                result.Add(list[i]);
            }
        }
        return result;
    }
}
