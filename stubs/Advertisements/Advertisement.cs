// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad network here. Show records the
// placement and reports Advertisement.StandInResult (Failed unless a test sets otherwise) to the
// callback at once.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Finished,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>The result every Show reports; Failed unless a test sets otherwise.</summary>
        public static ShowResult StandInResult = ShowResult.Failed;

        /// <summary>The placement of every Show, in order.</summary>
        public static readonly List<string> Shown = new List<string>();

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Shown.Add(placementId);
            Debug.Log("Advertisement stand-in: " + placementId + " -> " + StandInResult);
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(StandInResult);
            }
        }
    }
}
