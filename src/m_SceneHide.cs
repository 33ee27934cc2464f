/*
 * Trims the scene by quality level in Awake and then static-batches the CombinedObj hierarchy.
 * Worst removes the 2_Normal and 3_Close groups, and Low removes 3_Close. Worst, Low and Medium
 * also swap to the simple water, hide the bubbles and switch off both depth boards. High changes
 * nothing.
 */
using UnityEngine;

//用于隐藏不同场景的游客以便在游戏较卡顿时提升游戏性能
public class m_SceneHide : MonoBehaviour
{

    public static bool isProjectorShow = false;

    [SerializeField]
    private GameObject blackBoard;
    [SerializeField]
    private GameObject whiteBoard;

    private Transform combinedTrans;
    void Awake()
    {
        combinedTrans = transform.Find("CombinedObj");
        HideObjectsWhileUsingWorstPhone();

        // Batching runs only after the quality switch has issued its removals.
        StaticBatchingUtility.Combine(combinedTrans.gameObject);
    }

	//全部删除话，会影响后面的组合 所以注释#region方法体内部的。
	#region 删除后，影响组合的方法
    void HideObjectsWhileUsingWorstPhone()
    {
        switch (QualityManager.CurrentQuality)
        {
             case Quality.Worst:
			 // 2_Normal is looked up without a null check, so the Worst level needs it under
			 // CombinedObj; 3_Close may be absent.
			 Destroy(combinedTrans.Find("2_Normal").gameObject);
             Transform closeScene = combinedTrans.Find("3_Close");
             if (closeScene != null)
             {
                 Destroy(closeScene.gameObject);
             }
			 #region 这些方法因为没有贴图，不会影响组合。
             ChangeSimpleWaterEffect();
             HideSceneBubble();
             HideDepthEffect();
			 #endregion
             break;
             case Quality.Low:
             closeScene = combinedTrans.Find("3_Close");
             if (closeScene != null)
             {
                 Destroy(closeScene.gameObject);
             }
             ChangeSimpleWaterEffect();
             HideSceneBubble();
             HideDepthEffect();
             break;
            case Quality.Medium:
			#region 这些方法因为没有贴图，不会影响组合。
			HideDepthEffect();
            HideSceneBubble();
            ChangeSimpleWaterEffect(); 
			#endregion
                break;
            case Quality.High:
                break;
        }
    }
	#endregion
void HideDepthEffect()
    {
        // Both boards are assigned in the inspector and are only deactivated, not destroyed.
        blackBoard.active = false;
        whiteBoard.active = false;
    }

    void HideSceneBubble()
    {
        transform.Find("Scene_Bubble").gameObject.SetActiveRecursively(false);
    }

    void ChangeSimpleWaterEffect()
    {
        transform.Find("waterPlane_Up").gameObject.SetActiveRecursively(false);
        transform.Find("Daylight Simple Water_Up").gameObject.SetActiveRecursively(true);
    }
}
