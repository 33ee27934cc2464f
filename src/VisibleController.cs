/*
 * Picks which component on its grandparent object receives visibility changes, based on that
 * grandparent's name. It then forwards Unity's became-visible and became-invisible renderer events
 * to that component through IChangeNPCState.
 */
using UnityEngine;

/// <summary>
/// Trigger container controller
/// </summary>
public class VisibleController : MonoBehaviour
{
    IChangeNPCState changeState;

    void Awake()
    {
        GameObject parent = transform.parent.parent.gameObject;
        //Boss
        if (parent.name.Split('_')[0] == "Boss")
        {
            changeState = parent.GetComponent<m_BossController>();

        }//QuadtreeEnemy
        else if (parent.name[0] == '8')
        {
            changeState = parent.GetComponent<m_SmallFishAI>() as IChangeNPCState;
            //判断是否带血条刷的怪
            if (changeState == null)
            {
                changeState = parent.GetComponent<m_NpcController>();
            }
        }//others
        else
        {
            changeState = parent.GetComponent<m_NpcController>();
        }
    }

    void OnBecameVisible()
    {
        changeState.SetNpcVisible();
    }

    void OnBecameInvisible()
    {
        changeState.SetNpcInVisible();
    }


}
