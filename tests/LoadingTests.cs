/*
 * Builds the loading screens, input blocker, sliding window and window loader on their own with
 * MiscRig, drives them by messages, and advances time with Host to check fades, delays and show or
 * hide positions. Shown windows slide to y 0 and hidden ones to -1200.
 */
using UnityEngine;
using Xunit;

public class LoadingTests
{
	[Fact]
	public void LoadingFadesInSendsItsMessageAfterItsDelayAndHides()
	{
		World.Reset();
		var loading = MiscRig.Build<UILoading>();
		var got = MiscRig.Listen(MessageID.WindowUI_Main, MessageID.Loading_Hide);
		// One frame lets the components start, and each starts hidden.
		Host.Frame();
		Assert.False(loading.Window.activeSelf);

		// Worked timing from the show: at 0.15 s the background is partly faded in, and at 0.45 s
		// it is opaque with WindowUI_Main not yet sent. At 0.65 s WindowUI_Main has come with data
		// 7, after the 0.5 s delay. Loading_Hide comes between 0.65 s and 1.15 s, after the 1 s
		// delay, and the window is off by 1.55 s.
		MiscRig.Send(MessageID.Loading_Show, new Msg_Loading { LoadingTo = MessageID.WindowUI_Main, LoadingToData = 7, LoadingToDelay = 0.5f, LoadingDelay = 1f });
		Host.Run(0.15f);
		Assert.True(loading.Window.activeSelf);
		Assert.InRange(loading.Background.color.a, 0.1f, 0.9f);
		Host.Run(0.3f);
		Assert.Equal(1f, loading.Background.color.a);
		Assert.False(got.Has(MessageID.WindowUI_Main));

		Host.Run(0.2f);
		Assert.Equal(7, got.Last(MessageID.WindowUI_Main));
		Assert.False(got.Has(MessageID.Loading_Hide));
		Host.Run(0.5f);
		Assert.True(got.Has(MessageID.Loading_Hide));
		Host.Run(0.4f);
		Assert.False(loading.Window.activeSelf);

		// Shown again while fading out, it stays up; with no Msg_Loading, until Loading_Hide.
		MiscRig.Send(MessageID.Loading_Show);
		// A second show 0.1 s into the fade-out brings the screen back. With no Msg_Loading no
		// hide is scheduled, so it is still up 2 s later.
		Host.Run(0.1f);
		MiscRig.Send(MessageID.Loading_Hide);
		Host.Run(0.1f);
		MiscRig.Send(MessageID.Loading_Show);
		Host.Run(2f);
		Assert.True(loading.Window.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void LightLoadingInputBlockerAndWindowOpenAndClose()
	{
		World.Reset();
		var light = MiscRig.Build<UILightLoading>();
		var blocker = MiscRig.Build<InputDefender>();
		var window = MiscRig.Build<UIWindowShowHide>(w => { w.ShowMessageID = "Invite_Show"; w.HideMessageID = "Invite_Hide"; });
		Host.Frame();
		Assert.False(light.Window.activeSelf);
		Assert.False(blocker.gameObject.activeSelf);

		MiscRig.Send(MessageID.LoadingLight_Show);
		MiscRig.Send(MessageID.UIInputDefender_Enable);
		MiscRig.Send(MessageID.Invite_Show);
		Host.Run(0.5f);
		Assert.True(light.Window.activeSelf);
		Assert.True(blocker.gameObject.activeSelf);
		// At y 0 the Invite window has slid fully into view.
		Assert.Equal(0f, window.MoveTransform.localPosition.y);

		// The light loading shown again while fading out stays up.
		MiscRig.Send(MessageID.LoadingLight_Hide);
		Host.Run(0.1f);
		MiscRig.Send(MessageID.LoadingLight_Show);
		Host.Run(0.5f);
		Assert.True(light.Window.activeSelf);
		Assert.Equal(1f, light.Background.color.a);

		MiscRig.Send(MessageID.LoadingLight_Hide);
		MiscRig.Send(MessageID.UIInputDefender_Disable);
		MiscRig.Send(MessageID.Invite_Hide);
		Host.Run(0.5f);
		Assert.False(light.Window.activeSelf);
		Assert.False(blocker.gameObject.activeSelf);
		Assert.Equal(-1200f, window.MoveTransform.localPosition.y);

		// Shown again once the hide has ended.
		MiscRig.Send(MessageID.Invite_Show);
		Host.Run(0.5f);
		Assert.Equal(0f, window.MoveTransform.localPosition.y);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void LoaderOpensItsWindowPrefabAndHandsItTheOpenMessage()
	{
		World.Reset();
		// The prefab is registered under the UI/ path while the loader is given only the bare
		// name.
		var prefab = Host.CreatePrefab("UIHeartSender");
		var slide = Host.Fill(prefab.AddComponent<UIWindowShowHide>());
		slide.ShowMessageID = "HeartSender_Show";
		slide.HideMessageID = "HeartSender_Hide";
		Host.RegisterResource("UI/UIHeartSender", prefab);
		var loader = MiscRig.Build<UILoader>(l => { l.OpenMessage = "HeartSender_Show"; l.ResourceName = "UIHeartSender"; });

		MiscRig.Send(MessageID.HeartSender_Show);
		Host.Run(0.5f);
		// The loaded window sits under the loader and has taken the same show message, since it
		// slid to y 0.
		var opened = loader.GetComponentInChildren<UIWindowShowHide>();
		Assert.NotNull(opened);
		Assert.Equal(0f, opened.MoveTransform.localPosition.y);

		MiscRig.Send(MessageID.HeartSender_Hide);
		Host.Run(0.5f);
		Assert.Equal(-1200f, opened.MoveTransform.localPosition.y);
		Assert.Empty(Host.Exceptions);
	}
}
