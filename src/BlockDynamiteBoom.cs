/*
 * Breaks every BlockBase its trigger touches, as a Col_Dynamite hit.
 */
using UnityEngine ;

public class BlockDynamiteBoom : MonoBehaviour
{
	void OnTriggerEnter2D( Collider2D collision )
	{
		BlockBase block = collision.GetComponent<BlockBase>() ;
		if( null != block )
		{
			block.Broken( "Col_Dynamite" ) ;
		}
	}
}
