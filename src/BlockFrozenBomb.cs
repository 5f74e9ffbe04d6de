/*
 * A countdown bomb block: each BallAll_Collision_Bottom message lowers CountdownNumber. The step
 * that lands on zero hides the counter and detonates the bomb through Frozen, which enables the
 * Boom child and plays the frozen effect, a small camera shake and a sound. A direct ball hit
 * breaks it through BrokenImpl instead, which awards a FrozenBomb score but does not enable Boom.
 * Both paths show the light object built in AwakeImpl.
 */
using UnityEngine ;
using DG.Tweening;
using TMPro;

public class BlockFrozenBomb : BlockBase
{
	public TextMeshPro	Countdown ;
	public GameObject	Boom ;
	public Object		LightBend ;
	public Transform	ItemEffect ;

	private GameObject			_lightBendObject = null ;
	public int CountdownNumber = 3 ;

	protected override void OnStartImpl()
	{
		base.OnStartImpl() ;

		ItemEffect.DOKill( false ) ;
		ItemEffect.DOLocalRotate( new Vector3( 0.0f, 0.0f, 360.0f ), 5.0f, RotateMode.FastBeyond360 ).SetEase(Ease.Linear).SetLoops(-1);

		Countdown.SetText( CountdownNumber.ToString() ) ;
	}

	void OnDisable()
	{
		ItemEffect.DOKill( false ) ;
	}

	protected override void AwakeImpl()
	{
		base.AwakeImpl() ;

		_lightBendObject = Instantiate( LightBend ) as GameObject ;
		_lightBendObject.transform.SetParent( this.transform, false ) ;
		_lightBendObject.transform.localPosition = Vector3.zero ;
		_lightBendObject.transform.localScale = Vector3.one ;
	}

	/// <summary>
	/// Registering here is what makes the countdown advance; without it CheckCountdown never runs.
	/// </summary>
	protected override void AddMessageListener()
	{
		base.AddMessageListener() ;

		AddListener( MessageID.BallAll_Collision_Bottom ) ;
	}

	protected override void OnMessage( MessageID msgID, object sender, object data )
	{
		base.OnMessage( msgID, sender, data ) ;

		switch( msgID )
		{
			case MessageID.BallAll_Collision_Bottom:
				CheckCountdown() ;
				break ;
		}
	}

	void OnCollisionEnter2D( Collision2D collision )
	{
		if( collision.collider.CompareTag( "Col_Ball" ) )
		{
			// 衝突処理.
			Broken( collision.collider.tag ) ;
		}
	}

	// 壊れた時処理.
	protected override void BrokenImpl( string tag )
	{
		// エフェクト.
		Msg_Effect msgEffect = new Msg_Effect() ;
		msgEffect.EffectName = "Effect_AddBlockBoom" ;
		msgEffect.Position = this.transform.position ;
		SendMessage( MessageID.Effect_Play, msgEffect ) ;

		// スコア.
		int score = ScoreCalculator.GetBrockenBlockScore( BlockType.FrozenBomb, tag, 1 ) ;
		Msg_TextEffect msgTextEffect = new Msg_TextEffect() ;
		msgTextEffect.EffectName = "TextEffect_Score" ;
		msgTextEffect.Number = score ;
		msgTextEffect.Position = this.transform.position ;
		SendMessage( MessageID.TextEffect_Score_Play, msgTextEffect ) ;
		SendMessage( MessageID.Block_BrokenScore, score ) ;

		SendMessage( MessageID.Block_Broken, this ) ;

		_lightBendObject.SetActive( true ) ;
		_lightBendObject.transform.position = this.transform.position ;

		SendMessage( MessageID.Audio_PlayFX, Audio.FX_AddItem_Break ) ;
	}

	// 起爆.
	void Frozen()
	{
		Boom.SetActive( true ) ;
		Vector3 pos = Boom.transform.localPosition ;
		pos.z += 0.01f ;
		Boom.transform.localPosition = pos ;


		// エフェクト.
		Msg_Effect msgEffect = new Msg_Effect() ;
		msgEffect.EffectName = "Effect_FrozenBombBoom" ;
		msgEffect.Position = this.transform.position ;
		SendMessage( MessageID.Effect_Play, msgEffect ) ;

		// Block_Broken is sent with an extra 0.05f argument and no score message, unlike
		// BrokenImpl.
		SendMessage( MessageID.Block_Broken, this, 0.05f ) ;

		// 爆発のカメラシェイク.
		SendMessage( MessageID.Camera_Shake_Small ) ;

		_lightBendObject.SetActive( true ) ;
		_lightBendObject.transform.position = this.transform.position ;

		SendMessage( MessageID.Audio_PlayFX, Audio.FX_Frozen ) ;
	}

	// カウントダウン確認.
	void CheckCountdown()
	{
		// With a start of 3, the messages show 2, then 1, and the third detonates. Only the exact
		// step to 0 fires, so later messages just take the count negative.
		CountdownNumber -- ;

		if( 0 == CountdownNumber )
		{
			// 起爆.
			Countdown.gameObject.SetActive( false ) ;

			Frozen() ;
		}
		else
		{
			Countdown.transform.DOKill( false ) ;
			// The new number is written only after the 0.2 s grow finishes, and the 0.5 s-delayed
			// shrink back to 1.0 is queued separately. DOKill first stops a previous pulse from
			// overlapping.
			Countdown.transform.DOScale( 1.4f, 0.2f ).OnComplete( ()=>{
				Countdown.SetText( CountdownNumber.ToString() ) ;
				SendMessage( MessageID.Audio_PlayFX, Audio.FX_FrozenCountdown ) ;
			}) ;
			Countdown.transform.DOScale( 1.0f, 0.2f ).SetDelay( 0.5f ) ;
		}
	}
}
