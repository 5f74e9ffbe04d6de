/*
 * Holds one player's game progress (coins, the ad flag, level states and scores, boost counts,
 * achievement reward steps, play counters, friends, and three ChargeChecker timers) and persists
 * each part to ObscuredPrefs under keys prefixed with the user ID. Init must run before anything
 * else: it sets the key prefix, builds default level, achievement and boost lists, then calls Load
 * to overlay stored values onto them. Most mutating methods save only the part they change, while
 * Save writes everything. GetData and SetData flatten the whole state into one JSON SaveData
 * record and restore it from one. Achievement progress is kept both in _archievementProvideNumber,
 * which is persisted, and in each ArchievementData.ProvideNumber, which is used at runtime; Init,
 * SetData and CheckRewardArchievementData keep the two in step.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using JsonFx.Json;

public class UserData
{
    /// <summary>
    /// Counters serialized whole by JsonWriter in SaveData_Stat and rebuilt by
    /// JsonReader.Deserialize&lt;PlayStat&gt; in Load, so its public property names form the stored
    /// format and renaming one orphans saved values.
    /// </summary>
    class PlayStat
    {
        ObscuredInt _clearedLevel;
        ObscuredInt _brockenCandy;
        ObscuredInt _games;
        ObscuredInt _donutsFired;
        ObscuredInt _visits = 0;
        /// <summary>
        /// Stays at DateTime.MinValue until a date is set, so the first CheckVisitCount sees a
        /// different day and counts a visit.
        /// </summary>
        DateTime _lastVisitDateTime;

        public PlayStat()
        {
        }

        public int ClearedLevel{
            get { return _clearedLevel; }
            set{ _clearedLevel = value; }
        }

        public int BrockenCandy{
            get { return _brockenCandy; }
            set{ _brockenCandy = value; }
        }

        public int Games{
            get { return _games; }
            set{ _games = value; }
        }

        public int DonutsFired{
            get { return _donutsFired; }
            set{ _donutsFired = value; }
        }

        public int Visits{
            get { return _visits; }
            set{ _visits = value; }
        }

        /// <summary>
        /// Exposed as a string so the JSON writer stores the date as text and GetData can copy it
        /// into SaveData.Stat06.
        /// </summary>
        public string VisitDateTime{
            get
            {
                // Invariant culture, so the time reads back on a device with another language or region.
                return _lastVisitDateTime.ToString(CultureInfo.InvariantCulture);
            }

            set
            {
                // A null or empty value leaves the previous date in place, so a record without a
                // date keeps MinValue and the next CheckVisitCount counts a visit.
                if (!string.IsNullOrEmpty(value))
                {
                    _lastVisitDateTime = Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                }
            }
        }

    }

    /// <summary>
    /// Passed to the shop ChargeChecker as its charge time; that checker is created with a maximum
    /// of 2.
    /// </summary>
    public const int Shop_FreeCoin_ChargeTime = 3000;

    public const int Heart_ChargeTime = 1800; //30분
    public const int Heart_FreeChargeTime = 3000;
    public const int Heart_UnlimitedTime = 7200; // 2시간
    /// <summary>
    /// Upper count given to the heart ChargeChecker in Init.
    /// </summary>
    public const int Heart_MaxCount = 5;

    /// <summary>
    /// Added to a boost's count when UnlockCheckBoost unlocks it; Boost_Purchase_BaseCount is added
    /// on each BuyBoost.
    /// </summary>
    public const int Boost_Unlock_BaseValue = 3;
    public const int Boost_Purchase_BaseCount = 3;

    // value key
    const string DataKey_SNSID = ""; //checker용
    /// <summary>
    /// Each key is appended to _userID, so after Init("abc") the coin total is stored under
    /// "abc_Coin" and users on one device keep separate entries.
    /// </summary>
    const string DataKey_Coin = "Coin";
    const string DataKey_NoAds = "NoAds";
    const string DataKey_Boost = "Boost";

    const string DataKey_Level = "PlayLevel";
    const string DataKey_Archievement = "Archievement";
    const string DataKey_Friend = "Friend";
    const string DataKey_PlayStat = "PlayStat";
    const string DataKey_Heart = "Heart";

    const string DataKey_ShopFreeCoin = "ShopFreeCoin";
    const string DataKey_HeartChargeFree = "HeartChargeFree";
    const string DataKey_HeartUnlimited = "HeartUnlimited";
	//==========//

	public bool FriendUpdate;
    /// <summary>
    /// Key prefix with a trailing underscore, set by Init; every save and load key depends on it.
    /// </summary>
    string _userID = string.Empty;

    public string SNSID = string.Empty;

    /// <summary>
    /// Starts at 100 to match the default Load uses when no coin key is stored.
    /// </summary>
    ObscuredInt _coin = 100;
    ObscuredInt _noAds = 0;
    /// <summary>
    /// The heart and free-coin checkers are created in Init and used unconditionally by Load, Save
    /// and GetData; the unlimited checker is null whenever no unlimited period is running.
    /// </summary>
    ChargeChecker _heartInfo;
    ChargeChecker _shopFreeCoinInfo;
    ChargeChecker _heartUnlimitedInfo;

    /// <summary>
    /// Index i holds level i + 1; GetLevelData, LevelClear and Load all rely on this position
    /// mapping.
    /// </summary>
    List<LevelData> _levelDataList = new List<LevelData>();
    List<BoostData> _boostDataList = new List<BoostData>();
    /// <summary>
    /// Achievement ID mapped to the number of reward steps already claimed; this is what
    /// SaveData_Archievement persists.
    /// </summary>
    Dictionary<int, int> _archievementProvideNumber = new Dictionary<int, int>();
    PlayStat _playStat = new PlayStat();

    /// <summary>
    /// Ordered IDs persisted as one entry; _friendDataList holds each friend's details, which
    /// UserFriendData.Save stores separately.
    /// </summary>
    List<string> _friendIDList = new List<string>();
    Dictionary<string, UserFriendData> _friendDataList = new Dictionary<string, UserFriendData>();

    List<ArchievementData> _archievementDataList = new List<ArchievementData>();

    public UserData()
    {
    }

    public int Coin {get{ return _coin;}}
    public int NoAds {get{ return _noAds;}}
    public bool IsGuest {get { return (true == string.IsNullOrEmpty(SNSID)); }}
    public ChargeChecker HeartInfo { get{ return _heartInfo; } }
    public ChargeChecker ShopFreeCoinInfo { get{ return _shopFreeCoinInfo;}}
    /// <summary>
    /// Drops the checker once its value reads 1 again or no charge seconds remain, so callers see
    /// null after an unlimited period has run out.
    /// </summary>
    public ChargeChecker HeartUnlimitedInfo {
        get
        {
            if (null != _heartUnlimitedInfo)
            {
                if (1 == _heartUnlimitedInfo.Value || 0 == _heartUnlimitedInfo.LeftChargeSecond)
                {
                    _heartUnlimitedInfo = null;
                }
            }

            return _heartUnlimitedInfo;
        }
    }
    public List<LevelData> LevelDataList { get{ return _levelDataList; }}
    public List<ArchievementData> ArchievementDataList {get { return _archievementDataList; }}
    public List<BoostData> BoostDataList { get{ return _boostDataList;}}
    public List<string> FriendIDList {get{ return _friendIDList; }}
    /// <summary>
    /// Builds a new list on each call, so changes to the returned list do not alter stored friends;
    /// order follows dictionary enumeration.
    /// </summary>
    public List<UserFriendData> FriendList { 
 
        get
        {
            List<UserFriendData> data = new List<UserFriendData>();
            data.AddRange(_friendDataList.Values);
            return data;
        }
    }

    /// <summary>
    /// Refreshes CheckNumber first, which also saves, then counts achievements whose next threshold
    /// LimitedList[ProvideNumber] is reached. Fully claimed ones (ProvideNumber equal to the
    /// threshold count) are skipped. Example: LimitedList {10, 50}, ProvideNumber 1, CheckNumber 60
    /// gives 50 &lt;= 60, so it counts.
    /// </summary>
    public int ArchievementRewardCount
    {
        get
        {
            UpdateArchievementData();
            int count = 0;
            for (int i = 0; i < _archievementDataList.Count; ++i)
            {
                if (_archievementDataList[i].ProvideNumber == _archievementDataList[i].SData.LimitedList.Count)
                {
                    continue;
                }

                int checkNumber = _archievementDataList[i].SData.LimitedList[_archievementDataList[i].ProvideNumber];
                if (checkNumber <= _archievementDataList[i].CheckNumber)
                {
                    count++;
                }
            }

            return count;
        }
    }

    /// <summary>
    /// Walks the levels in order: the first Playing level wins, Clear levels advance the candidate,
    /// and the first Close level either becomes Playing (if it is level 1 or follows a Clear) or
    /// yields the Playing level before it. Example: Clear, Clear, Close marks level 3 Playing and
    /// returns 3. If every level is Clear, the last level is returned. A level switched to Playing
    /// here is not saved by this getter.
    /// </summary>
    public int LastPlayLevel
    {
		get
		{
			int tryLevel = 1;
			LevelData beforeData = null;
			for (int i = 0; i < _levelDataList.Count; ++i)
			{
				if (_levelDataList[i].LevelState.Equals(LevelData.State.Playing))
				{
					tryLevel = _levelDataList[i].Level;
					break;
				}
				else if (_levelDataList[i].LevelState.Equals(LevelData.State.Close))
				{
                    if (0 < i)
                    {
						beforeData = _levelDataList[i - 1];
						if (beforeData.LevelState.Equals(LevelData.State.Clear))
						{
						    _levelDataList[i].LevelState = LevelData.State.Playing;
						    tryLevel = _levelDataList[i].Level;
						    break;
						}
						else if (beforeData.LevelState.Equals(LevelData.State.Playing))
						{
						    tryLevel = beforeData.Level;
						    break;
						}
                    }
                    else
                    {
						_levelDataList[i].LevelState = LevelData.State.Playing;
						tryLevel = _levelDataList[i].Level;
						break;
                    }
				}
				else
				{
					tryLevel = _levelDataList[i].Level;
				}
			}

			return tryLevel;
		}
    }

	
    /// <summary>
    /// Order matters here: the prefix must exist before the checkers are built, the default lists
    /// must exist before Load overlays them by index, and the visit check and achievement copy must
    /// run after Load so that they see stored values.
    /// </summary>
    public void Init(string userID)
    {
		Debug.Log("UserDat Init" + userID);

        if (string.IsNullOrEmpty(userID))
        {
            // A null or empty ID becomes "empty", so such users share keys starting "empty_".
            userID = "empty";
        }
		_userID = userID + "_";
        _heartInfo = new ChargeChecker(_userID + DataKey_Heart, Heart_MaxCount, Heart_ChargeTime, false);
        _shopFreeCoinInfo = new ChargeChecker(_userID + DataKey_ShopFreeCoin, 2, Shop_FreeCoin_ChargeTime, true);

		// The position of each boost here is the index Load uses to match stored boost entries.
		_boostDataList.Add(new BoostData(){BoostID = BoostID.Hand, BoostState = BoostData.State.Lock, BoostCount = 0, BoostUnlockLevel = 8});
		_boostDataList.Add(new BoostData(){BoostID = BoostID.Lollibomb, BoostState = BoostData.State.Lock, BoostCount = 0, BoostUnlockLevel = 13});
		_boostDataList.Add(new BoostData(){BoostID = BoostID.Dynamite, BoostState = BoostData.State.Lock, BoostCount = 0, BoostUnlockLevel = 19});
		_boostDataList.Add(new BoostData(){BoostID = BoostID.Firework, BoostState = BoostData.State.Lock, BoostCount = 0, BoostUnlockLevel = 25});

		SData_LevelInfo new_level = null;
		LevelData new_levelData = null;
        // Reads level data for IDs 1 upward and stops at the first missing one, so only
        // consecutive IDs from 1 (at most 1000) are loaded.
        for (int i = 1; i <= 1000; ++i)
        {
			new_level = LevelInfoSDataManager.Instance.GetData(i);
			if (null == new_level)
			{
				break;
			}
	
			new_levelData = new LevelData();
			new_levelData.Level = new_level.Level;
            new_levelData.LevelState = LevelData.State.Close;
            new_levelData.Star = 0;

            _levelDataList.Add(new_levelData);
        }

		SData_Achievement new_achivement = null;
		ArchievementData new_achiveData= null;
        for (int i = 1; i <= 1000; i++)
        {
			new_achivement = AchievementSDataManager.Instance.GetData(i);
            if (null == new_achivement)
            {
                break;
            }

            new_achiveData = new ArchievementData();
            new_achiveData.SData = new_achivement;
            new_achiveData.ProvideNumber = 0;
            new_achiveData.CheckNumber = 0;

            _archievementDataList.Add(new_achiveData);
            // Dictionary.Add throws if two achievement records share an ID.
            _archievementProvideNumber.Add(new_achiveData.SData.ID, 0);
        }

		Debug.Log("[User:" + userID + "] Init Coin:" + _coin);

		Load();

		Debug.Log("[User:" + userID +" Loaded] Init Coin:" + _coin);

        CheckVisitCount();

        // Copies the stored claim counts, now overlaid by Load, into the runtime achievement
        // entries.
        for (int i = 0; i < _archievementDataList.Count; ++i)
        {
            _archievementDataList[i].ProvideNumber = _archievementProvideNumber[_archievementDataList[i].SData.ID];
        }

        UpdateArchievementData();
    }

    /// <summary>
    /// Saves only the ad flag, immediately, without a full Save.
    /// </summary>
    public void SetDisableAds()
    {
        _noAds = 1;

        ObscuredPrefs.SetInt(_userID + DataKey_NoAds, 1);
    }

    /// <summary>
    /// Returns 0 for a level beyond the list.
    /// </summary>
    public int GetScore(int level)
    {
        int score = 0;
        LevelData data = GetLevelData(level);
        if (null != data)
        {
            score = data.Score;
        }

        return score;
    }

    /// <summary>
    /// Sums into a long so that many per-level int scores cannot overflow the total.
    /// </summary>
    public long GetTotalScore()
    {
        long total_score = 0;
        for (int i = 0; i < _levelDataList.Count; i++)
        {
            total_score += _levelDataList[i].Score;
        }

        return total_score;
    }

    /// <summary>
    /// Never refuses a spend; the total is clamped at zero instead. Example: 30 coins minus 50
    /// leaves 0, so callers that need the full price must check Coin first.
    /// </summary>
    public void SpendCoin(int value)
    {
        _coin = _coin - value;
        if (0 > _coin)
        {
            _coin = 0;
        }

        SaveData_Money();
    }

    public void AddCoin(int value)
    {
        _coin = _coin + value;

        SaveData_Money();
    }

    /// <summary>
    /// A zero value returns without saving; a negative value subtracts; an unmatched ID still
    /// triggers a save.
    /// </summary>
    public void AddBoost(int boostID, int value)
    {
        if (value == 0)
        {
            return;
        }

        for (int i = 0; i < _boostDataList.Count; i++)
        {
            if (_boostDataList[i].BoostID.Equals(boostID))
            {
                _boostDataList[i].BoostCount += value;
                break;
            }
        }

        SaveData_Boost();
    }

    /// <summary>
    /// Takes a 1-based level number and returns null when it is past the end of the list.
    /// </summary>
    public LevelData GetLevelData (int level)
    {
        if (_levelDataList.Count < level)
        {
            return null;
        }

        return _levelDataList[level - 1];
    }

    /// <summary>
    /// Marks the level Clear, counts the clear and keeps the best star and score. Only a new best
    /// score sends Net_LevelClear. For a level that is not the last, the next level becomes Playing
    /// unless it is already Clear, and ClearedLevel is raised only upward. Example: clearing level
    /// 4 makes level 5 Playing and sets ClearedLevel to 4 if it was lower. The last level sets
    /// ClearedLevel directly.
    /// </summary>
    public void LevelClear(int level, int score, int star, bool lastLevel)
    {
        LevelData data = GetLevelData(level);
        data.LevelState = LevelData.State.Clear;
        data.ClearCount++;

        if (data.Star < star)
        {
        	data.Star = star;
        }

        if (data.Score < score)
        {
            data.Score = score;
            Singleton<MessageManager>.Instance.SendMessage(MessageID.Net_LevelClear, this, new Msg_NetLevelClear()
                {
                    Level = level,
                    Score = score,
                }, 0);
        }

        if (false == lastLevel)
        {
            int nextLevel = level + 1;
            if (false == _levelDataList[nextLevel - 1].LevelState.Equals(LevelData.State.Clear))
            {
                _levelDataList[nextLevel - 1].LevelState = LevelData.State.Playing;
            }

            if (_playStat.ClearedLevel < (nextLevel - 1))
            {
                _playStat.ClearedLevel = (nextLevel - 1);
            }
        }
        else
        {
            _playStat.ClearedLevel = level;
        }

        SaveData_Level();
        SaveData_Stat();
    }

    /// <summary>
    /// Keeps the best score only, sends no message, changes no state, and saves even when the score
    /// is unchanged.
    /// </summary>
    public void UpdateScore(int level, int score)
    {
        LevelData data = GetLevelData(level);
        if (data.Score < score)
        {
            data.Score = score;
        }

        SaveData_Level();
    }

    public void UpdateStat_Games()
    {
        _playStat.Games++;

        SaveData_Stat();
    }

    public void UpdateStat_BrockenCandy()
    {
        _playStat.BrockenCandy++;
        
        SaveData_Stat();
    }

    public void UpdateStat_DonutsFired()
    {
        _playStat.DonutsFired++;

        SaveData_Stat();
    }

    /// <summary>
    /// Compares UTC calendar dates, not elapsed hours, so visits at 23:50 and 00:10 the next day
    /// count as two. Returns true only when a visit was counted and saved.
    /// </summary>
    public bool CheckVisitCount()
    {
        DateTime now = DateTime.UtcNow;
        DateTime lastVisit = Convert.ToDateTime(_playStat.VisitDateTime, CultureInfo.InvariantCulture);

        if (now.Year != lastVisit.Year || now.Month != lastVisit.Month || now.Day != lastVisit.Day)
        {
            _playStat.Visits++;
            _playStat.VisitDateTime = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);
            SaveData_Stat();
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Unlocks only a Locked boost whose unlock level equals checkLevel exactly, and only the first
    /// match. Example: checkLevel 13 unlocks Lollibomb and raises its count from 0 to 3.
    /// </summary>
    public bool UnlockCheckBoost(int checkLevel, out BoostData boostData)
    {
        bool isUnlock = false;
        boostData = null;

        for (int i = 0; i < _boostDataList.Count; i++)
        {
            if (_boostDataList[i].BoostUnlockLevel == checkLevel && _boostDataList[i].BoostState.Equals(BoostData.State.Lock))
            {
                isUnlock = true;

                _boostDataList[i].BoostState = BoostData.State.Unlock;
                _boostDataList[i].BoostCount += Boost_Unlock_BaseValue;
                boostData = _boostDataList[i];

                SaveData_Boost();
                break;
            }
        }

        return isUnlock;
    }

    /// <summary>
    /// Fails without saving when the boost's count is 0 or the ID matches no boost.
    /// </summary>
    public bool UseBoost(int checkBoostID, out BoostData boostData)
    {
        bool isUse = false;
        boostData = null;

        for (int i = 0; i < _boostDataList.Count; i++)
        {
            if (_boostDataList[i].BoostID == checkBoostID && 0 < _boostDataList[i].BoostCount)
            {
                _boostDataList[i].BoostCount--;
                boostData = _boostDataList[i];
                SaveData_Boost();

                isUse = true;
                break;
            }
        }

        return isUse;
    }

    /// <summary>
    /// Does not check the balance; SpendCoin clamps at zero and saves coins, then the boost list is
    /// saved separately.
    /// </summary>
    public bool BuyBoost(int buyBoostID, int price, out BoostData boostData)
    {
        bool isBuy = false;

        boostData = null;

        for (int i = 0; i < _boostDataList.Count; i++)
        {
            if (_boostDataList[i].BoostID.Equals(buyBoostID))
            {
                _boostDataList[i].BoostCount += Boost_Purchase_BaseCount;
                SpendCoin(price);
                boostData = _boostDataList[i];
                SaveData_Boost();

                isBuy = true;
                break;
            }
        }

        return isBuy;
    }

    /// <summary>
    /// Recomputes each CheckNumber from the counters; achievement IDs not covered by the switch
    /// keep their old value. Only claim counts are persisted, not CheckNumber.
    /// </summary>
    public void UpdateArchievementData()
    {
        for (int i = 0; i < _archievementDataList.Count; i++)
        {
            switch (_archievementDataList[i].SData.ID)
            {
                case ArchievementID.Level :
                    _archievementDataList[i].CheckNumber = _playStat.ClearedLevel;
                    break;
                
                // Sums scores in level order up to and including the first Close level, then
                // stops.
                case ArchievementID.Score : 
                    int totalScore = 0;
                    foreach (LevelData data in _levelDataList)
                    {
                        totalScore += data.Score;

                        if (data.LevelState.Equals(LevelData.State.Close))
                        {
                            break;
                        }
                    }
                    _archievementDataList[i].CheckNumber = totalScore;
                    break;
                
                case ArchievementID.Broken :
                    _archievementDataList[i].CheckNumber = _playStat.BrockenCandy;
                    break;
                
                case ArchievementID.Games : 
                    _archievementDataList[i].CheckNumber = _playStat.Games;
                    break;
                
                case ArchievementID.DonutsFired :
                    _archievementDataList[i].CheckNumber = _playStat.DonutsFired;
                    break;
                
                case ArchievementID.Visits :
                    _archievementDataList[i].CheckNumber = _playStat.Visits;
                    break;
            }
        }
		
        SaveData_Archievement();
    }

    /// <summary>
    /// Claims at most one reward step per call, even when several thresholds are met. Example:
    /// ProvideNumber 0, LimitedList[0] 10, CheckNumber 12 pays RewardList[0] coins and moves
    /// ProvideNumber to 1. Returns false when the threshold is not reached or the ID matches
    /// nothing.
    /// </summary>
    public bool CheckRewardArchievementData(int archievementID, out ArchievementData archievementData)
    {
        bool isReward = false;
        archievementData = null;

        for (int i = 0; i < _archievementDataList.Count; i++)
        {
            if (_archievementDataList[i].SData.ID.Equals(archievementID))
            {
                if (_archievementDataList[i].SData.LimitedList[_archievementDataList[i].ProvideNumber] <= _archievementDataList[i].CheckNumber)
                {
                    isReward = true;

                    AddCoin(_archievementDataList[i].SData.RewardList[_archievementDataList[i].ProvideNumber]);
                    _archievementDataList[i].ProvideNumber++;

					// Mirrors the new count into the persisted dictionary so that
					// SaveData_Archievement stores it.
					if (_archievementProvideNumber.ContainsKey(_archievementDataList[i].SData.ID))
					{
	                  _archievementProvideNumber[_archievementDataList[i].SData.ID] = _archievementDataList[i].ProvideNumber;
					}

                    archievementData = _archievementDataList[i];
                    SaveData_Archievement();
                }

                break;
            }
        }

        return isReward;
    }

    public void ResetFriend()
    {
    }

    /// <summary>
    /// Adds the ID only once and sets FriendUpdate only when the ID is new; a known friend just has
    /// its name replaced. All friends are saved afterwards.
    /// </summary>
    public void AddFriend(string snsID, string friendName)
    {
        int findIndex = _friendIDList.FindIndex(id => (id == snsID));
        if (0 > findIndex)
        {
            _friendIDList.Add(snsID);
            FriendUpdate = true;
        }

        if (false == _friendDataList.ContainsKey(snsID))
        {
            UserFriendData data = new UserFriendData();
            data.SNSID = snsID;
            data.Name = friendName;

            _friendDataList.Add(snsID, data);
        }
        else
        {
            _friendDataList[snsID].SNSID = snsID;
            _friendDataList[snsID].Name = friendName;
        }

        SaveData_Friends();
    }

    // Update List
    public void SetFriendScoreList(string snsID, List<int> scoreList, bool guestMode)
    {
        UserFriendData friendData = null;
        if (true == _friendDataList.TryGetValue(snsID, out friendData))
        {
            //NOTE : 게스트의 경우 데이터가 비었을때만 대입 시킨다.
            if (guestMode)
            {
                if (null == friendData.LevelScores || 0 == friendData.LevelScores.Count)
                {
                    friendData.LevelScores = scoreList;
                    friendData.GameUser = true;
                }
            }
            else
            {
                friendData.LevelScores = scoreList;
                friendData.GameUser = true;
            }

            SaveData_Friends();
        }
    }

    /// <summary>
    /// Returns null for an unknown ID.
    /// </summary>
    public UserFriendData GetFriendData(string id)
    {
        UserFriendData data = null;
        _friendDataList.TryGetValue(id, out data);

        return data;
    }

    /// <summary>
    /// Returns the first friend whose last played level equals level; when several match, which one
    /// is chosen follows dictionary enumeration order.
    /// </summary>
    public UserFriendData GetArrivalFriend(int level)
    {
        UserFriendData data = null;
        foreach (var pair in _friendDataList)
        {
            if (level == pair.Value.GetLastPlayLevel())
            {
                data = pair.Value;
                break;
            }
        }

        return data;
    }

    /// <summary>
    /// Replaces any current unlimited checker with a fresh one, spends its single value, refills
    /// the hearts, and saves both checkers.
    /// </summary>
    public void EnableHeartUnlimited()
    {
        _heartUnlimitedInfo = new ChargeChecker(_userID + DataKey_HeartUnlimited, 1, Heart_UnlimitedTime, true);
        _heartUnlimitedInfo.SpandValue();

        _heartUnlimitedInfo.Save();
        _heartInfo.FullCharge();
        _heartInfo.Save();
    }

    /// <summary>
    /// Writes every part; the unlimited checker is saved only while charge seconds remain and is
    /// otherwise cleared.
    /// </summary>
    public void Save()
    {
        ObscuredPrefs.SetString(_userID + DataKey_SNSID, SNSID);
        ObscuredPrefs.SetInt(_userID + DataKey_NoAds, _noAds);

        SaveData_Money();
        SaveData_Level();
        SaveData_Boost();
        SaveData_Stat();
        SaveData_Archievement();
        SaveData_Friends();

        _heartInfo.Save();
        _shopFreeCoinInfo.Save();
        
        if (null != _heartUnlimitedInfo)
        {
            if (0 != _heartUnlimitedInfo.LeftChargeSecond)
            {
                _heartUnlimitedInfo.Save();
            }
            else
            {
                _heartUnlimitedInfo = null;
            }
        }
    }

    void SaveData_Money()
    {
        ObscuredPrefs.SetInt(_userID + DataKey_Coin, _coin);
    }

    /// <summary>
    /// Load reads the entries back by the names LevelState, Level, Score, Star and ClearCount, so
    /// those LevelData members define the stored format.
    /// </summary>
    void SaveData_Level()
    {
        string levelSaveData = JsonWriter.Serialize(_levelDataList);
        ObscuredPrefs.SetString(_userID + DataKey_Level, levelSaveData);
    }

    void SaveData_Boost()
    {
        string boostSaveData = JsonWriter.Serialize(_boostDataList);
        ObscuredPrefs.SetString(_userID + DataKey_Boost, boostSaveData);
    }

    void SaveData_Stat()
    {
        string saveData = JsonWriter.Serialize(_playStat);
        ObscuredPrefs.SetString(_userID + DataKey_PlayStat, saveData);
    }

    /// <summary>
    /// Only claim counts are stored, because UpdateArchievementData rebuilds CheckNumber from the
    /// counters.
    /// </summary>
    void SaveData_Archievement()
    {
        string archievementSaveData = JsonWriter.Serialize(_archievementProvideNumber);
        ObscuredPrefs.SetString(_userID + DataKey_Archievement, archievementSaveData);
    }

    void SaveData_Friends()
    {
        string friendIDData =JsonWriter.Serialize(_friendIDList);
        ObscuredPrefs.SetString(_userID + DataKey_Friend, friendIDData);

        foreach (var pair in _friendDataList)
        {
            pair.Value.Save();
        }
    }

    /// <summary>
    /// Overlays stored values onto the defaults built by Init; any key that is absent leaves its
    /// default untouched.
    /// </summary>
    public void Load()
    {
		SNSID = ObscuredPrefs.GetString(_userID + DataKey_SNSID, string.Empty);
        _coin = ObscuredPrefs.GetInt(_userID + DataKey_Coin, 100);
        _noAds = ObscuredPrefs.GetInt(_userID + DataKey_NoAds, 0);

        string readData = ObscuredPrefs.GetString(_userID + DataKey_Level, string.Empty);
        if (false == string.IsNullOrEmpty(readData))
        {
            var levelArrayData = (JsonReader.Deserialize(readData) as Dictionary<string, object>[]);
            if (null != levelArrayData)
            {
                for (int i = 0; i < levelArrayData.Length; i++)
                {
                    // Stored entries beyond the current list length are ignored, so removed levels
                    // do not grow the list.
                    if (_levelDataList.Count == i)
                    {
                        break;
                    }

                    foreach (KeyValuePair<string, object> valuePair in levelArrayData[i])
                    {
                        _levelDataList[i].LevelState = Util.StringToEnum<LevelData.State>(levelArrayData[i]["LevelState"].ToString());
                        _levelDataList[i].Level = Convert.ToInt32(levelArrayData[i]["Level"]);
                        _levelDataList[i].Score = Convert.ToInt32(levelArrayData[i]["Score"]);
                        _levelDataList[i].Star = Convert.ToInt32(levelArrayData[i]["Star"]);
                        _levelDataList[i].ClearCount = Convert.ToInt32(levelArrayData[i]["ClearCount"]);
                    }
                }
            }
        }

        //업적 데이터
        readData = ObscuredPrefs.GetString(_userID + DataKey_Archievement, string.Empty);
        if (false == string.IsNullOrEmpty(readData))
        {
            // JSON object keys come back as strings, so achievement IDs are converted back to int.
            var achievementData = (JsonReader.Deserialize(readData) as Dictionary<string, object>);
            if (null != achievementData)
            {
                foreach (KeyValuePair<string, object> valuePair in achievementData)
                {
                    int archivementKey = Convert.ToInt32(valuePair.Key);
                    int archivementValue = Convert.ToInt32(valuePair.Value);

                    if (_archievementProvideNumber.ContainsKey(archivementKey))
                    {
                        _archievementProvideNumber[archivementKey] = archivementValue;
                    }
                    else
                    {
                        // IDs not present in the static data are still kept, so they survive the
                        // next save.
                        _archievementProvideNumber.Add(archivementKey, archivementValue);
                    }
                }
            }
        }
        //end

        //부스트
        readData = ObscuredPrefs.GetString(_userID + DataKey_Boost, string.Empty);
        if (false == string.IsNullOrEmpty(readData))
        {
            var boostData = (JsonReader.Deserialize(readData) as Dictionary<string, object>[]);
            if (null != boostData)
            {
                for (int i = 0; i < boostData.Length; i++)
                {
                    if (_boostDataList.Count == i)
                    {
                        break;
                    }

                    foreach (KeyValuePair<string, object> valuePair in boostData[i])
                    {
                        _boostDataList[i].BoostState = Util.StringToEnum<BoostData.State>(boostData[i]["BoostState"].ToString());
                        _boostDataList[i].BoostUnlockLevel = Convert.ToInt32(boostData[i]["BoostUnlockLevel"]);
                        _boostDataList[i].BoostID = Convert.ToInt32(boostData[i]["BoostID"]);
                        _boostDataList[i].BoostCount = Convert.ToInt32(boostData[i]["BoostCount"]);
                    }
                }
            }
        }
        
        //기타 데이터
        readData = ObscuredPrefs.GetString(_userID + DataKey_PlayStat, string.Empty);
        if (false == string.IsNullOrEmpty(readData))
        {
            // Replaces the counters wholesale with the stored object.
            _playStat = JsonReader.Deserialize<PlayStat>(readData);
        }

        //Friend
        readData = ObscuredPrefs.GetString(_userID + DataKey_Friend, string.Empty);
        if (false == string.IsNullOrEmpty(readData))
        {
            var frinedListData = (JsonReader.Deserialize(readData) as string[]);
            if (null != frinedListData)
            {
                _friendIDList = new List<string>(frinedListData);
            }
        }

        // Builds each friend from its ID and loads that friend's own entry; Dictionary.Add throws
        // if the stored ID list holds a duplicate.
        UserFriendData friendData = null;
        for (int i = 0; i < _friendIDList.Count; ++i)
        {
            friendData = new UserFriendData();
            friendData.SNSID = _friendIDList[i];
            friendData.Load();

            _friendDataList.Add(friendData.SNSID, friendData);
        }

        //ETC
        _heartInfo.Load();
        _shopFreeCoinInfo.Load();

        // Always created and loaded, then dropped when its value reads 1, so a null field
        // afterwards means no unlimited period is pending.
        _heartUnlimitedInfo = new ChargeChecker(_userID + DataKey_HeartUnlimited, 1, Heart_UnlimitedTime, true);
        _heartUnlimitedInfo.Load();
        if (1 == _heartUnlimitedInfo.Value)
        {
            _heartUnlimitedInfo = null;
        }
    }

    /// <summary>
    /// Flat record used by GetData and SetData. The level, boost and achievement lists run in
    /// parallel, with one index per entry. Stat0105 holds ClearedLevel, BrockenCandy, Games,
    /// DonutsFired and Visits, in that order.
    /// </summary>
    private class SaveData
    {
		//server info
		public string SNSID;
		public int Coin;
		public string Stat06;
		public int HeartV;
		public int HeartS;
		public string HeartTime;
		public int FreeCV;
		public int FreeCS;
		public string FreeCTime;
		public int HeartUV;
		public int HeartUS;
		public string HeartUTime;
		public int NoAds;

		public List<int> LevelState = new List<int>();
		public List<int> LevelStar = new List<int>();
		public List<int> LevelScore = new List<int>();
		public List<int> LevelCount = new List<int>();

		public List<int> BtID = new List<int>();
		public List<int> BtState = new List<int>();
		public List<int> BtCount = new List<int>();

		public List<int> ArchiID = new List<int>();
		public List<int> ArchiNumber = new List<int>();

		public List<int> Stat0105 = new List<int>();
    }

    /// <summary>
    /// Levels are written by list position and boosts in list order; the unlimited fields stay 0
    /// and empty when no unlimited period is active, which SetData reads as none.
    /// </summary>
    public string GetData()
    {
		SaveData data = new SaveData();

		data.SNSID = SNSID;
		data.Coin = _coin;
		data.NoAds = _noAds;

		// level
        for (int i = 0; i < _levelDataList.Count; ++i)
        {
            data.LevelState.Add((int)_levelDataList[i].LevelState);
            data.LevelStar.Add(_levelDataList[i].Star);
            data.LevelScore.Add(_levelDataList[i].Score);
            data.LevelCount.Add(_levelDataList[i].ClearCount);
        }

		// boost
        for (int i = 0; i < _boostDataList.Count; ++i)
        {
            data.BtID.Add(_boostDataList[i].BoostID);
            data.BtState.Add((int)_boostDataList[i].BoostState);
            data.BtCount.Add(_boostDataList[i].BoostCount);
        }

		// achievement
        foreach (var pair in _archievementProvideNumber)
        {
            data.ArchiID.Add(pair.Key);
            data.ArchiNumber.Add(pair.Value);
        }

		// play stat
        data.Stat0105.Add(_playStat.ClearedLevel);
        data.Stat0105.Add(_playStat.BrockenCandy);
        data.Stat0105.Add(_playStat.Games);
        data.Stat0105.Add(_playStat.DonutsFired);
        data.Stat0105.Add(_playStat.Visits);

		data.Stat06 = _playStat.VisitDateTime;

		//charge hearts
        var toSaveHeart = _heartInfo.GetSaveData();
        data.HeartS = toSaveHeart.LeftChargeSecond;
        data.HeartV = toSaveHeart.ChargeValue;
		data.HeartTime = toSaveHeart.ChargeCheckTime;

        var toSaveFreeCoin = _shopFreeCoinInfo.GetSaveData();
        data.FreeCS = toSaveFreeCoin.LeftChargeSecond;
        data.FreeCV = toSaveFreeCoin.ChargeValue;
		data.FreeCTime = toSaveFreeCoin.ChargeCheckTime;

        data.HeartUS = 0;
        data.HeartUV = 0;
		data.HeartUTime = string.Empty;

        if (null != _heartUnlimitedInfo)
        {
            var toSaveHeartUnlimited = _heartUnlimitedInfo.GetSaveData();
            data.HeartUS = toSaveHeartUnlimited.LeftChargeSecond;
            data.HeartUV = toSaveHeartUnlimited.ChargeValue;
			data.HeartUTime = toSaveHeartUnlimited.ChargeCheckTime;
        }

        return JsonWriter.Serialize(data);
    }

    /// <summary>
    /// A null or empty string is ignored. The record is expected to carry five Stat0105 entries,
    /// and level lists of equal length.
    /// </summary>
    public void SetData(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return;
        }

        SaveData data = JsonReader.Deserialize<SaveData>(json);
        SNSID = data.SNSID;
        _coin = data.Coin;
        _noAds = data.NoAds;
        
        //달라진 값 셋팅
        LevelData tmpLevelInfo = null;
        // A longer record grows the level list, and each level is renumbered from its position as
        // i + 1.
        for (int i = 0; i < data.LevelState.Count; ++i)
        {
            if(_levelDataList.Count > i)
            {
                tmpLevelInfo = _levelDataList[i];
            }
            else
            {
                tmpLevelInfo = new LevelData();                
                _levelDataList.Add(tmpLevelInfo);
            }

            tmpLevelInfo.LevelState = (LevelData.State)data.LevelState[i];
            tmpLevelInfo.Level = (i + 1);
            tmpLevelInfo.Star = data.LevelStar[i];
            tmpLevelInfo.Score = data.LevelScore[i];            
            tmpLevelInfo.ClearCount = data.LevelCount[i];
        }

        // Boosts are matched by ID, not position; IDs absent from the record keep their current
        // values.
        for (int i = 0; i < data.BtID.Count; i++)
        {
            for (int j = 0; j < _boostDataList.Count; j++)
            {
                if (_boostDataList[j].BoostID == data.BtID[i])
                {
                    _boostDataList[j].BoostState = (BoostData.State)data.BtState[i];
                    _boostDataList[j].BoostCount = data.BtCount[i];
                }
            }
        }

        for (int i = 0; i < data.ArchiID.Count; i++)
        {
            // The indexer adds or overwrites, so IDs unknown locally are accepted.
            _archievementProvideNumber[data.ArchiID[i]] = data.ArchiNumber[i];
            Debug.Log("_archievementProvideNumber:" + data.ArchiID[i] + "->" + data.ArchiNumber[i]);
        }

        _playStat.ClearedLevel = data.Stat0105[0];
        _playStat.BrockenCandy = data.Stat0105[1];
        _playStat.Games = data.Stat0105[2];
        _playStat.DonutsFired = data.Stat0105[3];
        _playStat.Visits = data.Stat0105[4];
		_playStat.VisitDateTime = data.Stat06;

        ChargeChecker.SaveData heartChargeData = new ChargeChecker.SaveData();
        heartChargeData.LeftChargeSecond = data.HeartS;
        heartChargeData.ChargeValue = data.HeartV;
        heartChargeData.ChargeCheckTime = data.HeartTime;
        _heartInfo.SetSaveData(heartChargeData);

        ChargeChecker.SaveData freeCoinChargeData = new ChargeChecker.SaveData();
        freeCoinChargeData.LeftChargeSecond = data.FreeCS;
        freeCoinChargeData.ChargeValue = data.FreeCV;
        freeCoinChargeData.ChargeCheckTime = data.FreeCTime;
        _shopFreeCoinInfo.SetSaveData(freeCoinChargeData);

        ChargeChecker.SaveData heartUChargeData = new ChargeChecker.SaveData();
        heartUChargeData.LeftChargeSecond = data.HeartUS;
        heartUChargeData.ChargeValue = data.HeartUV;
        heartUChargeData.ChargeCheckTime = data.HeartUTime;
        // Rebuilt only when a time string is present; otherwise the existing unlimited checker is
        // left as it is.
        if (false == string.IsNullOrEmpty(heartUChargeData.ChargeCheckTime))
        {
            _heartUnlimitedInfo = new ChargeChecker(_userID + DataKey_HeartUnlimited, 1, Heart_UnlimitedTime, true);
            _heartUnlimitedInfo.SetSaveData(heartUChargeData);
        }

        // Persists the restored state locally before the visit check, so the check compares
        // against the restored date.
        Save();

        CheckVisitCount();

        //업적 셋업
        for (int i = 0; i < _archievementDataList.Count; ++i)
        {
            // Pushes the restored claim counts into the runtime entries; this throws if a static
            // achievement ID has no count.
            _archievementDataList[i].ProvideNumber = _archievementProvideNumber[_archievementDataList[i].SData.ID];
        }

        UpdateArchievementData();
    }
}
