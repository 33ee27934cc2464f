/*
 * Looks on the parent for an m_NpcController, then an m_SharkController, then an m_BossController.
 * It chains the attack callback of the first one found with a matching attack sound into one
 * delegate. AttackSharkEffect calls that delegate, and PlayTailEffect plays the tail sound
 * directly.
 */
using UnityEngine;

public class m_AnimationEvent : MonoBehaviour
{
    m_NpcController npcController;
    m_SharkController sharkController;
    m_BossController bossController;

    System.Action attackSharkHandler;

    private void Awake()
    {
        npcController = transform.parent.GetComponent<m_NpcController>();

        if (npcController == null)
        {
            sharkController = transform.parent.GetComponent<m_SharkController>();
            if (sharkController == null)
            {
                bossController = transform.parent.GetComponent<m_BossController>();
                if (bossController != null)
                {
                    // The boss and NPC branches use the enemy attack sound; only the shark branch
                    // uses PlayAttackEffect.
                    attackSharkHandler += bossController.AttackAnimationEvent;
                    attackSharkHandler += m_AudioManager.Instance.EnemyAttackEffect;
                }
            }
            else
            {
                attackSharkHandler += sharkController.PlayerAttackAnimationEvent;
                attackSharkHandler += m_AudioManager.Instance.PlayAttackEffect;
            }
        }
        else
        {
            attackSharkHandler += npcController.AttackAnimationEvent;
            attackSharkHandler += m_AudioManager.Instance.EnemyAttackEffect;
        }
    }

    void PlayTailEffect()
    {
        m_AudioManager.Instance.PlayTaillEffect();
    }
	
    void AttackSharkEffect()
    {
        // The delegate stays null when the parent has none of the three controllers, so the call
        // then does nothing.
        if (attackSharkHandler != null)
        {
            attackSharkHandler();
        }
    }
}
