/*
 * Loads the achievement table once from an encrypted text resource into a dictionary keyed by ID,
 * and answers lookups by ID. The static Instance is built when the type initializes, and its
 * constructor runs Init, so the table is parsed before first use; later Init calls return at once
 * because of _init.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementSDataManager
{
	public static AchievementSDataManager Instance = new AchievementSDataManager ();

	private bool _init;
	private Dictionary<int, SData_Achievement> _dataList = new Dictionary<int, SData_Achievement> ();

	public AchievementSDataManager ()
	{
		Init ();
	}

	public void Init ()
	{
		if (_init) {
			return;
		}
		_init = true;

		string text = Resources.Load<TextAsset> ("Data/Achievement").text;

		if (string.IsNullOrEmpty (text) == false) {
			text = Encrypt.AESDecrypt256 (text, "");

			text = text.Replace ("\r", string.Empty);
			string[] lines = text.Split ('\n');

			string[] texts = null;
			SData_Achievement data = null;
			// Row 0 is a header. Each row is ID,TextID,limits,rewards with colon-separated lists,
			// e.g. "5,120,3:10,7:50" gives LimitedList [3,10] and RewardList [7,50].
			for (int i = 1; i < lines.Length; i++) {
				texts = lines [i].Split (',');
				data = new SData_Achievement ();
				data.ID = System.Convert.ToInt32 (texts [0]);
				data.TextID = System.Convert.ToInt32 (texts [1]);
				string[] limitedTexts = texts [2].Split (':');
				for (int j = 0; j < limitedTexts.Length; j++) {
					data.LimitedList.Add (System.Convert.ToInt32 (limitedTexts [j]));
				}
				string[] rewardTexts = texts [3].Split (':');
				for (int k = 0; k < rewardTexts.Length; k++) {
					data.RewardList.Add (System.Convert.ToInt32 (rewardTexts [k]));
				}

				// Dictionary.Add throws on a repeated ID.
				_dataList.Add (data.ID, data);
			}
		}
	}

	/// <summary>
	/// Unknown ids give null through TryGetValue.
	/// </summary>
	public SData_Achievement GetData (int id)
	{
		SData_Achievement data = null;
		_dataList.TryGetValue (id, out data);
		return data;
	}
}
