/*
 * Cracking block that holds a rope-hung reward. Any collision not tagged Col_RopeReward advances
 * DoubleBroken to Broken01 to Broken02, and a further hit breaks it, so the hanging reward never
 * cracks it. Breaking scores as an obstacle with a count of 1, switches off the rope's physics and
 * calls the reward's Fall. Remove hands cleanup to the parent BlockRope, which destroys itself
 * once both of its parts are gone.
 */
using UnityEngine;

public class BlockRopeBlock : BlockBase
{
    public BlockRope BlockRope;
    public BlockRopeReward BlockRopeReward;

    public GameObject Broken01;
    public GameObject Broken02;
    public GameObject DoubleBroken;
    public Rope Rope;

    public string BrockenResourceName;

    /// <summary>
    /// Awakes the impl.
    /// </summary>
    protected override void AwakeImpl()
    {
        base.AwakeImpl();

        // Assigned after base.AwakeImpl, so BrockenResourceName is what _resourceName holds once
        // awake finishes.
        _resourceName = BrockenResourceName;
    }

    private void OnEnable()
    {
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Unlike the obstacle block, any tag except the reward's counts, not just the ball; these
        // hits play no audio and are not counted.
        if (collision.collider.CompareTag(Tag.Col_RopeReward) == false)
        {
            if (DoubleBroken.activeSelf == true)
            {
                // All three crack objects are set so only one stage shows.
                DoubleBroken.SetActive(false);
                Broken01.SetActive(true);
                Broken02.SetActive(false);

                // Effect.
                Msg_Effect msgEffect = new Msg_Effect();
                msgEffect.EffectName = EffectName.ObstacleBlockHit;
                msgEffect.Position = collision.contacts[0].point;
                SendMessage(MessageID.Effect_Play, msgEffect);
            }
            else if (Broken01.activeSelf == true)
            {
                DoubleBroken.SetActive(false);
                Broken01.SetActive(false);
                Broken02.SetActive(true);

                // Effect.
                Msg_Effect msgEffect = new Msg_Effect();
                msgEffect.EffectName = EffectName.ObstacleBlockHit;
                msgEffect.Position = collision.contacts[0].point;
                SendMessage(MessageID.Effect_Play, msgEffect);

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
        // Score.
        int brokenScore = ScoreCalculator.GetBrockenBlockScore(BlockType.Obstacle, tag, 1);
        // The count is fixed at 1, so the score is the obstacle base of 150, or 200 when a boost
        // tag broke it.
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

        // Rope physics goes off, then Fall turns on the reward's bottom trigger and disables its
        // collider.
        Rope.EnablePhysics = false;
        BlockRopeReward.Fall();
    }

    /// <summary>
    /// Remove this.
    /// </summary>
    public override void Remove()
    {
        // _removed makes repeated calls do nothing, so RemoveRopeBlock runs once.
        if(_removed == true)
        {
            return;
        }
        // BlockRope destroys its rope part and, once the reward part is also gone, its own object.
        BlockRope.RemoveRopeBlock();
        _removed = true;
    }
}
