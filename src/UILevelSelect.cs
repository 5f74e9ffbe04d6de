/*
 * Builds the scrolling level map. Level_DataList works out how many map pages the levels need and
 * spawns pooled UILevelMap pages stacked upward. Each page gets its share of LevelData, and every
 * slot transform goes into one list indexed by level minus one. That list places the last-level
 * marker and the player mark. MoveScroll then scrolls to the screen level and, when a new level
 * opened, moves the mark to it and plays the unlock. The values MoveScroll uses are stored from
 * WindowUI_Main, so that message must arrive first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class UILevelSelect : MessageListener
{
	private const float Map_BasePos = 160.0f;
	private const float Map_Height = 1920.0f;

	public Transform ScrollContent;
	public ScrollRect ScrollRect;
	public Object MarkObject;
	public Object LevelLast;

	private ObjectSpawnPool _levelPool;
	private GameObject _lastMark;
	private UIMark _mark;
	private Dictionary<string, UIMark> _friendMarkList = new Dictionary<string, UIMark>();
	private List<string> _mapNameList = new List<string>();
	private List<int> _mapLevelCountList = new List<int>();
	private Dictionary<string, Sprite> _backgroundList = new Dictionary<string, Sprite>();
	private List<UILevelMap> _mapList = new List<UILevelMap>();
	private List<Transform> _levelTransformList = new List<Transform>();
	private int _playedLevel = 0;
	private int _screenLevel = 0;
	private bool _nextOpen = false;

	protected override void AwakeImpl()
	{
		base.AwakeImpl();

		_levelPool = GetComponent<ObjectSpawnPool>();

		// Backgrounds and level counts cycle with the same period of four, so each background
		// stays paired with its count.
		_mapNameList.Add("bg_01");
		_mapNameList.Add("bg_01_top");
		_mapNameList.Add("bg_02");
		_mapNameList.Add("bg_02_top");
		_mapLevelCountList.Add(17);
		_mapLevelCountList.Add(17);
		_mapLevelCountList.Add(22);
		_mapLevelCountList.Add(22);

		// The player mark and the last-level marker live under the scroll content, so they move
		// with it.
		var markObject = Instantiate(MarkObject) as GameObject;
		_mark = markObject.GetComponent<UIMark>();
		_mark.Set(string.Empty, true);
		_mark.transform.SetParent(ScrollContent, false);

		_lastMark = Instantiate(LevelLast) as GameObject;
		_lastMark.transform.SetParent(ScrollContent, false);
	}

	protected override void AddMessageListener()
	{
		base.AddMessageListener();

		AddListener(MessageID.Level_DataList);
		AddListener(MessageID.Level_NextLevelNumber);
		AddListener(MessageID.WindowUI_Main);
		AddListener(MessageID.GameBegin_UserSNSID);
		AddListener(MessageID.MapMark_Create);
	}

	protected override void OnMessage(MessageID msgID, object sender, object data)
	{
		base.OnMessage(msgID, sender, data);

		switch(msgID)
		{
		case MessageID.Level_DataList:
			Msg_LevelDataList ldl = data as Msg_LevelDataList;

			int mapCount = 0;
			int totalLevelCount = ldl.LevelDataList.Count;
			int compareNum = 0;
			// Adds page sizes until they cover all levels: 20 levels need 17 + 17, so mapCount is
			// 2.
			while(totalLevelCount > compareNum)
			{
				compareNum += GetLevelCount(mapCount);
				++mapCount;
			}

			Debug.Log("mapCount:"+mapCount);

			Vector2 contentSize = ScrollContent.GetComponent<RectTransform>().sizeDelta;
			// With 2 pages the content is 160 + 2 * 1920 = 4000 high.
			contentSize.y = Map_BasePos + mapCount * Map_Height;
			ScrollContent.GetComponent<RectTransform>().sizeDelta = contentSize;

			GameObject go = null;
			UILevelMap lm = null;

			int activeMapIndex = 0;
			// One pass more than there are levels, so the last pass can handle the slot just after
			// the final level.
			int ucheckListNum = ldl.LevelDataList.Count + 1;
			int checkStartNum = 0;
			_mapList.Clear();
			for(int iLoop = 0; iLoop < ucheckListNum; ++iLoop)
			{
				// Last pass: no data is added here. An empty page opens if the next level starts a
				// new page. The last marker goes on the slot after the final level.
				if(iLoop == ucheckListNum - 1)
				{
					if(iLoop == checkStartNum)
					{
						go = _levelPool.Spawn("UILevelMap");
						lm = go.GetComponent<UILevelMap>();
						lm.name = "map" + activeMapIndex;
						lm.LevelBoxPool = _levelPool;
						lm.SetMapIndex(activeMapIndex);
						lm.SetBackground(GetBackgroundSprite(activeMapIndex));
						lm.transform.SetParent(ScrollContent, false);
						// As first sibling the page draws behind the marks already under the
						// content.
						lm.GetComponent<RectTransform>().SetAsFirstSibling();
						Vector3 scrollContentPos = lm.transform.localPosition;
						// Pages stack up from the bottom: with content height 4000, page 0 sits at
						// 160 - 4000 = -3840 and page 1 at -1920.
						scrollContentPos.y = Map_BasePos + activeMapIndex * Map_Height - contentSize.y;
						lm.transform.localPosition = scrollContentPos;
						lm.transform.localScale = Vector3.one;
						_mapList.Add(lm);
						_levelTransformList.AddRange(lm.GetLevelTransform());

						checkStartNum = checkStartNum + GetLevelCount(activeMapIndex);
						activeMapIndex ++;
					}

					if(_levelTransformList.Count > ucheckListNum - 1)
					{
						_lastMark.transform.position = _levelTransformList[ucheckListNum - 1].position;
					}
				}
				else
				{
					// A level whose index equals the running page start opens a new page: with
					// pages of 17, levels 0 and 17 each start one, and the others join the current
					// page.
					if(iLoop == checkStartNum)
					{
						go = _levelPool.Spawn("UILevelMap");
						lm = go.GetComponent<UILevelMap>();
						lm.name = "map" + activeMapIndex;
						lm.LevelBoxPool = _levelPool;
						lm.SetMapIndex(activeMapIndex);
						lm.SetBackground(GetBackgroundSprite(activeMapIndex));
						lm.AddLevelData(ldl.LevelDataList[iLoop]);
						lm.transform.SetParent(ScrollContent, false);
						lm.GetComponent<RectTransform>().SetAsFirstSibling();
						Vector3 scrollContentPos = lm.transform.localPosition;
						scrollContentPos.y = Map_BasePos + activeMapIndex * Map_Height - contentSize.y;
						lm.transform.localPosition = scrollContentPos;
						lm.transform.localScale = Vector3.one;
						_mapList.Add(lm);
						_levelTransformList.AddRange(lm.GetLevelTransform());

						checkStartNum = checkStartNum + GetLevelCount(activeMapIndex);
						activeMapIndex ++;
					}
					else
					{
						lm.AddLevelData(ldl.LevelDataList[iLoop]);
					}
				}
			}

			// One more page is always spawned above the last, with no data and without joining
			// _mapList or the slot list.
			go = _levelPool.Spawn("UILevelMap");
			lm = go.GetComponent<UILevelMap>();
			lm.name = "map" + activeMapIndex;
			lm.LevelBoxPool = _levelPool;
			lm.SetMapIndex(activeMapIndex);
			lm.SetBackground(GetBackgroundSprite(activeMapIndex));
			lm.transform.SetParent(ScrollContent, false);
			lm.GetComponent<RectTransform>().SetAsFirstSibling();
			Vector3 scrollContentPos2 = lm.transform.localPosition;
			scrollContentPos2.y = Map_BasePos + activeMapIndex * Map_Height - contentSize.y;
			lm.transform.localPosition = scrollContentPos2;
			lm.transform.localScale = Vector3.one;

			MoveScroll(_screenLevel, _playedLevel, _nextOpen);
			break;
		case MessageID.Level_NextLevelNumber:
			break;
		case MessageID.WindowUI_Main:
			Msg_MainWindow mw = data as Msg_MainWindow;
			_screenLevel = mw.ScreenLevel;
			_playedLevel = mw.PlayedLevel;
			_nextOpen = mw.NextLevelOpen;
			break;
		case MessageID.GameBegin_UserSNSID:
			if(null != _mark)
			{
				Debug.Log("User_SNSID:"+(string)data);
				_mark.Set((string)data, true);
			}
			break;
		case MessageID.MapMark_Create:
			// One mark a friend, kept under the content and reused when the map is built again.
			Msg_MapMarkCreate mmc = data as Msg_MapMarkCreate;
			UIMark friendMark = null;
			if(false == _friendMarkList.TryGetValue(mmc.SNSID, out friendMark))
			{
				friendMark = (Instantiate(MarkObject) as GameObject).GetComponent<UIMark>();
				friendMark.transform.SetParent(ScrollContent, false);
				_friendMarkList.Add(mmc.SNSID, friendMark);
			}
			friendMark.Set(mmc.SNSID, false);
			friendMark.SetTargetTransform(mmc.Transform);
			break;
		}
	}

	private void MoveScroll(int screenLevel, int marklevel, bool nextOpen)
	{
		// marklevel and screenLevel are one-based, so level n uses slot n - 1.
		if(_levelTransformList.Count > marklevel - 1)
		{
			// A screen level with no slot (0 when no level was played) leaves the scroll as it is.
			if(0 < screenLevel && _levelTransformList.Count > screenLevel - 1)
			{
				// Moving the content by the slot's offset plus 2 puts the slot at world y -2. With
				// the content at 0 and the slot at 5, the content moves to -7 and the slot ends at
				// -2.
				float moveY = ScrollContent.position.y - _levelTransformList[screenLevel - 1].transform.position.y - 2;
				ScrollContent.DOMoveY(moveY, 0.05f);
			}
			// After 0.3 seconds, timed on unscaled time, the mark snaps to the marked level's
			// slot.
			DOVirtual.DelayedCall(0.3f,()=>
				{
					_mark.transform.position = _levelTransformList[marklevel - 1].position;
					if(nextOpen)
					{
						SendMessage(MessageID.UIInputDefender_Enable);
						// Slot _playedLevel holds the next level, since slots are level minus one:
						// after playing level 5 the mark moves to level 6.
						_mark.transform.DOMove(_levelTransformList[_playedLevel].position, 1.0f).SetDelay(0.5f).OnComplete(()=>
							{
								GameObject light = _levelPool.Spawn("Effect_LevelOpen");
								light.transform.position = _levelTransformList[_playedLevel].transform.position;
								_levelPool.Despawn(light, 1.3f);
							});
						// The slot's button is found even when inactive, and it plays its
						// 1.5-second unlock.
						_levelTransformList[_playedLevel].GetComponentInChildren<UILevelButton>(true).OpenAction();
						// At 2.3 seconds, on scaled time, the ready popup for the new level is
						// requested and input is released.
						DOVirtual.DelayedCall(2.3f, ()=>
							{
								SendMessage(MessageID.Request_LevelReady_Info, _playedLevel + 1);
								SendMessage(MessageID.UIInputDefender_Disable);
							},false);
						// Cleared so a later rebuild passes false and does not replay the unlock
						// unless WindowUI_Main sets it again.
						_nextOpen = false;
					}
				},true);
		}
	}

	private void OnDisable()
	{
		// Destroys everything pooled, pages and buttons alike, and clears the lists so the next
		// data list builds from scratch.
		_levelPool.DestroyAll();
		_mapList.Clear();
		_levelTransformList.Clear();
	}

	private Sprite GetBackgroundSprite(int index)
	{
		// Each name is loaded once from Resources and then cached; index 5 maps to the second
		// name.
		string fileName = _mapNameList[index % _mapNameList.Count];
		Sprite sprite = null;
		if(false == _backgroundList.TryGetValue(fileName, out sprite))
		{
			sprite = Resources.Load<Sprite>("Backgrounds/" + fileName);
			_backgroundList.Add(fileName, sprite);
		}

		return sprite;
	}

	private int GetLevelCount(int index)
	{
		// Wraps like the backgrounds: page 4 has 17 levels and page 6 has 22.
		return _mapLevelCountList[index % _mapLevelCountList.Count];
	}
}
