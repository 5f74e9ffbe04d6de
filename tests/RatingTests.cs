using EasyMobile;
using UnityEngine;
using Xunit;

public class RatingTests
{
	static int RatingShows() => SA.Analytics.Google.Manager.Hits.FindAll(h => h.Action == "Rating_Show").Count;

	[Fact]
	public void TenthClearAsksForTheRatingPrompt()
	{
		World.Reset();
		MobileNativeRatingRequest.Requests.Clear();
		MobileNativeRatingRequest.CanRequest = true;
		MiscRig.Build<UIGameClear>();
		Host.Frame();

		for (int clear = 1; clear <= 10; clear++)
		{
			Assert.Equal(0, RatingShows());
			MiscRig.Send(MessageID.GameClear_Info, new Msg_GameClear { Level = 1, Score = 100, StarCount = 0 });
			MiscRig.Send(MessageID.GameClear_Show);
			Host.Run(4f);
			MiscRig.Send(MessageID.GameClear_Hide);
			Host.Run(0.4f);
		}
		Assert.Equal(1, RatingShows());

		// The prompt's texts come from the hidden text table, shipped empty: its message is
		// string.Format of a missing (null) text, which throws before the prompt is requested.
		Assert.Empty(MobileNativeRatingRequest.Requests);
		var blank = Assert.IsType<System.ArgumentNullException>(Assert.Single(Host.Exceptions));
		Assert.Equal("format", blank.ParamName);
	}
}
