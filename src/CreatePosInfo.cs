/*
 * Bundles a spawn position with an NPC id, a spawn count and a spawn condition value, all set
 * through one constructor.
 */
using UnityEngine;

public struct CreatePosInfo {
    public Vector3 CreatPos;
    public int NpcId;
    public int SpawnsCount;
    public int SpawnsCondition;

    public CreatePosInfo(Vector3 CreatPos,int NpcId,int SpawnsCount,int SpawnsCondition)
    {
        this.CreatPos = CreatPos;
        this.NpcId = NpcId;
        this.SpawnsCount = SpawnsCount;
        this.SpawnsCondition = SpawnsCondition;
    }
}
