/*
 * Breakable block that can carry up to two ice layers; each ball hit removes one layer, and a hit
 * on a bare block breaks it. Ball collisions step the state from DoubleFrozen to Frozen to bare,
 * then call Broken, which leads to BrokenImpl. _collisionCount counts every ice hit plus the final
 * break, and that total sets the score multiplier in ScoreCalculator. The break effect colour
 * comes from the block's resource name, and FrozenBlock can restore both ice layers while the
 * block is still intact.
 */
using UnityEngine;

public class BlockNormal : BlockBase
{
    private int _collisionCount;
    public GameObject DoubleFrozen;
    public GameObject Frozen;

    /// <summary>
    /// Raises the collision enter2 d event.
    /// </summary>
    /// <param name="collision"></param>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Only ball contacts count; contacts with any other tag leave the block unchanged.
        if (collision.collider.CompareTag(Tag.Col_Ball))
        {
            // The thickest layer is checked first, so one contact removes exactly one layer.
            if (DoubleFrozen.activeSelf)
            {
                // Trace.
                _collisionCount++;

                // Swapping the double-ice object for the single one is how the remaining ice is
                // tracked; no separate field holds it.
                DoubleFrozen.SetActive(false);
                Frozen.SetActive(true);

                // Effect.
                Msg_Effect msgEffect = new Msg_Effect();
                msgEffect.EffectName = EffectName.IceBlockHit;
                msgEffect.Position = collision.contacts[0].point;
                SendMessage(MessageID.Effect_Play, msgEffect);

                // Audio.
                SendMessage(MessageID.Audio_PlayFX, Audio.FX_IceBlock_Hit);
            }
            else if (Frozen.activeSelf)
            {
                // Trace
                _collisionCount++;

                Frozen.SetActive(false);

                // Effect.
                Msg_Effect msgEffect = new Msg_Effect();
                msgEffect.EffectName = EffectName.IceBlockHit;
                msgEffect.Position = collision.contacts[0].point;
                SendMessage(MessageID.Effect_Play, msgEffect);

                // Audio.
                SendMessage(MessageID.Audio_PlayFX, Audio.FX_IceBlock_Hit);
            }
            else
            {
                // With no ice left the block breaks, passing the ball's tag, which earns no boost
                // bonus in ScoreCalculator.
                Broken(collision.collider.tag);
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
        _collisionCount++;

        // Score.
        int brokenScore = ScoreCalculator.GetBrockenBlockScore(BlockType.Normal, tag, _collisionCount);
        // _collisionCount includes this break, so with a ball tag a bare block scores 100, one
        // that lost one ice layer 120 (count 2) and one that lost two 150 (count 3), since
        // BlockType.Normal falls to the default base of 100.
        Msg_TextEffect msgTextEffecr = new Msg_TextEffect();
        msgTextEffecr.EffectName = TextEffectName.Score;
        msgTextEffecr.Number = brokenScore;
        msgTextEffecr.Position = transform.position;
        SendMessage(MessageID.TextEffect_Score_Play, msgTextEffecr);
        // The same number goes out twice: as a floating text effect and as a Block_BrokenScore
        // message.
        SendMessage(MessageID.Block_BrokenScore, brokenScore);

        // Common.
        SendMessage(MessageID.Block_Broken, this);

        // Effect.
        Msg_Effect msgEffect = new Msg_Effect();
        // The effect varies with _resourceName; see GetBoomEffectName.
        msgEffect.EffectName = GetBoomEffectName();
        msgEffect.Position = transform.position;
        SendMessage(MessageID.Effect_Play, msgEffect);

        // Audio.
        SendMessage(MessageID.Audio_PlayFX, Audio.FX_NormalBlock_Break);
    }

    /// <summary>
    /// Gets the boom effect name.
    /// </summary>
    /// <returns>The boom effect name.</returns>
    public string GetBoomEffectName()
    {
        // Kept when _resourceName matches no case, including a null name, since a switch on a null
        // string matches no case label.
        string effectName = EffectName.NormalBlockBoom;
        switch (_resourceName)
        {
            // The Chocolate names map to the same effect as the default, so they behave like any
            // unlisted name.
            case "Chocolate_1":
            case "Chocolate_2":
            case "Chocolate_3":
            case "Chocolate_4":
                {
                    effectName = EffectName.NormalBlockBoom;
                }
                break;
            case "Gummy&Chewy_1":
            case "Gummy&Chewy_3":
            case "Hard_3":
            case "Hard_4":
            case "Lollipop_2":
            case "Lollipop_4":
                {
                    effectName = EffectName.BlockBoomRed;
                }
                break;
            case "Gummy&Chewy_2":
            case "Lollipop_1":
                {
                    effectName = EffectName.BlockBoomOrange;
                }
                break;
            case "Gummy&Chewy_4":
            case "Hard_1":
            case "Lollipop_3":
                {
                    effectName = EffectName.BlockBoomBlue;
                }
                break;
        }
        return effectName;
    }

    /// <summary>
    /// Frozens the block.
    /// </summary>
    public override void FrozenBlock()
    {
        // A broken block is left alone; otherwise both layers come back whatever ice remained, and
        // _collisionCount is not reset, so earlier hits still raise the later score.
        if (_broken == false)
        {
            DoubleFrozen.SetActive(true);
            Frozen.SetActive(false);
        }
    }
}
