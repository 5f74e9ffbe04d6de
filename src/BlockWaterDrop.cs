using UnityEngine;

/// <summary>
/// Block water drop.
/// </summary>
public class BlockWaterDrop : BlockBase
{
    /// <summary>
    /// The count is zero before any break, so every break scores as a single hit.
    /// </summary>
    private int _collisionCount;

    /// <summary>
    /// Raises the collision enter2 d event.
    /// </summary>
    /// <param name="collision"></param>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // A water drop breaks on the first ball hit.
        if (collision.collider.CompareTag(Tag.Col_Ball))
        {
            Broken(collision.collider.tag);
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
        int brokenScore = ScoreCalculator.GetBrockenBlockScore(BlockType.WaterDrop, tag, _collisionCount);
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
        msgEffect.EffectName = EffectName.WtaerDropBlockBoom;
        msgEffect.Position = transform.position;
        SendMessage(MessageID.Effect_Play, msgEffect);

        // Audio.
        SendMessage(MessageID.Audio_PlayFX, Audio.FX_WaterDrop_Break);
    }
}
