/*
 * Checks how MessageManager delivers to MessageListener components: immediately, on the next
 * frame, after a delay in scaled time, to inactive listeners, and no longer to destroyed ones.
 * Probe registers each ID in its Ids array when AddMessageListener runs and appends every delivery
 * to Got. Make creates a Probe through Host.Build, and tests read Got in arrival order.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// MessageManager / MessageListener delivery.
/// </summary>
public class MessageTests
{
	/// <summary>
	/// A listener that records what it hears and sends as itself.
	/// </summary>
	internal class Probe : MessageListener
	{
		/// <summary>
		/// Empty by default, so a probe made with no IDs registers nothing and only sends.
		/// </summary>
		public MessageID[] Ids = new MessageID[0];
		public readonly List<(MessageID Id, object Sender, object Data)> Got = new List<(MessageID, object, object)>();

		protected override void AddMessageListener()
		{
			foreach (var id in Ids) AddListener(id);
		}

		protected override void OnMessage(MessageID msgID, object sender, object data) => Got.Add((msgID, sender, data));

		public void Send(MessageID id, object data = null, float delay = 0) => SendMessage(id, data, delay);

		public void SendNow(MessageID id, object data = null) => SendMessageImmediate(id, data);

		public static Probe Make(params MessageID[] ids)
		{
			Probe probe = null;
			// Ids is set inside the same Host.Build callback as AddComponent, and the captured
			// probe is read after Build returns.
			Host.Build(() =>
			{
				probe = new GameObject("Probe").AddComponent<Probe>();
				probe.Ids = ids;
			});
			return probe;
		}
	}

	[Fact]
	public void Messages_ImmediateNextFrameAndDelayedInScaledTime()
	{
		World.Reset();
		var listener = Probe.Make(MessageID.Level_End);
		var sender = Probe.Make();

		sender.SendNow(MessageID.Level_End, 1);
		// SendNow delivers synchronously, and the recorded sender is the sending probe itself.
		Assert.Equal((MessageID.Level_End, (object)sender, (object)1), Assert.Single(listener.Got));

		sender.Send(MessageID.Level_End, 2);
		// A zero-delay Send is queued, so it arrives only after the next frame.
		Assert.Single(listener.Got);
		Host.Frame();
		Assert.Equal(2, listener.Got[1].Data);

		// 1 s of scaled time at half speed is 2 s of frames.
		Time.timeScale = 0.5f;
		sender.Send(MessageID.Level_End, 3, 1f);
		// At timeScale 0.5, 1.9 s of frames is 0.95 s scaled, just short of the delay, and 0.2 s
		// more passes 1 s.
		Host.Run(1.9f);
		Assert.Equal(2, listener.Got.Count);
		Host.Run(0.2f);
		Assert.Equal(3, listener.Got[2].Data);
		Assert.Same(sender, listener.Got[2].Sender);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Messages_ReachInactiveListenersButNotDestroyedOnes()
	{
		World.Reset();
		var listener = Probe.Make(MessageID.Level_End);
		var sender = Probe.Make();

		listener.gameObject.SetActive(false);
		sender.SendNow(MessageID.Level_End);
		// The inactive listener still hears the message.
		Assert.Single(listener.Got);

		Object.Destroy(listener.gameObject);
		Host.Frame();
		sender.SendNow(MessageID.Level_End);
		sender.Send(MessageID.Level_End);
		Host.Frame();
		// After the destroying frame, neither the immediate send nor the queued one reaches it,
		// and none throws.
		Assert.Single(listener.Got);
		Assert.Empty(Host.Exceptions);
	}
}
