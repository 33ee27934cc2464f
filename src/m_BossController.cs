/*
 * Drives one boss. Awake reads the numeric ID from the object's name, e.g. "Boss_4003" gives 4003,
 * and scales the model from character data. InitData must run before anything that uses npcInfo,
 * boss_Refresh or m_Anim. Update runs the state machine only while the game is in Run and the boss
 * is not Dead. SetNpcAttackState captures a start and target rotation, RotateToPlayer blends
 * between them and then starts Attack_1, and each attack animation event damages the player and
 * picks the next clip. FishDie pays the rewards, asks the owning m_BossRefresh to schedule the
 * next boss and clears the static HaveBossNow flag.
 */
using UnityEngine;
using System.Collections;

public class m_BossController : MonoBehaviour, INpcAttackControll, IChangeNPCState
{
    private const float ROTATE_SPEED = 100;
    private const float NPC_ATTACK_INTERVAL = 1;

    private Vector3 bornPoint;

    private m_NpcState state;

    private m_CharactorInfo npcInfo;

    private Animation m_Anim;

    private m_BossRefresh boss_Refresh;

    private int SharkID;


    private bool isLookAtPlayer = false;

    private int lastAttackIndex = 0;


    private float rotateTime = 0;

    private Quaternion originRotation;
    private Quaternion targetRotation;

    public m_CharactorInfo NpcInfo
    {
        get
        {
            return npcInfo;
        }
    }

    void Awake()
    {
        SetNpcInVisible();

        // Index 1 needs a name with at least one underscore; a name without one throws here.
        SharkID = int.Parse(gameObject.name.Split('_')[1]);

        SetFishScale(SharkID);
    }

    //因为存在减小模型尺寸的策略，所以每次生成模型时需要重新设置该怪物的尺寸
    void SetFishScale(int ID)
    {
        this.transform.localScale = (m_DataManager.Instance._Data_Charactor[ID].ModelScale) * Vector3.one;
    }

    void Update()
    {
        // A paused game or a dead boss skips the state machine entirely, so neither rotation nor
        // target switching advances.
        if (m_GameManager.gameState != GameState.Run || state == m_NpcState.Dead)
        {
            return;
        }

        StateAction(state);
    }

    /// <summary>
    /// 对状态机进行动作控制，让怪物的动画结合状态机一起动作
    /// </summary>
    /// <param name="curState"></param>
    private void StateAction(m_NpcState curState)
    {
        switch (curState)
        {
            case m_NpcState.Moving://锁定切换
                // While moving, this boss's transform is passed to m_SharkController.LockObjChange
                // on every frame.
                m_SharkController.LockObjChange(this.transform);
                break;

            case m_NpcState.Pause://攻击准备，停止，
                break;

            case m_NpcState.Attack://攻击测试

                //攻击进行中
                RotateToPlayer();


                break;
        }
    }

    /// <summary>
    /// 攻击准备函数
    /// </summary>
    public void SetNpcAttackState()
    {
        StateChanger(m_NpcState.Attack);

        // Resetting these restarts the turn from the current facing, so a repeated call starts a
        // fresh blend from wherever the boss now points.
        isLookAtPlayer = false;
        rotateTime = 0;
        originRotation = transform.rotation;

        // The cross product is perpendicular both to the vector toward the player and to the
        // boss's up axis, so this target is a quarter turn off the player direction; unlike the
        // other branch, it keeps the vertical component.
        if (gameObject.name == "Boss_1003")
        {
            //加载的时候对Boss的Y轴Rotation偏转了90° ,所以Boss3003攻击时再去偏转90°
            targetRotation = Quaternion.LookRotation(Vector3.Cross(m_SharkController.PlayerTrans.position - transform.position, transform.up)); ;
        }
        else
        {
            Vector3 dir = m_SharkController.PlayerTrans.position - transform.position;
            // Zeroing y keeps the turn horizontal, so the boss yaws toward the player without
            // pitching.
            dir.y = 0;
            targetRotation = Quaternion.LookRotation(dir);
        }
    }

    private void RotateToPlayer()
    {
        // After isLookAtPlayer is set, later frames fall through and leave the rotation alone; the
        // attack then advances only through animation events.
        if (!isLookAtPlayer)
        {

            //大于0.5s的话，就不进行转角度操作，立马转过去，并开启攻击
            if (rotateTime >= m_GameManager.LookAtToAttackTime)
            {
                // Clamping makes the Lerp factor exactly 1 on this frame, so the boss lands on
                // targetRotation. Example: with LookAtToAttackTime 0.5 and deltaTime 0.02, the
                // factor runs 0, 0.04, 0.08 … and reaches 1 after about 25 frames.
                rotateTime = m_GameManager.LookAtToAttackTime;
                isLookAtPlayer = true;

                StartAttackMethod();
            }

            transform.rotation = Quaternion.Lerp(originRotation, targetRotation, rotateTime / m_GameManager.LookAtToAttackTime);
            rotateTime += Time.deltaTime;
            return;
        }



    }

    /// <summary>
    /// 开始攻击的第一个动画
    /// </summary>
    public void StartAttackMethod()
    {
        m_Anim.CrossFade("Attack_1", 0.1f);
        // Index 1 tells ChangeDifferentAttack that the opening attack just played.
        lastAttackIndex = 1;
    }

    /// <summary>
    /// 动画结束时调用的unity事件
    /// </summary>
    public void AttackAnimationEvent()
    {
        //无论动画如何播放，只要状态机一转变到别的状态，动画就强制播放到攻击结束的地方，这样下个状态可以通过动画结束来知道下一个动画是从1开始开始的.
        if (state == m_NpcState.Dead)
        {
            m_Anim.CrossFade(AnimationName.DEAD, 0.2f, PlayMode.StopAll);
            return;
        }

        // Any state other than Dead or Attack returns to the swim loop without dealing damage.
        if (state != m_NpcState.Attack)
        {
            m_Anim.CrossFade(AnimationName.MOVE_NORMAL, 0.3f, PlayMode.StopAll);
            return;
        }

        // The product is truncated by the int cast before negation, e.g. AttackValue 50 and ratio
        // 1.25 give 62.5, then 62, then a change of -62.
        m_SharkController.Instance.ChangeHpInFight((int)(-npcInfo.AttackValue * m_FightSceneManager.npcAttackRatio));

        //如果杀死一个小鱼，说明进入攻击状态只有一半，动画播一个就结束
        if (m_SharkController.playerInfo.CurHp <= 0)
        {
            // Once the player's HP is at or below zero, the boss goes back to swimming instead of
            // choosing another attack.
            m_Anim.CrossFade(AnimationName.MOVE_NORMAL, 0.3f, PlayMode.StopAll);
            return;
        }

        // 深海恶鱼没有其他攻击动画
        if (SharkID != 1003)
        {
            ChangeDifferentAttack();
        }
    }

    //播放不同的攻击动画，根据随机结果和以前的结果进行比较
    void ChangeDifferentAttack()
    {
        // With int arguments Random.Range excludes the upper bound, so the roll is 1, 2 or 3.
        // After Attack_2 or Attack_3, the next clip is always Attack_1. Otherwise a roll of 2 or 3
        // crossfades to that clip, while a roll of 1 only records index 1 and starts no crossfade.
        int curIndex;
        bool canPlay = true;
        //如果上一个播的连续攻击1，下一个加大几率
        if (lastAttackIndex == 2 || lastAttackIndex == 3)
        {
            curIndex = 1;
        }
        else
        {
            curIndex = Random.Range(1, 4);
            if (curIndex == 1)
            {
                canPlay = false;
            }
        }

        lastAttackIndex = curIndex;
        if (canPlay)
        {
            m_Anim.CrossFade("Attack_" + curIndex, 0.2f, PlayMode.StopSameLayer);
        }
    }

    public void BeAtttacked(int attackValue)
    {
        // HP is clamped at zero and FishDie runs on the hit that crosses it. The HP bar update
        // below still receives the full attackValue, e.g. 30 HP hit for 50 shows a hit of 50 and 0
        // HP.
        npcInfo.CurHp -= attackValue;
        if (npcInfo.CurHp <= 0)
        {
            npcInfo.CurHp = 0;

            FishDie();

            m_FightUIController.Instance.fightUI.AttackHide();
            m_CameraController.Instance.ChangeState(m_CameraController.CameraStates.Idel);
        }

        m_FightUIController.Instance.fightUI.UpdateNpcHpDynamic(npcInfo, attackValue);
    }

    private void StateChanger(m_NpcState curState)
    {
        // Only Moving starts an animation. Attack leaves the clips to RotateToPlayer and
        // StartAttackMethod, and Dead changes nothing here because FishDie sets the state
        // directly.
        switch (curState)
        {
            //把状态减到最少，在保证可控的基础上
            case m_NpcState.Moving:
                state = m_NpcState.Moving;
                m_Anim.CrossFade(AnimationName.MOVE_NORMAL, 0.3f);
                break;

            case m_NpcState.Dead:

                break;

            case m_NpcState.Attack:
                state = m_NpcState.Attack;
                break;
        }
    }

    #region 对象池处理
    public void ForceDisChase()
    {
    }

    /// <summary>
    /// 重置怪物的函数，在对象池再次使用时，对怪物的参数重置
    /// </summary>
    public void ResetNpc(Vector3 bornPoint)
    {
        gameObject.SetActiveRecursively(true);
        // The spawn point is applied in the parent's space, since localPosition is used.
        transform.localPosition = bornPoint;

        //怪物已经活过来了，所以要马上重置怪物的状态为移动
        isLookAtPlayer = false;

        StateChanger(m_NpcState.Moving);
    }

    public void InitData(m_BossRefresh bossRefresh, m_CharactorInfo npcInfo)
    {
        this.npcInfo = npcInfo;
        boss_Refresh = bossRefresh;

        string FishID = gameObject.name.Split('_')[1];
        // The animated model is a child named by the bare ID, e.g. "4003" under "Boss_4003".
        m_Anim = transform.Find(FishID).GetComponent<Animation>();
    }
    #endregion
    //当怪物被杀死的时候，怪物不会完全消失，只是隐藏起来了
    //但再次使用怪物的时候，只需要重置怪物的参数就好了
    public void FishDie()
    {
        // Setting Dead first stops Update and sends any later AttackAnimationEvent to the death
        // clip.
        state = m_NpcState.Dead;

        string FishID = gameObject.name.Split('_')[1];
        if (FishID == "1003")
        {

            m_Anim.CrossFade(AnimationName.DEAD, 0.2f);

            //5s后，在3s钟以内消失
            StartCoroutine(IEBossDelayVanish(5, 3f));
        }
        else
        {
            // Other IDs are replaced by a Dead_<ID> prefab at the same pose and scale. Unity's
            // Destroy takes effect at the end of the frame, so the reward and refresh calls below
            // still run with this instance's data.
            GameObject go = Instantiate(m_ResourcesManager.LoadPrefab("Dead_" + FishID), transform.position, transform.rotation) as GameObject;
            go.transform.localScale = this.transform.localScale;

            Destroy(gameObject);
        }

        //补充玩家血量
        m_SharkController.Instance.ChangeHpInFight(npcInfo.RecoverHp);
        //杀死怪物，显示奖励
        m_GameData.UpdateCoins(npcInfo.GoldReward);
        m_FightUIController.Instance.bossRewardUI.RewardEffectShow();

        //设置Boss将会重生一个Boss
        boss_Refresh.BossRefreshCheckAndSet();
        //这个函数一定要最后被调用，因为里面会寻找下一个奖励目标
        m_SharkController.Instance.ClearTargetTransForNpcDead(this.transform);
        //如果一个怪物因为玩家技能而踢出了Attack队列，就虽然死亡了，也不执行攻击状态转到Idel状态了。而是转回了Run状态
        m_SharkController.Instance.AttackEndToIdel();

        m_BossRefresh.HaveBossNow = false;
    }

    IEnumerator IEBossDelayVanish(float delayTime, float vanishTime)
    {
        yield return new WaitForSeconds(delayTime);

        string bossID = gameObject.name.Split('_')[1];

        Material mat;
        if (bossID != "1001")
        {
            mat = transform.Find(bossID + "/Skin").gameObject.GetComponent<SkinnedMeshRenderer>().material;
        }
        else
        {
            //由于1001骨骼残缺，所以需要给骨骼加上SkinnedMeshRednerer组件才能获取材质
            mat = transform.Find(bossID + "/Bone_0").gameObject.AddComponent<SkinnedMeshRenderer>().material;
        }

        // The shader is switched before the loop so that the alpha written each frame goes to the
        // fade shader.
        mat.shader = Shader.Find("Custom/UnitFade");

        //开始Boss消失
        float timer = 0;
        while (timer < vanishTime)
        {
            Color curColor = mat.color;
            // Example: with vanishTime 3, timer 1.5 gives alpha 0.5. The loop stops once timer
            // reaches 3, and the object is then destroyed.
            curColor.a = 1 - timer / vanishTime;
            mat.color = curColor;

            timer += Time.deltaTime;
            yield return 0;
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Boss因为技能而退出了转攻击状态，那么Boss将会变成行进状态
    /// </summary>
    public void StopAttack()
    {
        StateChanger(m_NpcState.Moving);
    }

    #region 临时数据交换

    public m_NpcState CurState
    {
        get
        {
            return state;
        }
    }
    public Transform npcTrans
    {
        get
        {
            return this.transform;
        }
    }

    public m_CharactorInfo NPC_Info
    {
        get
        {
            return npcInfo;
        }
    }

    /// <summary>
    /// 由于Boss现在背雨太晒最多只有一个Boss，
    /// Boss的进攻等指令通过Boss收集的周边环境捕获后主动交互
    /// </summary>
    public void SetNpcVisible()
    {
        // Re-enabling the component resumes Update; the state is left unchanged.
        this.enabled = true;
    }
    public void SetNpcInVisible()
    {
        // The null check lets this run from Awake before the player's controller instance exists;
        // otherwise this boss is dropped as the player's target.
        m_SharkController shark = m_SharkController.Instance;
        if (shark != null)
            shark.ClearTargetTransForNpcDead(this.transform);

        // Disables the component only in the Moving state, the one a boss starts in; a boss that
        // is attacking keeps running.
        if (state == m_NpcState.Moving)
            this.enabled = false;
    }
    public void RemoveDeadBody() { }
    #endregion
}
