/*
 * Two calls that set and clear an NPC's lock state.
 */
using UnityEngine;

public interface INpcLockerChange {
	void SetNpcLock();
	void SetNpcUnLock();
}
