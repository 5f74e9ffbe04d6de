/*
 * Checks that TextManager takes its language from Host.SystemLanguage on first construction and
 * reads the stored choice after that. It also checks that choosing a language through UISetting
 * stores the choice and rewrites UIText labels. The second test swaps TextManager.Instance for a
 * fresh instance and restores the shared one in finally, so the UIText built inside Host.Build
 * reads the fresh table.
 */
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// The language is picked from the system once, a change is kept and refreshes UIText.
/// TextManager.Instance is swapped for a fresh one inside a test and put back after.
/// </summary>
public class TextTests
{
	[Theory]
	[InlineData(SystemLanguage.Korean, TextManager.Language.Kor)]
	[InlineData(SystemLanguage.ChineseSimplified, TextManager.Language.ChineseSimplified)]
	[InlineData(SystemLanguage.Japanese, TextManager.Language.Japanese)]
	[InlineData(SystemLanguage.French, TextManager.Language.French)]
	[InlineData(SystemLanguage.Spanish, TextManager.Language.Spanish)]
	[InlineData(SystemLanguage.German, TextManager.Language.German)]
	[InlineData(SystemLanguage.Russian, TextManager.Language.Russian)]
	[InlineData(SystemLanguage.Italian, TextManager.Language.Italian)]
	[InlineData(SystemLanguage.Portuguese, TextManager.Language.Portuguese)]
	[InlineData(SystemLanguage.ChineseTraditional, TextManager.Language.Eng)]
	public void Texts_SystemLanguagePicksTheLanguageOnce(SystemLanguage system, TextManager.Language expected)
	{
		World.Reset();
		Host.SystemLanguage = system;
		Assert.Equal(expected, new TextManager().CurrentLanguage);

		// With the system switched to English, a new instance still reports the first pick, so the
		// choice is stored and not read again from the system.
		Host.SystemLanguage = SystemLanguage.English;
		Assert.Equal(expected, new TextManager().CurrentLanguage);
	}

	[Fact]
	public void Texts_ChangeIsKeptAndRefreshesUITexts()
	{
		World.Reset();
		var shared = TextManager.Instance;
		try
		{
			TextManager.Instance = new TextManager();
			UIText label = null;
			UISetting setting = null;
			Host.Build(() =>
			{
				var go = new GameObject("Play");
				// Preset text that the blank assertion below must see replaced, which shows UIText
				// writes its lookup result when built.
				go.AddComponent<TextMeshProUGUI>().text = "authored";
				label = go.AddComponent<UIText>();
				label.TextID = TextManager.Text.Play;
				setting = Host.Fill(new GameObject("Setting").AddComponent<UISetting>());
			});
			var text = label.GetComponent<TextMeshProUGUI>();
			// the shipped table is empty: lookups give nothing, labels go blank
			Assert.Null(TextManager.Instance.GetText(TextManager.Text.Play));
			Assert.Equal("", text.text);

			// The private _text table is edited through reflection to give German a Play entry,
			// because the table holds none.
			var table = (Dictionary<TextManager.Language, Dictionary<int, string>>)typeof(TextManager).GetField("_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(TextManager.Instance);
			table[TextManager.Language.German][(int)TextManager.Text.Play] = "de-play";
			setting.OnClickLanguage((int)TextManager.Language.German);
			Host.Run(0.5f);

			Assert.Equal("de-play", text.text);
			// A fresh instance starting in German shows the choice was stored.
			Assert.Equal(TextManager.Language.German, new TextManager().CurrentLanguage);
			Assert.Empty(Host.Exceptions);
		}
		finally
		{
			TextManager.Instance = shared;
		}
	}
}
