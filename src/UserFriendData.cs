/*
 * Holds a friend's ID, name and per-level scores, and saves or loads them as JSON in PlayerPrefs
 * under "F" plus the SNSID. The score list counts from 0, while the level numbers its methods take
 * and return start at 1.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class UserFriendData
{
	private class SaveData
	{
		public string SNSID;
		public string Name;
		public bool GameUser;
		public List<int> LevelScores;
	}

	public string SNSID = string.Empty;
	public string Name;
	public bool GameUser;
	public List<int> LevelScores = new List<int>();

	public UserFriendData()
	{
	
	}

	public int GetLastPlayLevel() {

		int ret = 0;

		// Returns the highest 1-based level with a positive score: scores [10, 0, 5, 0] give 3,
		// and an empty list gives 0.
		for(int ii = 0 ; ii < LevelScores.Count ; ii++)
		{
			if (0 < LevelScores [ii])
			{
				ret = ii + 1;
			}
		}

		return ret;
	}

	public int GetScore(int level) {

		int ret = 0;
		// The level must be at least 1; levels past the end of the list return 0.
		if (LevelScores.Count > level - 1) {
			ret = LevelScores [level - 1];
		}

		return ret;
	}

	public long GetTotalScore() {
		long score = 0;
		for(int ii = 0 ; ii < LevelScores.Count ; ii++)
		{
			score += LevelScores [ii];
		}

		return score;

	}

	public void Save() {

		var data = new SaveData() 
			{
				SNSID = this.SNSID,
				Name = this.Name,
				GameUser = this.GameUser,
				LevelScores = this.LevelScores,
			};
		
		string json = JsonWriter.Serialize(data);
		PlayerPrefs.SetString("F" + this.SNSID, json);
	}
	public void Load() {
		if (!string.IsNullOrEmpty (this.SNSID)) {
			string jsonString = PlayerPrefs.GetString ("F" + this.SNSID, string.Empty);
			if(!string.IsNullOrEmpty(jsonString)) {
				var saveData = JsonFx.Json.JsonReader.Deserialize<SaveData>(jsonString);
				this.SNSID = saveData.SNSID;
				this.Name = saveData.Name;
				this.GameUser = saveData.GameUser;
				this.LevelScores = saveData.LevelScores;
			}
		}
	}
}
