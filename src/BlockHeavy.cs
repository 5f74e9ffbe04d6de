using UnityEngine;

/// <summary>
/// Heavy Block.
/// </summary>
public class BlockHeavy : BlockBase
{
    /// <summary>
    /// Raises the collision enter2 d event.
    /// </summary>
    /// <param name="collision">Collision.</param>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Effect.
        Msg_Effect msgEffect = new Msg_Effect();
        // Hitting a heavy block only plays a wall-hit effect and sound; it is never broken from
        // here, since breaking comes only through BrokenImpl.
        msgEffect.EffectName = EffectName.WallHit;
        msgEffect.Position = collision.contacts[0].point;
        SendMessage(MessageID.Effect_Play, msgEffect);

        // Audio.
        SendMessage(MessageID.Audio_PlayFX, Audio.FX_Wall_Hit);
    }

    /// <summary>
    /// Brokens the impl.
    /// </summary>
    /// <param name="tag"> Broken collision tag.</param>
    protected override void BrokenImpl(string tag)
    {
        // Score.
        int brokenScore = ScoreCalculator.GetBrockenBlockScore(BlockType.Heavy, tag, 1);
        // Heavy blocks always score as one hit, so with a boost tag the score is 200 + 50 = 250
        // and never gets the repeat-hit multiplier.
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
        // The block is reported broken before its effect and sound are played.
        msgEffect.EffectName = EffectName.NormalBlockBoom;
        msgEffect.Position = transform.position;
        SendMessage(MessageID.Effect_Play, msgEffect);

        // Audio.
        SendMessage(MessageID.Audio_PlayFX, Audio.FX_ObstacleBlock_Break);
    }
}
