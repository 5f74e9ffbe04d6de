/*
 * Lollibomb boost ball: it aims and launches like the firework, breaks blocks its trigger touches
 * with the tag Col_Lollibomb, and bounces off the bottom and walls. Its first solid hit on
 * anything else explodes it, shows the Boom object and, 0.5 s later, raises
 * BallAll_Collision_Bottom. Each bounce reshapes the velocity so the ball cannot creep along an
 * axis and stays near speed 11.
 */
using UnityEngine;

public class BallLollibomb : BallBase
{
    public GameObject Boom;
    public Object LightBend;
    private GameObject _lightBendObject;

    private const float Speed = 11f;

    protected override void AwakeImpl()
    {
        base.AwakeImpl();

        _lightBendObject = Instantiate(LightBend) as GameObject;
    }

    protected override void AddMessageListener()
    {
        AddListener(MessageID.Ball_Shot);

        AddListener(MessageID.PlayInput_Out);
        AddListener(MessageID.PlayInput_DragAngle);
        AddListener(MessageID.PlayInput_Up_Dir);
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        switch (msgID)
        {
            case MessageID.Ball_Shot:
                {
                    Msg_BallShot data_Shot = data as Msg_BallShot;

                    _lastVelocity = data_Shot.ShotDir * Speed;
                    _rigidbody.isKinematic = false;
                    _rigidbody.velocity = _lastVelocity;

                    UpdateRotate(_lastVelocity);
                }
                break;
            case MessageID.PlayInput_Out:
                {
                    transform.localRotation = Quaternion.identity;
                    _shotDir = Vector3.up;
                }
                break;
            case MessageID.PlayInput_DragAngle:
                {
                    UpdateRotate((float)data);
                }
                break;
            case MessageID.PlayInput_Up_Dir:
                {
                    _shotDir = (Vector3)data;
                    UpdateRotate(_shotDir);
                }
                break;
        }
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        BlockBase block = collision.GetComponent<BlockBase>();
        if (null != block)
        {
            block.Broken("Col_Lollibomb");
        }
    }

    protected override void OnCollisionEnter2DImpl(Collision2D collision)
    {
        // Kinematic means not yet launched or already exploded; contacts then do nothing.
        if(_rigidbody.isKinematic)
        {
            return;
        }

        _velocity = _rigidbody.velocity;
        // Any solid contact other than the bottom or a wall triggers the explosion.
        if (false == collision.collider.CompareTag("Col_Bottom") && false == collision.collider.CompareTag("Col_Wall"))
        {
            Boom.SetActive(true);
            _lightBendObject.SetActive(true);
            _lightBendObject.transform.position = transform.position;

            Msg_Effect effect = new Msg_Effect();
            effect.EffectName = "Effect_LollibombBoom";
            effect.Position = transform.position;

            SendMessage(MessageID.Effect_Play, effect);
            Destroy(gameObject, 0.05f);
            SendMessage(MessageID.Camera_Shake_Small, null);

            SendMessage(MessageID.BallAll_Collision_Bottom, null, 0.5f);

            GetComponent<Collider2D>().enabled = false;
            _rigidbody.isKinematic = true;
            _rigidbody.velocity = Vector3.zero;

            SendMessage(MessageID.Audio_PlayFX, Audio.FX_BoostBoom);

            return;
        }

        // Walls and the bottom fall through to bouncing; only walls show a hit effect, at the
        // first contact point.
        if(collision.collider.CompareTag("Col_Wall"))
        {
            Msg_Effect effect = new Msg_Effect();
            effect.EffectName = "Effect_WallHit";
            effect.Position = collision.contacts[0].point;

            SendMessage(MessageID.Effect_Play, effect);
        }

        // A component within 0.5 of zero is pushed to 0.6–0.8, keeping its sign, and exactly 0 is
        // treated as negative; this stops near-flat or near-vertical paths.
        if (-0.5f <= _velocity.y && 0f >= _velocity.y)
        {
            _velocity.y = Random.Range(0.6f, 0.8f) * -1f;
            _rigidbody.velocity = _velocity;
        }
        else if (0.5f >= _velocity.y && 0f < _velocity.y)
        {
            _velocity.y = Random.Range(0.6f, 0.8f);
            _rigidbody.velocity = _velocity;
        }

        if (-0.5f <= _velocity.x && 0f >= _velocity.x)
        {
            _velocity.x = Random.Range(0.6f, 0.8f) * -1f;
            _rigidbody.velocity = _velocity;
        }
        else if (0.5f >= _velocity.x && 0f < _velocity.x)
        {
            _velocity.x = Random.Range(0.6f, 0.8f);
            _rigidbody.velocity = _velocity;
        }
        

        // Each nonzero component then grows by up to 1 away from zero, adding randomness to every
        // bounce.
        if (0f > _velocity.x)
        {
            _velocity.x += Random.Range(0f, 1f) * -1f;
        }
        else if(0f < _velocity.x)
        {
            _velocity.x += Random.Range(0f, 1f);
        }

        if (0f > _velocity.y)
        {
            _velocity.y += Random.Range(0f, 1f) * -1f;
        }
        else if (0f < _velocity.y)
        {
            _velocity.y += Random.Range(0f, 1f);
        }

        _rigidbody.velocity = _velocity;

        float speed = _velocity.magnitude;
        // Speed outside 9–13 is reset to 11 in the same direction. Example: (0.3, -8) first
        // becomes x 0.7; the random growth then gives, say, x 1.1 and y -8.5. The speed of about
        // 8.57 is below 9, so it is rescaled to 11.
        if (9f > speed || 13f < speed)
        {
            _rigidbody.velocity = _velocity.normalized * Speed;
        }

        // Stored as the last velocity and used to point the sprite along the new path.
        _lastVelocity = _rigidbody.velocity;
        UpdateRotate(_lastVelocity);
    }

    /// <summary>
    /// Same signed-angle rule as the firework: positive x gives a negative z angle.
    /// </summary>
    private void UpdateRotate(Vector3 dir)
    {
        float angle = Vector2.Angle(Vector2.up, dir);
        if(0f < dir.x)
        {
            angle *= -1f;
        }

        UpdateRotate(angle);
    }

    private void UpdateRotate(float angle)
    {
        transform.localRotation = Quaternion.Euler(0f, 0f, angle);
    }
}
