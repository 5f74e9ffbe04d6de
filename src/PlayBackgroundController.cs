/*
 * Chooses the in-game background sprite when a level loads. The maps repeat in a cycle, and each
 * map covers a fixed number of levels.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayBackgroundController : MessageListener
{
	private List<string> _mapNameList = new List<string>();
	private List<int> _mapLevelCountList = new List<int>();

	protected override void AwakeImpl ()
	{
		base.AwakeImpl ();
		_mapNameList.Add ("bg_01_game");
		_mapNameList.Add ("bg_02_game");
		_mapLevelCountList.Add (34);
		_mapLevelCountList.Add (44);
	}

	protected override void AddMessageListener ()
	{
		base.AddMessageListener ();
		AddListener (MessageID.Level_Loaded_LevelNumber);
	}
	
	protected override void OnMessage (MessageID msgID, object sender, object data)
	{
		base.OnMessage (msgID, sender, data);
		switch (msgID) {
		case MessageID.Level_Loaded_LevelNumber :
			int level = (int)data;
			int mapIndex = 0;
			int levelCheck = _mapLevelCountList [0];
			// Adds level counts cyclically until the running total reaches the level. Level 40: 34
			// < 40, add 44 → 78, index 1 (bg_02). Level 90: 78 < 90, add 34 → 112, index 0. Levels
			// 1–34 stay on index 0.
			for (int i=1; levelCheck<level; i++) {
				levelCheck += _mapLevelCountList [i % _mapLevelCountList.Count];
				mapIndex = i % _mapNameList.Count;
			}
			GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/" + _mapNameList [mapIndex]);
			break;
		}
	}
}
