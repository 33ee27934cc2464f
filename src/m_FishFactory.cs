/*
 * Spawns and recycles ordinary fish and task fish around the player. Awake builds 38 FishPool
 * children from the scene's Pos_0 to Pos_37 data and loads the spawn weights. Each Update first
 * recycles random fish beyond 110 units, then adds at most one random fish toward the cap, then
 * keeps both task slots filled while the task target is a small fish. Spawn points sit 90 units
 * out horizontally from the player and are rejected if they are too near the water surface or if a
 * ray to them hits the masked layers. Inactive fish wait per ID in randomSpareList and are reused
 * before a new model is instantiated.
 */
using UnityEngine;
using System.Collections.Generic;


public class m_FishFactory : MonoBehaviour
{
    private const int posCount = 38;

    //生成怪物
    private const float MAX_GENERATE_COUNT = 10;
    private const float REFRESH_HEIGHT = 5;
    private const float REFRESH_RADIUS = 90;
    private const float REMOVE_RADIUS = 110;

    //设置出生点时的压线变量
    private const float DISTANCE_OFFSET_TO_WATER_PLANE = 5;//确保怪物的攻击点和鲨鱼的vincent在水面以下
    /// <summary>
    /// Used as the layer mask for the spawn raycast.
    /// </summary>
    private const int RAY_CAST_LAYER = 459008;

    private const int TASK_FISH_COUNT = 2;

    private FishPool[] fishPools;

    public Dictionary<int, List<m_NpcController>> randomSpareList = new Dictionary<int, List<m_NpcController>>();
    public List<m_NpcController> curRandomNpcList = new List<m_NpcController>();

    private Transform randomRefresh;
    private RefreshCondition[] refreshInfo;
    private int randomRereshCount;

    /// 任务小鱼相关
    private int taskSharkID;
    private bool isSmallFish;

    private m_NpcController[] taskFishs;//任务中小鱼最多只有两个小鱼，所以在这边最多刷新两个任务小鱼,这个小鱼组以固定位置存储任务小鱼刷新的位置

    private void Awake()
    {
        InitData();

        // Example: REFRESH_RATIO 0.5 gives (int)(10 * 0.5) = 5 live random fish; the cast
        // truncates, so 0.55 also gives 5.
        randomRereshCount = (int)(MAX_GENERATE_COUNT * m_GameManager.REFRESH_RATIO);

    }

    // Update is called once per frame
    void Update()
    {
        RemoveFishOutOfRange();
        RefreshUpdate();
        RefreshTaskFish();
    }

    void InitData()
    {
        // The scene key combines level and shark, e.g. level 2 with shark 1001 gives 21001.
        Data_Scene curData = m_DataManager.Instance._Data_Scene[m_GameData.Level * 10000 + m_GameData.CurSharkID];

        fishPools = new FishPool[posCount];

        System.Type type = curData.GetType();
        for (int i = 0; i < fishPools.Length; i++)
        {
            GameObject go = new GameObject("Fish_" + i.ToString());
            Transform goTrans = go.transform;
            goTrans.parent = transform;
            goTrans.localPosition = Vector3.zero;
            goTrans.localEulerAngles = Vector3.zero;
            goTrans.localScale = Vector3.one;

            FishPool fish = go.AddComponent<FishPool>();

            // Reflection reads the public field named Pos_<i>. The data must therefore have every
            // field from Pos_0 to Pos_37, otherwise GetField returns null and GetValue throws.
            CreatePosInfo posInfo = (CreatePosInfo)type.GetField("Pos_" + i).GetValue(curData);

            fish.InitiateData(posInfo);

            fishPools[i] = fish;
        }

        randomRefresh = new GameObject("RandomRefresh").transform;
        randomRefresh.parent = transform;
        randomRefresh.localPosition = Vector3.zero;

        refreshInfo = m_DataManager.Instance._Data_Refresh[m_GameData.CurSharkID].RefreshWeight;

        UpdateTaskSharkID(m_TaskManager.Instance.InitTaskSharkID);

        taskFishs = new m_NpcController[TASK_FISH_COUNT];
        // Registering this callback lets later task changes retarget RefreshTaskFish.
        m_TaskManager.Instance.updateTaskID = UpdateTaskSharkID;
    }

    /// <summary>
    /// 移除所有玩家距离太远的怪物
    /// </summary>
    void RemoveFishOutOfRange()
    {
        for (int i = 0; i < curRandomNpcList.Count; i++)
        {
            float distanceSqr = m_Tools.GetDistanceSqr(curRandomNpcList[i].npcTrans.position, m_SharkController.PlayerTrans.position);
            //玩家距离怪物的距离大于所设置的最大距离，要进行清结
            if (distanceSqr > REMOVE_RADIUS * REMOVE_RADIUS)
            {
                RemoveRandomFish(curRandomNpcList[i]);
            }
        }
    }

    /// <summary>
    /// 移除任意一个普通小鱼
    /// </summary>
    public void RemoveRandomFish(m_NpcController npc)
    {
        // The name is the bare numeric ID set in GenerateNewFish. The list for that ID already
        // exists, because GetFishFromPool creates it before the first fish of that ID is made.
        int FishID = int.Parse(npc.gameObject.name);

        randomSpareList[FishID].Add(npc);
        curRandomNpcList.Remove(npc);

        npc.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// 刷新更新函数
    /// </summary>
    private void RefreshUpdate()
    {
        //刷新怪物逻辑
        if (curRandomNpcList.Count < randomRereshCount)
        {
            //刷新怪物,-1代表不是刷新任务怪物
            RefreshOneFish(GetGenerateID(), -1);
        }
    }

    /// <summary>
    /// 刷新某个ID怪物，taskIndex为任务怪物
    /// </summary>
    private void RefreshOneFish(int ID, int taskID)
    {
        Vector3 genrateDir = GetGenerateDir();

        // A rejected point spawns nothing on this frame; the next Update rolls a new point.
        if (CheckPosCanRefresh(genrateDir))
        {
            if (ID / 1000 == 8)
            {
                GetFishFromPool(ID, genrateDir, taskID);
            }
            else
            {
                GetFishFromPool(ID, genrateDir, taskID);
            }
        }
    }

    /// <summary>
    /// 根据刷新比例获得刷新的怪物的ID
    /// </summary>
    /// <returns></returns>
    private int GetGenerateID()
    {
        // Random.value lies in [0, 1], and the first entry whose weight is at or above it wins.
        // For example, weights 0.2, 0.6, 1.0 with a roll of 0.45 pick the second ID. A roll above
        // every weight returns 0.
        float weight = Random.value;
        for (int i = 0; i < refreshInfo.Length; i++)
        {
            if (weight <= refreshInfo[i].weight)
            {
                return refreshInfo[i].Id;
            }
        }
        //如果权重计算完毕都没有找到，那么错误，返回0
        return 0;
    }

    /// <summary>
    /// 根据生成的半径的单位圆生成刷新的方向
    /// </summary>
    private Vector3 GetGenerateDir()
    {
        //产生半径为REFRESH_RADIUS的平面坐标
        Vector2 pos = Random.insideUnitCircle.normalized * REFRESH_RADIUS;

        //玩家高度+水面下近期高度
        Vector3 genrateDir = new Vector3(pos.x, Random.Range(-1f, 1f) * REFRESH_HEIGHT, pos.y);
        // Normalizing puts the point on the circle's edge, so each spawn is exactly 90 units away
        // horizontally, with a height offset between -5 and +5.
        return genrateDir;
    }

    /// <summary>
    /// 检查该点相对于鲨鱼的位置是否能生成，能刷新返回true，不能刷新返回false
    /// </summary>
    private bool CheckPosCanRefresh(Vector3 dir)
    {
        //y轴偏移量太大的不生成
        if (m_SharkController.PlayerTrans.position.y + dir.y >= m_CameraController.Instance.WaterHeight - DISTANCE_OFFSET_TO_WATER_PLANE)
        {
            // Example: a player at y -20 with WaterHeight 0 gives a limit of -5, so an offset of
            // +5 lands at -15 and passes. A player at y -8 rejects any offset of +3 or more.
            return false;
        }

        //生成的鲨鱼不会与地形相交
        bool iscanRespawn = !Physics.Raycast(m_SharkController.PlayerTrans.position, dir.normalized, dir.magnitude, RAY_CAST_LAYER);
        // The ray runs from the player along the offset for exactly its length, so any masked
        // collider between the player and the point rejects the point.
        return iscanRespawn;
    }

    /// <summary>
    /// 获取可以生成的怪物
    /// </summary>
    private void GetFishFromPool(int ID, Vector3 bornDir, int taskIndex)
    {
        Vector3 genratePos = m_SharkController.PlayerTrans.position + bornDir;

        m_NpcController curFish = null;
        // There are three cases: reuse the first spare of this ID, make a new fish when the list
        // is empty, or create the list the first time the ID appears.
        if (randomSpareList.ContainsKey(ID))
        {
            if (randomSpareList[ID].Count != 0)
            {
                curFish = randomSpareList[ID][0];
                curFish.ResetNpc(genratePos, GetNpcInfo(ID), false);
                randomSpareList[ID].Remove(curFish);
            }
            else
            {
                curFish = GenerateNewFish(ID, genratePos);
            }

        }
        else
        {
            randomSpareList.Add(ID, new List<m_NpcController>());
            curFish = GenerateNewFish(ID, genratePos);
        }

        // A taskIndex of -1 marks a random fish; 0 or 1 fills that task slot.
        if (taskIndex == -1)
        {
            curRandomNpcList.Add(curFish);
        }
        else
        {
            taskFishs[taskIndex] = curFish;
        }
        curFish.ResetNpc(genratePos, GetNpcInfo(ID), false);
        curFish.ChangeBornPoint(genratePos);
    }

    /// <summary>
    /// 当对象池中怪物池中无怪物时，新需要生成一个新的怪物，并进行组件添加和初始化
    /// </summary>
    private m_NpcController GenerateNewFish(int ID, Vector3 bornPoint)
    {
        // The new fish is parented under RandomRefresh and named with the bare ID, and its
        // animated model is the child with the same name.
        GameObject go = Instantiate(m_ResourcesManager.LoadCharactorModel(ID)) as GameObject;

        //ID在当前怪物池不含，所以首先实例化该怪物，并对怪物进行初始化
        string fishID = ID.ToString();
        go.name = fishID;
        Transform goTrans = go.transform;
        goTrans.parent = randomRefresh;
        m_NpcController curFish = go.AddComponent<m_NpcController>();

        //如果是鲨鱼的话，监听事件正常运行
        goTrans.Find(fishID).gameObject.AddComponent<m_AnimationEvent>();
        curFish.InitData(null, GetNpcInfo(ID), bornPoint);

        if (ID != 1001)
        {
            goTrans.Find(fishID + "/Skin").gameObject.AddComponent<VisibleController>(); ;
        }
        else//需要找到Mesh的位置，在注意一点事1001的网格是前面那个骨骼上
        {
            goTrans.Find(fishID + "/Bone_0").gameObject.AddComponent<VisibleController>();
        }

        return curFish;
    }

    /// <summary>
    /// 通过该ID获得怪物信息
    /// </summary>
    public m_CharactorInfo GetNpcInfo(int ID)
    {
        Data_Charactor curData = m_DataManager.Instance._Data_Charactor[ID];
        return new m_CharactorInfo
        {
            MaxHp = curData.BaseHP,
            CurHp = curData.BaseHP,
            MoveSpeed = curData.MoveSpeed,
            AttackValue = curData.BaseAttack,
            Level = curData.Level,
            RecoverHp = curData.RecoverHP,
            GoldReward = curData.GoldReward,
            AttackDistance = curData.AttackDistance,
        };
    }

    #region 任务怪物

    private void UpdateTaskSharkID(int sharkID)
    {
        taskSharkID = sharkID;
        // Integer division makes IDs 8000 to 8999 small fish; only for those does RefreshTaskFish
        // spawn task fish.
        if (sharkID / 1000 == 8)
        {
            isSmallFish = true;
        }
        else
        {
            isSmallFish = false;
        }
    }

    /// <summary>
    /// 刷新任务怪物
    /// </summary>
    private void RefreshTaskFish()
    {
        if (!isSmallFish) return;

        for (int i = 0; i < taskFishs.Length; i++)
        {
            // An empty slot is refilled through RefreshOneFish, which spawns nothing if the point
            // is rejected. A filled slot beyond 110 units is recycled and then refilled on a later
            // frame.
            if (taskFishs[i] == null)
            {
                RefreshOneFish(taskSharkID, i);
            }
            else
            {
                float distanceSqr = m_Tools.GetDistanceSqr(taskFishs[i].npcTrans.position, m_SharkController.PlayerTrans.position);
                if (distanceSqr > REMOVE_RADIUS * REMOVE_RADIUS)
                {
                    RemoveTaskFish(i);
                }
            }
        }
    }

    /// <summary>
    /// 移除在杀死任务小鱼后，杀死小鱼时调用的移除action函数
    /// </summary>
    /// <param name="targetFish"></param>
    public void RemoveDeadTaskFish(m_NpcController targetFish)
    {
        int ID = int.Parse(targetFish.gameObject.name);

        for (int i = 0; i < taskFishs.Length; i++)
        {
            //在任务小鱼池里存储的任务小鱼置为null
            if (taskFishs[i] == targetFish)
            {
                taskFishs[i] = null;
            }
        }

        // The fish returns to its ID's spare list, so the next random or task spawn of that ID
        // reuses it.
        randomSpareList[ID].Add(targetFish);
        targetFish.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// 移出任务小鱼池子中某个特定的任务小鱼
    /// </summary>
    public void RemoveTaskFish(int taskIndex)
    {
        m_NpcController taskFish = taskFishs[taskIndex];

        int ID = int.Parse(taskFish.gameObject.name);
        taskFishs[taskIndex] = null;

        randomSpareList[ID].Add(taskFish);

        taskFish.gameObject.SetActiveRecursively(false);
    }
    #endregion
}
