/*
 * Pool of blood components whose clones come from the prefab loaded under the name Blood_Npc.
 */
using UnityEngine;

public class BloodPool : BasePool<PoolObj_Blood>
{
     public BloodPool()
         : base()
     {
     }

     protected override void InitPool()
     {
         prefab = m_ResourcesManager.LoadPrefab("Blood_Npc");
     }
}
