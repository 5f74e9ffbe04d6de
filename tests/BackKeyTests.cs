using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BackKeyTests
{
	// The back key controller and the popup controller its exit dialog goes through.
	static PopupController Controllers()
	{
		MiscRig.Build<BackKeyController>(null, false);
		return MiscRig.Build<PopupController>(p => p.DialogWindow.SetActive(false));
	}

	static void Escape()
	{
		Host.Frame();
		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		Host.Run(0.2f);
	}

	[Fact]
	public void BackClosesTopWindowThenMapAsksToExitAndYesSavesAndQuits()
	{
		World.Reset();
		var popup = Controllers();
		MiscRig.Build<UIBackBase>(w => { w.ShowMessageID = "HeartSender_Show"; w.HideMessageID = "HeartSender_Hide"; w.WindowName = "HeartSender"; });
		var got = MiscRig.Listen(MessageID.HeartSender_Hide, MessageID.Net_SaveReady);
		MiscRig.Send(MessageID.WindowUI_Main);
		MiscRig.Send(MessageID.HeartSender_Show);
		Host.Run(0.2f);

		Escape();
		Assert.True(got.Has(MessageID.HeartSender_Hide));
		Assert.False(popup.DialogWindow.activeSelf);

		// The dialog is on the stack too: back answers no.
		Escape();
		Assert.True(popup.DialogWindow.activeSelf);
		Escape();
		Assert.False(popup.DialogWindow.activeSelf);

		// A window closed by its own button leaves the stack.
		MiscRig.Send(MessageID.HeartSender_Show);
		Host.Run(0.1f);
		MiscRig.Send(MessageID.HeartSender_Hide);
		Host.Run(0.1f);
		Escape();
		Assert.True(popup.DialogWindow.activeSelf);
		Assert.False(Host.QuitRequested);
		popup.OnClickYes();
		Host.Run(0.5f);
		Assert.True(got.Has(MessageID.Net_SaveReady));
		Assert.True(Host.QuitRequested);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void BackInPlayPausesUnlessDisabled()
	{
		World.Reset();
		Controllers();
		var got = MiscRig.Listen(MessageID.GamePause_Show, MessageID.Popup_ShowDialog_YesNo);
		MiscRig.Send(MessageID.Level_Info);
		MiscRig.Send(MessageID.BackKey_Disable);
		Host.Run(0.2f);

		Escape();
		Assert.Empty(got.Got);

		MiscRig.Send(MessageID.BackKey_Enable);
		Escape();
		Host.ApplicationPause(true);
		Host.Frame();
		Assert.Equal(new[] { MessageID.GamePause_Show, MessageID.GamePause_Show }, got.Got.ConvertAll(m => m.Id));
		Assert.Empty(Host.Exceptions);
	}
}

/// <summary>
/// Small pieces the misc-area tests build their objects with.
/// </summary>
static class MiscRig
{
	/// <summary>
	/// Records the messages of its IDs, as the windows outside this fragment would receive them.
	/// </summary>
	public class Recorder : MessageListener
	{
		public MessageID[] IDs;
		public readonly List<(MessageID Id, object Data)> Got = new List<(MessageID, object)>();

		protected override void AddMessageListener()
		{
			foreach (var id in IDs) AddListener(id);
		}

		protected override void OnMessage(MessageID msgID, object sender, object data) => Got.Add((msgID, data));

		public bool Has(MessageID id) => Got.Exists(m => m.Id == id);

		public object Last(MessageID id) => Got.FindLast(m => m.Id == id).Data;
	}

	public static Recorder Listen(params MessageID[] ids) => Build<Recorder>(r => r.IDs = ids, false);

	public static void Send(MessageID id, object data = null) => MessageManager.Instance.SendMessage(id, null, data);

	/// <summary>
	/// A scene object holding T with placeholders in its unset fields; prepare runs before Awake.
	/// </summary>
	public static T Build<T>(Action<T> prepare = null, bool fill = true, params Type[] before) where T : Component
	{
		T component = null;
		Host.Build(() =>
		{
			var go = new GameObject(typeof(T).Name);
			foreach (var type in before) go.AddComponent(type);
			component = go.AddComponent<T>();
			if (fill) Host.Fill(component);
			prepare?.Invoke(component);
		});
		return component;
	}
}
