using UnityEngine;

/// <summary>
/// Trigger on a heavy bomb's blast area that breaks any block it touches.
/// </summary>
public class BlockHeavyBombBoom : MonoBehaviour
{
    /// <summary>
    /// Raises the trigger enter2 d event.
    /// </summary>
    /// <param name="collision">Collision.</param>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Colliders with no BlockBase, such as walls, are skipped.
        BlockBase block = collision.GetComponent<BlockBase>();
        if(null != block)
        {
            // The tag passed here is not a boost tag, so blocks broken by the blast get no +50
            // boost bonus.
            block.Broken(Tag.Col_HeavyBomb);
        }
    }
}
