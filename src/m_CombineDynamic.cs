/*
 * Static-batches this object's hierarchy on Awake, then removes this component.
 */
using UnityEngine;

/// <summary>
/// combine动态物体
/// </summary>
public class m_CombineDynamic : MonoBehaviour
{
   
        void Awake()
        {
            StaticBatchingUtility.Combine(this.gameObject);
            Destroy(this);
        }
    
}
