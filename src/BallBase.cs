/*
 * Drives one ball, known by its ball ID, through a round: it waits hidden, launches along a
 * direction when a shot message names it, and bounces under 2D physics until it hits the bottom
 * collider. Nearly all control comes from broadcast messages, and each ball ignores ID-carrying
 * messages that name a different ball. The collision handler keeps the motion lively: it pushes
 * slow velocity components away from zero, adds a small random kick and holds the speed between 9
 * and 13. Resting balls are kinematic, which is also how the collision handler tells that a ball
 * is not in flight.
 */
using DG.Tweening;
using UnityEngine;

public class BallBase : MessageListener
{
    /// <summary>
    /// Launch speed, and the speed restored when a bounce leaves the 9 to 13 range.
    /// </summary>
    private const float Speed = 11f;
    /// <summary>
    /// Local y at which balls rest before and after a shot.
    /// </summary>
    public const float Ball_BasePositionY = -3.45f;

    public int _ballID;
    public bool FirstBottomCollisionBall;
    public GameObject SideEffect;

    public int BallID
    {
        get { return _ballID; }
    }

    protected Rigidbody2D _rigidbody;
    protected Vector3 _shotDir;
    protected Vector2 _velocity;
    protected Vector2 _lastVelocity;
    /// <summary>
    /// Read from the x axis only, then applied to all three axes by DOScale.
    /// </summary>
    private float _originScale;

    /// <summary>
    /// The lollibomb and firework boosts clear this flag, and while it is clear this ball ignores
    /// Ball_Shot.
    /// </summary>
    private bool _shotEnable = true;

    protected override void AwakeImpl()
    {
        base.AwakeImpl();

        _originScale = transform.localScale.x;

        _rigidbody = GetComponentInChildren<Rigidbody2D>(true);
    }

    /// <summary>
    /// After each Set, the ball stays hidden and kinematic until a start or shot message shows it.
    /// </summary>
    public void Set(int ballID, string spriteName)
    {
        _ballID = ballID;

        GetComponent<SpriteRenderer>().sprite = BlockAndBallSpritePool.Get(spriteName);

        _rigidbody.isKinematic = true;
        gameObject.SetActive(false);
    }

    protected override void AddMessageListener()
    {
        base.AddMessageListener();

        AddListener(MessageID.Play_Ready);
        AddListener(MessageID.Ball_First_StartAction);
        AddListener(MessageID.Ball_Shot);
        AddListener(MessageID.BonusShot_BallShot);
        AddListener(MessageID.PlayInput_Up_Dir);
        AddListener(MessageID.Ball_SetPositionX);
        AddListener(MessageID.Ball_SetAnimationPositionX);
        AddListener(MessageID.Level_End);
        AddListener(MessageID.Boost_UseReady);
        AddListener(MessageID.Boost_UseReady_Cancel);
        AddListener(MessageID.BonusShot_BallReady);
        AddListener(MessageID.BonusShot_BeginAction);
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);

        switch (msgID)
        {
            case MessageID.Play_Ready:
                _shotEnable = true;
                GetComponent<SpriteRenderer>().enabled = true;
                SideEffect.SetActive(true);
                break;

            case MessageID.Ball_First_StartAction:
                // Only ball 1 appears in the opening animation: it grows from zero to full scale
                // after a 0.5-second delay and then signals the end.
                if (_ballID == 1)
                {
                    gameObject.SetActive(true);
                    transform.localPosition = new Vector3(0f, Ball_BasePositionY, 0f);
                    transform.localScale = Vector3.zero;
                    transform.DOScale(_originScale, 0.2f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(() =>
                     {
                         SendMessage(MessageID.Ball_First_EndAction, null);
                     });
                }
                break;

            case MessageID.Ball_Shot:
                Msg_BallShot shotData = data as Msg_BallShot;
                // The shot is ignored if the ID differs or a boost has cleared _shotEnable.
                if (_ballID.Equals(shotData.ShotBallID) && _shotEnable)
                {
                    gameObject.SetActive(true);
                    _lastVelocity = shotData.ShotDir * Speed;
                    // Setting isKinematic to false right after this leaves the body Dynamic, so
                    // physics moves it.
                    _rigidbody.bodyType = RigidbodyType2D.Kinematic;
                    _rigidbody.isKinematic = false;
                    _rigidbody.velocity = _lastVelocity;
                    _rigidbody.angularDrag = 0f;
                    FirstBottomCollisionBall = false;
                }
                break;

            case MessageID.BonusShot_BallShot:
                Msg_BallShot bonusShotData = data as Msg_BallShot;
                if (_ballID.Equals(bonusShotData.ShotBallID))
                {
                    // Bonus shots turn the ball and its side effect back on, whatever the boost
                    // state.
                    _shotEnable = true;
                    GetComponent<SpriteRenderer>().enabled = true;
                    SideEffect.SetActive(true);

                    gameObject.SetActive(true);
                    _lastVelocity = bonusShotData.ShotDir * Speed;
                    _rigidbody.bodyType = RigidbodyType2D.Dynamic;
                    _rigidbody.isKinematic = false;
                    _rigidbody.velocity = _lastVelocity;
                    _rigidbody.angularDrag = 0f;
                    FirstBottomCollisionBall = false;
                }
                break;

            case MessageID.PlayInput_Up_Dir:
                _shotDir = (Vector3)data;
                break;

            case MessageID.Ball_SetPositionX:
                transform.localPosition = new Vector3((float)data, Ball_BasePositionY, 0f);
                transform.localRotation = Quaternion.identity;
                break;

            case MessageID.Ball_SetAnimationPositionX:
                // Slides the ball to x over 0.2 seconds; every ball except ball 1 then hides,
                // leaving ball 1 visible at the gathered spot.
                transform.DOLocalMoveX((float)data, 0.2f).OnComplete(() =>
                {
                    if (_ballID != 1)
                    {
                        gameObject.SetActive(false);
                    }
                });
                break;

            case MessageID.Level_End:
                // With ID -1, the ball no longer matches shot or ready messages that carry real
                // IDs.
                _ballID = -1;
                break;

            case MessageID.Boost_UseReady:
                // Only the lollibomb and firework boosts hide the ball and block shooting; Cancel
                // restores the same ones.
                switch ((int)data)
                {
                    case BoostID.Lollibomb:
                    case BoostID.Firework:
                        _shotEnable = false;
                        GetComponent<SpriteRenderer>().enabled = false;
                        SideEffect.SetActive(false);
                        break;
                }
                break;

            case MessageID.Boost_UseReady_Cancel:
                switch ((int)data)
                {
                    case BoostID.Lollibomb:
                    case BoostID.Firework:
                        _shotEnable = true;
                        GetComponent<SpriteRenderer>().enabled = true;
                        SideEffect.SetActive(true);
                        break;
                }
                break;

            case MessageID.BonusShot_BallReady:
                Msg_BonusBallReady msg = data as Msg_BonusBallReady;
                if (msg.BallID.Equals(_ballID))
                {
                    // The ball is placed by world position, unlike the local positions used
                    // elsewhere, and held still as kinematic until BonusShot_BallShot.
                    transform.position = msg.Position;
                    gameObject.SetActive(true);
                    _rigidbody.bodyType = RigidbodyType2D.Kinematic;
                    _rigidbody.isKinematic = true;
                    _rigidbody.velocity = Vector3.zero;
                    _rigidbody.angularDrag = 0f;
                }
                break;

            case MessageID.BonusShot_BeginAction:
                // Hides every ball, whatever its ID.
                gameObject.SetActive(false);
                break;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        OnCollisionEnter2DImpl(collision);
    }

    protected virtual void OnCollisionEnter2DImpl(Collision2D collision)
    {
        // Resting balls are kinematic, so contacts made while not in flight are ignored.
        if (_rigidbody.isKinematic)
        {
            return;
        }


        _velocity = _rigidbody.velocity;

        // Landing stops the ball and snaps it back to the base height while keeping its x, so the
        // next shot starts from the same line.
        if (collision.collider.CompareTag("Col_Bottom"))
        {
            // The message carries this ball so the receiver knows which one landed.
            SendMessage(MessageID.Ball_Collision_Bottom, this);
            _rigidbody.bodyType = RigidbodyType2D.Kinematic;
            _rigidbody.isKinematic = true;
            _rigidbody.velocity = Vector2.zero;
            _rigidbody.angularVelocity = 0f;
            Vector3 pos = transform.localPosition;
            pos.y = Ball_BasePositionY;
            transform.localPosition = pos;
            SendMessage(MessageID.Audio_PlayFX, Audio.FX_Wall_Hit);
            return;
        }

        if (collision.collider.CompareTag("Col_Wall"))
        {
            Msg_Effect msgEffect = new Msg_Effect();
            msgEffect.EffectName = "Effect_WallHit";
            // The effect appears at the first contact point.
            msgEffect.Position = collision.contacts[0].point;
            SendMessage(MessageID.Effect_Play, msgEffect);
            SendMessage(MessageID.Audio_PlayFX, Audio.FX_Wall_Hit);
        }

        // A vertical speed from -2 to 0 is replaced by one from -2.5 to -3.5, so the ball does not
        // skim almost level; zero counts as negative and is sent downward. Example: -0.8 becomes
        // about -3.
        if (-2f <= _velocity.y && 0f >= _velocity.y)
        {
            _velocity.y = Random.Range(2.5f, 3.5f) * -1f;
            _rigidbody.velocity = _velocity;
        }
        else if (2f >= _velocity.y && 0f < _velocity.y)
        {
            _velocity.y = Random.Range(2.5f, 3.5f);
            _rigidbody.velocity = _velocity;
        }

        // The same rule for x: for example, 1.2 becomes a value from 2.5 to 3.5, so the ball does
        // not travel nearly straight up or down.
        if (-2f <= _velocity.x && 0f >= _velocity.x)
        {
            _velocity.x = Random.Range(2.5f, 3.5f) * -1f;
            _rigidbody.velocity = _velocity;
        }
        else if (2f >= _velocity.x && 0f < _velocity.x)
        {
            _velocity.x = Random.Range(2.5f, 3.5f);
            _rigidbody.velocity = _velocity;
        }

        // Adds up to 1 more in each moving direction to vary bounce angles.
        if (0f > _velocity.x)
        {
            _velocity.x += (Random.Range(0f, 1f) * -1f);
        }
        else if (0f < _velocity.x)
        {
            _velocity.x += (Random.Range(0f, 1f));
        }

        if (0f > _velocity.y)
        {
            _velocity.y += (Random.Range(0f, 1f) * -1f);
        }
        else if (0f < _velocity.y)
        {
            _velocity.y += (Random.Range(0f, 1f));
        }

        _rigidbody.velocity = _velocity;

        // Example: (8, 3) has a magnitude of about 8.5, which is below 9, so it is rescaled to
        // about (10.3, 3.9).
        float magnitude = _velocity.magnitude;
        // Outside 9 to 13, e.g. magnitude 14, the direction is kept and speed reset to 11.
        if (9f > magnitude || 13f < magnitude)
        {
            _rigidbody.velocity = _velocity.normalized * Speed;
        }

        // Saved as the latest velocity after every bounce in flight.
        _lastVelocity = _rigidbody.velocity;
    }
}
