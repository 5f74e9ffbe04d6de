/*
 * A block that the ball can break only once a Block_CaseRemoveNumber message has reported a count
 * of at least Number; until then ball hits are ignored. Each such message also swaps its sprite
 * between EnableImage and DisableImage, so the look follows the last reported count.
 */
using UnityEngine ;

public class BlockCase : BlockBase
{
	public int					Number ;
	public Sprite				EnableImage ;
	public Sprite				DisableImage ;

	private int					_collisionCount ;
	private int					_currentRemoveNumber ;

	void OnCollisionEnter2D( Collision2D collision )
	{
		if( collision.collider.CompareTag( "Col_Ball" ) )
		{
			// Both this check and the sprite choice use >=. For example, with Number 3 a reported
			// count of 2 keeps the block unbreakable and 3 unlocks it.
			if( _currentRemoveNumber >= Number )
			{
				// 衝突処理.
				Broken( collision.collider.tag ) ;
			}
		}
	}

	protected override void BrokenImpl( string tag )
	{
		_collisionCount ++ ;

		// スコア.
		int score = ScoreCalculator.GetBrockenBlockScore( BlockType.Case, tag, _collisionCount ) ;
		Msg_TextEffect msgTextEffect = new Msg_TextEffect() ;
		msgTextEffect.EffectName = "TextEffect_Score" ;
		msgTextEffect.Number = score ;
		msgTextEffect.Position = transform.position ;
		SendMessage( MessageID.TextEffect_Score_Play, msgTextEffect ) ;
		SendMessage( MessageID.Block_BrokenScore, score ) ;

		SendMessage( MessageID.Block_Broken, this ) ;

		// エフェクト.
		Msg_Effect msgEffect = new Msg_Effect() ;
		msgEffect.EffectName = "Effect_WtaerDropBlockBoom" ;
		msgEffect.Position = transform.position ;
		SendMessage( MessageID.Effect_Play, msgEffect ) ;

		SendMessage( MessageID.Audio_PlayFX, Audio.FX_WaterDrop_Break ) ;
	}

	protected override void AwakeImpl()
	{
		base.AwakeImpl() ;
	}

	protected override void AddMessageListener()
	{
		base.AddMessageListener() ;

		AddListener( MessageID.Block_CaseRemoveNumber ) ;
	}

	protected override void OnMessage( MessageID msgID, object sender, object data )
	{
		base.OnMessage( msgID, sender, data ) ;

		switch( msgID )
		{
			// ブロックが滴った数が通知された.
			case MessageID.Block_CaseRemoveNumber:
				// 格納.
				_currentRemoveNumber = (int)data ;
				// The cast unboxes, so the message data must be a boxed int.
				if( _currentRemoveNumber >= Number )
				{
					GetComponent<SpriteRenderer>().sprite = EnableImage ;
				}
				else
				{
					GetComponent<SpriteRenderer>().sprite = DisableImage ;
				}
				break ;
		}
	}
}
