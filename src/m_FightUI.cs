/*
 * Runs the attack HUD during a fight: the attack button with its 0.8 s cooldown mask, the escape
 * and lock buttons, the enemy HP bar and the speed-up button with its energy bar. Button clicks
 * only forward to public delegates and events that other code assigns. The attack button fires
 * AttackHandler when ready and AttackCDHandler while cooling down, and only while
 * m_SharkController.curState is Attack. AttackShow and AttackHide switch layouts by fading the
 * attack group and the speed group in opposite directions. The attack group is deactivated only
 * when its fade-out finishes and isShowAttackTween is still false. Update advances the cooldown
 * each frame.
 */
using UnityEngine;
using System;

public class m_FightUI : MonoBehaviour
{
    /// <summary>
    /// 攻击间隔
    /// </summary>
    private const float ATTACK_INTERVAL = 0.8f;
    /// <summary>
    /// hp条Y偏移量
    /// </summary>
    private const float HP_SLIDER_OFFSET_Y = 0.1f;
    /// <summary>
    /// hp条X最大偏移量
    /// </summary>
    private const float HP_SLIDER_OFFSET_X = 0;

    /// <summary>
    /// This counts seconds since the last accepted attack and is clamped at ATTACK_INTERVAL when
    /// the cooldown ends.
    /// </summary>
    private float curTime; // 当前计时器
    /// <summary>
    /// This flag is set by an accepted attack and cleared by AttackCDUpdate or by AttackShow.
    /// </summary>
    private bool isAttackCDNow; // 攻击冷却

    /// <summary>
    /// 攻击回调
    /// </summary>
    public Action AttackHandler;
    /// <summary>
    /// 正在攻击回调
    /// </summary>
    public Action AttackCDHandler;
    /// <summary>
    /// 吃子回调
    /// </summary>
    public event Func<int> EatHandler;
    /// <summary>
    /// 加速按钮回调
    /// </summary>
    public event Action speedUpHandler;
    /// <summary>
    /// 逃跑回调
    /// </summary>
    public Action EscapeHandler;
    /// <summary>
    /// 锁定目标按钮回调
    /// </summary>
    public event Action lockHandler;

    // 攻击UI显示和隐藏时的tween
    private bool isShowAttackTween; // 是否显示攻击UI
    // 按钮状态
    private GameObject lockButton, escapeButton, attackButton; // 分别是锁定按钮，逃跑按钮，攻击按钮
    private GameObject attackParent;
    private UISprite maskSprite; // 攻击按钮遮罩
    private Camera mainCam;

    // 攻击时
    private UISlider enemyHpSlider; // 血条
    private UILabel enemyHpLabel; // 血条上血量
    private m_HealthCost healthEffect; // 飘血
    private TweenAlpha attackAlpha; // 用来隐藏UI的动画
    /// <summary>
    /// 首次攻击引导时调用的回调
    /// </summary>
    public Action guideAttackHandler;

    // 加速
    private TweenAlpha speedTween; // 加速进入退出
    private GameObject speedUpButton; // 加速按钮
    private GameObject speedMask; // 加速遮罩
    private UISprite speedFowardSprite; // 加速能量条
    /// <summary>
    /// This mirrors the last value passed to SpeedMaskConrtoll and is read through
    /// IsPressedSpeedUp.
    /// </summary>
    private bool isSpeedNow; // 是否加速中

    public bool IsPressedSpeedUp
    {
        get { return isSpeedNow; }
    }

    #region 外部接口
    private void Awake()
    {
        InitData();
        RegisterBtnMethod();
    }
    private void Update()
    {
        AttackCDUpdate();
    }
    #endregion

    #region 初始化
    private void InitData()
    {
        attackParent = transform.Find("Attack_Tween").gameObject; // 攻击时才显示的父物体
        attackButton = transform.Find("Attack_Button").gameObject;
        escapeButton = attackParent.transform.Find("Escape_Button").gameObject;
        lockButton = transform.Find("Lock_Button").gameObject;

        maskSprite = attackButton.transform.Find("Mask_Sprite").GetComponent<UISprite>();
        mainCam = Camera.main;
        attackAlpha = attackParent.GetComponent<TweenAlpha>();
        enemyHpSlider = attackParent.transform.Find("NpcHp_Slider").GetComponent<UISlider>();
        enemyHpLabel = enemyHpSlider.transform.Find("Hp_Label").GetComponent<UILabel>();
        // The finish callback fires for both fade directions, and OnAttackTweenFinish uses
        // isShowAttackTween to tell them apart.
        attackAlpha.onFinished.Add(new EventDelegate(OnAttackTweenFinish));
        healthEffect = enemyHpSlider.transform.Find("HpCost_Label").GetComponent<m_HealthCost>();

        speedTween = transform.Find("SpeedUp_Tween").GetComponent<TweenAlpha>();
        speedUpButton = speedTween.transform.Find("SpeedUp_Button").gameObject;
        speedMask = speedUpButton.transform.Find("Speed_Mask").gameObject;
        speedFowardSprite = speedTween.transform.Find("SpeedUp_Back/SpeedUp_Foward").GetComponent<UISprite>();
    }
    /// <summary>
    /// 为按钮注册响应方法
    /// </summary>
    private void RegisterBtnMethod()
    {
        UIEventListener.Get(attackButton).RegisterDynamicBtn(OnAttackBtnClicked, UIEventListener.buttonEffect.none);
        UIEventListener.Get(escapeButton).RegisterDynamicBtn(OnEscapeBtnClicked, UIEventListener.buttonEffect.none);
        UIEventListener.Get(lockButton).RegisterDynamicBtn(OnLockBtnClicked, UIEventListener.buttonEffect.none);
        UIEventListener.Get(speedUpButton).RegisterDynamicBtn(OnSpeedUpButtonClicked, UIEventListener.buttonEffect.none);
    }
    #endregion

    #region 攻击响应与状态
    /// <summary>
    /// 攻击按钮响应方法
    /// </summary>
    private void OnAttackBtnClicked(GameObject button)
    {
        // Clicks while the shark is in any other state are ignored, so neither handler runs.
        if (m_SharkController.curState == m_SharkState.Attack)
        {
            if (!isAttackCDNow)
            {
                // The cooldown starts before AttackHandler runs, so a handler that triggers
                // another click sees the cooldown already active.
                isAttackCDNow = true;
                maskSprite.gameObject.active = true;
                curTime = 0;
                if (AttackHandler != null)
                {
                    AttackHandler();
                }
            }
            else
            {
                if (AttackCDHandler != null)
                {
                    AttackCDHandler();
                }
            }
        }
    }
    /// <summary>
    /// 撤退按钮响应方法
    /// </summary>
    private void OnEscapeBtnClicked(GameObject button)
    {
        if (EscapeHandler != null)
        {
            EscapeHandler();
        }
    }
    /// <summary>
    /// 攻击状态显示时调用方法
    /// </summary>
    public void AttackShow(INpcAttackControll target)
    {
        escapeButton.active = true;
        isShowAttackTween = true;

        gameObject.active = true;
        attackButton.active = true;

        attackParent.active = true;
        attackAlpha.PlayForward(true);

        // A new target always starts with attack ready, even if a cooldown was still running.
        isAttackCDNow = false;

        lockButton.active = false;

        enemyHpSlider.gameObject.SetActiveRecursively(true);
        // The target's LockPoint child is projected to viewport coordinates, where 0 to 1 spans
        // the screen.
        Vector3 curTargetViewPos = mainCam.WorldToViewportPoint(target.npcTrans.Find("LockPoint").position);
        float xOffset = curTargetViewPos.x;
        // An x outside 0.3 to 0.7 is snapped to the centre. For example, 0.8 becomes 0.5 and then
        // 0, while 0.6 becomes 0.1 × UI_WIDTH.
        if (xOffset > 0.7f || xOffset < 0.3f)
        {
            xOffset = 0.5f;
        }
        // Viewport x becomes UI x around the centre, as y does below.
        xOffset = (xOffset - 0.5f) * m_GameManager.UI_WIDTH;
        // A y outside 0.4 to 0.7 puts the bar at a fixed 0.15 × UI_HEIGHT. Otherwise it sits at (y
        // − 0.5 + 0.1) × UI_HEIGHT; for example, y 0.6 gives 0.2 × UI_HEIGHT.
        if (curTargetViewPos.y > 0.7f || curTargetViewPos.y < 0.4f)
        {
            enemyHpSlider.transform.localPosition = new Vector3(xOffset, 0.15f * m_GameManager.UI_HEIGHT, 0);
        }
        else
        {
            enemyHpSlider.transform.localPosition = new Vector3(xOffset, (curTargetViewPos.y - 0.5f + HP_SLIDER_OFFSET_Y) * m_GameManager.UI_HEIGHT, 0);
        }
        // The previous damage label is hidden before the new target's HP is shown.
        healthEffect.gameObject.active = false;
        UpdateNpcHp(target.NPC_Info);

        escapeButton.collider.enabled = true;
        // The speed button's collider is turned off so it cannot be pressed while the speed group
        // fades out.
        speedUpButton.collider.enabled = false;
        speedTween.PlayReverse(true); // 隐藏加速界面，这里不直接设置false是为了满足正在加速时播放动画
        if (guideAttackHandler != null)
        {
            guideAttackHandler();
        }
    }
    /// <summary>
    /// 攻击状态隐藏时调用方法
    /// </summary>
    public void AttackHide()
    {
        isShowAttackTween = false;

        lockButton.active = true;
        attackButton.active = true;
        attackButton.SetActiveRecursively(false);

        // Escape stops taking clicks at once, while the attack group keeps fading;
        // OnAttackTweenFinish deactivates it afterwards.
        escapeButton.collider.enabled = false;
        attackAlpha.PlayForward(false);

        speedUpButton.collider.enabled = true;
        speedTween.PlayForward(true);
    }
    /// <summary>
    /// 攻击CD更新
    /// </summary>
    private void AttackCDUpdate()
    {
        if (isAttackCDNow)
        {
            curTime += Time.deltaTime;
            if (curTime >= ATTACK_INTERVAL)
            {
                // Clamping the timer makes the fill end at exactly 0. For example, at 0.4 s the
                // fill is 1 − 0.4/0.8 = 0.5.
                curTime = ATTACK_INTERVAL;
                isAttackCDNow = false;
                maskSprite.gameObject.active = false;
            }
            maskSprite.fillAmount = 1 - curTime / ATTACK_INTERVAL;
        }
    }
    /// <summary>
    /// 攻击界面动画播放完成
    /// </summary>
    private void OnAttackTweenFinish()
    {
        if (!isShowAttackTween)
        {
            attackParent.SetActiveRecursively(false);
        }
    }
    /// <summary>
    /// 锁定按钮响应方法
    /// </summary>
    private void OnLockBtnClicked(GameObject button)
    {
        // lockHandler is called directly, so a subscriber must be attached before the lock button
        // is clicked.
        lockHandler();
    }

    /// <summary>
    /// 更新本物体显示
    /// </summary>
    public void UpdateNpcHp(m_CharactorInfo npcInfo)
    {
        int maxHp = npcInfo.MaxHp;
        int curHp = npcInfo.CurHp;
        // The float cast avoids integer division; for example, 30 of 120 HP gives a bar value of
        // 0.25.
        enemyHpSlider.value = (float)curHp / maxHp;
        enemyHpLabel.text = string.Format("{0}/{1}", curHp, maxHp);
    }
    /// <summary>
    /// 更新本物体显示并伴随动态变化(可以制造掉血效果)
    /// </summary>
    public void UpdateNpcHpDynamic(m_CharactorInfo npcInfo, int costHp)
    {
        UpdateNpcHp(npcInfo);
        healthEffect.LabelShow(costHp);
    }
    #endregion

    #region 加速响应
    /// <summary>
    /// 更新加速能量条
    /// </summary>
    public void UpdateSpeedEnegyRatio(float ratio)
    {
        // Mathf.Lerp clamps ratio to 0 to 1, so the bar runs from a quarter fill to full; for
        // example, a ratio of 0.5 gives 0.625.
        float sliderVaule = Mathf.Lerp(0.25f, 1, ratio);
        speedFowardSprite.fillAmount = sliderVaule;
    }
    /// <summary>
    /// 加速按钮响应方法
    /// </summary>
    private void OnSpeedUpButtonClicked(GameObject button)
    {
        if (speedUpHandler != null)
        {
            speedUpHandler();
        }
    }
    /// <summary>
    /// 喷射遮罩显示
    /// </summary>
    public void SpeedMaskConrtoll(bool isShow)
    {
        // The mask's visibility also serves as the speeding flag that IsPressedSpeedUp reports.
        speedMask.gameObject.active = isShow;
        isSpeedNow = isShow;
    }
    #endregion
}
