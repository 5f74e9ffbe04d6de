/*
 * Supplies localized UI strings through one shared instance. Init picks the language once: the
 * saved "NewLanguage" preference if there is one, else the device's system language, else English,
 * and saves that choice right away. It then reads the Data/GameText resource, decodes it with
 * Encrypt.AESDecrypt256 and parses it as tab-separated rows, each of which fills all ten language
 * dictionaries under the same integer key. GetText looks up a Text id in the current language and
 * returns null when the language or key is missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextManager
{
	/// <summary>
	/// Created on first use of the class; the constructor runs Init, so the table is loaded before
	/// any lookup.
	/// </summary>
	public static TextManager Instance = new TextManager();
    
	/// <summary>
	/// Guards Init, because adding the language dictionaries a second time would throw on duplicate
	/// keys.
	/// </summary>
	private bool				_init = false;
	/// <summary>
	/// Outer key is the language and inner key is the integer value of a Text member.
	/// </summary>
	private Dictionary<Language, Dictionary<int, string>> _text = new Dictionary<Language, Dictionary<int, string>>();
	private Language			_currentLanguage = Language.Eng;

    public enum Language
	{
		/// <summary>
		/// Starting at 1 leaves 0 free to mean that no language has been saved.
		/// </summary>
		Eng = 1,
        Kor,
		ChineseSimplified,
		Japanese,
		French,
		Spanish,
		German,
		Russian,
		Italian,
		Portuguese,
	}

    public enum Text
	{
		/// <summary>
		/// Each group restarts at a round base and counts up from it, so Sweet is 101 and Honey is
		/// 105. These values must equal the keys in column 1 of the text table.
		/// </summary>
		None = 0,
		//Title
		Title = 1,
		Full,
		Level,
		Score,
		Free,
		Moves,
		Pause,
		LevelComplete,
		OutOfMoves,
		Add5movesToContinue,
		KeepPlaying,
		LevelFailed,
		LevelSelect,
		TimeToNextLife,
		FreeFull,
		BuyFull,
		Achievement,
		CoinShop,
        Setting,
		Support,
		RestorePurchase,
		Coupon,
		Save,
		Load,
		Max,

        //MiniGame
        NextFree,
        UnlimitedLives,
		DailyReward,
		Day,

        // Other
		GameDataNotice,
		OK,
		Yes,
		No,

		BoosterUnlocked,
		CouponCode,
		Buy,
		Invite,
		Login,
		AskFriends,
		MoreLives,
		Language,
		Loading,
        EndGame,
        TryAgain,
        Continue,
        Play,
        Booster,
		Guest,
		Facebook,
		Me,
		Logout,
		InviteFriends,
		SendLives,
		Send,
		SelectAll,
		Leaderboard,
		Accept,
		Inbox,
		RemoveAds,
        Waiting,
        BuyNow,
        SuperSale,
        SuperPackage,
        LimitedTimeOffer,
		Stop,
		FortuneRoulette,
		Coins,
		EnableNotifications,
		OneTimeLimited,
		SpecialPackage,

		//Loading
		Delicious = 100,
		Sweet,
		Tasty,
		Awesome,
		Melted,
		Honey,

		//Achievement
		Ach_ClearLevel = 200,
		Ach_BrokenCake,
		Ach_CumulativeScore,
		Ach_NumberOfGames,
		Ach_NumberOfDonutsFired,
		Ach_Visits,

		//Booster
		Boost_Hand = 300,
		Boost_Hand_Text,
		Boost_Lollibomb,
		Boost_Lollibomb_Text,
		Boost_Dynamite,
		Boost_Dynamite_Text,
		Boost_Firework,
		Boost_Firework_Text,

		//Toast
		PurchaseComplete = 400,
		ObtainedCoins,
		LifeFull,
		VideoPlaybackFailed,
		AvailableLevel,
		CouponApplied,
		CouponAlreadyUsed,
		CouponExpired,
		CouponInvalid,
		LoginFailed,
		QuitGame,
		NotLoginWarn,
		ConnectionError,
		BillingError,
		RestorePurchaseSucceed,
		SignToFacebook,
		SignOutFacebook,
		IPlayGamesTogether,
		PleaseSendSomeLives,
		LivesHaveBeenSent,
		SentYouLife,
		UpdatedSoon,
		RestorePurchaseFailed,
		ReceivedLives,

		//Pop-up
		Tutorial_01_01 = 500,
		Tutorial_01_02,


		//Rate
		Rate_Rate = 600,
		Rate_AndroidRate,
		Rate_BadRate,
		Rate_GoodRate,
		Rate_RemindMeLater,
		Rate_DontAskAgain,
		Rate_Cancel,
		Rate_SendFeedback,
		Rate_RateNow,
		Rate_IosRate,
	}

	public TextManager()
	{
		Init();
	}

	public Language CurrentLanguage
	{
		get { return _currentLanguage; }
	}

	public string GetCurrentLanguageName()
	{
		// The default covers Eng and any value the switch does not list.
		string currentText = "English";

		switch(_currentLanguage)
		{
		case Language.Kor:
			currentText = "한국어";
			break;

		case Language.ChineseSimplified:
			currentText = "中文(简体)";
			break;

		case Language.Japanese:
			currentText = "日本語";
			break;

		case Language.French:
			currentText = "Français";
			break;

		case Language.Spanish:
			currentText = "Español";
			break;

		case Language.German:
			currentText = "Deutsche";
			break;

		case Language.Russian:
			currentText = "Pусский";
			break;

		case Language.Italian:
			currentText = "Italiano";
			break;

		case Language.Portuguese:
			currentText = "Português";
			break;
		}

		return currentText;
	}

	public void Init()
	{
		if(true == _init)
		{
			return;
		}

		_init = true;

		// 0 means the player has never chosen a language.
		int language = PlayerPrefs.GetInt("NewLanguage", 0);

		if(0 == language)
		{
			switch(Application.systemLanguage)
			{
			case SystemLanguage.Korean:
				_currentLanguage = Language.Kor;
				break;

			case SystemLanguage.ChineseSimplified:
				_currentLanguage = Language.ChineseSimplified;
				break;

			case SystemLanguage.Japanese:
				_currentLanguage = Language.Japanese;
				break;

			case SystemLanguage.French:
				_currentLanguage = Language.French;
				break;

			case SystemLanguage.Spanish:
				_currentLanguage = Language.Spanish;
				break;

			case SystemLanguage.German:
				_currentLanguage = Language.German;
				break;

			case SystemLanguage.Russian:
				_currentLanguage = Language.Russian;
				break;

			case SystemLanguage.Italian:
				_currentLanguage = Language.Italian;
				break;

			case SystemLanguage.Portuguese:
				_currentLanguage = Language.Portuguese;
				break;

			default:
				_currentLanguage = Language.Eng;
				break;
			}
		}
		else
		{
			// The saved integer is cast directly; a value with no dictionary makes GetText return
			// null.
			_currentLanguage = (Language)language;
		}

		// Writes the resolved language back, so a choice taken from the system language is kept on
		// later runs.
		ChangeLanguage(_currentLanguage);

        _text.Add(Language.Kor, new Dictionary<int, string>());
        _text.Add(Language.Eng, new Dictionary<int, string>());
		_text.Add(Language.ChineseSimplified, new Dictionary<int, string>());
		_text.Add(Language.Japanese, new Dictionary<int, string>());
		_text.Add(Language.French, new Dictionary<int, string>());
		_text.Add(Language.Spanish, new Dictionary<int, string>());
		_text.Add(Language.German, new Dictionary<int, string>());
		_text.Add(Language.Russian, new Dictionary<int, string>());
		_text.Add(Language.Italian, new Dictionary<int, string>());
		_text.Add(Language.Portuguese, new Dictionary<int, string>());

		var gameTextResources = Resources.Load<TextAsset>("Data/GameText").text;

		if (!string.IsNullOrEmpty(gameTextResources))
		{
			gameTextResources = Encrypt.AESDecrypt256(gameTextResources, "");
			// Removing carriage returns lets files with CRLF or LF line endings split the same way
			// on '\n'.
			gameTextResources = gameTextResources.Replace("\r", string.Empty);
			var gameTextResourcesSplits = gameTextResources.Split('\n');

			string[] splits = null;

			// Starts at 1 to skip the header row.
			for (int i = 1; i < gameTextResourcesSplits.Length; i++)
			{
				// Column 1 holds the integer key and columns 2 to 11 hold the languages in the
				// order Kor, Eng, ChineseSimplified, Japanese, French, Spanish, German, Russian,
				// Italian, Portuguese.
				splits = gameTextResourcesSplits [i].Split ('\t');

				// Each row needs a numeric key that is unique across rows; Convert.ToInt32 and
				// Dictionary.Add throw otherwise.
				var key = System.Convert.ToInt32 (splits [1]);
				// A literal backslash-n in the table becomes a real line break.
				_text[Language.Kor].Add(key, splits[2].Replace("\\n", "\n"));
				_text[Language.Eng].Add(key, splits[3].Replace("\\n", "\n"));
				_text[Language.ChineseSimplified].Add(key, splits[4].Replace("\\n", "\n"));
				_text[Language.Japanese].Add(key, splits[5].Replace("\\n", "\n"));
				_text[Language.French].Add(key, splits[6].Replace("\\n", "\n"));
				_text[Language.Spanish].Add(key, splits[7].Replace("\\n", "\n"));
				_text[Language.German].Add(key, splits[8].Replace("\\n", "\n"));
				_text[Language.Russian].Add(key, splits[9].Replace("\\n", "\n"));
				_text[Language.Italian].Add(key, splits[10].Replace("\\n", "\n"));
				_text[Language.Portuguese].Add(key, splits[11].Replace("\\n", "\n"));
			}
		}
	}

	public void ChangeLanguage(Language language)
	{
		// Persisted at once, so the next run's Init reads this language.
		PlayerPrefs.SetInt("NewLanguage", (int)language);
		_currentLanguage = language;
	}

    public string GetText(Text text)
    {
        string value = null;

        Dictionary<int, string> dic = null;
        // A language with no dictionary leaves dic null and returns null right away.
        _text.TryGetValue(_currentLanguage, out dic);

        if(null == dic)
        {
            return value;
        }

        dic.TryGetValue((int)text, out value);

        return value;
    }
}
