/*
 * A boss block with hit points: each ball collision while HP remains costs it HP and shrinks the
 * whole block toward 30% of its size. While it survives it plays a squash-and-stretch reaction on
 * BossImage. When HP reaches zero it reports its score and breakage through SendMessage. AwakeImpl
 * takes the starting HP as the maximum used for scaling, so HP must be set before Awake runs.
 * Broken guards on HP, BrokenImpl applies the damage, and OnCollisionEnter2D adds a coloured hit
 * effect after each ball contact.
 */
using UnityEngine ;
using DG.Tweening;
using TMPro;

public class BlockBigBoss : BlockBase
{
	public TextMeshPro			HPValue ;
	public Transform			BossImage ;

	private int					_collisionCount ;
	private float				_originScale ;
	private int					_maxHP ;
	private Collider2D			_col ;

	public int					HP = 1 ;

	protected override void AwakeImpl()
	{
		base.AwakeImpl() ;

		HPValue.SetText( HP.ToString() ) ;

		_originScale = BossImage.localScale.x ;

		_col = GetComponent<Collider2D>() ;

		var sprite = GetComponentInChildren<SpriteRenderer>() ;
		if( null != sprite )
		{
			// _resourceName, which picks the hit effect colour below, comes from the first
			// SpriteRenderer found on this object or its children.
			_resourceName = sprite.sprite.name ;
		}

		_maxHP = HP ;
	}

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
		if( 0 < HP )
		{
			BrokenImpl( tag ) ;
		}
	}

	protected override void BrokenImpl( string tag )
	{
		_collisionCount ++;

		// Hand, Lollibomb, Dynamite and Firework hits cost 5 HP and add 6 to the collision count
		// in all (this 5 plus the 1 above). For example, HP 10 after one normal hit and then one
		// heavy hit is 4, with a count of 7.
		if( tag.Equals( "Col_Hand" ) || tag.Equals( "Col_Lollibomb" ) || tag.Equals( "Col_Dynamite" ) || tag.Equals( "Col_Firework" ) )
		{
			HP -= 5 ;
			_collisionCount += 5 ;
		}
		else
		{
			HP -- ;
		}

		// Scale runs linearly from 1.0 at full HP to 0.3 at zero. With a max of 10 and HP 4, 0.4 ×
		// 0.7 + 0.3 = 0.58. Negative HP is clamped, so overkill cannot go below 0.3.
		float scale = ((float)Mathf.Max( HP, 0 ) / (float)_maxHP) * 0.7f + 0.3f ;
		transform.localScale = Vector3.one * scale ;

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
	}
}
