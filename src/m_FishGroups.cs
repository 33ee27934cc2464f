/*
 * Moves a group anchor around its spawn point and keeps a pool of m_SmallFishAI members. Initiate
 * must run first: it stores the spawn info and speed, then calls ResetGroups, which moves every
 * spare fish back into fishList and resets each member at the anchor. While the game is in Run,
 * Update hops the anchor to a nearby point and waits as long as a slowed fish would need to swim
 * that hop. RemoveSmallFish parks a fish in spareList, and RefreshFish refills the group once it
 * shrinks to a threshold.
 */
using UnityEngine;
using System.Collections.Generic;

public class m_FishGroups : MonoBehaviour
{
    private const float sphereToRectangleRatio = 1.5f;//单位球转换为长方体的系数
    private const float distanceCloseSqr = 1.0f;    //与目标位置相近的距离平方

    #region 公共数值
    private const float EscapeDistance = 5.0f;       //玩家距离多近要逃离次级集团
    private const float fishGroupAttenuation = 0.25f;//团体行走速度衰减系数

    public const float EscapeWeight = 1000.0f;       //逃跑系统加的权重，用于保证此要素小权重大
    #endregion

    private float changeTimer = 0.0f;//定时器
    private float timeToChange = 0;


    //小鱼群的组件，切换时影响小鱼群怪物自己的组件
    private m_CharactorInfo npcInfo;

    private Vector3 targetPos;
    private Vector3 lastPos;

    //为了保证鱼的密度，加入小鱼群的刷新定位器
    private CreatePosInfo createPosInfo;

    //鱼组编号
    public int groupID;

    public List<m_SmallFishAI> fishList = new List<m_SmallFishAI>();

    //备用的鱼
    public List<m_SmallFishAI> spareList = new List<m_SmallFishAI>();

    //主要参数
    public float keepDistance = 15;		//保持距离
    public float keepWeight = 100;
    public float targetCloseDistance = 20;	//靠近距离判定
    public float moveWeight = 100;
    public float targetWeight = 1.25f;
    public float randomWeight = 1;

    /// <summary>
    /// 鱼游动的点
    /// </summary>
    public Vector3 CreatePos
    {
        get
        {
            return createPosInfo.CreatPos;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_GameManager.gameState != GameState.Run)
        {
            return;
        }

        FishMovePosChange();
    }

    /// <summary>
    /// 群移动的函数
    /// </summary>
    public void FishMovePosChange()
    {
        //刷新某个点后，过比目的地目标点大一点的时间再刷新下一个点,保证鱼游的均匀
        if (changeTimer >= timeToChange)
        {
            // Example: a hop of 4 units with MoveSpeed 8 waits 4 / (8 * 0.25) = 2 seconds. On the
            // first call both timers are 0, so the first hop happens at once.
            changeTimer = 0.0f;
            CheckAndGetNewTargetPos();

            transform.position = targetPos;
            timeToChange = (targetPos - lastPos).magnitude / (npcInfo.MoveSpeed * fishGroupAttenuation);
            lastPos = targetPos;
        }
        else
        {
            changeTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// 检查并刷新新的目标点
    /// </summary>
    public void CheckAndGetNewTargetPos()
    {
        // Each horizontal offset is -1, 0 or 1, because the integer Random.Range excludes 2, which
        // gives nine candidate points. For example, NpcMoveRadius 3 with rolls (1, -1) gives an
        // offset of (2, 0, -2). The height stays at the spawn point's y.
        targetPos = createPosInfo.CreatPos + new Vector3(Random.Range(-1, 2), 0, Random.Range(-1, 2)) / sphereToRectangleRatio * m_GameManager.NpcMoveRadius;
        // Rerolling on a match keeps each hop nonzero, so timeToChange never comes out as 0 after
        // the first hop.
        if (targetPos == lastPos)
        {
            CheckAndGetNewTargetPos();
        }
    }

    /// <summary>
    /// 各种外围数据的初始化
    /// </summary>
    public void Initiate(CreatePosInfo createPosInfo, m_CharactorInfo npcInfo)
    {
        this.createPosInfo = createPosInfo;
        targetPos = transform.position;
        this.npcInfo = npcInfo;
        lastPos = createPosInfo.CreatPos;

        ResetGroups();
    }

    /// <summary>
    /// 重置群组数据
    /// </summary>
    public void ResetGroups()
    {
        // Unlike the world position set in FishMovePosChange, this places the anchor relative to
        // its parent.
        transform.localPosition = createPosInfo.CreatPos;

        // Walking backward keeps the remaining indices valid while items are removed.
        for (int i = spareList.Count - 1; i >= 0; i--)
        {
            fishList.Add(spareList[i]);
            spareList.RemoveAt(i);
        }

        for (int i = 0; i < fishList.Count; i++)
        {
            fishList[i].ResetNpc(transform.position);
        }
    }

    /// <summary>
    /// 移除某个小鱼到备用池子中
    /// </summary>
    public void RemoveSmallFish(m_SmallFishAI fish)
    {
        fishList.Remove(fish);
        spareList.Add(fish);
        fish.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// 重新生成小鱼
    /// </summary>
    public void RefreshFish()
    {
        // Example: SpawnsCondition 6 with REFRESH_RATIO 0.5 refills once 3 or fewer fish remain,
        // restoring every spare and resetting all members at the anchor.
        if (fishList.Count <= (int)(createPosInfo.SpawnsCondition * m_GameManager.REFRESH_RATIO))
        {
            ResetGroups();
        }
    }

    //小鱼刷新时的点
    public Vector3 targetPosition
    {
        get
        {
            return this.transform.position;
        }
    }
}
