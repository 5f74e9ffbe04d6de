// Stand-in for the Ultimate Mobile ad manager (UM_AdManager, GADBannerSize): no ad network here;
// banners are recorded in UM_AdManager.Banners while they exist.
using System.Collections.Generic;
using UnityEngine;

public enum GADBannerSize
{
    SMART_BANNER,
}

/// <summary>A banner the game created, kept until DestroyBanner.</summary>
public class UM_StandInBanner
{
    public int Id;
    public TextAnchor Anchor;
    public GADBannerSize Size;
    public bool IsVisible;
}

public static class UM_AdManager
{
    private static int _nextBannerId = 1;

    public static bool IsInited { get; private set; }

    /// <summary>Banners by ID, from CreateAdBanner until DestroyBanner.</summary>
    public static readonly Dictionary<int, UM_StandInBanner> Banners = new Dictionary<int, UM_StandInBanner>();

    public static void Init()
    {
        IsInited = true;
    }

    public static int CreateAdBanner(TextAnchor anchor, GADBannerSize size)
    {
        var banner = new UM_StandInBanner { Id = _nextBannerId++, Anchor = anchor, Size = size };
        Banners.Add(banner.Id, banner);
        return banner.Id;
    }

    public static void ShowBanner(int id)
    {
        UM_StandInBanner banner;
        if (Banners.TryGetValue(id, out banner))
        {
            banner.IsVisible = true;
        }
    }

    public static void DestroyBanner(int id)
    {
        Banners.Remove(id);
    }

    /// <summary>Forgets every banner and the Init call.</summary>
    public static void Reset()
    {
        IsInited = false;
        Banners.Clear();
    }
}
