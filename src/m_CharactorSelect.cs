/*
 * Runs the shark selection screen. It builds one model per entry in the player data dictionary and
 * lays them out in a horizontal row. The left and right buttons slide the row between sharks, and
 * the panel shows each shark's attack, health, speed, level, lock and upgrade state. Awake must
 * finish before SharkSelectionShow, ResetPanel or any handler runs, because those read Border_X,
 * sharkID and sharkComponents. Stat changes animate through m_Counter instances, whose per-step
 * callbacks write labels and sliders. When the last show was not today, a turn-up animation starts
 * at a fixed index and clicks left automatically.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class m_CharactorSelect : MonoBehaviour
{
    /// <summary>
    /// A centred model is drawn at scale 140 and shrinks toward scale 1 as it moves up to one
    /// Border_X from the centre.
    /// </summary>
    private readonly Vector3 SharkNormalScale = Vector3.one * 140;
    private readonly Vector3 SharkSmallScale = Vector3.one;

    private Dictionary<int, Data_PlayerInfo> playerDic;
    /// <summary>
    /// Caches name textures by shark ID, so each one is loaded only the first time that shark is
    /// displayed.
    /// </summary>
    private Dictionary<int, Texture2D> sharkTextures = new Dictionary<int,Texture2D>();

    [SerializeField]
    private Transform DirectionParent;   // Defined In Inspector.

    /// <summary>
    /// Scans sharkID from the end and returns the highest index whose stored level is not -1; if
    /// none is found it returns 0. Example: levels [3, 0, -1, -1] give 1.
    /// </summary>
    private int maxSharkIndex
    {
        get
        {
            for (int i = sharkID.Length - 1; i > -1; i--)
            {
                if (m_PlayerPrefsManager.GetSharkLevel(sharkID[i]) != -1)
                    return i;
            }

            return 0;
        }
    }
    #region 鲨鱼Panel

    /// <summary>
    /// Also used by ClickLeftButtonInterval as the wait for the last slide to finish.
    /// </summary>
    private const float MOVE_TIME = 0.8f;          // 捕捞方向滑动时间.

    /// <summary>
    /// Static, so every instance shares it. Awake sets it, and the models sit at whole multiples of
    /// it under modelParent.
    /// </summary>
    private static int Border_X;                    // 两条鱼的中间距离.

    private Transform modelParent;                  // 用于父节点位移的重点.

    /// <summary>
    /// Public and static. It is filled in Awake from the dictionary keys in enumeration order, and
    /// these indices are shared with sharkComponents, model positions and lastChoiceSharkIndex.
    /// </summary>
    public static int[] sharkID = null;

    private Vector3 ModelParentOriginalPos;         // 鲨鱼选择界面父节点的初始位置，以便于归零.

    /// <summary>
    /// During a slide, curTime counts down from targetTime to zero, and SharkPagingUpdate lerps
    /// between these two positions.
    /// </summary>
    private Vector3 fromPos, toPos;                 // 用于位移和缩小的时间参数.
    private float curTime, targetTime;

    private bool IsShowSharkTween;                  // 模型一定要创建完之后才可以使用.

    private GameObject leftBtn;                     // 方向按钮.
    private GameObject rightBtn;

    private GameObject selectBtn;                   // 开始纺织渔网的按钮.
    private Vector3 selectOriginPos;                // 该按钮的初始位置，以便于调整.

    private SharkComponents[] sharkComponents;      // 每个鲨鱼的组件的集合.

    private int curSharkIndex;                      // 当前鲨鱼的序号.

    /// <summary>
    /// Static, so the stat maxima are computed once and then reused by later instances.
    /// </summary>
    private static bool isGetMaxInfo;               // 在该界面打开的时候只执行一次.

    private static float maxAttack, maxHp, maxSpeed;    // 基于现有鲨鱼的最大值A和H. 以便滑动条参考计算.

    private m_Counter attackCounter, healthCounter, speedCounter, levelCounter;    // 滑动条的数字框, 可做动态效果之用.
    private UITexture nameTexture;
    private UISprite[] levelSprite;                       // 等级B.

    [SerializeField]
    private UISlider attackSlider, healthSlider, speedSlider;   // 滑动条, 动态效果.

    private GameObject lockParent;          // 解锁界面的父节点.
    private TweenAlpha lockTween;           // 一条发光的线的alpha变化.

    [SerializeField]
    private m_UnlockPopUp unlockPopUp;      // 购买之后解锁界面.

    private GameObject buyButton;           // 钻石购买按钮.
    [SerializeField]
    private m_BuyPopUp popUpBuy;            // 产品购买界面.

    private Material blackMat;              // 鲨鱼带到时候显示的材质.

    /// <summary>
    /// A locked shark whose ID is above this constant is drawn with blackMat; a locked shark at or
    /// below it keeps its normal material.
    /// </summary>
    private const int BLACK_MAT_SHOW_ID = 3004;
    #endregion

    #region 升级相关的事务

    /// <summary>
    /// Target level of the running fill effect. OnLevelChangeFinish reads it to mark pip level-1 as
    /// filled.
    /// </summary>
    private int level;  // 做动态使用的等级.

    public m_GradePopUp gradePopUp;

    public GameObject upgradeBtn;

    private UISprite levelDynamicSprite;    // 升级效果停止后原图由该图代替.
    #endregion

    #region 打开商店

    private m_Counter goldCounter, gemCounter;              // 当前拥有的金币和钻石

    private m_ShopManager shopManager;

    private GameObject currencyParent;
    #endregion

    /// <summary>
    /// Order matters: Border_X must exist before InitiateSharkModel spaces the models, and Init
    /// loads playerDic and blackMat before the models and SharkComponents are built. Buttons are
    /// registered last, after Init has found them.
    /// </summary>
    void Awake()
    {
        InitUIAdapterAndBorderValue();

        Init();

        InitiateSharkModel();

        RegisterBtnMethod();
    }

    private void InitUIAdapterAndBorderValue()
    {
        var adapterTransform = transform.Find("SharkModels");
        // Example: a UI_WIDTH of 1000 with a local x scale of 0.5 gives a 500-unit gap; the cast
        // drops any fraction.
        Border_X = (int)(m_GameManager.UI_WIDTH * adapterTransform.localScale.x);
    }

    private void Init()
    {
        shopManager = m_ShopManager.Instance;
        shopManager.OnGoldPayUpdate += UpdateGoldInfo;
        shopManager.OnShopShow += CloseCurrencyInfo;
        shopManager.OnShopClose += ShowCurrencyInfo;

        playerDic = m_DataManager.Instance._Data_PlayerInfo;

        // Find all objects and components.
        leftBtn = DirectionParent.Find("Left_Button").gameObject;
        rightBtn = DirectionParent.Find("Right_Button").gameObject;
        selectBtn = transform.Find("Select_Button").gameObject;
        selectOriginPos = selectBtn.transform.localPosition;

        goldCounter = transform.Find("Gold_Parent/Gold_Label").GetComponent<m_Counter>();
        gemCounter = transform.Find("Gold_Parent/Gem_Label").GetComponent<m_Counter>();

        nameTexture = transform.Find("SharkName_Label").GetComponent<UITexture>();
        var infoParent = transform.Find("InfoParent");
        attackCounter = infoParent.transform.Find("Attack_Sprite/Attack_Label").GetComponent<m_Counter>();
        healthCounter = infoParent.transform.Find("Health_Sprite/HP_Label").GetComponent<m_Counter>();
        speedCounter = infoParent.transform.Find("Speed_Sprite/Speed_Label").GetComponent<m_Counter>();
        // Nine level pips, found as Level_1 to Level_9 under the inner Level_Parent.
        levelSprite = new UISprite[9];
        var levelParent = infoParent.Find("Level_Parent");
        levelCounter = levelParent.GetComponent<m_Counter>();
        var levelDrawParent = levelParent.Find("Level_Parent");
        for (var i = 0; i < levelSprite.Length; i++)
        {
            levelSprite[i] = levelDrawParent.Find(string.Format("Level_{0}", i + 1)).GetComponent<UISprite>();
        }

        levelDynamicSprite = levelDrawParent.Find("Level_Dynamic").GetComponent<UISprite>();

        lockParent = transform.Find("Lock_Panel").gameObject;

        upgradeBtn = transform.Find("Upgrade_Button").gameObject;

        lockTween = lockParent.transform.Find("Lock_Sprite").GetComponent<TweenAlpha>();
        buyButton = transform.Find("Buy_Button").gameObject;

        // Register event.
        gradePopUp.OnSharkLevelUp += OnSharkLevelUp;

        currencyParent = transform.Find("Gold_Parent").gameObject;

        blackMat = m_ResourcesManager.LoadMaterial("BlackMat");

        // Must run before any slider is set, because every slider divides by these maxima.
        MaxInfoGet();

        // These handlers replace the counters' default label writer. Each one below writes both
        // the label and its slider.
        attackCounter.SetCounterOther(OnAttackValueChange);
        healthCounter.SetCounterOther(OnHpValueChange);
        levelCounter.SetCounterOther(OnLevelValueChange, OnLevelChangeFinish);
        speedCounter.SetCounterOther(OnSpeedSliderChange);

        popUpBuy.OnPurchaseSuccessed += OnPurchaseSuccessed;
    }

    void Update()
    {
        SharkPagingUpdate();
    }

    private void RegisterBtnMethod()
    {
        UIEventListener.Get(leftBtn).RegisterDynamicBtn(OnLeftBtnClicked, UIEventListener.buttonEffect.pageTurning);
        UIEventListener.Get(rightBtn).RegisterDynamicBtn(OnRightBtnClicked, UIEventListener.buttonEffect.pageTurning);

        UIEventListener.Get(selectBtn).RegisterDynamicBtn(OnSelectBtnClicked, UIEventListener.buttonEffect.normal);
        UIEventListener.Get(upgradeBtn).RegisterDynamicBtn(OnUpgradeButtonClicked, UIEventListener.buttonEffect.normal);
        UIEventListener.Get(transform.Find("Gold_Parent/GetMoney_Button").gameObject).RegisterDynamicBtn(shopManager.ShowGemShop, UIEventListener.buttonEffect.normal);
        UIEventListener.Get(buyButton).RegisterDynamicBtn(OnBuyButtonClicked, UIEventListener.buttonEffect.normal);
    }

    public void RegisterUpgradeBtnMethod()
    {
        UIEventListener.Get(upgradeBtn).RegisterDynamicBtn(OnUpgradeButtonClicked, UIEventListener.buttonEffect.normal);
    }

    private void InitiateSharkModel()
    {
        // Index i in sharkID and in sharkComponents refers to the same shark, whose model is
        // placed at x = i * Border_X.
        sharkID = new int[playerDic.Keys.Count];
        sharkComponents = new SharkComponents[sharkID.Length];
        playerDic.Keys.CopyTo(sharkID, 0);

        // Instantiate sharks.
        modelParent = transform.Find("SharkModels");
        ModelParentOriginalPos = modelParent.localPosition;

        for (int i = 0; i < sharkID.Length; i++)
        {
            GameObject prefabInstantiated = (GameObject)GameObject.Instantiate(m_ResourcesManager.LoadCharactorModel((sharkID[i])));
            prefabInstantiated.SetActiveRecursively(true);
            prefabInstantiated.transform.parent = modelParent;
            prefabInstantiated.transform.localEulerAngles = Vector3.up * 90;
            // Example: with Border_X 500, index 2 sits at x = 1000 under modelParent.
            prefabInstantiated.transform.localPosition = Vector3.right * i * Border_X;

            prefabInstantiated.transform.localScale = SharkNormalScale;

            // Switches the skin to an unlit mobile shader. The skin must sit under a child named
            // after the shark ID.
            prefabInstantiated.transform.Find(string.Format("{0}/Skin", sharkID[i])).GetComponent<SkinnedMeshRenderer>().material.shader = Shader.Find("Mobile/Unlit (Supports Lightmap)");

            prefabInstantiated.transform.Find(sharkID[i].ToString()).gameObject.AddComponent<m_AnimationEvent>();

            // Wraps the model so its animation change and lock material can be switched by index.
            sharkComponents[i] = new SharkComponents(prefabInstantiated.transform, blackMat);
        }
    }

    /// <summary>
    /// Jumps to sharkIndex without tweening. It cancels any running slide, centres that model at
    /// full scale, runs the animation change only on it, and refreshes every widget with immediate
    /// values.
    /// </summary>
    private void ResetPanel(int sharkIndex)
    {
        IsShowSharkTween = false;
        curSharkIndex = sharkIndex;
        SetSharkMiddleImmediately(sharkIndex);

        for (int i = 0; i < sharkComponents.Length; i++)
        {
            if (sharkIndex == i)
                sharkComponents[i].SharkAnimationChangeControll(true);
            else
                sharkComponents[i].SharkAnimationChangeControll(false);
        }

        UpdateAllOfInfo(true);
        levelDynamicSprite.gameObject.active = false;
    }
    #region 参数配置
    #region 顶部按钮

    /// <summary>
    /// Showing refreshes currency first, then either plays the turn-up animation or resets to the
    /// last chosen index. The direction buttons live under a separate parent, so they are toggled
    /// on their own.
    /// </summary>
    public void SharkSelectionShow(bool isShow)
    {
        if (isShow)
        {
            gameObject.SetActiveRecursively(true);

            UpdateGoldInfo();
            DirectionParent.gameObject.SetActiveRecursively(true);

            if (WillShowTuringUpAnimation)
            {
                TurningAnimationShow();
            }
            else
            {
                // lastChoiceSharkIndex must be a valid index into sharkID.
                ResetPanel(m_PlayerPrefsManager.lastChoiceSharkIndex);
            }

        }
        else
        {
            gameObject.SetActiveRecursively(false);
            DirectionParent.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// isReset true sets values directly; false starts counter animations.
    /// </summary>
    private void UpdateAllOfInfo(bool isReset)
    {
        // 如果不是动态情况, 需要判断是否应该禁用这两个按钮.
        // 因为存在动态情况, 向左和向右都有可能, 在两段点击之后会重新判断是否开关按钮！
        if (isReset)
            UpdateDirBtnState();

        // 动态和非动态情况都要更新信息及滑块.
        UpdatePlayerInfo(isReset);

        UpdateLevelInfo();
        UpdateGradeBtnState();
        UpdateLockInfo();
    }
    #endregion

    #region 人物滑动界面.

    /// <summary>
    /// nor runs from 1 down to 0 as curTime counts down, so the parent moves from fromPos to toPos.
    /// Example: with MOVE_TIME 0.8 and 0.2 s elapsed, nor is 0.75 and the parent is a quarter of
    /// the way. The frame that finds curTime at or below zero clamps it, places the parent exactly
    /// at toPos and ends the slide.
    /// </summary>
    private void SharkPagingUpdate()
    {
        if (IsShowSharkTween)
        {
            if (curTime <= 0)
            {
                curTime = 0;
                IsShowSharkTween = false;
            }

            float nor = curTime / targetTime;
            modelParent.localPosition = Vector3.Lerp(toPos, fromPos, nor);

            this.ChangeMoveFishScale();

            curTime -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Turns the parent's x offset into a fractional index. Example: Border_X 500 and x = -750 give
    /// 1.5, so sharks 1 and 2 are rescaled. On an exact whole index nothing is rescaled here.
    /// </summary>
    private void ChangeMoveFishScale()
    {
        float curXPos = -modelParent.localPosition.x;
        float curXIndex = curXPos / Border_X;

        int curXIntPart = (int)curXIndex;
        bool IsMiddlePosition = curXIndex == curXIntPart;

        if (!IsMiddlePosition)
        {
            int preIndex = curXIntPart;
            int nextIndex = curXIntPart + 1;

            this.UpdateSharkScale(preIndex);
            this.UpdateSharkScale(nextIndex);
        }
    }

    /// <summary>
    /// Scale follows the distance from centre, clamped to one Border_X. Example: 250 away with
    /// Border_X 500 gives t = 0.5 and a scale of 70.5.
    /// </summary>
    private void UpdateSharkScale(int sharkIndex)
    {
        Transform sharkTrasnfrom = sharkComponents[sharkIndex].sharkTrans;

        float distance = Mathf.Abs(modelParent.localPosition.x - GetModelParentPos(sharkIndex).x);
        sharkTrasnfrom.localScale = Vector3.Lerp(SharkNormalScale, SharkSmallScale, Mathf.Clamp(distance / Border_X, 0, 1));
    }
    #endregion

    #region 切换鲨鱼.

    /// <summary>
    /// The slide starts from wherever the parent is now, so a click during a slide retargets from
    /// the current spot instead of jumping. Outside the guide state, a shark flagged with
    /// SetWillShowUnlockPopup shows its unlock popup when it is reached.
    /// </summary>
    private void ChoiceShark(int sharkIndex)
    {
        IsShowSharkTween = true;

        curTime = MOVE_TIME;
        targetTime = curTime;
        fromPos = modelParent.localPosition;
        toPos = GetModelParentPos(sharkIndex);

        int sharkID = m_CharactorSelect.sharkID[sharkIndex];
        if (m_GameManager.gameState != GameState.Guide && m_PlayerPrefsManager.GetWillShowUnlockPopup(sharkID))
        {
            // 补丁, 为了解决鲨鱼界面小于某个解锁鲨鱼的等级之前获得, 在鲨鱼界面的第一次成功运行时购买.
            unlockPopUp.PopUpShow(sharkID);
        }
    }

    public void SetSharkMiddleImmediately(int sharkIndex)
    {
        modelParent.localPosition = GetModelParentPos(sharkIndex);
        sharkComponents[sharkIndex].sharkTrans.localScale = SharkNormalScale;
    }

    /// <summary>
    /// Parent position that centres sharkIndex: the original position moved left by sharkIndex *
    /// Border_X.
    /// </summary>
    private Vector3 GetModelParentPos(int sharkIndex)
    {
        return (ModelParentOriginalPos - sharkIndex * Vector3.right * Border_X);
    }
    #endregion

    #region 切换箭头按钮状态

    /// <summary>
    /// At index 0 only the right arrow shows, and at the last index only the left arrow shows.
    /// </summary>
    private void UpdateDirBtnState()
    {
        if (curSharkIndex == 0)
        {
            leftBtn.active = false;
            rightBtn.active = true;

        }
        else if (curSharkIndex == sharkID.Length - 1)
        {
            rightBtn.active = false;
            leftBtn.active = true;
        }
        else
        {
            rightBtn.active = true;
            leftBtn.active = true;
        }
    }
    #endregion
    #endregion
    #region 事务处理区域

    #region 左右滑动按钮

    /// <summary>
    /// Checks the lower bound and cancels any running level fill. It then decrements, slides,
    /// animates the stats toward the new shark and refreshes the arrows.
    /// </summary>
    private void OnLeftBtnClicked(GameObject button)
    {
        if ((curSharkIndex - 1) >= 0)
        {
            // 把该方法写在这里, 因为鲨鱼的差值变化的路线也是应该用模型的回调来确定的.
            // 立即终止升级的动态效果.
            StopLevelUpEffect();

            ChoiceShark(--curSharkIndex);
            UpdateAllOfInfo(false);

            UpdateDirBtnState();
        }
    }

    private void OnRightBtnClicked(GameObject button)
    {
        if ((curSharkIndex + 1) < sharkID.Length)
        {
            StopLevelUpEffect();
            ChoiceShark(++curSharkIndex);
            UpdateAllOfInfo(false);

            UpdateDirBtnState();
        }
    }
    #endregion

    #region 开始纺织按钮

    /// <summary>
    /// Stores the chosen shark and its level for the game, and remembers the index for the next
    /// ResetPanel. For game levels 1 and 2 it fades to black and loads the matching scene. The
    /// analytics calls after the branches run on every click.
    /// </summary>
    private void OnSelectBtnClicked(GameObject button)
    {
        m_GameData.CurSharkID = sharkID[curSharkIndex];
        m_GameData.CurSharkLevel = m_PlayerPrefsManager.GetSharkLevel(m_GameData.CurSharkID);

        m_PlayerPrefsManager.lastChoiceSharkIndex = curSharkIndex;

        // GUIDE
        if (m_GameData.Level == 1)
        {
            m_BlackBoardUI.Instance.NormalToBlack(() =>
            {
                m_LoadingManager.LoadScene(m_LoadingManager.GAME_SCENE_1);
            }, CLICK_LEFT_BUTTON_INTERVAL, true);
        }
        // 完成2级新手引导.
        else if(m_GameData.Level == 2)
        {
            m_BlackBoardUI.Instance.NormalToBlack(() =>
            {
                m_LoadingManager.LoadScene(m_LoadingManager.GAME_SCENE_2);
            }, CLICK_LEFT_BUTTON_INTERVAL, true);
            m_Flurry.GuideGoToScene_2();
        }

        m_Flurry.PlayClickTimesAccumulates();
        m_Flurry.MissionPlayerGoToSceneSum();

        Platform.HideFeatureView();
    }
    #endregion

    #region 滑动条以及相应的参数变化

    private const float sliderOffset_Speed = 40f;       //减去底图的偏移量.

    /// <summary>
    /// The speed slider's range starts at the offset. Example: speed 70 with maxSpeed 100 gives (70
    /// - 40) / (100 - 40) = 0.5.
    /// </summary>
    private void speedSliderValueSet(int targetValue)
    {
        speedSlider.value = (targetValue - sliderOffset_Speed) / (maxSpeed - sliderOffset_Speed);
    }

    /// <summary>
    /// Takes the largest attack and health over level indices 0 to 9 of every shark, plus the
    /// largest Speed. Each array must hold at least ten entries.
    /// </summary>
    public void MaxInfoGet()
    {
        if (isGetMaxInfo)
            return;

        isGetMaxInfo = true;

        foreach (KeyValuePair<int, Data_PlayerInfo> item in playerDic)
        {
            Data_PlayerInfo playInfo = item.Value;

            for (int i = 0; i < 10; i++)
            {
                if (playInfo.AttackValue[i] > maxAttack)
                    maxAttack = item.Value.AttackValue[i];
                if (playInfo.HelthValue[i] > maxHp)
                    maxHp = item.Value.HelthValue[i];
            }

            if (playInfo.Speed > maxSpeed)
                maxSpeed = playInfo.Speed;
        }
    }

    /// <summary>
    /// A locked shark (level -1) shows its level 0 stats. On reset, counters and sliders are
    /// written directly; otherwise the counters animate from the numbers now shown toward the new
    /// values.
    /// </summary>
    private void UpdatePlayerInfo(bool isReset)
    {
        int sharkID = m_CharactorSelect.sharkID[curSharkIndex];
        // 这里要判断状态是否时锁住的状态 0； 作为动画的等待条件.
        int level = m_PlayerPrefsManager.GetSharkLevel(sharkID);
        if (level == -1)
            level = 0;
        Data_PlayerInfo info = playerDic[sharkID];

        // 直接初始化.
        if(!sharkTextures.ContainsKey(sharkID))
        {
            sharkTextures.Add(sharkID, m_ResourcesManager.LoadTexture(sharkID.ToString()));
        }

        nameTexture.mainTexture = sharkTextures[sharkID];
        nameTexture.MakePixelPerfect();
        
        if(isReset)
        {
            attackCounter.SetCountDirectly(info.AttackValue[level]);
            healthCounter.SetCountDirectly(info.HelthValue[level]);
            speedCounter.SetCountDirectly(info.Speed);

            attackSlider.value = info.AttackValue[level] / maxAttack;
            healthSlider.value = info.HelthValue[level] / maxHp;
            speedSliderValueSet(info.Speed);
        }
        else
        {
            UpdateAttackAndHealthDynamic(level);
            UpdateSpeedDynamic();
            UpdateLevelInfo();
        }
    }

    private void UpdateLevelInfo()
    {
        int sharkID = m_CharactorSelect.sharkID[curSharkIndex];

        int level = m_PlayerPrefsManager.GetSharkLevel(sharkID);
   
        UpdateLevelSprite(level);

    }

    /// <summary>
    /// Pips below the level use Level_1 and the rest use Level_2. Example: level 3 marks pips 0 to
    /// 2; level -1 or 0 marks none.
    /// </summary>
    private void UpdateLevelSprite(int level)
    {
        for (int i = 0; i < levelSprite.Length; i++)
        {
            if (i < level)
                levelSprite[i].spriteName = "Level_1";
            else
                levelSprite[i].spriteName = "Level_2";
        }
    }

    /// <summary>
    /// Level -1 means locked. It shows the lock panel and buy button, hides select, and chooses the
    /// material by ID; any other level restores the normal material.
    /// </summary>
    private void UpdateLockInfo()
    {
        // 抽出鲨鱼ID号. 
        int sharkID = m_CharactorSelect.sharkID[curSharkIndex];

        // 等级. 最大是8. =－1 表示进入解锁状态; =9 表示满级. =0 ~ 8表示区间值.
        int level = m_PlayerPrefsManager.GetSharkLevel(sharkID);

        // 根据是否解锁激活Panel.
        if (level == -1)
        {
            lockParent.SetActiveRecursively(true);
            lockTween.PlayFromBegin(true);

            selectBtn.SetActiveRecursively(false);
            buyButton.SetActiveRecursively(true);

            if (sharkID > BLACK_MAT_SHOW_ID)
            {
                sharkComponents[curSharkIndex].ChangeLockMat(false);
            }
            else
            {
                sharkComponents[curSharkIndex].ChangeLockMat(true);
            }
        }
        else
        {
            lockParent.SetActiveRecursively(false);

            selectBtn.SetActiveRecursively(true);
            buyButton.SetActiveRecursively(false);

            sharkComponents[curSharkIndex].ChangeLockMat(true);
        }
    }

    private void OnBuyButtonClicked(GameObject button)
    {
        popUpBuy.PopUpShow(sharkID[curSharkIndex]);
    }

    /// <summary>
    /// After a purchase it shows the unlock popup and animates currency to the new totals. It then
    /// resets at the same index, so lock state, buttons and stats are rebuilt from the stored
    /// level.
    /// </summary>
    private void OnPurchaseSuccessed(int sharkID)
    {
        unlockPopUp.PopUpShow(sharkID);

        UpdateGoldInfoDynamic();
        ResetPanel(curSharkIndex);
    }
    #endregion

    #region 拖动条动态Label变化

    private const float UPDATE_ANIMA_TIME = 0.6f;

    /// <summary>
    /// Called by attackCounter on each step. nor in [0,1] interpolates the value, and the slider
    /// shows that same value over maxAttack.
    /// </summary>
    private void OnAttackValueChange(float start, float end, float nor)
    {
        float distance = end - start;
        attackCounter.label.text = Mathf.FloorToInt(start + distance * nor).ToString();
        attackSlider.value = (start + distance * nor) / maxAttack;
    }

    private void OnHpValueChange(float start, float end, float nor)
    {
        float distance = end - start;
        healthCounter.label.text = Mathf.FloorToInt(start + distance * nor).ToString();
        healthSlider.value = (start + distance * nor) / maxHp;
    }

    /// <summary>
    /// Grows the overlay sprite's fill from 0 to 1 as the level count runs.
    /// </summary>
    private void OnLevelValueChange(float start, float end, float nor)
    {
        levelDynamicSprite.fillAmount = nor;
    }

    /// <summary>
    /// Runs when the level count ends or is stopped early, and marks the pip for the stored level
    /// as filled.
    /// </summary>
    private void OnLevelChangeFinish()
    {
        levelSprite[level - 1].spriteName = "Level_1";
    }

    /// <summary>
    /// The label and the slider both use the floored value.
    /// </summary>
    private void OnSpeedSliderChange(float start, float end, float nor)
    {
        float distance = end - start;
        int intValue = Mathf.FloorToInt(start + distance * nor);

        speedCounter.label.text = intValue.ToString();
        speedSliderValueSet(intValue);
    }

    /// <summary>
    /// Starts from the integers now shown, so an interrupted animation continues from the visible
    /// number. int.Parse throws if a label holds text that is not an integer.
    /// </summary>
    private void UpdateAttackAndHealthDynamic(int targetLevel)
    {
        int sharkID = m_CharactorSelect.sharkID[curSharkIndex];
        Data_PlayerInfo info = playerDic[sharkID];

        float originAttack = int.Parse(attackCounter.label.text);
        float originHp = int.Parse(healthCounter.label.text);
        float targetAttack = info.AttackValue[targetLevel];
        float targetHp = info.HelthValue[targetLevel];

        attackCounter.StartDynamicCount(originAttack, targetAttack, UPDATE_ANIMA_TIME);
        healthCounter.StartDynamicCount(originHp, targetHp, UPDATE_ANIMA_TIME);
    }

    private void UpdateSpeedDynamic()
    {
        int sharkID = m_CharactorSelect.sharkID[curSharkIndex];

        float originSpeed = int.Parse(speedCounter.label.text);
        float targetSpeed = playerDic[sharkID].Speed;
        speedCounter.StartDynamicCount(originSpeed, targetSpeed, UPDATE_ANIMA_TIME);
    }

    /// <summary>
    /// StopNow completes any earlier fill, which fires OnLevelChangeFinish with the old level. The
    /// overlay goes onto pip targetLevel-1, so targetLevel must be between 1 and 9.
    /// </summary>
    private void UpdateLevelDynamic(int targetLevel)
    {
        levelCounter.StopNow();
        // 这一行要比动态开始次数递增语句前, 否则会提前触发上次的等级方法.
        level = targetLevel;
        UISprite levelSprite = this.levelSprite[targetLevel - 1];
        levelDynamicSprite.transform.localPosition = levelSprite.transform.localPosition;
        levelDynamicSprite.gameObject.active = true;

        levelCounter.StartDynamicCount(0, 1, UPDATE_ANIMA_TIME);
    }
    #endregion

    #region 升级按钮及维度跳出

    public GameObject UpgradeBtn
    {
        get { return upgradeBtn; }
    }

    /// <summary>
    /// Levels 0 to 8 can still upgrade, so the button shows and select keeps its place. Levels -1
    /// and 9 hide the button and move select to x = 0 at its original height.
    /// </summary>
    private void UpdateGradeBtnState()
    {
        int sharkID = m_CharactorSelect.sharkID[curSharkIndex];
        int level = m_PlayerPrefsManager.GetSharkLevel(sharkID);

        if (0 <= level && level <= 8)
        {
            // 要可升级.
            upgradeBtn.SetActiveRecursively(true);
            selectBtn.transform.localPosition = selectOriginPos;
        }
        else
        {
            upgradeBtn.SetActiveRecursively(false);
            selectBtn.transform.localPosition = selectOriginPos.y * Vector3.up;
        }
    }

    private void OnUpgradeButtonClicked(GameObject button)
    {
        int sharkID = m_CharactorSelect.sharkID[curSharkIndex];
        gradePopUp.ShowUpgradePopUp(sharkID);
    }

    /// <summary>
    /// On reaching level 9 with a shark still to the right, the next shark is flagged if it is
    /// still locked. ChoiceShark later shows its unlock popup, and the analytics call receives that
    /// shark's 1-based position.
    /// </summary>
    private void OnSharkLevelUp(int targetLevel)
    {
        // 处理升级完了之后的界面显示.
        UpdateGoldInfoDynamic();

        UpdateAttackAndHealthDynamic(targetLevel);
        UpdateLevelDynamic(targetLevel);
        UpdateGradeBtnState();
        

        if (targetLevel == 9 && curSharkIndex < sharkID.Length - 1)
        {
            int nextSharkID = m_CharactorSelect.sharkID[curSharkIndex + 1];
            if (m_PlayerPrefsManager.GetSharkLevel(nextSharkID) == -1)
            {
                m_PlayerPrefsManager.SetWillShowUnlockPopup(nextSharkID, true);
                m_Flurry.UpdateUpgradeGetShark(curSharkIndex + 2);
            }
        }
    }

    /// <summary>
    /// Finishes the level counter at once, which still fires OnLevelChangeFinish, then hides the
    /// overlay.
    /// </summary>
    private void StopLevelUpEffect()
    {
        levelCounter.StopNow();
        levelDynamicSprite.gameObject.active = false;
    }
    #endregion

    #region 显示金币模块
    private void CloseCurrencyInfo()
    {
        currencyParent.gameObject.SetActiveRecursively(false);
    }

    private void ShowCurrencyInfo()
    {
        currencyParent.gameObject.SetActiveRecursively(true);
    }

    private void UpdateGoldInfo()
    {
        goldCounter.SetCountDirectly(m_PlayerPrefsManager.Gold);
        gemCounter.SetCountDirectly(m_PlayerPrefsManager.Gem);
    }

    /// <summary>
    /// Animates each counter from the number on its label to the stored total over the counter's
    /// default time.
    /// </summary>
    private void UpdateGoldInfoDynamic()
    {
        goldCounter.StartDynamicLabel(m_PlayerPrefsManager.Gold, false);
        gemCounter.StartDynamicLabel(m_PlayerPrefsManager.Gem, false);
    }
    #endregion

    #region 鲨鱼界面冒泡动画显示

    /// <summary>
    /// The turn-up animation starts at this index and clicks left at most CLICK_LEFT_BUTTON_TIMES
    /// times.
    /// </summary>
    private const int SHARK_INDEX = 5;
    private const float SHARK_SHOW_TIME = 2f;
    private const int CLICK_LEFT_BUTTON_TIMES = 5;
    private const float CLICK_LEFT_BUTTON_INTERVAL = 0.4f;

    /// <summary>
    /// Blocks touches and enters the guide state, which also stops unlock popups in ChoiceShark
    /// during the auto-scroll.
    /// </summary>
    private void TurningAnimationShow()
    {
        ResetPanel(SHARK_INDEX);
        SetTouchDisabled();

        m_GameManager.gameState = GameState.Guide;

        StartCoroutine(ClickLeftButtonInterval());
    }

    /// <summary>
    /// Example: with maxSharkIndex 2 it moves from 5 to 4, 3 and 2, then stops after three clicks.
    /// The final wait lets the last slide settle.
    /// </summary>
    private IEnumerator ClickLeftButtonInterval()
    {
        yield return new WaitForSeconds(SHARK_SHOW_TIME);

        var waitTime = new WaitForSeconds(CLICK_LEFT_BUTTON_INTERVAL);

        for (int i = 0; i < CLICK_LEFT_BUTTON_TIMES; i++)
        {
            yield return waitTime;
            OnLeftBtnClicked(leftBtn);

            if (curSharkIndex == maxSharkIndex)
                break;
        }

        yield return new WaitForSeconds(MOVE_TIME);

        OnTweenFinished();
    }

    private void OnTweenFinished()
    {
        // Storing the time makes WillShowTuringUpAnimation return false until the date changes.
        m_PlayerPrefsManager.LastGreatSharkShowTime = DateTime.Now;
        SetTouchEnabled();

        m_GameManager.gameState = GameState.Start;

        // 需要执行一次新手引导.
        if (m_PlayerPrefsManager.Guide_Upgrade == true)
        {
            // The handler comes from the m_MainUI on the first UI root and is invoked only when it
            // is set.
            Action upgradeGuideHandler = UIRoot.list[0].GetComponent<m_MainUI>().UpgradeGuideHandler;
            if (upgradeGuideHandler != null)
                upgradeGuideHandler();
        }
    }

    public bool WillShowTuringUpAnimation
    {
        // True when maxSharkIndex is below SHARK_INDEX and the stored show date differs from
        // today's date.
        get
        {
            if (maxSharkIndex < SHARK_INDEX)
            {
                DateTime lastTime = m_PlayerPrefsManager.LastGreatSharkShowTime.Date;
                if (!lastTime.Equals(System.DateTime.Now.Date))
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Hides the ButtonDisabled object on the first UI root; SetTouchDisabled shows it.
    /// </summary>
    public void SetTouchEnabled()
    {
        UIRoot.list[0].transform.Find("ButtonDisabled").gameObject.SetActiveRecursively(false);
    }

    public void SetTouchDisabled()
    {
        UIRoot.list[0].transform.Find("ButtonDisabled").gameObject.SetActiveRecursively(true);
    }
    #endregion

    #endregion

    #region 自定义组件

    /// <summary>
    /// 包含鲨鱼本身, 以及用于控制中心动作的组件.
    /// </summary>
    class SharkComponents
    {
        public Transform sharkTrans;
        private m_SharkAnimationChanger animationChanger;

        /// <summary>
        /// normalMat is captured at construction so ChangeLockMat can restore it after blackMat has
        /// been shown.
        /// </summary>
        private Material normalMat, blackMat;
        private SkinnedMeshRenderer skin;

        public SharkComponents(Transform shark, Material blackMat)
        {
            this.sharkTrans = shark;
            this.animationChanger = sharkTrans.gameObject.AddComponent<m_SharkAnimationChanger>();

            skin = shark.GetComponentInChildren<SkinnedMeshRenderer>();
            normalMat = skin.material;
            this.blackMat = blackMat;
        }

        public void SharkAnimationChangeControll(bool isChanged)
        {
            if (isChanged)
            {
                animationChanger.StartPlayChange();
            }
            else
            {
                animationChanger.StopAnimationChange();
            }
        }

        public void ChangeLockMat(bool isNormal)
        {
            if (isNormal)
            {
                skin.material = normalMat;
            }
            else
            {
                skin.material = blackMat;
            }
        }
    }

    #endregion
}

/// <summary>
/// Interpolates a number from an origin to a target over a time. It calls valueChangeHandler with
/// start, end and normalized progress, and calls doneHandler once when progress reaches 1.
/// </summary>
public class m_Counter : MonoBehaviour
{
    /// <summary>
    /// When set, Awake installs no handler, so SetCounterOther must supply one first; UpdateDynamic
    /// and SetCountDirectly call it without a null check.
    /// </summary>
    [SerializeField]
    private bool IsUserDefineValueChange;

    #region 私有变量

    // 是否启动计数.
    private bool isCounting;
    // 起始的计数值.
    private float originCount;
    // 物件被激活之后的时间.
    private float curTime;
    // 结束的计数值.
    private float targetCount;
    // 整个计数经历的时间.
    private float time;
    // 当计数的值改变的时候激活的代理方法.
    private Action<float, float, float> valueChangeHandler;
    // 当计数完成的时候激活的代理方法.
    private Action doneHandler;
    #endregion

    #region 公开属性

    // 标签控件
    public UILabel label;

    // 计数是否正在进行.
    public bool IsCounting
    {
        get { return isCounting; }
    }

    /// <summary>
    /// Only StartDynamicLabel sets this, and StartDynamicCount keeps whatever value it last had.
    /// </summary>
    private bool isFixedTime;

    #endregion

    #region 可以公开调用的方法
    void Awake()
    {
        label = this.GetComponent<UILabel>();
        if (!IsUserDefineValueChange)
        {
            valueChangeHandler = OnLabelChanged;
        }
    }

    void Update()
    {
        this.UpdateDynamic();
    }

    // 动态更新数字.
    private void UpdateDynamic()
    {
        if (!isCounting)
            return;

        if (isFixedTime)
            curTime += Time.fixedDeltaTime;
        else
            curTime += Time.deltaTime;

        // Example: time 0.6 and curTime 0.3 give nor 0.5. On completion, doneHandler runs before
        // the final callback with nor clamped to 1.
        float nor = curTime / time;
        if (nor >= 1.0f)
        {
            nor = 1.0f;
            isCounting = false;

            if (doneHandler != null)
            {
                doneHandler();
            }
        }

        valueChangeHandler(originCount, targetCount, nor);
    }

    private void OnLabelChanged(float origin, float target, float normalized)
    {
        label.text = Mathf.FloorToInt(origin + normalized * (target - origin)).ToString();
    }

    // 设置最终将要跑到的数字.
    public void SetCountDirectly(float targetCount)
    {
        // Reports the target as a finished step (nor 1) and cancels any count; doneHandler is not
        // called.
        valueChangeHandler(0, targetCount, 1);
        isCounting = false;
    }

    // 启动动态计算.
    public void StartDynamicLabel(float targetCount, bool isFixedTime, float time = 1)
    {
        this.isFixedTime = isFixedTime;
        // The start value is parsed from the label's current text.
        StartDynamicCount(float.Parse(label.text), targetCount, time);
    }

    // 启动动态计算.
    public void StartDynamicCount(float originCount, float targetCount, float time = 1)
    {
        curTime = 0;
        this.originCount = originCount;
        this.targetCount = targetCount;
        this.time = time;

        isCounting = true;
    }

    /// <summary>
    /// Replaces both handlers; an argument left out clears its handler to null.
    /// </summary>
    public void SetCounterOther(Action<float, float, float> OnValueChange = null, Action OnChangeDone = null)
    {
        valueChangeHandler = OnValueChange;
        doneHandler = OnChangeDone;
    }

    /// <summary>
    /// Has no effect on an idle counter. Mid-count it jumps to the target, then runs doneHandler.
    /// </summary>
    public void StopNow()
    {
        if (isCounting)
        {
            SetCountDirectly(targetCount);

            if (doneHandler != null)
            {
                doneHandler();
            }
        }
    }

    #endregion
}
