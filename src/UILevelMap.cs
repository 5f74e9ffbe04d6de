/*
 * Holds one map page of level slots. SetMapIndex picks which LevelPlace layout is active.
 * AddLevelData queues LevelData up to that layout's slot count. Show spawns a pooled UILevelButton
 * into each queued slot. Update shows the page while its world y lies in a narrow band and
 * despawns the buttons otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UILevelMap : MonoBehaviour
{
	private const float MIN_POS_Y = -34.0f;
	private const float MAX_POS_Y = 10.0f;

	public ObjectSpawnPool LevelBoxPool;
	public Image BackImage;
	public Transform[] LevelPlace;

	private bool _visible = false;
	private Transform _mainLevelPlace = null;
	private List<UILevelButton> _levelButtonList = new List<UILevelButton>();
	private List<LevelData> _levelDataList = new List<LevelData>();

	// Use this for initialization
	private void Awake()
	{
		
	}

	public void SetMapIndex(int index)
	{
		for(int iLoop = 0; iLoop < LevelPlace.Length; ++iLoop)
		{
			LevelPlace[iLoop].gameObject.SetActive(false);
		}
		// Divides, then wraps: with 4 layouts, index 5 gives 5 / 4 = 1, then 1 % 4 = 1.
		index /= LevelPlace.Length;
		index %= LevelPlace.Length;
		_mainLevelPlace = LevelPlace[index];
		_mainLevelPlace.gameObject.SetActive(true);
	}

	public void SetBackground(Sprite background)
	{
		BackImage.sprite = background;
		BackImage.SetNativeSize();
	}

	public void AddLevelData(LevelData levelData)
	{
		// Data beyond the active layout's child count is dropped, keeping one level per slot.
		if(_mainLevelPlace.childCount > _levelDataList.Count)
		{
			_levelDataList.Add(levelData);
		}
	}

	public void Hide()
	{
		if(false == _visible)
			return;

		_visible = false;
		BackImage.gameObject.SetActive(false);
		for(int iLoop = 0; iLoop < _levelButtonList.Count; ++iLoop)
		{
			LevelBoxPool.Despawn(_levelButtonList[iLoop].gameObject);
		}
		_levelButtonList.Clear();
	}

	public void Show()
	{
		if(_visible)
			return;

		_visible = true;
		BackImage.gameObject.SetActive(true);
		GameObject go;
		UILevelButton ulb;
		for(int iLoop = 0; iLoop < _levelDataList.Count; ++iLoop)
		{
			go = LevelBoxPool.Spawn("UILevelButton");
			go.transform.SetParent(_mainLevelPlace.GetChild(iLoop));
			go.transform.localPosition = Vector3.zero;
			ulb = go.GetComponent<UILevelButton>();
			ulb.SetLevelData(_levelDataList[iLoop]);
			_levelButtonList.Add(ulb);
		}
	}

	private void Update()
	{
		// Both bounds are exclusive: a y of exactly 10 or -34 hides the page.
		if(MIN_POS_Y < transform.position.y && MAX_POS_Y > transform.position.y)
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	private void OnDisable()
	{
		// Setting _visible first makes Hide run past its early return; clearing the data
		// afterwards lets a pooled reuse start empty.
		_visible = true;
		Hide();

		_levelDataList.Clear();
	}

	public List<Transform> GetLevelTransform()
	{
		List<Transform> list = new List<Transform>();
		for(int iLoop = 0; iLoop < _mainLevelPlace.childCount; ++iLoop)
		{
			list.Add(_mainLevelPlace.GetChild(iLoop));
		}
		return list;
	}
}
