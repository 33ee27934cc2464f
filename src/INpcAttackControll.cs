/*
 * Gives attack code an NPC's transform and info, and calls to stop, damage, unchase or remove it.
 */
using UnityEngine;

public interface INpcAttackControll {
	Transform npcTrans {get;}
	void StopAttack();
	void BeAtttacked(int value);
	m_CharactorInfo NPC_Info { get ;}
	void ForceDisChase();
	void RemoveDeadBody();
}
