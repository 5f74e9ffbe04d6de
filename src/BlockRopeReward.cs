/*
 * Rope-hung reward that scores when it reaches a bottom trigger. Fall, called by the rope block
 * when it breaks, turns on BottomTrigger and disables this collider; a later trigger contact
 * tagged Col_Bottom breaks the reward. Breaking freezes its body, destroys the rope and scores as
 * a drop block.
 */
using UnityEngine;

public class BlockRopeReward : BlockBase
{
    public BlockRope BlockRope;
    public Rope Rope;
    public GameObject BottomTrigger;

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
    }

    /// <summary>
    /// Raises the trigger enter2 d event.
    /// </summary>
    /// <param name="collision"></param>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        string tag = collision.tag;
        // Only the bottom tag breaks it; that tag earns no boost bonus, so the score is the
        // drop-block base of 200.
        if (tag.Equals(Tag.Col_Bottom) == true)
        {
            Broken(tag);
        }

    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
    }

    protected override void BrokenImpl(string tag)
    {
        // A kinematic body and identity rotation keep the reward still and upright once its rope
        // is destroyed.
        GetComponent<Rigidbody2D>().isKinematic = true;
        Destroy(Rope.gameObject);
        transform.localRotation = Quaternion.identity;


        // Score.
        int brokenScore = ScoreCalculator.GetBrockenBlockScore(BlockType.DropBlock, tag, 1);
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
        msgEffect.EffectName = EffectName.AddBlockBoom;
        msgEffect.Position = transform.position;
        SendMessage(MessageID.Effect_Play, msgEffect);
    }

    public override void Remove()
    {
        if (_removed == true)
        {
            return;
        }
        // Guarded by _removed so the parent is told only once.
        BlockRope.RemoveRewardBlock();
        _removed = true;
    }

    public void Fall()
    {
        BottomTrigger.gameObject.SetActive(true);
        GetComponent<Collider2D>().enabled = false;
    }
}
