/*
 * A boss block that splits when destroyed. On death it spawns ChildDivision copies of ChildObject,
 * each with a share of the maximum HP, a smaller scale and one less NodeCount, so splitting stops
 * once NodeCount reaches 0. Children are configured through SetChild, which glides them out from
 * the parent's position with collisions off and enables collisions only after the move. Damage
 * takes 1 HP per ball hit and 5 per hand, lollibomb, dynamite or firework hit, and Wave gives the
 * squash-and-stretch reaction.
 */
using UnityEngine ;
using DG.Tweening;
using TMPro;

public class BlockDivisionBoss : BlockBase
{
	public TextMeshPro			HPValue ;
	public Transform			BossImage ;
	public Object				ChildObject ;

	private int					_collisionCount ;
	private float				_originScale ;
	private int					_maxHP ;
	private Collider2D			_col ;

	public int					HP = 1 ;
	public int					ChildDivision = 4 ;
	public int					NodeCount = 2 ;

	public float	Size = 1.0f ;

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

		_maxHP = HP ;
	}

	/// <summary>
	/// Expects AwakeImpl to have run on the new instance, since it uses _col. The collider stays
	/// off for 0.52 s, just past the 0.5 s move, so the child takes no collisions mid-flight; then
	/// Wave plays and collisions resume.
	/// </summary>
	public void SetChild( int hp, int division, int nodeCount, Vector3 movePos, float scale, float size )
	{
		// _maxHP is reset too, so the child's own split divides its new HP, not the original.
		_maxHP = HP = hp ;
		Size = size ;

		transform.localScale = Vector3.one * scale ;
		ChildDivision = division ;
		NodeCount = nodeCount ;

		HPValue.SetText( HP.ToString() ) ;
		_col.enabled = false ;
		transform.DOLocalMove( movePos, 0.5f ) ;
	    DOVirtual.DelayedCall( 0.52f, () => { 
			Wave() ; 
			_col.enabled = true ;
		}, false ) ;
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
				case "Gummy&Chewy_10":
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

			// 子供を再生成.
			if( 0 < NodeCount )
			{
				GameObject child ;
				Vector3 pos = transform.localPosition ;
				// Children shrink by ChildDivision/10: with 4 children each gets 0.4 of this
				// block's scale and Size. The quadrant offset is 0.6 × that size, so Size 1 gives
				// an offset of 0.24 on both axes.
				float scale = transform.localScale.x * (ChildDivision / 10.0f) ;
				float size = Size * (ChildDivision / 10.0f) ;

				Vector3 offset = Vector3.one * (size * 0.6f) ;

				for( int i = 0; i < ChildDivision; i++ )
				{
					child = Instantiate( ChildObject ) as GameObject ;
					child.name = "child+[" + NodeCount + "]" + i ;
					child.transform.localPosition = transform.localPosition ;
					pos = transform.localPosition ;

					// Only a division of 4 spreads children into the four diagonal quadrants; any
					// other count leaves every child's target at this block's position.
					if( 4 == ChildDivision )
					{
						switch( i )
						{
							case 0:
								pos.x += offset.x ;
								pos.y += offset.y ;
								break ;
							case 1:
								pos.x -= offset.x ;
								pos.y += offset.y ;
								break ;
							case 2:
								pos.x += offset.x ;
								pos.y -= offset.y ;
								break ;
							case 3:
								pos.x -= offset.x ;
								pos.y -= offset.y ;
								break ;
						}
					}
					else if( 2 == ChildDivision )
					{
					}

					child.transform.SetParent( transform.parent, false ) ;
					// Integer division with a floor of 1: a max of 20 split 4 ways gives 5 HP
					// each, and a max of 3 gives 1 rather than 0.
					child.GetComponent<BlockDivisionBoss>().SetChild(
						Mathf.Max( 1, _maxHP / ChildDivision ) ,
						ChildDivision,
						NodeCount - 1,
						pos,
						scale,
						size
					) ;
				}
			}
		}
		else
		{
			_col.enabled = true ;

			_broken = false ;

			Wave() ;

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
		transform.DOScale( 0.16f, 0.2f ) ;
	}

	/// <summary>
	/// Y scales to 1.1, then 0.9, then back while X does the opposite, 0.1 s per step. Killing
	/// earlier tweens first keeps overlapping hits from fighting over the scale.
	/// </summary>
	void Wave()
	{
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
	}

	void Start()
	{
	}
}
