/*
 * An item block that explodes when a ball enters its trigger. Breaking it switches on the Boom
 * child and plays an effect, a score popup, a big camera shake and a sound. It also shows the
 * light object created in AwakeImpl. ItemEffect spins continuously from OnStartImpl, and its tween
 * is killed on disable.
 */
using UnityEngine ;
using DG.Tweening;

public class BlockDynamite : BlockBase
{
	public GameObject	Boom ;
	public Object		LightBend ;
	public Transform	ItemEffect ;

	private GameObject			_lightBendObject = null ;

	protected override void OnStartImpl()
	{
		base.OnStartImpl() ;

		ItemEffect.DOKill( false ) ;
		// FastBeyond360 with infinite loops and linear easing gives a constant full turn every 5
		// seconds.
		ItemEffect.DOLocalRotate( new Vector3( 0.0f, 0.0f, 360.0f ), 5.0f, RotateMode.FastBeyond360 ).SetEase(Ease.Linear).SetLoops(-1);
	}

	void OnDisable()
	{
		ItemEffect.DOKill( false ) ;
	}

	protected override void AwakeImpl()
	{
		base.AwakeImpl() ;

		// The light object is created once per block and parented with its local values kept, at
		// the block's centre; BrokenImpl later repositions and activates it.
		_lightBendObject = Instantiate( LightBend ) as GameObject ;
		_lightBendObject.transform.SetParent( this.transform, false ) ;
		_lightBendObject.transform.localPosition = Vector3.zero ;
	}

	void OnTriggerEnter2D( Collider2D collision )
	{
		if( collision.CompareTag( "Col_Ball" ) )
		{
			// 衝突処理.
			Broken( collision.tag ) ;
		}
	}

	void OnCollisionEnter2D( Collision2D collision )
	{
	}

	// 壊れた時処理.
	protected override void BrokenImpl( string tag )
	{
		Boom.SetActive( true ) ;
		Vector3 pos = Boom.transform.localPosition ;
		pos.z += 0.01f ;
		Boom.transform.localPosition = pos ;


		// エフェクト.
		Msg_Effect msgEffect = new Msg_Effect() ;
		msgEffect.EffectName = "Effect_DynamiteBlockBoom" ;
		msgEffect.Position = this.transform.position ;
		SendMessage( MessageID.Effect_Play, msgEffect ) ;

		// スコア.
		int score = ScoreCalculator.GetBrockenBlockScore( BlockType.Boost, tag, 1 ) ;
		Msg_TextEffect msgTextEffect = new Msg_TextEffect() ;
		msgTextEffect.EffectName = "TextEffect_Score" ;
		msgTextEffect.Number = score ;
		msgTextEffect.Position = this.transform.position ;
		SendMessage( MessageID.TextEffect_Score_Play, msgTextEffect ) ;
		SendMessage( MessageID.Block_BrokenScore, score ) ;

		// Block_Broken here carries an extra 0.1f argument.
		SendMessage( MessageID.Block_Broken, this, 0.1f ) ;

		// 爆発のカメラシェイク.
		SendMessage( MessageID.Camera_Shake_Big ) ;

		_lightBendObject.SetActive( true ) ;
		_lightBendObject.transform.position = this.transform.position ;

		SendMessage( MessageID.Audio_PlayFX, Audio.FX_BoostBoom ) ;
	}
}
