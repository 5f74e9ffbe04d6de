/*
 * Loads the per-level table once from an encrypted text resource, keyed by level number: shot
 * count, up to four missions, three star thresholds and a max score. It follows the same load-once
 * pattern as the other table managers, with a static Instance and an _init flag. The row read last
 * is flagged as the final level.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelInfoSDataManager
{
	public static LevelInfoSDataManager Instance = new LevelInfoSDataManager ();

	private bool _init;
	private Dictionary<int, SData_LevelInfo> _dataList = new Dictionary<int, SData_LevelInfo> ();

	public LevelInfoSDataManager ()
	{
		Init ();
	}

	public void Init ()
	{
		if (_init) {
			return;
		}
		_init = true;

		string text = Resources.Load<TextAsset> ("Data/LevelInfo").text;

		if (string.IsNullOrEmpty (text) == false) {
			text = Encrypt.AESDecrypt256 (text, "");

			text = text.Replace ("\r", string.Empty);
			string[] lines = text.Split ('\n');

			string[] texts = null;
			SData_LevelInfo data = null;
			// Row 0 is a header. Columns: level, shots, four (sprite name, count) mission pairs in
			// columns 2–9, then star 1–3 scores and max score in 10–13. Every row needs at least
			// 14 fields.
			for (int i = 1; i < lines.Length; i++) {
				texts = lines [i].Split (',');
				data = new SData_LevelInfo ();
				data.Level = System.Convert.ToInt32 (texts [0]);
				data.ShotCount = System.Convert.ToInt32 (texts [1]);
				// An empty sprite name skips that slot, and its count column is not parsed. A
				// level with two missions leaves columns 6–9 blank and ends up with a MissionList
				// of two.
				if (false == string.IsNullOrEmpty (texts [2])) {
					SData_LevelInfo.MissionInfo missionInfo1 = new SData_LevelInfo.MissionInfo ();
					missionInfo1.MissionSpriteName = texts [2];
					missionInfo1.MissionCount = System.Convert.ToInt32 (texts [3]);
					data.MissionList.Add (missionInfo1);
				}
				if (false == string.IsNullOrEmpty (texts [4])) {
					SData_LevelInfo.MissionInfo missionInfo2 = new SData_LevelInfo.MissionInfo ();
					missionInfo2.MissionSpriteName = texts [4];
					missionInfo2.MissionCount = System.Convert.ToInt32 (texts [5]);
					data.MissionList.Add (missionInfo2);
				}
				if (false == string.IsNullOrEmpty (texts [6])) {
					SData_LevelInfo.MissionInfo missionInfo3 = new SData_LevelInfo.MissionInfo ();
					missionInfo3.MissionSpriteName = texts [6];
					missionInfo3.MissionCount = System.Convert.ToInt32 (texts [7]);
					data.MissionList.Add (missionInfo3);
				}
				if (false == string.IsNullOrEmpty (texts [8])) {
					SData_LevelInfo.MissionInfo missionInfo4 = new SData_LevelInfo.MissionInfo ();
					missionInfo4.MissionSpriteName = texts [8];
					missionInfo4.MissionCount = System.Convert.ToInt32 (texts [9]);
					data.MissionList.Add (missionInfo4);
				}
				data.Star1Score = System.Convert.ToInt32 (texts [10]);
				data.Star2Score = System.Convert.ToInt32 (texts [11]);
				data.Star3Score = System.Convert.ToInt32 (texts [12]);
				data.MaxScore = System.Convert.ToInt32 (texts [13]);
				// The flag goes to the row that comes last in the file, not to the highest level
				// number.
				if (i == lines.Length - 1) {
					data.LastLevel = true;
				}

				// A repeated level number makes Dictionary.Add throw.
				_dataList.Add (data.Level, data);
			}
		}
	}

	public SData_LevelInfo GetData (int level)
	{
		SData_LevelInfo data = null;
		_dataList.TryGetValue (level, out data);
		return data;
	}
}
