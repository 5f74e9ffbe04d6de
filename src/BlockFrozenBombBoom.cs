/*
 * Calls FrozenBlock on every BlockBase whose collider enters this object's trigger.
 */
using UnityEngine ;

public class BlockFrozenBombBoom : MonoBehaviour
{
	void OnEnable()
	{
	}

	void OnTriggerEnter2D( Collider2D collision )
	{
		BlockBase block = collision.GetComponent<BlockBase>() ;
		if( null != block )
		{
			block.FrozenBlock() ;
		}
	}
}
