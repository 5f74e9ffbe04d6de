/*
 * Firework boost ball: it turns to follow the aim and flies at a fixed speed of 11 along the shot
 * direction. Every block its trigger touches is broken with the tag Col_Firework. On reaching the
 * bottom or a wall, it explodes and removes itself, and 0.5 s later it raises
 * BallAll_Collision_Bottom so the controller spends the boost.
 */
using DG.Tweening;
using UnityEngine;

public class BallFirework : BallBase
{
    public Object LightBend;
    private GameObject _lightBendObject;

    private const float Speed = 11f;

    /// <summary>
    /// Set on launch; before that, every trigger contact is ignored.
    /// </summary>
    private bool _fire = false;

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

                    // Velocity is the shot direction times Speed, so a unit direction gives speed
                    // 11.
                    _lastVelocity = data_Shot.ShotDir * Speed;
                    _rigidbody.isKinematic = false;
                    _rigidbody.velocity = _lastVelocity;

                    UpdateRotate(_lastVelocity);

                    _fire = true;

                    SendMessage(MessageID.Audio_PlayFX, Audio.FX_FireworkFire);
                }
                break;
            case MessageID.PlayInput_Out:
                {
                    // When the aim leaves the input area, the ball is reset to point straight up.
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
        if (false == _fire)
        {
            return;
        }

        BlockBase block = collision.GetComponent<BlockBase>();
        if(null != block)
        {
            block.Broken("Col_Firework");
        }

        // Only the bottom or a wall ends the flight; blocks are broken and passed through.
        if(collision.CompareTag("Col_Bottom") || collision.CompareTag("Col_Wall"))
        {
            _lightBendObject.SetActive(true);
            _lightBendObject.transform.position = transform.position;

            Msg_Effect effect = new Msg_Effect();
            effect.EffectName = "Effect_LollibombBoom";
            effect.Position = transform.position;
        
            SendMessage(MessageID.Effect_Play, effect);
            Destroy(gameObject, 0.05f);
            SendMessage(MessageID.Camera_Shake_Small, null);

            // This delayed message is what ends the boost turn in the controller.
            SendMessage(MessageID.BallAll_Collision_Bottom, null, 0.5f);

            // The collider is turned off and the body frozen, so no further contacts are handled
            // while the object waits to be destroyed.
            GetComponent<Collider2D>().enabled = false;
            _rigidbody.isKinematic = true;
            _rigidbody.velocity = Vector3.zero;

            SendMessage(MessageID.Audio_PlayFX, Audio.FX_BoostBoom);
        }
    }

    private void UpdateRotate(Vector3 dir)
    {
        // Vector2.Angle is unsigned (0 to 180), and a positive z rotation turns left, so rightward
        // directions get a negative angle: (1, 1) gives 45, which becomes -45.
        float angle = Vector2.Angle(Vector2.up, dir);
        
        if (0f < dir.x)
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
