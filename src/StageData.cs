/*
 * Describes a stage as a list of blocks, each with resource ID, position and scale.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stage data.
/// </summary>
public class StageData
{
    public class BlockInfo
    {
        public int ResourceID;
        public Vector2 Position;
        public float Scale;
    }

    public List<BlockInfo> BlockInfoList;
}
