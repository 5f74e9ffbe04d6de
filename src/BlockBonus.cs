/*
 * A bonus block that takes a random sprite from the pool and scales up from zero after a random
 * delay of up to 0.3 s. The first ball entering its trigger awards a Bonus score and plays a
 * colour-matched burst and a score popup at the ball's position. It then destroys the object and
 * sends a sound message.
 */
using UnityEngine ;
using DG.Tweening ;

public class BlockBonus : MessageListener
{
	private SpriteRenderer		_spriteRenderer ;	// ブロック
	private bool 				_destroy = false ;

	private float				_originScale = 1.0f ;

	protected override void AwakeImpl()
	{
		base.AwakeImpl() ;

		_spriteRenderer = GetComponent<SpriteRenderer>() ;
		_spriteRenderer.sprite = BlockAndBallSpritePool.GetRandom() ;
		_originScale = transform.localScale.x ;
	}

	void Start()
	{
		transform.localScale = Vector3.zero ;
		transform.DOScale( _originScale, 0.2f ).SetDelay( Random.Range(0.0f,0.3f) ) ;
	}

	void OnTriggerEnter2D( Collider2D collision )
	{
		// Destroy takes effect at the end of the frame, so this flag stops a second trigger in the
		// same frame from scoring twice.
		if( _destroy )
		{
			return ;
		}

		if( collision.CompareTag( "Col_Ball" ) )
		{
			int score = ScoreCalculator.GetBrockenBlockScore( BlockType.Bonus, tag, 1 ) ;
			Msg_Effect msgEffect = new Msg_Effect() ;
			msgEffect.EffectName = GetBoomEffectName() ;
			msgEffect.Position = collision.transform.position ;
			SendMessage( MessageID.Effect_Play, msgEffect ) ;
			Msg_TextEffect msgTextEffect = new Msg_TextEffect() ;
			msgTextEffect.EffectName = "TextEffect_Score" ;
			msgTextEffect.Number = score ;
			msgTextEffect.Position = collision.transform.position ;
			SendMessage( MessageID.TextEffect_Score_Play, msgTextEffect ) ;
			SendMessage( MessageID.Block_BrokenScore, score ) ;
			
			Destroy( gameObject ) ;
			_destroy = true ;

			SendMessage( MessageID.Audio_PlayFX, Audio.FX_NormalBlock_Break ) ;
		}
	}

	/// <summary>
	/// Maps the sprite name to a burst colour; names not listed, and the Chocolate names, get the
	/// default Effect_BlockBoom.
	/// </summary>
	public string GetBoomEffectName()
	{
		string boomName = "Effect_BlockBoom";
		switch( _spriteRenderer.sprite.name ){
		case "Chocolate_1":
		case "Chocolate_2":
		case "Chocolate_3":
		case "Chocolate_4":
			boomName = "Effect_BlockBoom";
			break ;
		case "Gummy&Chewy_1":
		case "Gummy&Chewy_3":
		case "Lollipop_2":
		case "Lollipop_4":
		case "Hard_3":
		case "Hard_4":
			boomName = "Effect_BlockBoomRed";
			break ;
		case "Gummy&Chewy_2":
		case "Lollipop_1":
			boomName = "Effect_BlockBoomOrange";
			break ;
		case "Gummy&Chewy_4":
		case "Lollipop_3":
		case "Hard_1":
			boomName = "Effect_BlockBoomBlue";
			break ;
		}
		return boomName;
	}
}
