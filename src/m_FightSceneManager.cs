/*
 * Runs a fight scene. On Init it spawns the player shark chosen by the current shark id, places
 * the shark and the camera follower at a random spawn point, resets the session data and switches
 * the music. Each frame, Update advances five separate timers: survival bonus growth, the
 * eat-combo break, the lock arrow's facing, the temporarily lowered NPC attack rate and the
 * interval that arms an advertisement. Other code calls in through CheckEatFishContinue, LockShow,
 * LockHide and CheckCanShowUpgradeAdsAndShowIt. It reads back the combo gold multiplier and the
 * static references such as sharkFollower and MoveMaxHeight.
 */
using UnityEngine;

public class m_FightSceneManager : m_MonoSingleton<m_FightSceneManager>
{
    private const float CHANGE_ATTACK_TIME = 90;
    private const float FACTOR_INCREMENT = 0.1f;
    private const float MAX_FACTOR = 1;
    private const float FACTOR_INCREMENT_TIME = 20;
    private const float EAT_BREAK_TIME = 5;
    private const float lockScale = 2;
    private const float ADS_DELTA_TIME = 40;

    /// <summary>
    /// 鱼潮生成总速度的比例（乘）
    /// </summary>
    public static float npcAttackRatio = 1f;

    [SerializeField]
    private Transform waterPlane;
    [SerializeField]
    private Transform cameraFollower;
    [SerializeField]
    private Transform[] BornPoints;
    public m_FishFactory fishFactory;
    [HideInInspector]
    public m_SharkController sharkController;
    public m_PlayerController playerController;
    [HideInInspector]
    public m_SharkOffset sharkOffset;

    private readonly Vector3 playerDistanceOffsetWithCamera = new Vector3(0, -0.8f, 2.5f);
    private readonly Vector3 lookPointPos = new Vector3(0, 0.5f, 0);

    private bool isStartAttackTimer;
    public static m_CharactorInfo playerInfo;
    public static m_SharkFollower sharkFollower;
    public static int MoveMaxHeight;

    private float scaleValue;

    private float curAttackTimer;

    private bool willChangeSurvivalFactor = true;
    private float factorTimer;

    private bool isEatTimerRun;
    private float eat_Timer;
    private int countinueEatCount;

    private Transform mainCameraTrans;

    private Transform lockArrow;
    private bool isLockShow;

    private float adsTimer;
    private bool willShowAds;

    private void Update()
    {
        SurvivalFactorChange();
        EatTimerUpdate();
        LockLevelTowardsCam();
        ChangeAttackValueToNormal();
        AdsUpdate();
    }

    protected override void Init()
    {
        base.Init();
        // InitData must run first, because it sets sharkFollower and the camera transform that
        // InitScene and LockLevelTowardsCam use.
        InitData();
        InitScene();

        GenerateLockArrow();

        m_GameData.ResetNewGameData();
        m_AudioManager.Instance.ChangeMainBgm(m_AudioManager.MainBgm.Water);
        // Parents the audio manager to the main camera so its sources move with the view.
        m_AudioManager.Instance.SetFollowTrans(Camera.main.transform);

        InitAttackValueRatio();
    }

    #region 初始化
    private void InitData()
    {
        // The water plane's y is truncated toward zero by the int cast, so 12.7 becomes 12, and
        // the result is published in the static MoveMaxHeight.
        MoveMaxHeight = (int)waterPlane.position.y;
        sharkFollower = cameraFollower.GetComponent<m_SharkFollower>();
        mainCameraTrans = m_CameraController.Instance.transform;
        adsTimer = 0;
        willShowAds = false;
    }

    private void InitScene()
    {
        CreatePlayer();
        ResetPlayerState();
        sharkController.ShowModel();
    }

    /// <summary>
    /// 生成玩家
    /// </summary>
    private void CreatePlayer()
    {
        // Instantiates the model for CurSharkID. The prefab must already carry an
        // m_SharkController, because that component is fetched with GetComponent, not added.
        GameObject playerObj = Instantiate(m_ResourcesManager.LoadCharactorModel(m_GameData.CurSharkID)) as GameObject;


        playerObj.name = "Player";
        m_Tools.ChangeObjsLayer(playerObj.transform, 11);


        // Looks up the child whose name is the shark id as text, so id 1002 finds "1002"; without
        // such a child, Find returns null and this line throws.
        sharkOffset = playerObj.transform.Find(m_GameData.CurSharkID.ToString()).gameObject.AddComponent<m_SharkOffset>();

        playerObj.AddComponent<m_Animator>();
        playerController = playerObj.AddComponent<m_PlayerController>();

        sharkController = playerObj.GetComponent<m_SharkController>();

        playerObj.transform.Find(m_GameData.CurSharkID.ToString()).gameObject.AddComponent<m_AnimationEvent>();

        sharkController.playerController = playerController;
    }

    /// <summary>
    /// 重置玩家状态
    /// </summary>
    private void ResetPlayerState()
    {
        // With int bounds, Random.Range excludes the upper bound, so any index from 0 to Length-1
        // can be picked; BornPoints needs at least one entry.
        int index = Random.Range(0, BornPoints.Length);

        Transform BornPoint = BornPoints[index];
        //相机
        cameraFollower.transform.position = BornPoint.position - playerDistanceOffsetWithCamera;
        // The follower starts at the spawn point minus the camera offset along world axes, which
        // is 0.8 above and 2.5 back along world z, and it takes the spawn point's rotation.
        cameraFollower.eulerAngles = BornPoint.eulerAngles;

        //鲨鱼
        GameObject sharkObj = sharkController.gameObject;
        // The shark takes the spawn position with zero rotation, and its scale is set before the
        // follow points are placed because their offsets are divided by that scale.
        sharkObj.transform.localPosition = BornPoint.position;
        sharkObj.transform.localEulerAngles = Vector3.zero;

        SetSharkScale();    //设置Scale

        //followPoint;
        GameObject followPoint = GameObject.Find("followPoint");
        // An existing followPoint is found by name and reused, so repeated resets do not create
        // duplicates.
        if (followPoint == null)
        {
            followPoint = new GameObject("followPoint");
        }
        followPoint.transform.parent = sharkObj.transform;
        // Dividing by the scale cancels the parent's scale. With scale 2, the local offset (0,
        // 0.4, -1.25) becomes 0.8 up and 2.5 behind in world distance, measured along the shark's
        // own axes.
        followPoint.transform.localPosition = -playerDistanceOffsetWithCamera / scaleValue;
        followPoint.transform.localEulerAngles = Vector3.zero;

        //lookPoint
        GameObject lookPoint = GameObject.Find("lookAtPoint");
        if (lookPoint == null)
        {
            lookPoint = new GameObject("lookAtPoint");
        }
        lookPoint.transform.parent = sharkObj.transform;
        lookPoint.transform.localPosition = lookPointPos / scaleValue;

        //Set Follower
        sharkFollower.SetFollowTarget(followPoint.transform, lookPoint.transform);
    }

    /// <summary>
    /// 设置鲨鱼缩放
    /// </summary>
    private void SetSharkScale()
    {
        // ModelScale is read from the character table entry keyed by CurSharkID and applied
        // equally on all three axes.
        scaleValue = m_DataManager.Instance._Data_Charactor[m_GameData.CurSharkID].ModelScale;
        sharkController.transform.localScale = Vector3.one * scaleValue;
    }

    private void InitAttackValueRatio()
    {
        // While the rating flag is not set, NPCs attack at half rate for the first 90 seconds of
        // the fight; otherwise they start at the normal rate of 1.
        if (!m_PlayerPrefsManager.HasRate)
        {
            npcAttackRatio = 0.5f;
            isStartAttackTimer = true;
            curAttackTimer = 0;
        }
        else
        {
            npcAttackRatio = 1;
            isStartAttackTimer = false;
        }
    }
    #endregion

    /// <summary>
    /// 改变受击值到正常
    /// </summary>
    private void ChangeAttackValueToNormal()
    {
        if (isStartAttackTimer)
        {
            curAttackTimer += Time.deltaTime;

            // After more than CHANGE_ATTACK_TIME seconds, the rate returns to 1 and this timer
            // stays off for the rest of the scene.
            if (curAttackTimer > CHANGE_ATTACK_TIME)
            {
                isStartAttackTimer = false;
                npcAttackRatio = 1;
            }
        }
    }

    #region 生存包增益
    /// <summary>
    /// 生存包突变
    /// </summary>
    private void SurvivalFactorChange()
    {
        // Time counts only while the state is Run and the shark is not dead. After each 20 seconds
        // of that time, the survival factor grows by 0.1, and growth stops once
        // Mathf.Approximately reports it equal to 1, roughly ten steps from the reset value 0.
        if (willChangeSurvivalFactor && m_GameManager.gameState == GameState.Run && m_SharkController.curState != m_SharkState.Dead)
        {
            if (factorTimer > FACTOR_INCREMENT_TIME)
            {
                factorTimer = 0;
                m_GameData.survivalFator += FACTOR_INCREMENT;
                willChangeSurvivalFactor = !Mathf.Approximately(m_GameData.survivalFator, MAX_FACTOR);
            }
            else
            {
                factorTimer += Time.deltaTime;
            }
        }
    }
    #endregion

    #region 连续吃鱼增益
    public int CotinueEatGoldRatio
    {
        get
        {
            int ratio;

            // Maps the combo count to a gold multiplier in tiers of two eats: 0–1 gives 1, 2–3
            // gives 2, 4–5 gives 4, 6–7 gives 6, and 8 or more gives 8. The fifth eat, for
            // example, gives a multiplier of 4.
            if (countinueEatCount < 2)
            {
                ratio = 1;
            }
            else if (countinueEatCount < 4)
            {
                ratio = 2;
            }
            else if (countinueEatCount < 6)
            {
                ratio = 4;
            }
            else if (countinueEatCount < 8)
            {
                ratio = 6;
            }
            else
            {
                ratio = 8;
            }

            return ratio;
        }
    }

    /// <summary>
    /// 连续吃鱼计时器更新
    /// </summary>
    private void EatTimerUpdate()
    {
        // The break timer advances only while the game runs and the shark is in a moving state;
        // more than EAT_BREAK_TIME seconds of that without an eat resets the combo.
        if (isEatTimerRun && m_GameManager.gameState == GameState.Run && m_SharkController.IsMovingState)
        {
            if (eat_Timer > EAT_BREAK_TIME)
            {
                ResetContinueEatReference();
            }
            else
            {
                eat_Timer += Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// 吃鱼
    /// </summary>
    public void CheckEatFishContinue()
    {
        // The first eat only starts the timer, and each later eat restarts the 5-second window, so
        // the combo lasts as long as eats keep coming.
        if (!isEatTimerRun)
        {
            isEatTimerRun = true;
        }
        else
        {
            eat_Timer = 0;
        }

        countinueEatCount++;

        // The UI multiplier is set only at the counts where CotinueEatGoldRatio moves to a new
        // tier, so both always show the same value.
        if (countinueEatCount == 2)
        {
            m_FightUIController.Instance.rewardEffect.RewardMutibleSet(2);
        }
        else if (countinueEatCount == 4)
        {
            m_FightUIController.Instance.rewardEffect.RewardMutibleSet(4);
        }
        else if (countinueEatCount == 6)
        {
            m_FightUIController.Instance.rewardEffect.RewardMutibleSet(6);
        }
        else if (countinueEatCount == 8)
        {
            m_FightUIController.Instance.rewardEffect.RewardMutibleSet(8);
        }
    }

    /// <summary>
    /// Clears the combo count and timer and sets the UI multiplier display back to 0.
    /// </summary>
    public void ResetContinueEatReference()
    {
        isEatTimerRun = false;
        eat_Timer = 0;
        countinueEatCount = 0;
        m_FightUIController.Instance.rewardEffect.RewardMutibleSet(0);
    }
    #endregion

    #region 锁定箭头
    private void GenerateLockArrow()
    {
        // The arrow is created once, inactive; LockShow and LockHide only reparent it and switch
        // it on or off.
        lockArrow = (Instantiate(m_ResourcesManager.LoadPrefab("LockArrow")) as GameObject).transform;
        lockArrow.gameObject.SetActiveRecursively(false);
    }

    public void LockShow(Transform npcParent)
    {
        isLockShow = true;
        lockArrow.gameObject.SetActiveRecursively(true);

        // Attaches the arrow to the target's child named LockPoint, at zero offset and a uniform
        // scale of 2 in that parent's space.
        lockArrow.parent = npcParent.transform.Find("LockPoint");
        lockArrow.localPosition = Vector3.zero;
        lockArrow.localScale = Vector3.one * lockScale;
        lockArrow.localEulerAngles = Vector3.zero;
    }

    public void LockHide()
    {
        isLockShow = false;
        lockArrow.parent = null;
        lockArrow.gameObject.SetActiveRecursively(false);
    }

    private void LockLevelTowardsCam()
    {
        if (isLockShow)
        {
            // Flattening the camera's forward direction onto the horizontal plane and using it as
            // the arrow's right axis keeps the arrow level while it turns with the camera's
            // heading.
            Vector3 temp = mainCameraTrans.forward;
            temp.y = 0;

            lockArrow.right = temp;
        }
    }
    #endregion

    #region 广告
    private void AdsUpdate()
    {
        // The timer runs only while no advertisement is armed. After 40 seconds it arms one and
        // restarts from 0, then waits until that ad is shown.
        if (!willShowAds)
        {
            if (adsTimer < ADS_DELTA_TIME)
            {
                adsTimer += Time.deltaTime;
            }
            else
            {
                adsTimer = 0;
                willShowAds = true;
            }
        }
    }

    public void CheckCanShowUpgradeAdsAndShowIt()
    {
        // Shows the full-screen ad only when one is armed, the rating flag is set and the platform
        // reports no ads-free status. Showing it disarms the flag, so the 40-second wait starts
        // over.
        if (willShowAds && m_PlayerPrefsManager.HasRate && !Platform.IsAdsFree())
        {
            Platform.ShowFullScreenSmall();
            willShowAds = false;
        }
    }
    #endregion



}
