/*
 * Spawns bosses one at a time in the fixed order of the bossID array. Awake spawns the first boss.
 * When a boss dies, its controller calls BossRefreshCheckAndSet, which advances the index and
 * starts a 40-second timer that Update counts before RefreshBoss spawns the next boss. After the
 * fourth boss dies, nothing more is spawned. Each spawn is parented here at local zero and
 * receives m_BossController, m_AnimationEvent on its model child and VisibleController on its
 * mesh, and the spawn sets the static curBossID and HaveBossNow.
 */
using UnityEngine;

public class m_BossRefresh : MonoBehaviour
{
    private const float REFRESH_TIME = 40;
    public static int curBossID;

    private int curBossIndex;
    private float timer;

    private bool isRefreshingTiming;

    private readonly int[] bossID = { 1003, 4003, 5003, 5005 };

	
	public static bool HaveBossNow = false;

	// Use this for initialization
	void Awake ()
    {
        //刷新第一只Boss
        RefreshBoss(0);
	}
	
	// Update is called once per frame
	void Update ()
    {	
        //定时器循环
        TimerLoop();
	}

    /// <summary>
    /// 定时循环器
    /// </summary>
    private void TimerLoop()
    {
        if (isRefreshingTiming)
        {
            // Example: after a death, timer grows by deltaTime until it reaches 40. The flag is
            // cleared before spawning, so the next frame does not spawn again.
            if (timer >= REFRESH_TIME)
            {
                isRefreshingTiming = false;
                RefreshBoss(curBossIndex);
            }
            else
            {
                timer += Time.deltaTime;
            }
        }
    }

    //小鱼的随机刷新是在工厂中，大鱼的刷新则是自己在管理，小鱼刷新的时候不会继承游戏物体的坐标，
    //而大鱼却会继续游戏物体的作用，所以每隔40秒刷新大鱼的时候需要自己实例化后，需要设置位置
    //在刷新XX秒后，暂时不要刷新，需要等待杀死了这个怪兽，再去重新刷
    private void RefreshBoss(int index)
    {
        int bossID = this.bossID[index];
        curBossID = bossID;
        GameObject go = Instantiate(m_ResourcesManager.LoadCharactorModel(bossID), transform.position, transform.rotation) as GameObject;
        // m_BossController parses its ID and child paths from the name "Boss_<ID>".
        go.name = "Boss_" + bossID.ToString();

        Transform goTrans = go.transform;
        goTrans.parent = transform;
        goTrans.localPosition = Vector3.zero;

        //加载的时候对Boss的Y轴Rotation偏转了90° 
        if (bossID == 1003)
        {
            goTrans.localEulerAngles = Vector3.up * (-90);
        }
        else
        {
            goTrans.localEulerAngles = Vector3.zero;
        }
        m_BossController bossController = go.AddComponent<m_BossController>();

        //因为boss的动画是该模型子的子，所以利用事件需要添加在动画模型中
        //小鱼的动画因为是和模型在同一个物体上，所以和m_BossController 不同，需要分开添加脚本。
        goTrans.Find(bossID.ToString()).gameObject.AddComponent<m_AnimationEvent>();
        // InitData must come before ResetNpc, because ResetNpc starts the move animation through
        // the m_Anim that InitData looks up.
        bossController.InitData(this, GetBossInfo(bossID));
        bossController.ResetNpc(Vector3.zero);

        if (bossID != 1001)
        {
            goTrans.Find(bossID + "/Skin").gameObject.AddComponent<VisibleController>(); ;
        }
        else//需要找到Mesh的位置，在注意一点事1001的网格是前面那个骨骼上
        {
            goTrans.Find(bossID + "/Bone_0").gameObject.AddComponent<VisibleController>();
        }

		HaveBossNow = true;

    }

    private m_CharactorInfo GetBossInfo(int fishID)
    {
        Data_Charactor curData = m_DataManager.Instance._Data_Charactor[fishID];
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

    /// <summary>
    /// 每次定时器的刷新从0开始
    /// </summary>
    private void StartTimer()
    {
        isRefreshingTiming = true;
        timer = 0;
    }

    /// <summary>
    /// 在刷新boss的时候，需要去设置下一个boss做准备
    /// </summary>
    public void BossRefreshCheckAndSet()
    {
        // Indexes run from 0 to 3: from 2 the index moves to 3 and the timer starts for the last
        // boss, and at 3 the call does nothing.
        if (curBossIndex < bossID.Length - 1)
        {
            curBossIndex++;
            StartTimer();
        }
        else
        {
            return;
        }
    }
}
