using DG.Tweening;
using UnityEngine;

/// <summary>
/// Heavy bomb block.
/// </summary>
public class BlockHeavyBomb : BlockBase
{
    /// <summary>
    /// Boom is a child object whose trigger breaks nearby blocks once it is switched on in
    /// BrokenImpl.
    /// </summary>
    public GameObject Boom;
    public Object LightBend;
    public Transform ItemEffect;

    /// <summary>
    /// The light-bend object is made once in AwakeImpl and turned on when the block breaks.
    /// </summary>
    private GameObject _lightBendObject;

    /// <summary>
    /// Raises the start impl event.
    /// </summary>
    protected override void OnStartImpl()
    {
        // Base.
        base.OnStartImpl();

        // Animation.
        ItemEffect.DOKill();
        // Spins the item effect one full turn every 5 seconds, forever; DOKill first stops a
        // second tween from stacking on restart.
        ItemEffect.DOLocalRotate(new Vector3(0f, 0f, 360f), 5f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
    }

    /// <summary>
    ///  Raises the disable event.
    /// </summary>
    private void OnDisable()
    {
        // Stops the endless rotate tween so it does not keep running on a disabled object.
        ItemEffect.DOKill();
    }

    /// <summary>
    /// Raises the awake impl event.
    /// </summary>
    protected override void AwakeImpl()
    {
        // Base.
        base.AwakeImpl();

        // LightBend.
        _lightBendObject = Instantiate(LightBend) as GameObject;
        // Parenting without keeping world position, then zeroing the local position, puts the
        // light bend at the block's centre.
        _lightBendObject.transform.SetParent(transform, false);
        _lightBendObject.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Raises the trigger enter2 d event.
    /// </summary>
    /// <param name="collision">Collision.</param>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only a Col_Heavy trigger breaks this block; ball collisions are ignored by the empty
        // OnCollisionEnter2D.
        if(collision.CompareTag(Tag.Col_Heavy) == true)
        {
            Broken(collision.tag);
        }
    }

    /// <summary>
    /// Raises the collision enter2 d event.
    /// </summary>
    /// <param name="collision">Collision.</param>
    private void OnCollisionEnter2D(Collision2D collision)
    {
    }

    /// <summary>
    /// Broken the impl.
    /// </summary>
    /// <param name="tag"> Broken collision tag.</param>
    protected override void BrokenImpl(string tag)
    {
        // Turning on Boom enables its trigger, so blocks inside it break with the Col_HeavyBomb
        // tag.
        Boom.SetActive(true);
        Vector3 boomPosition = Boom.transform.localPosition;
        // Nudges Boom 0.01 along z each time the block breaks.
        boomPosition.z += 0.01f;
        Boom.transform.localPosition = boomPosition;

        // Effect.
        Msg_Effect msgEffect = new Msg_Effect();
        msgEffect.EffectName = EffectName.DynamiteBlockBoom;
        msgEffect.Position = transform.position;
        SendMessage(MessageID.Effect_Play, msgEffect);

        // Score.
        int brokenScore = ScoreCalculator.GetBrockenBlockScore(BlockType.Boost, tag, 1);
        Msg_TextEffect msgTextEffecr = new Msg_TextEffect();
        msgTextEffecr.EffectName = TextEffectName.Score;
        msgTextEffecr.Number = brokenScore;
        msgTextEffecr.Position = transform.position;
        SendMessage(MessageID.TextEffect_Score_Play, msgTextEffecr);
        SendMessage(MessageID.Block_BrokenScore, brokenScore);

        // Bomb.
        SendMessage(MessageID.Block_Broken, this, 0.1f);
        // Shake.
        SendMessage(MessageID.Camera_Shake_Small, null);

        // LightBend.
        _lightBendObject.SetActive(true);
        // Sets the world position again after activation so the light bend lines up with the
        // block.
        _lightBendObject.transform.position = transform.position;

        // Audio.
        SendMessage(MessageID.Audio_PlayFX, Audio.FX_BoostBoom);
    }
}
