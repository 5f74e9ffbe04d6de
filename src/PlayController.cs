/*
 * Enforces the rules of one level in play: shots left, remaining mission counts, score, star
 * thresholds and block-case removal order, all reset from Level_Info and Level_Loaded. Shots and
 * ball landings (BallAll_Collision_Bottom) move play between ready, game over, bonus and clear. A
 * level counts as cleared once no mission count is above zero, and the outcome is decided only
 * when no ball is in flight. Leftover shots lead into bonus mode first, and the end of bonus mode
 * sends the clear. Update also speeds up time when a shot lasts more than five seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class PlayController : MessageListener
{
	public Transform MovesTransform;

	/// <summary>
	/// Seconds a shot may run before Update switches TimeManager to fast mode.
	/// </summary>
	private const float FastTimeCheck = 5f;
	/// <summary>
	/// Points scored within one shot that must be strictly exceeded to trigger the two praise
	/// effects.
	/// </summary>
	private const int Good1PlayCheckScore = 500;
	private const int Good2PlayCheckScore = 1000;
	private int _leftShotCount;
	private bool _gameClear = false;
	/// <summary>
	/// Maps each mission sprite name to the count still needed. When a level has no missions this
	/// stays empty, and the first broken block clears the level.
	/// </summary>
	private Dictionary<string, int> _missionCheck = new Dictionary<string, int> ();
	private float _gamePlayTimeCheck = 0f;
	private bool _fastModeCheck = false;
	private int _currentLevel;
	private int _currentLevelScore = 0;
	private int _checkScore1 = 0;
	private int _checkScore2 = 0;
	private int _checkScore3 = 0;
	private int _levelClearCount = 0;
	private int _goodplaySocre = 0;
	private bool _good1PlayCheck = false;
	private bool _good2PlayCheck = false;
	private bool _lastLevel = false;
	/// <summary>
	/// True while no shot is in flight. Play_Shot sets it false, and the first landing after that
	/// sets it true again.
	/// </summary>
	private bool _ballAllStop = true;
	/// <summary>
	/// Starts as the block count at Level_Loaded, rises on CreatedBlock and falls for each scored
	/// block.
	/// </summary>
	private int _blockCount = 0;
	/// <summary>
	/// Case number → pieces of that case still unbroken.
	/// </summary>
	private Dictionary<int, int> _caseBlockCheckCount = new Dictionary<int, int> ();
	/// <summary>
	/// These two flags make bonus and clear fire at most once per level.
	/// </summary>
	private bool _gameBonusCheck = false;
	private bool _gameClearCheck = false;

	private bool _bonusMode = false;
	/// <summary>
	/// Case number currently allowed to be removed. It starts at 1 on Level_Loaded.
	/// </summary>
	private int _currentRemoveCaseNumber = 0;
		
	protected override void AddMessageListener ()
	{
		base.AddMessageListener ();
		
		AddListener (MessageID.Level_Info);

		// 준비-시작
		AddListener (MessageID.Level_StartAction_End);

		// 첫 슛 준비-시작
		AddListener (MessageID.Ball_First_EndAction);

		//볼이 바닥에 충돌
		AddListener (MessageID.BallAll_Collision_Bottom);

		//블럭이 깨졌다.
		AddListener (MessageID.Block_Broken);
		//블럭이 깨졌다 (점수)
		AddListener (MessageID.Block_BrokenScore);

		//플레이 슛
		AddListener (MessageID.Play_Shot);
		//게임 엔드
		AddListener (MessageID.GameEnd);
		//계속하기
		AddListener (MessageID.GameContinue);

		//부스터를 사용했다.
		AddListener (MessageID.Boost_Used);

		AddListener (MessageID.Level_Loaded);

		AddListener (MessageID.BonusShot_EndAction);

		AddListener (MessageID.BonusShot_ModeBegin);
		AddListener (MessageID.BonusShot_ModeEnd);

		AddListener (MessageID.CreatedBlock);
	}
	
	protected override void OnMessage (MessageID msgID, object sender, object data)
	{
		base.OnMessage (msgID, sender, data);
		switch (msgID) {
		case MessageID.Level_Info :
			_gameBonusCheck = false;
			_gameClearCheck = false;
			// Prevents fast time from carrying over from the previous level.
			TimeManager.Normal ();
			_fastModeCheck = false;
			Msg_LevelInfo msgStruct = data as Msg_LevelInfo;
			_currentLevel = msgStruct.LevelInfo.Level;
			_leftShotCount = msgStruct.LevelInfo.ShotCount;
			_checkScore1 = msgStruct.LevelInfo.Star1Score;
			_checkScore2 = msgStruct.LevelInfo.Star2Score;
			_checkScore3 = msgStruct.LevelInfo.Star3Score;
			_lastLevel = msgStruct.LevelInfo.LastLevel;
			_levelClearCount = msgStruct.ClearCount;
			_currentLevelScore = 0;
			_missionCheck.Clear ();
			for (int i=0; i<msgStruct.LevelInfo.MissionList.Count; i++) {
				// Add throws if two missions of one level share a sprite name.
				_missionCheck.Add (msgStruct.LevelInfo.MissionList [i].MissionSpriteName, msgStruct.LevelInfo.MissionList [i].MissionCount);
			}
			_gameClear = false;

			SendMessage (MessageID.Request_BoostInfo);
			break;
		case MessageID.Level_StartAction_End : //스타트 연출
			SendMessage (MessageID.Ball_Create, "Donut_2");
			SendMessage (MessageID.Ball_First_StartAction);
			break;
		case MessageID.Ball_First_EndAction : //스타트 연출
			SendMessage (MessageID.Play_Ready);
			SendMessage (MessageID.Ball_SetGameStartPositionX);
			SendMessage (MessageID.PlayInput_Enable, null, 0.1f);
			// 튜토리얼 검사
			SendMessage (MessageID.Tutorial_Check, _currentLevel);
			//부스터 신규 검사
			SendMessage (MessageID.BoostUnlock_Check, _currentLevel);
			break;
		case MessageID.BallAll_Collision_Bottom:
			// Landings with no shot in flight are ignored, so a repeated landing message does
			// nothing.
			if (_ballAllStop == false) {
				// Cleared with shots left → bonus. Cleared with none → clear. Not cleared with
				// none → game over. Otherwise the next shot is made ready.
				if (_gameClear) {
					if (0 < _leftShotCount) {
						GameBonus ();
					} else {
						GameClear (); //게임 클리어 이벤트 보내기
					}
				} else {
					if (_leftShotCount == 0 && _gameClear == false) { 
						SendMessage (MessageID.GameOver);
						SendMessage (MessageID.GameOver_Show); 
						SendMessage (MessageID.PlayInput_Disable);
					} else {
						SendMessage (MessageID.Play_Ready);
						SendMessage (MessageID.Ball_SetReadyPositionX);
						SendMessage (MessageID.PlayInput_Enable, null, 0.5f);
					}
				}
				TimeManager.Normal ();
				_fastModeCheck = false;
				_ballAllStop = true;
			}
			break;
		case MessageID.Block_Broken : 
			BlockBase blockBase = data as BlockBase;
			// Mission blocks are only counted down, and a count can go below zero. Every other
			// broken block has Remove called on it.
			if (_missionCheck.ContainsKey (blockBase.ResourceName)) {
				_missionCheck [blockBase.ResourceName]--;
			} else {
				blockBase.Remove ();
			}
			bool missionCheck = true;
			// The level is clear once no mission count is above zero.
			foreach (KeyValuePair<string, int> pair in _missionCheck) {
				if (0 < pair.Value) {
					missionCheck = false;
					break;
				}
			}
			if (missionCheck) {
				_gameClear = true;
				// While balls are in flight the decision waits for the landing. Otherwise it is
				// decided at once.
				if (_ballAllStop) {
					if (0 < _leftShotCount) {
						GameBonus ();
					} else {
						GameClear (); //게임 클리어 이벤트 보내기
					}
				}
			}

			// The same broken object may also be a BlockCase. When the current case's last piece
			// breaks, the removal number advances by one and is broadcast. Example: cases {1:2,
			// 2:1}; after both case-1 pieces break, 2 is announced.
			BlockCase blockCase = data as BlockCase;
			if (null != blockCase) {
				_caseBlockCheckCount [blockCase.Number]--;
				if (0 >= _caseBlockCheckCount [blockCase.Number]) {
					_currentRemoveCaseNumber++;
					SendMessage (MessageID.Block_CaseRemoveNumber, _currentRemoveCaseNumber);
				}
			}
			break;
		case MessageID.Block_BrokenScore : 
			_currentLevelScore += (int)data;
			// Holds only points gained since the last Play_Shot.
			_goodplaySocre += (int)data;
			_blockCount--;

			if (!_bonusMode) {
				// Breaking the last block plays Awesome instead of the praise effects. None of
				// these play in bonus mode.
				if (0 == _blockCount) {
					SendMessage (MessageID.TextEffect_Awesome_Play);
				} else {
					// Each effect plays at most once per shot. A shot reaching 600 shows only
					// Good1; one jump to 1200 shows both in the same call.
					if (_goodplaySocre > Good1PlayCheckScore && !_good1PlayCheck) {
						SendMessage (MessageID.TextEffect_Good1Play_Play);
						_good1PlayCheck = true;
					}
					if (_goodplaySocre > Good2PlayCheckScore && !_good2PlayCheck) {
						SendMessage (MessageID.TextEffect_Good2Play_Play);
						_good2PlayCheck = true;
					}
				}
			}
			
			SendMessage (MessageID.Play_UpdateScore, _currentLevelScore);
			break;
		case MessageID.Play_Shot : 
			_good1PlayCheck = false;
			_good2PlayCheck = false;
			_goodplaySocre = 0;
			// Clamped at zero. The five-second timer starts and the shot is marked as in flight.
			_leftShotCount--;
			if (0 > _leftShotCount) {
				_leftShotCount = 0;
			}
			_gamePlayTimeCheck = 0f;
			_fastModeCheck = true;
			_ballAllStop = false;
			break;
		case MessageID.GameEnd : //계속하기거부
			Msg_GameEnd endInfo = new Msg_GameEnd ();
			endInfo.Level = _currentLevel;
			endInfo.Score = _currentLevelScore;
			SendMessage (MessageID.GameEnd_Info, endInfo);
			SendMessage (MessageID.GameEnd_Show);
			break;
		case MessageID.GameContinue :
			// data is the number of shots granted.
			_leftShotCount += (int)data;
			SendMessage (MessageID.Play_Ready);
			SendMessage (MessageID.Ball_SetReadyPositionX);
			SendMessage (MessageID.PlayInput_Enable, null, 0.5f);
			break;
		case MessageID.Boost_Used :
			// A boost that completes the missions settles the outcome at once, without waiting for
			// a landing.
			if (_gameClear) {
				if (0 < _leftShotCount) {
					GameBonus ();
				} else {
					GameClear (); //게임 클리어 이벤트 보내기
				}
			}
			break;

		case MessageID.Level_Loaded :
			GameObject level = data as GameObject;
			// Counts only active BlockBase children, which is Unity's default for
			// GetComponentsInChildren.
			BlockBase[] blocks = level.GetComponentsInChildren<BlockBase> ();
			_blockCount = blocks.Length;

			BlockCase[] blockCases = level.GetComponentsInChildren<BlockCase> ();
			// GetComponentsInChildren returns an empty array rather than null, so this branch runs
			// on every load and restarts removal at case 1.
			if (null != blockCases) {
				_caseBlockCheckCount.Clear ();
				_currentRemoveCaseNumber = 1;

				for (int i=0; i<blockCases.Length; i++) {
					// Tallies pieces per case number.
					if (_caseBlockCheckCount.ContainsKey (blockCases [i].Number)) {
						_caseBlockCheckCount [blockCases [i].Number]++;
					} else {
						_caseBlockCheckCount.Add (blockCases [i].Number, 1);
					}
				}
				SendMessage (MessageID.Block_CaseRemoveNumber, _currentRemoveCaseNumber);
			}

			break;

		case MessageID.BonusShot_EndAction :
			//보너스 슛 준비
			SendMessage (MessageID.BonusShot_Ready, _leftShotCount);

			DOVirtual.DelayedCall (0.5f, () => {
				Vector3 ballReadyPosition = Vector3.zero;
				for (int i=0; i<_leftShotCount; i++) {
					// Each leftover shot gets a random x between -2.6 and 2.6 at the ball's base
					// height.
					ballReadyPosition = new Vector3 (Random.Range (0f, 5.2f) - 2.6f, BallBase.Ball_BasePositionY, 0f);

					Msg_EffectMove moveMsg = new Msg_EffectMove ();
					moveMsg.EffectName = "Effect_BonusShoot";
					moveMsg.From = MovesTransform.position;
					moveMsg.To = ballReadyPosition;
					moveMsg.Duration = 1f;
					// Shots are staggered by 0.2 s, and each effect flies for 1 s. With 3 shots,
					// the countdown shows 2, 1, 0 at 0, 0.2 and 0.4 s, and the balls are readied
					// at 1.0, 1.2 and 1.4 s.
					SendMessage (MessageID.Effect_MovePlay, moveMsg, i * 0.2f);
					SendMessage (MessageID.Audio_PlayFX, Audio.FX_Bonus_Create, i * 0.2f);
					SendMessage (MessageID.BonusShot_BonusCountdown, _leftShotCount - i - 1, i * 0.2f);

					Msg_BonusBallReady msg = new Msg_BonusBallReady ();
					msg.BallID = i + 1;
					msg.Position = ballReadyPosition;
					SendMessage (MessageID.BonusShot_BallReady, msg, i * 0.2f + 1f);
				}

				// With 3 shots the start comes 2.2 s in, which is 0.8 s after the third ball is
				// readied.
				DOVirtual.DelayedCall(_leftShotCount * 0.2f + 1f + 0.6f, () => {
					SendMessage (MessageID.BonusShot_Start);
				});
			});

			break;
			
		case MessageID.BonusShot_ModeBegin :
			// Suppresses the Awesome and praise effects while bonus balls score.
			_bonusMode = true;
			break;
		case MessageID.BonusShot_ModeEnd :
			_bonusMode = false;

			//보너스 모드 끝
			GameClear ();
			break;

		case MessageID.CreatedBlock :
			// Blocks spawned during play are counted so that breaking the last block is still
			// detected.
			_blockCount++;
			break;
		}
	}

	private void Update ()
	{
		if (_fastModeCheck) {
			_gamePlayTimeCheck += Time.deltaTime;
			if (_gamePlayTimeCheck > FastTimeCheck) {
				_fastModeCheck = false;
				TimeManager.Fast ();
			}
		}
	}

	private void GameBonus ()
	{
		// Resets time, then sends mode-begin and disables the back key only once per level.
		TimeManager.Normal ();
		if (!_gameBonusCheck) {
			SendMessage (MessageID.BackKey_Disable);
			SendMessage (MessageID.BonusShot_ModeBegin);
			_gameBonusCheck = true;
		}
	}

	private void GameClear ()
	{
		TimeManager.Normal ();
		if (!_gameClearCheck) {
			Msg_GameClear clearInfo = new Msg_GameClear ();
			clearInfo.Level = _currentLevel;
			clearInfo.Score = _currentLevelScore;
			clearInfo.LastLevel = _lastLevel;
			// Includes this clear, so MainScene reads 1 as the first clear.
			clearInfo.LevelClearCount = _levelClearCount + 1;
			// Example: thresholds 1000/2000/3000 and a score of 2500 give 2 stars. A score below
			// 1000 gives 0.
			if (_currentLevelScore >= _checkScore3) {
				clearInfo.StarCount = 3;
			} else if (_currentLevelScore >= _checkScore2) {
				clearInfo.StarCount = 2;
			} else if (_currentLevelScore >= _checkScore1) {
				clearInfo.StarCount = 1;
			} else {
				clearInfo.StarCount = 0;
			}
			SendMessage (MessageID.PlayInput_Disable);
			SendMessage (MessageID.GameClear_Info, clearInfo);
			SendMessage (MessageID.GameClear_Show);
			_gameClearCheck = true;
		}
	}
}
