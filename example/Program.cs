using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the engine's part. Registers the scenes, loads Logo and runs frames until the
/// Main scene has shown the level map and FirstLoading's cover is gone; the game's log goes to the
/// console. Signs in as a guest; --facebook signs in with a Facebook stand-in account instead.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		if (0 <= Array.IndexOf(args, "--facebook"))
		{
			PlayerPrefs.SetInt(PlayerPrefsKey.LastLoginType, 2);
			FacebookStandIn.Account = new FB_StandInAccount("1000", "Stand-in Player");
		}

		Scenes.Register(name => Console.WriteLine("[scene] " + name + " loaded at " + Time.unscaledTime.ToString("0.00") + " s"));
		SceneManager.LoadScene("Logo");
		bool shown = Host.RunUntil(() => Scenes.MapShown, 60f);

		Console.WriteLine(shown ? "[start] Main scene: the level map is shown and the loading cover is gone (" + Time.unscaledTime.ToString("0.00") + " s)" : "[start] the Main scene did not show the map");
		Console.WriteLine("[start] exceptions in game callbacks: " + Host.Exceptions.Count);
		return shown && 0 == Host.Exceptions.Count ? 0 : 1;
	}
}
