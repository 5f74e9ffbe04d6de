/*
 * Checks that analytics hits reach the tracker in the order screens and windows appear, and that a
 * rewarded video gives one answer matching its show result.
 */
using System.Collections.Generic;
using SA.Analytics.Google;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class AnalyticsTests
{
	[Fact]
	public void ScreensAndEventsReachTheTracker()
	{
		World.Reset();
		// A fresh start: tracking begins once, from the logo screen.
		GameAnalytics.Instance = new GameAnalytics();
		MiscRig.Build<UILogo>();
		MiscRig.Build<UIMain>();
		// ObjectSpawnPool goes on the object before UIAskFriend, so it already exists when that
		// component wakes.
		MiscRig.Build<UIAskFriend>(null, true, typeof(ObjectSpawnPool));
		Host.Run(0.2f);
		Assert.True(Manager.IsTracking);

		MiscRig.Send(MessageID.WindowUI_Main);
		MiscRig.Send(MessageID.AskFriend_Show);
		Host.Run(0.1f);
		MiscRig.Send(MessageID.WindowUI_Game);
		Host.Run(0.1f);
		// Each hit is flattened to Kind:Category:Action; screen hits carry an empty action, hence
		// the trailing colon in "screen:Logo:".
		var hits = Manager.Hits.ConvertAll(h => h.Kind + ":" + h.Category + ":" + h.Action);
		Assert.Equal(new List<string> { "screen:Logo:", "screen:Main:", "event:Facebook:Facebook_AskShow", "screen:Game:" }, hits);
		Assert.Empty(Host.Exceptions);
	}

	[Theory]
	[InlineData(ShowResult.Failed, false)]
	[InlineData(ShowResult.Finished, true)]
	public void RewardedVideoReportsItsResult(ShowResult result, bool rewarded)
	{
		World.Reset();
		// The Failed row sets nothing and relies on the result left after World.Reset.
		if (result != ShowResult.Failed) Advertisement.StandInResult = result;
		var answers = new List<bool>();
		GameADManager.Instance.ShowRewardedVideo(answers.Add);
		Assert.Equal(new[] { rewarded }, answers);
	}
}
