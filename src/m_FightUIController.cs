/*
 * Singleton for the fight scene's main HUD: the gold and gem labels, the player HP bar, and the
 * upgrade button with its level sprite and reminder. It also exposes the popups and the attack HUD
 * to other code. Init caches children and subscribes to shop, revive and grade-popup events, and
 * RegisterButton and InitUI rely on those cached references. Clicking the upgrade button opens the
 * grade popup if gold covers the current level's price; otherwise it pauses time and opens
 * recharge. After a level-up, the level is stored, gold and the reminder are refreshed, and the
 * coin effect's callback updates max HP, the bar and the level sprite. Time.timeScale goes to 0
 * while the grade popup or recharge is open and back to 1 on close.
 */
using UnityEngine;

public class m_FightUIController : m_MonoSingleton<m_FightUIController>
{
    /// <summary>
    /// This caches the current shark's max HP for its level and is the divisor in UpdateHpSlider;
    /// UpdateLevelInfo recomputes it after a level-up.
    /// </summary>
    private int maxHp; // 当前最大血量
    private GameObject pauseButton; // 暂停按钮
    [SerializeField]
    private m_PausePopUp pausePopUp; // 暂停界面
    [HideInInspector]
    public m_ResultPopUp resultPopUp; // 结算界面
    [HideInInspector]
    public m_RewardEffect rewardEffect; // 获取金币的效果
    [HideInInspector]
    public m_BloodEffect bloodEffect; // 景色屏幕变红效果
    [HideInInspector]
    public m_RatePopup ratePopup; // Rate弹出界面
    public m_BossGoldReward bossRewardUI; // 击杀boss结束时显示的金币奖励文字效果
    private Data_PlayerInfo playerInfo;

    [SerializeField]
    private m_levelUpEffect levelUpEffect;
    public GameObject lockRushButton; // Lock按钮
    
    private UILabel goldLabel; // 金币数量
    private UILabel gemLabel; // 宝石数量

    public m_FightUI fightUI; // 攻击界面相关显示
    private UISlider hpSlider; // 血条及数值
    private UILabel healthLabel; // 血条数值显示
    public m_RevivePopUp revivePopup; // 复活界面

    private GameObject gradeButton; // 升级按钮
    private UISprite levelSprite; // 升级提示显示
    private GameObject levelReminder; // 升级提示显示
    private TweenAlpha levelTween; // 显示升级导致等级变化
    [SerializeField]
    private m_GradePopUp gradePopup; // Shark升级界面
    /// <summary>
    /// This holds the new level while the sprite fades out, and OnTweenFinished applies it.
    /// </summary>
    private int tweenLevel;

    protected override void Awake()
    {
        base.Awake();

        RegisterButton();
        InitUI();

        m_BackListener.ChangeBaseListner(pausePopUp.PausePopUpShow);
        // The duration argument here works out to 2.5.
        m_BlackBoardUI.Instance.BlackToNormal(null, .5f * 5, false);
    }
    protected override void Init()
    {
        base.Init();

        Transform normalParent = transform.Find("Normal_Parent");
        pauseButton = normalParent.Find("PauseButton").gameObject;
        hpSlider = normalParent.Find("Health_Slider").GetComponent<UISlider>();
        goldLabel = normalParent.Find("Gold_Sprite/Gold_Label").GetComponent<UILabel>();
        gemLabel = normalParent.Find("Gem_Sprite/Gem_Label").GetComponent<UILabel>();
        healthLabel = hpSlider.transform.Find("Health_Label").GetComponent<UILabel>();

        fightUI = transform.Find("Attack_Parent").GetComponent<m_FightUI>();
        revivePopup = transform.Find("Revive_Panel").GetComponent<m_RevivePopUp>();
        // These subscriptions keep the currency labels in sync after shop purchases and revives.
        m_ShopManager.Instance.OnGoldPayUpdate += UpdateGemAndGold;
        revivePopup.reviveHandler += UpdateGemAndGold;
        resultPopUp = transform.Find("Result_Popup").GetComponent<m_ResultPopUp>();
        // 最大血量
        maxHp = m_DataManager.Instance._Data_PlayerInfo[m_GameData.CurSharkID].HelthValue[m_GameData.CurSharkLevel];
        rewardEffect = normalParent.Find("RewardEffect").GetComponent<m_RewardEffect>();
        bloodEffect = transform.Find("Blood_Effect").GetComponent<m_BloodEffect>();
        ratePopup = transform.Find("Rate_Popup").GetComponent<m_RatePopup>();
        bossRewardUI = transform.Find("BossRewardPanel").GetComponent<m_BossGoldReward>();

        gradeButton = hpSlider.transform.Find("Level_Button").gameObject;
        levelSprite = gradeButton.transform.Find("Level_Sprite").GetComponent<UISprite>();
        levelReminder = hpSlider.transform.Find("Level_Reminder").gameObject;
        // This is the data row for the current shark; UpgradePrice is read from it by current
        // level.
        playerInfo = m_DataManager.Instance._Data_PlayerInfo[m_GameData.CurSharkID];

        // Closing the shop restores normal time, which undoes the pause set in
        // OnGradeButtonClicked.
        m_ShopManager.Instance.OnShopClose += OnTimeChangeToNormal;
        levelTween = levelSprite.GetComponent<TweenAlpha>();
        // The fade's finish callback swaps the level sprite midway through a level change.
        levelTween.SetOnFinished(OnTweenFinished);
        // Opening the grade popup pauses the game and closing it resumes.
        gradePopup.OnPopupShow = OnTimeChangeToPause;
        gradePopup.OnPopupClose = OnTimeChangeToNormal;
        gradePopup.OnSharkLevelUp += OnSharkLevelUpDone;
    }
    /// <summary>
    /// 为按钮注册响应事件
    /// </summary>
    private void RegisterButton()
    {
        UIEventListener.Get(pauseButton).RegisterDynamicBtn(pausePopUp.PausePopUpShow, UIEventListener.buttonEffect.normal);
        UIEventListener.Get(gradeButton).RegisterDynamicBtn(OnGradeButtonClicked, UIEventListener.buttonEffect.normal);
    }
    /// <summary>
    /// 初始化显示
    /// </summary>
    private void InitUI()
    {
        UpdateGemAndGold();
        // The HP bar starts full, using the cached max HP.
        UpdateHpSlider(maxHp);
        SetUpgradeReminderState();
        SetLevelSprite(m_GameData.CurSharkLevel);
    }

    #region 公开接口
    /// <summary>
    /// 游戏结束后游戏界面隐藏
    /// </summary>
    public void HideGameMenuWhenGameFinish()
    {
        TweenAlpha menuTween = transform.Find("Normal_Parent").GetComponent<TweenAlpha>();
        menuTween.PlayForward(true);
        // The added callback deactivates the whole Normal_Parent tree once the fade finishes.
        menuTween.onFinished.Add(new EventDelegate(
            delegate()
            {
                menuTween.gameObject.SetActiveRecursively(false);
            }
        ));
    }
    /// <summary>
    /// 外界设置上方按钮是否可以点击
    /// </summary>
    public void SetButtonEnabled(bool enabled)
    {
        if (enabled)
        {
            // The ButtonEnabled object blocks the buttons while it is active, so enabling the
            // buttons hides it.
            transform.Find("ButtonEnabled").gameObject.SetActiveRecursively(false);
        }
        else
        {
            transform.Find("ButtonEnabled").gameObject.SetActiveRecursively(true);
        }
    }
    /// <summary>
    /// 向攻击按钮添加新的方法
    /// </summary>
    public void AddAttackButtonMethod(UIEventListener.VoidDelegate func)
    {
        // This adds to onClick next to the handler that m_FightUI registers on the same button.
        UIEventListener.Get(transform.Find("Attack_Parent/Attack_Button").gameObject).onClick += func;
    }
    /// <summary>
    /// 向Lock按钮添加新的方法
    /// </summary>
    public void AddLockRushButtonMethod(UIEventListener.VoidDelegate func)
    {
        UIEventListener.Get(transform.Find("Attack_Parent/Lock_Button").gameObject).onClick += func;
    }
    /// <summary>
    /// 隐藏Lock
    /// </summary>
    public void HideLockButton()
    {
        // The reference is looked up by path before hiding; LockShow uses the field as it stands,
        // without looking it up again.
        lockRushButton = transform.Find("Attack_Parent").Find("Lock_Button").gameObject;
        lockRushButton.SetActiveRecursively(false);
    }
    /// <summary>
    /// 显示Lock
    /// </summary>
    public Transform LockShow()
    {
        lockRushButton.GetComponent<TweenAlpha>().PlayForward(true);
        lockRushButton.SetActiveRecursively(true);
        return lockRushButton.transform;
    }
    /// <summary>
    /// 向加速按钮添加新的方法
    /// </summary>
    public void AddSpeedButtonMethod(UIEventListener.VoidDelegate func)
    {
        UIEventListener.Get(transform.Find("Attack_Parent/SpeedUp_Tween/SpeedUp_Button").gameObject).onClick += func;
    }
    /// <summary>
    /// 更新金币数量
    /// </summary>
    public void UpdateGold()
    {
        goldLabel.text = m_PlayerPrefsManager.Gold.ToString();
    }
    /// <summary>
    /// 更新宝石和金币数量
    /// </summary>
    public void UpdateGemAndGold()
    {
        goldLabel.text = m_PlayerPrefsManager.Gold.ToString();
        gemLabel.text = m_PlayerPrefsManager.Gem.ToString();
    }
    /// <summary>
    /// 血条更新
    /// </summary>
    public void UpdateHpSlider(int currentHp)
    {
        hpSlider.value = (float)currentHp / maxHp;
        healthLabel.text = string.Format("{0}/{1}", currentHp, maxHp);
    }
    #endregion

    #region 等级相关
    /// <summary>
    /// 点击升级按钮
    /// </summary>
    private void OnGradeButtonClicked(GameObject button)
    {
        // Level 9 is the cap, the same limit used in CheckHaveEnoughGoldToUpgrade and
        // OnSharkLevelUpDone.
        if (m_GameData.CurSharkLevel >= 9)
        {
            return;
        }
        // The price is indexed by the current level; for example, level 3 checks UpgradePrice[3].
        bool haveEnoughGold = m_PlayerPrefsManager.Gold >= playerInfo.UpgradePrice[m_GameData.CurSharkLevel];
        if (haveEnoughGold)
        {
            gradePopup.ShowUpgradePopUp(m_GameData.CurSharkID);
        }
        else
        {
            // Time stays paused until the shop's close event calls OnTimeChangeToNormal.
            Time.timeScale = 0;
            m_ShopManager.Instance.ShowRechargeSkipper(true);
        }
    }
    /// <summary>
    /// 设置升级按钮精灵
    /// </summary>
    private void SetLevelSprite(int level)
    {
        // Sprite names follow the level number; for example, level 4 gives "Upgrade_4".
        levelSprite.spriteName = "Upgrade_" + level.ToString();
        levelSprite.MakePixelPerfect();
    }
    /// <summary>
    /// 设置升级按钮精灵，以及伴随的渐变动画
    /// </summary>
    private void SetLevelSpriteWithTween(int level)
    {
        // The sprite fades out first; when the reverse fade finishes, OnTweenFinished swaps the
        // sprite and fades it back in.
        levelTween.PlayReverse(true);
        tweenLevel = level;
    }
    /// <summary>
    /// 升级按钮的渐变动画完成回调
    /// </summary>
    private void OnTweenFinished()
    {
        // Finishing the forward fade does nothing, which stops the fade-out and fade-in from
        // looping.
        if (levelTween.direction == AnimationOrTween.Direction.Reverse)
        {
            SetLevelSprite(tweenLevel);
            levelTween.PlayForward(true);
        }
    }
    /// <summary>
    /// Shark升级后回调
    /// </summary>
    private void OnSharkLevelUpDone(int level)
    {
        // The level is stored first because the reminder and UpdateLevelInfo read
        // m_GameData.CurSharkLevel.
        m_GameData.CurSharkLevel = level;

        SetUpgradeReminderState();
        UpdateGold();
        // The coin effect later calls UpdateLevelInfoEvent with the new level to refresh the HP
        // bar and sprite.
        levelUpEffect.ShowCoinEffect(UpdateLevelInfoEvent, level);

        // 关闭升级引导标记
        if (m_PlayerPrefsManager.Guide_Upgrade)
        {
            m_PlayerPrefsManager.Guide_Upgrade = false;
        }

        if (level == 9)
        {
            Platform.ToastShort("Maximum level!");
            int[] sharkArray = m_CharactorSelect.sharkID;
            int curSharkIndex = m_GameData.CurSharkID;
            // This finds the current shark in the sharkID order and, unless it is the last one,
            // flags the next shark's unlock popup. For example, with {2, 5, 7} and current 5,
            // shark 7 is flagged.
            for (int i = 0; i < sharkArray.Length; i++)
            {
                if (curSharkIndex == sharkArray[i] && i != sharkArray.Length - 1)
                {
                    m_PlayerPrefsManager.SetWillShowUnlockPopup(sharkArray[i + 1], true);
                }
            }
        }
    }
    /// <summary>
    /// 更新关卡信息(由手动升级调用)
    /// </summary>
    private void UpdateLevelInfoEvent(int level)
    {
        SetLevelSpriteWithTween(level);
        UpdateLevelInfo(level);
    }
    /// <summary>
    /// 更新关卡信息(重新设置最大血量上限等)
    /// </summary>
    private void UpdateLevelInfo(int level)
    {
        // 设置最大血量(分数进入战斗下拿不到正确的最大血量，所以放到这里显示前更新)
        maxHp = m_DataManager.Instance._Data_PlayerInfo[m_GameData.CurSharkID].HelthValue[m_GameData.CurSharkLevel];
        // Player properties are refreshed after maxHp is recomputed, so the bar redraws with the
        // shark's current HP over the new maximum.
        m_SharkController.Instance.UpdatePlayerProperty();
        // 血条更新
        UpdateHpSlider(m_SharkController.playerInfo.CurHp);
    }
    /// <summary>
    /// 设置升级提示状态
    /// </summary>
    public void SetUpgradeReminderState()
    {
        if (CheckHaveEnoughGoldToUpgrade())
        {
            levelReminder.gameObject.active = true;
        }
        else
        {
            levelReminder.gameObject.active = false;
        }
    }
    /// <summary>
    /// 检查是否有足够的金币进行升级
    /// </summary>
    private bool CheckHaveEnoughGoldToUpgrade()
    {
        if (m_GameData.CurSharkLevel >= 9)
        {
            return false;
        }

        return m_PlayerPrefsManager.Gold >= playerInfo.UpgradePrice[m_GameData.CurSharkLevel];
    }
    /// <summary>
    /// 商店界面关闭后回调
    /// </summary>
    private void OnTimeChangeToNormal()
    {
        Time.timeScale = 1;
    }
    /// <summary>
    /// 商店界面打开时回调
    /// </summary>
    private void OnTimeChangeToPause()
    {
        // Pausing comes before the upgrade-ads check runs.
        Time.timeScale = 0;
        m_FightSceneManager.Instance.CheckCanShowUpgradeAdsAndShowIt();
    }
    #endregion
}
