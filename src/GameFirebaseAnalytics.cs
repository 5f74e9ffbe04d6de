using UnityEngine;

/// <summary>
/// Firebase analytics hand-off, made by GameAnalytics.Init when tracking is on. There is no
/// Firebase SDK here, so it only logs.
/// </summary>
public class GameFirebaseAnalytics
{
    public GameFirebaseAnalytics()
    {
        Debug.Log("GameFirebaseAnalytics - StartTracking");
    }
}
