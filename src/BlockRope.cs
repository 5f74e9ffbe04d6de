using UnityEngine;

/// <summary>
/// Holds a rope block and its reward, and destroys itself once both are gone.
/// </summary>
public class BlockRope : BlockBase
{
    public GameObject RopeBlock;
    public GameObject RewardBlock;

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    private void OnEnable()
    {
    }

    /// <summary>
    /// Removes the reward block.
    /// </summary>
    public void RemoveRewardBlock()
    {
        if(null != RewardBlock)
        {
            // Each part is nulled after Destroy so RemoveCheck can see it is gone and a second
            // call does nothing.
            Destroy(RewardBlock);
            RewardBlock = null;
        }
        RemoveCheck();
    }

    /// <summary>
    /// Removes the rope block.
    /// </summary>
    public void RemoveRopeBlock()
    {
        if (null != RopeBlock)
        {
            Destroy(RopeBlock);
            RopeBlock = null;
        }
        RemoveCheck();
    }

    /// <summary>
    /// Removes the check.
    /// </summary>
    private void RemoveCheck()
    {
        // Removes the container only after both the rope block and the reward have been removed.
        if(null == RewardBlock && null == RopeBlock)
        {
            Destroy(gameObject);
        }
    }
}
