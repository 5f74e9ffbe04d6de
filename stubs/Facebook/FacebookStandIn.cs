// Stand-in settings for the SPFacebook sign-in plugin: the account the host or a test signs in
// with (null: every login declines) and the app requests the game sent.
using System.Collections.Generic;

/// <summary>A Facebook account: the user, game friends and invitable friends.</summary>
public class FB_StandInAccount
{
    public FB_UserInfo User;
    public List<FB_UserInfo> Friends = new List<FB_UserInfo>();
    public List<FB_UserInfo> InvitableFriends = new List<FB_UserInfo>();

    public FB_StandInAccount(string id, string name)
    {
        User = new FB_UserInfo(id, name);
    }
}

/// <summary>An app request sent through SPFacebook.SendInvite.</summary>
public class FB_StandInAppRequest
{
    public string Title;
    public string Message;
    public string Filter;
    public string[] To;
}

public static class FacebookStandIn
{
    private const string TokenPrefix = "stand-in-token:";

    /// <summary>The account Login signs in with; null makes the login decline.</summary>
    public static FB_StandInAccount Account;

    public static readonly List<FB_StandInAppRequest> AppRequests = new List<FB_StandInAppRequest>();

    /// <summary>Clears the account and the records and signs out (a fresh SPFacebook).</summary>
    public static void Reset()
    {
        Account = null;
        AppRequests.Clear();
        SPFacebook.ResetState();
    }

    internal static string TokenFor(string userId)
    {
        return TokenPrefix + userId;
    }

    /// <summary>The user ID an access token was given for, null for any other token.</summary>
    internal static string UserIdFromToken(string accessToken)
    {
        if (accessToken == null || !accessToken.StartsWith(TokenPrefix))
        {
            return null;
        }
        return accessToken.Substring(TokenPrefix.Length);
    }
}
