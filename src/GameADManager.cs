/*
 * Wraps banner and rewarded-video ads behind one shared instance, with a flag that blocks new
 * banners once ads are disabled.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class GameADManager
{
    public static GameADManager Instance = new GameADManager();

    /// <summary>
    /// A value of 0 means no banner exists; any other value is the handle returned by UM_AdManager.
    /// </summary>
    public int _bannerID;
    public bool _enable = true;
    private ResultRewardedVideo _resultRewardedVideo;

    public delegate void ResultRewardedVideo(bool succeed);

    public void Init()
    {
        UM_AdManager.Init();
    }

    public void Reset()
    {
        _enable = true;
        DestroyBanner();
    }

    public void SetDisable()
    {
        _enable = false;

        DestroyBanner();
    }

    public void CreateBannerAd()
    {
        // Creates at most one banner at a time, and none while disabled.
        if (_bannerID == 0 && _enable)
        {
            _bannerID = UM_AdManager.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
            UM_AdManager.ShowBanner(_bannerID);
        }
    }

    public void DestroyBanner()
    {
        if (_bannerID != 0)
        {
            UM_AdManager.DestroyBanner(_bannerID);
            _bannerID = 0;
        }
    }

    public void ShowRewardedVideo(ResultRewardedVideo resultRewardedVideo)
    {
        // Each call replaces the stored callback, so only the latest caller hears the result.
        _resultRewardedVideo = resultRewardedVideo;

        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        Advertisement.Show("rewardedVideo", options);
    }

    void HandleShowResult(ShowResult result)
    {
        if (_resultRewardedVideo != null)
        {
            // Only a finished video counts as success; a skipped or failed one reports false.
            if (result == ShowResult.Finished)
            {
                _resultRewardedVideo(true);
            }
            else
            {
                _resultRewardedVideo(false);
            }
        }
    }
}
