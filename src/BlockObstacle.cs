/*
 * Obstacle block with an unbreakable form and a three-stage cracking form. While NonBroken is
 * shown, ball hits only play a wall hit; otherwise each hit advances DoubleBroken to Broken01 to
 * Broken02, and a hit on Broken02 breaks it. _collsionCount counts every ball hit, including those
 * on the unbreakable form, and BrokenImpl adds one more before scoring as BlockType.Obstacle.
 * AwakeImpl puts BrockenResourceName in as the resource name, and MoveUIImpl shows the first crack
 * stage with a raised sorting order.
 */
using UnityEngine;

public class BlockObstacle : BlockBase
{
    public GameObject DoubleBroken;
    public GameObject Broken01;
    public GameObject Broken02;
    public GameObject NonBroken;
    public string BrockenResourceName;

    private int _collsionCount;

    /// <summary>
    /// Awakes the impl.
    /// </summary>
    protected override void AwakeImpl()
    {
        // BrockenResourceName is assigned after base.AwakeImpl, so it is the value _resourceName
        // holds once awake finishes.
        base.AwakeImpl();

        _resourceName = BrockenResourceName;
    }

    /// <summary>
    /// Raises the collision enter2 d event.
    /// </summary>
    /// <param name="collision"></param>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Only ball contacts change the block.
        if (collision.collider.CompareTag(Tag.Col_Ball))
        {
            // The unbreakable form is checked first, so while NonBroken is active the crack
            // objects are ignored; those hits still raise _collsionCount and so the eventual
            // score. Nothing in this class turns NonBroken off.
            if (NonBroken.activeSelf == true)
            {
                // Trace.
                _collsionCount++;

                // Effect.
                Msg_Effect msgEffect = new Msg_Effect();
                msgEffect.EffectName = EffectName.WallHit;
                msgEffect.Position = collision.contacts[0].point;
                SendMessage(MessageID.Effect_Play, msgEffect);

                // Audio.
                SendMessage(MessageID.Audio_PlayFX, Audio.FX_Wall_Hit);
            }
            else if (DoubleBroken.activeSelf == true)
            {
                // Trace.
                _collsionCount++;

                // Each stage sets all three crack objects, so exactly one shows after the hit.
                DoubleBroken.SetActive(false);
                Broken01.SetActive(true);
                Broken02.SetActive(false);

                // Effect.
                Msg_Effect msgEffect = new Msg_Effect();
                msgEffect.EffectName = EffectName.ObstacleBlockHit;
                msgEffect.Position = collision.contacts[0].point;
                SendMessage(MessageID.Effect_Play, msgEffect);

                // Audio.
                SendMessage(MessageID.Audio_PlayFX, Audio.FX_ObstacleBlock_Break);
            }
            else if (Broken01.activeSelf == true)
            {
                // Trace.
                _collsionCount++;

                DoubleBroken.SetActive(false);
                Broken01.SetActive(false);
                Broken02.SetActive(true);

                // Effect.
                Msg_Effect msgEffect = new Msg_Effect();
                msgEffect.EffectName = EffectName.ObstacleBlockHit;
                msgEffect.Position = collision.contacts[0].point;
                SendMessage(MessageID.Effect_Play, msgEffect);

                // Audio.
                SendMessage(MessageID.Audio_PlayFX, Audio.FX_ObstacleBlock_Break);
            }
            else if (Broken02.activeSelf == true)
            {
                // Broken.
                Broken(collision.gameObject.tag);
            }
        }
    }

    /// <summary>
    /// Brokens the impl.
    /// </summary>
    /// <param name="tag"> Broken collision tag.</param>
    protected override void BrokenImpl(string tag)
    {
        // Trace.
        _collsionCount++;

        // Score.
        int brokenScore = ScoreCalculator.GetBrockenBlockScore(BlockType.Obstacle, tag, _collsionCount);
        // Example: a DoubleBroken block takes two crack hits (count 2), the third hit breaks it
        // and BrokenImpl makes the count 3, so with a ball tag the score is 150 × 1.5 = 225.
        Msg_TextEffect msgTextEffecr = new Msg_TextEffect();
        msgTextEffecr.EffectName = TextEffectName.Score;
        msgTextEffecr.Number = brokenScore;
        msgTextEffecr.Position = transform.position;
        SendMessage(MessageID.TextEffect_Score_Play, msgTextEffecr);
        SendMessage(MessageID.Block_BrokenScore, brokenScore);

        // Common.
        SendMessage(MessageID.Block_Broken, this);

        // Effect.
        Msg_Effect msgEffect = new Msg_Effect();
        msgEffect.EffectName = EffectName.ObstacleBlockBoom;
        msgEffect.Position = transform.position;
        SendMessage(MessageID.Effect_Play, msgEffect);

        // Audio.
        SendMessage(MessageID.Audio_PlayFX, Audio.FX_ObstacleBlock_Break);
    }

    /// <summary>
    /// Moves the UIImpl.
    /// </summary>
    /// <param name="position">Position.</param>
    protected override void MoveUIImpl(Vector3 position)
    {
        // Forces the first crack stage whatever the current state and sets its sortingOrder to 20,
        // so it draws above sprites with lower orders.
        DoubleBroken.SetActive(false);
        Broken01.SetActive(true);
        Broken02.SetActive(false);
        Broken01.GetComponent<SpriteRenderer>().sortingOrder = 20;
    }
}
