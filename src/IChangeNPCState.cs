/*
 * Lets callers read an NPC's current m_NpcState and switch its visibility on or off.
 */
using UnityEngine;

public interface IChangeNPCState {
	m_NpcState CurState { get;}
	void SetNpcVisible();
	void SetNpcInVisible();
}
