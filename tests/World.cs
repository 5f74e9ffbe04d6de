using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;
using GameSparks.Core;
using UnityEngine;

/// <summary>
/// The one engine world the tests share: a fresh start for each test and the level data that the
/// game ships hidden (tests make their own).
/// </summary>
static class World
{
	public static void Reset()
	{
		DOTween.KillAll();
		Host.Reset();
		GSStandIn.Reset();
		FacebookStandIn.Reset();
		UM_AdManager.Reset();
		SA.Analytics.Google.Manager.Reset();
		UnityEngine.Advertisements.Advertisement.StandInResult = UnityEngine.Advertisements.ShowResult.Failed;
		EasyMobile.MobileNativeRatingRequest.CanRequest = false;
		LevelList().Clear();
	}

	/// <summary>
	/// Adds a level to LevelInfoSDataManager (the shipped table is hidden and empty).
	/// </summary>
	public static SData_LevelInfo AddLevel(int level, int shotCount, string mission, int missionCount, int star1, int star2, int star3, bool lastLevel = false)
	{
		var data = new SData_LevelInfo();
		data.Level = level;
		data.ShotCount = shotCount;
		var missionInfo = new SData_LevelInfo.MissionInfo();
		missionInfo.MissionSpriteName = mission;
		missionInfo.MissionCount = missionCount;
		data.MissionList.Add(missionInfo);
		data.Star1Score = star1;
		data.Star2Score = star2;
		data.Star3Score = star3;
		data.LastLevel = lastLevel;
		LevelList()[level] = data;
		return data;
	}

	static Dictionary<int, SData_LevelInfo> LevelList()
	{
		return (Dictionary<int, SData_LevelInfo>)typeof(LevelInfoSDataManager).GetField("_dataList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(LevelInfoSDataManager.Instance);
	}
}
