/*
 * A boss block with hit points that loses 1 HP per ball hit and 5 per hand, lollibomb, dynamite or
 * firework hit. While it survives it plays a squash-and-stretch wobble on BossImage. When HP
 * reaches zero it clamps HP to 0 and asks ScoreCalculator for a score based on the accumulated
 * collision count. It then broadcasts the score, the breakage, a big explosion effect and a sound.
 * OnCollisionEnter2D drives the damage and then spawns a hit effect whose colour comes from the
 * child sprite name.
 */
using UnityEngine ;
using DG.Tweening;
using TMPro;

public class BlockBoss : BlockBase
{
	public TextMeshPro			HPValue ;
	public Transform			BossImage ;

	private int					_collisionCount ;
	private float				_originScale ;
	private Collider2D			_col ;

	public int					HP = 1 ;

	void OnCollisionEnter2D( Collision2D collision )
	{
		if( collision.collider.CompareTag( "Col_Ball" ) )
		{
			// 衝突処理.
			Broken( collision.collider.tag ) ;

			// エフェクト.
			Msg_Effect msgEffect = new Msg_Effect() ;

			switch( _resourceName ){
				case "Gummy&Chewy_2":
					msgEffect.EffectName = "Effect_BossBlockHit_Orange" ;
				break ;
				case "Gummy&Chewy_7":
					msgEffect.EffectName = "Effect_BossBlockHit_Green" ;
				break ;
				case "Gummy&Chewy_4":
				case "Gummy&Chewy_5":
				case "Gummy&Chewy_6":
					msgEffect.EffectName = "Effect_BossBlockHit_Blue" ;
				break ;
				default:
					msgEffect.EffectName = "Effect_BossBlockHit_Pink" ;
				break ;
			}

			msgEffect.Position = collision.contacts[0].point ;
			SendMessage( MessageID.Effect_Play, msgEffect ) ;
		}
	}

	public override void Broken(string tag)
	{
		// Once HP is zero further hits do nothing, so the death messages are sent only once.
		if( 0 < HP )
		{
			BrokenImpl( tag ) ;
		}
	}

	protected override void BrokenImpl( string tag )
	{
		_collisionCount ++;

		if( tag.Equals( "Col_Hand" ) || tag.Equals( "Col_Lollibomb" ) || tag.Equals( "Col_Dynamite" ) || tag.Equals( "Col_Firework" ) )
		{
			HP -= 5 ;
			_collisionCount += 5 ;
		}
		else
		{
			HP -- ;
		}

		if( 0 >= HP )
		{
			HP = 0 ;

			// スコア.
			int score = ScoreCalculator.GetBrockenBlockScore( BlockType.Boss, tag, _collisionCount ) ;
			Msg_TextEffect msgTextEffect = new Msg_TextEffect() ;
			msgTextEffect.EffectName = "TextEffect_Score" ;
			msgTextEffect.Number = score ;
			msgTextEffect.Position = transform.position ;
			SendMessage( MessageID.TextEffect_Score_Play, msgTextEffect ) ;
			SendMessage( MessageID.Block_BrokenScore, score ) ;

			SendMessage( MessageID.Block_Broken, this ) ;

			// エフェクト.
			Msg_Effect msgEffect = new Msg_Effect() ;
			msgEffect.EffectName = "Effect_BlockBigBoom" ;
			msgEffect.Position = transform.position ;
			SendMessage( MessageID.Effect_Play, msgEffect ) ;

			SendMessage( MessageID.Audio_PlayFX, Audio.FX_Boss_Boom ) ;
		}
		else
		{
			_col.enabled = true ;

			// Killing running tweens without completing them lets a new hit restart the wobble
			// from wherever the previous one left off. Y goes to 1.1, then 0.9, then back, while X
			// does the opposite, 0.1 s per step and 0.3 s in all.
			BossImage.DOKill( false ) ;

			BossImage.DOScaleY( _originScale * 1.1f, 0.1f ).OnComplete( ()=>{
				BossImage.DOScaleY( _originScale * 0.9f, 0.1f ).OnComplete( ()=>{
					BossImage.DOScaleY( _originScale, 0.1f ) ;
				}) ;
			}) ;

			BossImage.DOScaleX( _originScale * 0.9f, 0.1f ).OnComplete( ()=>{
				BossImage.DOScaleX( _originScale * 1.1f, 0.1f ).OnComplete( ()=>{
					BossImage.DOScaleX( _originScale, 0.1f ) ;
				}) ;
			}) ;

			_broken = false ;
			SendMessage( MessageID.Audio_PlayFX, Audio.FX_Boss_Hit ) ;
		}

		// The HP label is hidden at zero rather than showing 0.
		if( 0 >= HP )
		{
			HPValue.gameObject.SetActive( false ) ;
		
		}
		else
		{
			HPValue.SetText( HP.ToString() ) ;
		}
	}

	protected override void MoveUIImpl( Vector3 position )
	{
		BossImage.DOScale( 0.35f , 0.2f ) ;
	}

	protected override void AwakeImpl()
	{
		base.AwakeImpl() ;

		HPValue.SetText( HP.ToString() ) ;

		_originScale = BossImage.localScale.x ;

		_col = GetComponent<Collider2D>() ;

		var sprite = GetComponentInChildren<SpriteRenderer>() ;
		if( null != sprite )
		{
			_resourceName = sprite.sprite.name ;
		}
	}
}
