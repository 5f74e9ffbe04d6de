/*
 * Runs the ball side of each turn by reacting to broadcast messages. It spawns pooled balls and
 * counts them; when an aim direction arrives, it queues that many shots, and Update releases them
 * as Ball_Shot messages with rising IDs, one every ShotBall_Delay_Second. Bottom hits are counted
 * down until the last one raises BallAll_Collision_Bottom, and the first ball down fixes the x
 * where the next turn starts. A readied lollibomb or firework boost replaces the volley with one
 * special ball, and BallAll_Collision_Bottom then asks for that boost to be spent. Bonus mode
 * sends its own spread of shots and counts its landings separately to close that mode.
 */
using DG.Tweening;
using UnityEngine;

public class BallController : MessageListener
{
    private const float ShotBall_Delay_Second = 0.08f;
    private const float ShotBonusBall_Delay_Second = 0.5f;
    private const string Ball_Object_Name = "Ball";

    /// <summary>
    /// Next ID handed to a created or added ball; it starts at 1, rises by one per ball and goes
    /// back to 1 on Level_End.
    /// </summary>
    private int _checkBallID = 1;

    public Object BallLollibomb;
    public Object BallFirework;

    public Object BallObject;

    /// <summary>
    /// The current special boost balls are kept here so that a repeated ready or a cancel can
    /// destroy the previous instance.
    /// </summary>
    private GameObject _ballLollibombObject;
    private GameObject _ballFireworkObject;

    /// <summary>
    /// Landings still expected in bonus mode; set from the bonus ball count and counted down on
    /// each bottom hit.
    /// </summary>
    private int _bonusShotBottomCheck = 0;

    /// <summary>
    /// _currentBallCount is the number of balls owned, _shotReadyBallCount the shots Update has yet
    /// to send, and _bottomCollisionBallCount the landings still awaited this turn.
    /// </summary>
    private int _currentBallCount = 0;
    private int _shotReadyBallCount = 0;
    private int _bottomCollisionBallCount = 0;
    private int _shotBallID = 0;

    private Vector3 _shotDir = Vector3.zero;

    /// <summary>
    /// Seconds accumulated toward the next shot in Update.
    /// </summary>
    private float _shotBallDelaySecond = 0f;

    /// <summary>
    /// X where the balls gather for the next turn: the first ball to land sets it, and boost balls
    /// and picked-up items are placed at it.
    /// </summary>
    private float _nextTurnStartPosX = 0f;

    private ObjectSpawnPool _ballPool = null;

    /// <summary>
    /// Whether a ball has already landed this turn; only the first landing sets the next start x.
    /// </summary>
    private bool _firstBallBottomCollisonCheck = false;

    /// <summary>
    /// True while a lollibomb or firework is readied; the next shot then sends one ball instead of
    /// the whole count.
    /// </summary>
    private bool _boostShotMode = false;
    private int _currentboostID = 0;

    private bool _bonusMode = false;

	protected override void AwakeImpl()
	{
		base.AwakeImpl();

        // The pool must sit on this same object; every regular ball is spawned from it under
        // Ball_Object_Name.
        _ballPool = GetComponent<ObjectSpawnPool>();
        _ballPool.AddObject(Ball_Object_Name, BallObject);
    }

	protected override void AddMessageListener()
    {
        base.AddMessageListener();

        AddListener(MessageID.Level_Info);

        AddListener(MessageID.Ball_SetGameStartPositionX);
        AddListener(MessageID.Ball_SetReadyPositionX);
        
        AddListener(MessageID.PlayInput_Up_Dir);

        AddListener(MessageID.Ball_Collision_Bottom);

        AddListener(MessageID.Ball_Create);
        AddListener(MessageID.Ball_Add);

        AddListener(MessageID.Level_End);

        AddListener(MessageID.Boost_UseReady);
        AddListener(MessageID.Boost_UseReady_Cancel);
        AddListener(MessageID.Boost_Broken_AddItem);

        AddListener(MessageID.BallAll_Collision_Bottom);

        AddListener(MessageID.BonusShot_Ready);
        AddListener(MessageID.BonusShot_Start);

        AddListener(MessageID.BonusShot_ModeBegin);
        AddListener(MessageID.BonusShot_ModeEnd);
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);

        switch (msgID)
        {
            // Bonus mode ends either when its own end message arrives or when a new level's info
            // comes in.
            case MessageID.BonusShot_ModeEnd:
            case MessageID.Level_Info:
                {
                    _bonusMode = false;
                }
                break;
            case MessageID.Ball_SetGameStartPositionX:
                {
                    // A new game puts the gathering point back at x = 0 and tells the balls to
                    // move there.
                    _nextTurnStartPosX = 0f;
                    SendMessage(MessageID.Ball_SetPositionX, 0f);
                }
                break;
            case MessageID.Ball_SetReadyPositionX:
                {
                    // Balls animate to the x recorded from the first landing of the last turn.
                    SendMessage(MessageID.Ball_SetAnimationPositionX, _nextTurnStartPosX);
                }
                break;
            case MessageID.PlayInput_Up_Dir:
                {
                    _shotDir = (Vector3)data;
                    // A zero vector is stored but starts nothing, so no input lock and no shots
                    // follow.
                    if(false == _shotDir.Equals(Vector3.zero) )
                    {
                        // 공 발사중 UI조작 불가 메시지
                        SendMessage(MessageID.Play_Shot, null);
                        SendMessage(MessageID.PlayInput_Disable, null);

                        if(false == _boostShotMode)
                        {
                            // Normal volley: one shot per owned ball, the same number of landings
                            // awaited, IDs from 1, and the timer preset to the threshold so the
                            // first ball leaves on the next Update.
                            _shotReadyBallCount = _currentBallCount;
                            _bottomCollisionBallCount = _currentBallCount;
                            _shotBallDelaySecond = ShotBall_Delay_Second;
                            _shotBallID = 1;
                            _firstBallBottomCollisonCheck = false;
                        }
                        else
                        {
                            // A boost shot sends one message only and leaves the landing counters
                            // and the next shot ID as they were.
                            _shotReadyBallCount = 1;
                            _shotBallDelaySecond = ShotBall_Delay_Second;
                        }
                    }
                }
                break;
            case MessageID.Ball_Collision_Bottom:
                {
                    BallBase ball = data as BallBase;
                    // In bonus mode, landings only count toward ending the mode; they neither set
                    // the next start x nor raise BallAll_Collision_Bottom.
                    if (true == _bonusMode)
                    {
                        --_bonusShotBottomCheck;
                        if(0 >= _bonusShotBottomCheck)
                        {
                            SendMessage(MessageID.BonusShot_ModeEnd, null, ShotBonusBall_Delay_Second);
                        }
                    }
                    else
                    {
                        if(false == _firstBallBottomCollisonCheck )
                        {
                            // The first ball down this turn is flagged, and its local x becomes
                            // where the next turn starts.
                            ball.FirstBottomCollisionBall = true;
                            
                            _firstBallBottomCollisonCheck = true;
                            _nextTurnStartPosX = ball.transform.localPosition.x;
                        }

                        // Counts down to zero; with 3 balls, the third landing sends
                        // BallAll_Collision_Bottom.
                        --_bottomCollisionBallCount;
                        if (0 >= _bottomCollisionBallCount)
                        {
                            // 공 모두 다 망
                            SendMessage(MessageID.BallAll_Collision_Bottom, null);
                        }
                    }
                }
                break;
            case MessageID.Ball_Create:
                {
                    // Data is the ball's resource name; the ball keeps whatever position the pool
                    // gives it.
                    CreateBall(_checkBallID, (string)data);
                    ++_checkBallID;
                }
                break;
            case MessageID.Ball_Add:
                {
                    Msg_BallAdd data_Add = (data as Msg_BallAdd);
                    // Added balls appear at the position carried in the message, such as where an
                    // item block came to rest.
                    AddBall(_checkBallID, data_Add.ResourceName, data_Add.Position);
                    ++_checkBallID;
                }
                break;
            case MessageID.Level_End:
                {
                    // Clears every pooled ball and the counters so the next level starts numbering
                    // from 1.
                    _ballPool.DestroyAll();
                    _currentBallCount = 0;
                    _checkBallID = 1;
                }
                break;
            case MessageID.Boost_UseReady:
                {
                    _currentboostID = (int)data;
                    // Only the lollibomb and firework boosts spawn a special ball; any other ID is
                    // stored but leaves shot mode unchanged.
                    switch (_currentboostID)
                    {
                        case BoostID.Lollibomb:
                            _boostShotMode = true;

                            // A second ready of the same boost destroys the previous lollibomb
                            // first, so only one waits at the next start x.
                            if( null != _ballLollibombObject )
                            {
                                Destroy(_ballLollibombObject);
                            }

                            _ballLollibombObject = Instantiate(BallLollibomb) as GameObject;
                            _ballLollibombObject.transform.SetParent(transform, false);
                            // Ball_BasePositionY is the launch line the balls rest on; the same Y is
                            // used for added and bonus balls.
                            _ballLollibombObject.transform.localPosition = new Vector3(_nextTurnStartPosX, BallBase.Ball_BasePositionY, 0f);
                            break;
                        case BoostID.Firework:
                            _boostShotMode = true;

                            if (null != _ballFireworkObject)
                            {
                                Destroy(_ballFireworkObject);
                            }

                            _ballFireworkObject = Instantiate(BallFirework) as GameObject;
                            _ballFireworkObject.transform.SetParent(transform, false);
                            _ballFireworkObject.transform.localPosition = new Vector3(_nextTurnStartPosX, BallBase.Ball_BasePositionY, 0f);
                            break;
                    }
                }
                break;
            case MessageID.Boost_UseReady_Cancel:
                {
                    // Cancel removes whichever special balls exist and returns the next shot to a
                    // full volley.
                    if (null != _ballLollibombObject)
                    {
                        Destroy(_ballLollibombObject);
                    }

                    if (null != _ballFireworkObject)
                    {
                        Destroy(_ballFireworkObject);
                    }

                    _boostShotMode = false;
                    _currentboostID = 0;
                }
                break;
            case MessageID.Boost_Broken_AddItem:
                {
                    GameObject addItem = data as GameObject;
                    // Items broken by hand or by the lollibomb come here. The item drops to the
                    // ball line in 0.2 s and slides to the next start x in another 0.2 s. It then
                    // becomes a ball through Ball_Add, and the item is destroyed.
                    addItem.transform.DOMoveY(BallBase.Ball_BasePositionY, 0.2f).OnComplete(()=>
                    {
                        addItem.transform.DOMoveX(_nextTurnStartPosX, 0.2f).OnComplete(()=> 
                        {
                            Msg_BallAdd data_Add = new Msg_BallAdd();
                            data_Add.Position = addItem.transform.position;
                            data_Add.ResourceName = addItem.GetComponent<BlockBase>().ResourceName;
                            SendMessage(MessageID.Ball_Add, data_Add);

                            Destroy(addItem);
                        });
                    });
                }
                break;
            case MessageID.BallAll_Collision_Bottom:
                {
                    // Both the end of a normal volley and the delayed message from an exploded
                    // boost ball arrive here; only while a boost shot is active is the boost
                    // spent, through Request_BoostUse with its ID.
                    if(true == _boostShotMode)
                    {
                        _boostShotMode = false;
                        SendMessage(MessageID.Request_BoostUse, _currentboostID);
                    }
                }
                break;
            case MessageID.BonusShot_Ready:
                {
                    int readyBallCount = (int)data;
                    // Landings to await equal the requested count, and BonusShot_Start later sends
                    // that many shots.
                    _bonusShotBottomCheck = readyBallCount;

                    _shotBallDelaySecond = -0.3f; // 약간의 텀을 두고 시작

                    _shotBallID = 1;
                    // Tops up the owned balls to the requested count; if there are already enough,
                    // none are made.
                    while (readyBallCount > _currentBallCount)
                    {
                        string resourceName = "Donut_1";
                        // Integer Random.Range excludes 4, so 0 to 3 come out evenly and 0 keeps
                        // Donut_1, giving each donut a one-in-four chance.
                        switch (Random.Range(0, 4))
                        {
                            case 1:
                                resourceName = "Donut_2";
                                break;
                            case 2:
                                resourceName = "Donut_3";
                                break;
                            case 3:
                                resourceName = "Donut_4";
                                break;
                        }

                        CreateBall(_checkBallID, resourceName, true);
                        ++_checkBallID;
                    }
                }
                break;
            case MessageID.BonusShot_Start:
                {
                    // One shot per expected landing, with IDs from 1 and a delay of count × 0.2 s,
                    // so the fifth ball goes 0.8 s after the first.
                    for(int count = 0; count < _bonusShotBottomCheck; ++count)
                    {
                        Msg_BallShot data_Shot = new Msg_BallShot();
                        data_Shot.ShotBallID = count + 1;
                        // x lies in -0.6 to 0.6 and y in 0.3 to 0.5, so a shot leans at most about
                        // 63 degrees from straight up (x = ±0.6, y = 0.3).
                        data_Shot.ShotDir = new Vector2(Random.Range(0f, 1.2f) - 0.6f, Random.Range(0.3f, 0.5f));
                        data_Shot.ShotDir.Normalize();

                        SendMessage(MessageID.BonusShot_BallShot, data_Shot, count * 0.2f); // 0.2초 간격
                    }
                }
                break;
            case MessageID.BonusShot_ModeBegin:
                {
                    _bonusMode = true;
                }
                break;
        }
    }
    
    private void Update()
    {
        // Releases at most one ball per frame once the accumulated time reaches
        // ShotBall_Delay_Second. The timer then restarts at 0 and the surplus is dropped. At 60
        // fps (about 0.017 s per frame), a ball leaves every fifth frame, about 0.083 s apart.
        if(0 < _shotReadyBallCount)
        {
            _shotBallDelaySecond += Time.deltaTime;
            if (ShotBall_Delay_Second <= _shotBallDelaySecond)
            {
                --_shotReadyBallCount;

                Msg_BallShot data_Shot = new Msg_BallShot();
                data_Shot.ShotBallID = _shotBallID;
                data_Shot.ShotDir = _shotDir;

                SendMessage(MessageID.Ball_Shot, data_Shot);

                ++_shotBallID;
                _shotBallDelaySecond = 0f;
            }
        }
    }
    
    private void CreateBall(int ballID, string resourceName, bool bonusBall = false)
    {
        // Spawns from the pool, assigns ID and resource, and counts the ball; only bonus balls are
        // moved, to x = 0 on the ball line.
        GameObject ball = _ballPool.Spawn(Ball_Object_Name);
        ball.GetComponent<BallBase>().Set(ballID, resourceName);

        ++_currentBallCount;

        if (true == bonusBall)
        {
            ball.transform.position = new Vector3(0f, BallBase.Ball_BasePositionY, 0f);
        }
    }

    private void AddBall(int ballID, string resourceName, Vector3 position)
    {
        GameObject ball = _ballPool.Spawn(Ball_Object_Name);
        ball.GetComponent<BallBase>().Set(ballID, resourceName);
        // Unlike CreateBall, this activates the spawned ball and places it at the given world
        // position.
        ball.SetActive(true);
        ball.transform.position = position;

        ++_currentBallCount;
    }
}
