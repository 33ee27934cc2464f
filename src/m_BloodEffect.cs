using UnityEngine;
/// <summary>
/// 血液效果
/// </summary>
public class m_BloodEffect : MonoBehaviour
{
    /// <summary>
    /// 血液效果开始时间
    /// </summary>
    const float BloodStartTime = 0.2f;
    /// <summary>
    /// 血液效果结束时间
    /// </summary>
    const float BloodEndTime = 0.2f;
    /// <summary>
    /// 血液效果停留时间
    /// </summary>
    const float BloodStayTime = 0.3f;
    /// <summary>
    /// 血液效果是否被开启
    /// </summary>
    bool isBloodShow = false;
    /// <summary>
    /// 血液效果计时器
    /// </summary>
    float bloodTimer = 0f;
    /// <summary>
    /// 血液效果材质
    /// </summary>
    Material mat;
	// Use this for initialization
	void Awake ()
    {
        InitData();
	}
    void Update()
    {
        BloodUpdate();
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    private void InitData()
    {
        // Reading .material gives this renderer its own copy, so _CurAlpha changes do not affect
        // other objects.
        mat = GetComponent<MeshRenderer>().material;
    }
    /// <summary>
    /// 血液效果更新函数
    /// </summary>
    private void BloodUpdate()
    {
        if (isBloodShow)
        {
            // Alpha holds at 1 for 0.2 seconds of frame time, then jumps to 0 with no fade.
            if (bloodTimer < BloodStartTime)//开始
            {
                bloodTimer += Time.deltaTime;
            }
            else//结束
            {
                mat.SetFloat("_CurAlpha", 0f);
                isBloodShow = false;
            }
        }
    }
    /// <summary>
    /// 开始血液播放函数
    /// </summary>
    public void StartBloodEffect()
    {
        if (QualityManager.CurrentQuality != Quality.Low)//低质量没有血液效果
        {
            // Ignored while already showing, so a second hit does not restart the 0.2 second
            // window.
            if (!isBloodShow)
            {
                bloodTimer = 0;
                gameObject.active = true;
                isBloodShow = true;
                mat.SetFloat("_CurAlpha", 1f);
            }
        }
    }
}
