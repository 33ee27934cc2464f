/*
 * Runs the first-play tutorial prompts for the main menu and the first game scene. Awake picks the
 * scene from the loaded level name and destroys this object once every guide flag for that scene
 * is cleared. It then finds its child widgets and subscribes handlers only for guides whose saved
 * flag is still set. Each guide shows some mix of finger, back board, highlighted widget and
 * label, may pause time, and clears its flag when the player finishes the step.
 */
using UnityEngine;
using System.Collections;
using System;

//所有的指引都会挂在这个脚本下面，处理之间的逻辑

public class m_GuideManager : MonoBehaviour
{
    /// <summary>
    /// Scenes whose guide flags are handled here.
    /// </summary>
    private enum GuideScenes
    {
        MainMenu,
        Game,
    }

    const string UPGRADE_NAME = "Shark_UI/Upgrade_Button";
    const int GUIDE_LAYER = 13;
    const int HIGH_LIGHT_PANEL_DEPTH = 101;

    public const string DESCRIPTION_MOVE = "Drag the screen to control the movement of your shark";
    const string DESCRIPTION_ATTACK = "Clicking on it to attack";
    public const string DESCRIPTION_MOVING_FAST = "Clicking on it makes you move faster";
    const string DESCPRIPTION_LOSE_HP = "You need keep healthy by catch and hunt";

    /// <summary>
    /// Delay used by GuideBoardDelayVanish; WaitForSeconds counts scaled time, so it does not
    /// elapse while GuidePause holds timeScale at zero.
    /// </summary>
    const float GUIDE_BOARD_VANISH_TIME = 3f;
    /// <summary>
    /// Seconds of continuous movement in the Run state before the low-health guide appears.
    /// </summary>
    const float LOSE_HP_GUIDE_TIME = 10;

    GuideScenes curScene;

    //在指引时期，会把感叹号暂时放到最高的地方
    Transform highLightUIOriginalParent;
    /// <summary>
    /// The widget currently reparented under this object. One slot serves every guide, so a second
    /// UIHightLightOn before UIHightLightOff overwrites the saved parent and layer.
    /// </summary>
    Transform highLightUI;
    int highLightUILayer;

    //在指引血量减少时会把相应的UI显示并且暂停
    bool isHpGuideShow = false;

    readonly Vector3 START_FINGER_POS = new Vector3(110, -200, 0);
    readonly Vector3 SCENE_SELECT_FINGER_POS = new Vector3(110, 50, 0);
    readonly Vector3 UPGRADE_FINGER_POS = new Vector3(-25, -280, 0);
    readonly Vector3 UPGRADE_CONFIRM_FINGER_POS = new Vector3(80, -200, 0);
    readonly Vector3 ATTACK_FINGER_POS_OFFSET = new Vector3(30, -60, 0);
    GameObject fingerObj;

    Transform uiRootTrans;
    TweenAlpha guideBackTween;

    m_MainUI mainUI;
    m_FightUIController fightUI;

    TweenScale descriptionTween;
    UILabel descriptionLabel;


    /// <summary>
    /// Called every frame from Update. It holds LoseHpTimer while the low-health guide is pending
    /// and gains ClickDetect once the guide is shown; both go idle after Guide_LoseHp is cleared.
    /// </summary>
    event System.Action LoseHpHandler;
    GameObject lelveUpReminder;
    bool isLevelUpReminderActive = false;
    /// <summary>
    /// Grows by Time.deltaTime only while the game runs and the shark moves; any other frame sets
    /// it back to zero.
    /// </summary>
    float loseHpTimer = 0;

    void Awake()
    {
        // SetScene must run first because DestroyIfGuideDone reads curScene. Destroy takes effect
        // at the end of the frame, so Init and RegisterEvent still run.
        SetScene();
        DestroyIfGuideDone();
        Init();
        RegisterEvent();
    }

    void Update()
    {
        if (LoseHpHandler != null)
        {
            LoseHpHandler();
        }
    }

    void Init()
    {
        //寻找组件
        Transform backBorde = transform.Find("Guide_Back");
        guideBackTween = backBorde.GetComponent<TweenAlpha>();
        guideBackTween.onFinished.Add(new EventDelegate(OnBackBoardTweenFinished));
        fingerObj = backBorde.Find("Finger_Sprite").gameObject;

        uiRootTrans = UIRoot.list[0].transform;

        descriptionTween = transform.Find("GuideLabel_Back").GetComponent<TweenScale>();
        descriptionTween.onFinished.Add(new EventDelegate(OnGuideBoardTweenFinished));
        descriptionLabel = descriptionTween.transform.Find("Label").GetComponent<UILabel>();
    }

    void RegisterEvent()
    {

        switch (curScene)
        {
            case GuideScenes.MainMenu:
                mainUI = uiRootTrans.GetComponent<m_MainUI>();
                RegisterStartGuide(mainUI);
                RegisterSceneSelectGuide(mainUI);
                RegisterUpgradeGuide(mainUI);
                break;
            case GuideScenes.Game:
                fightUI = uiRootTrans.GetComponent<m_FightUIController>();
                RegisterMoveGuide();
                RegisterSpeedUpGuide(fightUI);
                RegisterLockRushGuide(fightUI);
                RegisterAttackGuide(fightUI);
                RegisterLoseHp();
                break;
        }
    }

    #region 失去血量指引
    void RegisterLoseHp()
    {
        if (m_PlayerPrefsManager.Guide_LoseHp)
        {
            LoseHpHandler += LoseHpTimer;
        }
    }

    /// <summary>
    /// Any left-button press anywhere dismisses the guide. Update and Input keep working while
    /// timeScale is zero, so this fires during the pause.
    /// </summary>
    void ClickDetect()
    {
        if (m_PlayerPrefsManager.Guide_LoseHp
            && isHpGuideShow
            && Input.GetMouseButtonDown(0))
        {
            isHpGuideShow = false;
            m_PlayerPrefsManager.Guide_LoseHp = false;
            LoseHpGuideHide();
        }
    }

    void LoseHpTimer()
    {
        if (m_GameManager.gameState != GameState.Run)
        {
            return;
        }

        if (m_PlayerPrefsManager.Guide_LoseHp
            && m_SharkController.IsMovingState)
        {
            // At 60 frames per second the timer passes 10 after about 600 moving frames. While the
            // guide is shown, the else branch adds deltaTime, which is zero during the pause.
            if (loseHpTimer > LOSE_HP_GUIDE_TIME &&
                !isHpGuideShow)
            {
                LoseHpGuideShow();
                isHpGuideShow = true;
            }
            else
            {
                loseHpTimer += Time.deltaTime;
            }
        }
        else
        {
            // Stopping, or a cleared flag, restarts the count, so the ten seconds must be
            // uninterrupted movement.
            loseHpTimer = 0;
        }
    }

    void LoseHpGuideHide()
    {
        ArrowHide();
        BackBordeHide();
        GuideContinue();

        UIHightLightOff(false);

        GuideLabelHide();
        // UIHightLightOff switches the whole health widget on again, so the reminder is put back
        // to the state saved when the guide appeared.
        lelveUpReminder.active = isLevelUpReminderActive;
    }

    void LoseHpGuideShow()
    {
        ArrowShow();
        BackBordeShow();
        GuidePause();

        Transform UIHp = fightUI.transform.Find("Normal_Parent/Health_Slider");
        UIHightLightOn(UIHp, false);
        // The reminder's active state is read before the off-and-on toggle below, which would
        // switch it on, and it is restored afterwards.
        lelveUpReminder = UIHp.Find("Level_Reminder").gameObject;
        isLevelUpReminderActive = lelveUpReminder.active;
        highLightUI.gameObject.SetActiveRecursively(false);
        highLightUI.gameObject.SetActiveRecursively(true);
        

        GuideLabelShow(DESCPRIPTION_LOSE_HP);

        LoseHpHandler += ClickDetect;
        lelveUpReminder.active = isLevelUpReminderActive;
    }
    #endregion

    #region 攻击指引
    void RegisterAttackGuide(m_FightUIController fightUI)
    {
        if (m_PlayerPrefsManager.Guide_Attack)
        {
            // The fight UI raises guideAttackHandler. The button callback is attached up front but
            // acts only when the attack button is the highlighted widget.
            fightUI.fightUI.guideAttackHandler += AttackGuideShow;
            fightUI.AddAttackButtonMethod(AttackButtonMethod);
        }
    }

    void AttackGuideShow()
    {
        if (m_PlayerPrefsManager.Guide_Attack)
        {
            BackBordeShow();
            GuidePause();
            Transform attackButton = fightUI.transform.Find("Attack_Parent/Attack_Button");
            Debug.Log(GetPosAfterAnchorSet(attackButton) );
            // GetPosAfterAnchorSet supplies the x taken from the button's anchors; the fixed
            // offset then shifts the finger off the button's centre.
            FingerShow(GetPosAfterAnchorSet(attackButton) + ATTACK_FINGER_POS_OFFSET);
            UIHightLightOn(attackButton, false);
        }
    }

    void AttackButtonMethod(GameObject button)
    {
        // Only a press on the button the shown guide highlights ends the guide.
        if (m_PlayerPrefsManager.Guide_Attack && highLightUI == button.transform)
        {
            UIHightLightOff(false);
            FingerHide();
            GuideContinue();
            BackBordeHide();
            m_PlayerPrefsManager.Guide_Attack = false;
        }
    }
    #endregion

    #region 冲刺指引
    void RegisterLockRushGuide(m_FightUIController fightUI)
    {
        if (m_PlayerPrefsManager.Guide_LockRush)
        {
            // The lock button starts hidden and is revealed by fightUI.LockShow when the shark
            // controller invokes LockGuideHandler. That handler is assigned rather than added, so
            // it replaces any earlier one.
            fightUI.HideLockButton();
            m_SharkController.LockGuideHandler = LockRushGuideShow;
            fightUI.AddLockRushButtonMethod(LockRushButtonMethod);
        }
    }

    void LockRushButtonMethod(GameObject button)
    {
        // Unlike the attack guide, any press of this button while the flag is set ends the guide,
        // without checking the highlight.
        if (m_PlayerPrefsManager.Guide_LockRush)
        {
            BackBordeHide();
            GuideContinue();
            UIHightLightOff(false);
            GuideLabelHide();
            m_PlayerPrefsManager.Guide_LockRush = false;
            m_Flurry.GuideAttack();
            FingerHide();
        }
    }

    void LockRushGuideShow()
    {
        if (m_PlayerPrefsManager.Guide_LockRush)
        {
            Transform lockButton = fightUI.LockShow();
            BackBordeShow();
            GuidePause();
            UIHightLightOn(lockButton, false);
            GuideLabelShow(DESCRIPTION_ATTACK);
            FingerShow(GetPosAfterAnchorSet(lockButton) + ATTACK_FINGER_POS_OFFSET);
        }
    }

    /// <summary>
    /// Keeps y and z from localPosition and rebuilds x as the midpoint of the sprite's left and
    /// right anchor offsets, moved left by half the UI width. Example: UI_WIDTH 960, left 800,
    /// right 900 gives -480 + 850 = 370. The target must carry a UISprite.
    /// </summary>
    Vector3 GetPosAfterAnchorSet(Transform target)
    {
        Vector3 pos = target.localPosition;
        UISprite sprite = target.GetComponent<UISprite>();
        pos.x = -m_GameManager.UI_WIDTH / 2 + (sprite.leftAnchor.absolute + sprite.rightAnchor.absolute)/2;
        
        return pos;
    }
    #endregion

    #region 加速指引
    void RegisterSpeedUpGuide(m_FightUIController fightUI)
    {
        if (m_PlayerPrefsManager.Guide_SpeedUp)
        {
            // The speed guide has no pause or highlight. The first press shows a label that fades
            // out on its own and clears the flag.
            fightUI.AddSpeedButtonMethod(SpeedUpButtonMethod);
        }
    }

    void SpeedUpButtonMethod(GameObject button)
    {
        if (m_PlayerPrefsManager.Guide_SpeedUp)
        {
            GuideLabelShow(DESCRIPTION_MOVING_FAST);
            StartCoroutine(GuideBoardDelayVanish(DESCRIPTION_MOVING_FAST));
            m_PlayerPrefsManager.Guide_SpeedUp = false;
        }
    }
    #endregion

    #region 移动指引
    void RegisterMoveGuide()
    {
        if (m_PlayerPrefsManager.Guide_Move)
        {
            m_FightSceneManager.Instance.playerController.MoveGuideHandler += MoveGuideShow;
        }
    }

    void MoveGuideShow()
    {
        if (m_PlayerPrefsManager.Guide_Move)
        {
            GuideLabelShow(DESCRIPTION_MOVE);
            m_Flurry.GuideMove();
            StartCoroutine(GuideBoardDelayVanish(DESCRIPTION_MOVE));
            m_PlayerPrefsManager.Guide_Move = false;
        }
    }
    #endregion

    #region 指引面板

    void GuideLabelShow(string description)
    {
        descriptionLabel.text = description;
        // An inactive label is switched on before playing, since OnGuideBoardTweenFinished
        // deactivates it after each hide.
        if(!descriptionTween.gameObject.active)
        {
            descriptionTween.gameObject.SetActiveRecursively(true);
        }
        descriptionTween.PlayForward(true);
    }

    void GuideLabelHide()
    {
        descriptionTween.PlayReverse(true);
    }

    /// <summary>
    /// Example: the move label shows, and a speed press one second later replaces the text. When
    /// the move coroutine wakes, its text no longer matches, so only the speed coroutine hides the
    /// label, three seconds after it started.
    /// </summary>
    public IEnumerator GuideBoardDelayVanish(string description)
    {
        yield return new WaitForSeconds(GUIDE_BOARD_VANISH_TIME);

        //过3秒，如果标签还是先前那条信息
        if(descriptionLabel.text.Equals(description))
        {
            //播放隐藏动画
            descriptionTween.PlayReverse(true);
        }
    }

    #region 显示隐藏动画完成时的操作
    //显示or隐藏动画播放完时，检测tween的类型，显示or隐藏，进行后续处理

    void OnGuideBoardTweenFinished()
    {

        //如果是消失的动画播放成功
        if (descriptionTween.tweenFactor < 0.5f)
        {
            // A forward play ends with the factor near 1 and keeps the label; only a finished
            // reverse play, ending near 0, deactivates it.
            descriptionTween.gameObject.SetActiveRecursively(false);
        }
    }
    #endregion

    #endregion

    #region 升级指引
    void RegisterUpgradeGuide(m_MainUI mainUI)
    {
        if (m_PlayerPrefsManager.Guide_Upgrade)
        {
            // Only the handler is attached now; the upgrade and confirm callbacks are added when
            // the guide actually shows.
            mainUI.UpgradeGuideHandler += UpgradeGuideShow;
        }
    }

    void UpgradeGuideShow()
    {
        if (m_PlayerPrefsManager.Guide_Upgrade)
        {
            FingerShow(UPGRADE_FINGER_POS);
            BackBordeShow();
            SetBackBtnEnabled(false);
            // The upgrade button is moved to GUIDE_LAYER as well as reparented, so the matching
            // UIHightLightOff calls pass true.
            UIHightLightOn(mainUI.transform.Find(UPGRADE_NAME), true);
            highLightUI.gameObject.SetActiveRecursively(false);
            highLightUI.gameObject.SetActiveRecursively(true);
            mainUI.AddUpgradeButtonMethod(UpgradeButtonMethod);
            mainUI.AddUpgradeConfirmButtonMethod(UpgradeConfirmButtonMethod);
            m_Flurry.GuideUpdateGuideShow();
        }
    }

    void UpgradeConfirmButtonMethod(GameObject button)
    {
        if (m_PlayerPrefsManager.Guide_Upgrade)
        {
            // highLightUI is still the property popup here, so its No_Button collider is
            // re-enabled before the highlight is released.
            highLightUI.Find("No_Button").collider.enabled = true;

            UIHightLightOff(true);
            FingerHide();
            m_Flurry.GuideUpdateDone();
            m_PlayerPrefsManager.Guide_Upgrade = false;
            BackBordeHide();
            m_Flurry.isUpgradeGuide = true;
            m_GameManager.gameState = GameState.Start;
        }
    }

    void UpgradeButtonMethod(GameObject button)
    {
        if (m_PlayerPrefsManager.Guide_Upgrade)
        {
            // The upgrade button's highlight is released before the popup takes the single
            // highlight slot.
            UIHightLightOff(true);
            UIHightLightOn(uiRootTrans.Find("Property_PopUp/Property_Back"), true);
            FingerShow(UPGRADE_CONFIRM_FINGER_POS);
            // No_Button cannot be pressed until the confirm callback enables its collider again.
            highLightUI.Find("No_Button").collider.enabled = false;
        }
    }
    #endregion

    #region 场景选择指引
    void RegisterSceneSelectGuide(m_MainUI mainUI)
    {
        if (m_PlayerPrefsManager.Guide_SceneSelect)
        {
            mainUI.SceneSelectGuideHandler += SceneSelectFingerShow;
            // Leaving the level selection hides the finger while this guide's flag is still set.
            mainUI.AddBackMethodToHideSceneFinger(delegate()
                {
                    if (m_PlayerPrefsManager.Guide_SceneSelect)
                    {
                        FingerHide();
                    }
                }
            );
        }
    }

    void SceneSelectFingerShow()
    {
        if (m_PlayerPrefsManager.Guide_SceneSelect)
        {
            FingerShow(SCENE_SELECT_FINGER_POS);
           mainUI.SetLelelGuideMethod();
        }
    }
    #endregion

    #region 标题显示指引
    /// <summary>
    /// 注册指引基本内容，指引背景， 指引开始， 指引结束
    /// </summary>
    void RegisterStartGuide(m_MainUI mainUI)
    {
        if (m_PlayerPrefsManager.Guide_StartShow)
        {
            // StartGuideHandler shows the finger; pressing start clears Guide_StartShow and hides
            // the finger.
            mainUI.StartGuideHandler += StartFingerShow;
            mainUI.AddStartButtonMethod(StartGuideDone);
        }
    }

    void StartFingerShow()
    {
        if (m_PlayerPrefsManager.Guide_StartShow)
        {
            FingerShow(START_FINGER_POS);
        }
    }
    #endregion

    #region 指引版
    /// <summary>
    /// 显示背景版
    /// </summary>
    void BackBordeShow()
    {
        // The board is activated before playing so the fade can run, and its collider is switched
        // on so it receives presses while shown.
        guideBackTween.gameObject.active = true;
        guideBackTween.PlayForward(true);
        guideBackTween.collider.enabled = true;
    }

    /// <summary>
    /// 隐藏背景版
    /// </summary>
    void BackBordeHide()
    {
        // Deactivation waits for OnBackBoardTweenFinished, which turns off the collider and the
        // object once the fade back ends.
        guideBackTween.PlayReverse(false);
    }

    void OnBackBoardTweenFinished()
    {
        // A value under 0.5 means the reverse fade has finished; a finished fade-in ends near 1
        // and leaves the board up.
        if (guideBackTween.value < 0.5)
        {
            guideBackTween.collider.enabled = false;
            guideBackTween.gameObject.SetActiveRecursively(false);
        }
    }
    #endregion

    //指引开始结束的一致方法
    #region Start指引
    void StartGuideDone(GameObject button)
    {
        if (m_PlayerPrefsManager.Guide_StartShow)
        {
            m_Flurry.GuideStart();
            m_PlayerPrefsManager.Guide_StartShow = false;
            FingerHide();
        }
    }
    #endregion

    #region 手指指引
    void FingerShow(Vector3 pos)
    {
        fingerObj.SetActiveRecursively(true);
        fingerObj.transform.localPosition = pos;
    }

    void FingerHide()
    {
        fingerObj.gameObject.SetActiveRecursively(false);
    }
    #endregion

    void SetScene()
    {
        // Any other level name leaves curScene at its default, MainMenu, so the main-menu flags
        // decide DestroyIfGuideDone.
        if (Application.loadedLevelName == m_LoadingManager.MAIN_SCENE)
        {
            curScene = GuideScenes.MainMenu;
        }
        else if (Application.loadedLevelName == m_LoadingManager.GAME_SCENE_1)
        {
            curScene = GuideScenes.Game;
        }
    }

    void DestroyIfGuideDone()
    {
        if (curScene == GuideScenes.MainMenu)
        {
            if (!m_PlayerPrefsManager.Guide_StartShow
                && !m_PlayerPrefsManager.Guide_SceneSelect
                && !m_PlayerPrefsManager.Guide_Upgrade)
            {
                Destroy(gameObject);
            }
        }
        else if (curScene == GuideScenes.Game)
        {
            // The object is destroyed only when all five game-scene flags are cleared; any single
            // pending guide keeps it alive.
            if (!m_PlayerPrefsManager.Guide_Move
                && !m_PlayerPrefsManager.Guide_Attack
                && !m_PlayerPrefsManager.Guide_LockRush
                && !m_PlayerPrefsManager.Guide_LoseHp
                && !m_PlayerPrefsManager.Guide_SpeedUp)
            {
                Destroy(gameObject);
            }
        }
    }

    void SetBackBtnEnabled(bool isEnabled)
    {
        if (isEnabled)
        {
            m_GameManager.gameState = GameState.Run;
        }
        else
        {
            m_GameManager.gameState = GameState.Guide;
        }
    }

    //所有指引里高亮用的方法均为UIHightLightOn， UIHightLightOff中， UIHightLightOff需要和UIHightLightOn对应使用
    #region 高亮UI面板
    void UIHightLightOn(Transform target, bool changeLayer)
    {
        highLightUI = target;
        // The layer is saved even when it is unchanged, and UIHightLightOff must receive the same
        // changeLayer value as this call.
        highLightUILayer = target.gameObject.layer;
        //设置panel为指引layer， 以显示在blackBorde之上
        if (changeLayer)
        {
            m_Tools.ChangeObjsLayer(target, GUIDE_LAYER);
        }
        
        //把UI从以前的层级上脱离
        highLightUIOriginalParent = target.parent;
        target.parent = transform;
    }

    void UIHightLightOff(bool changeLayer)
    {
        //设置UI为原来的层级
        if (changeLayer)
        {
            m_Tools.ChangeObjsLayer(highLightUI.transform, highLightUILayer);
        }

        //把UI放回以前的层级
        highLightUI.transform.parent = highLightUIOriginalParent;
        // Toggling off and on after the parent change switches every child on, which is why
        // LoseHpGuideHide restores the level reminder afterwards.
        highLightUI.gameObject.SetActiveRecursively(false);
        highLightUI.gameObject.SetActiveRecursively(true);
    }
    #endregion

    #region 暂停
    void GuidePause()
    {
        // A zero timeScale makes Time.deltaTime zero and stalls WaitForSeconds until GuideContinue
        // restores 1.
        Time.timeScale = 0f;
        m_GameManager.gameState = GameState.Guide;
    }

    void GuideContinue()
    {
        Time.timeScale = 1f;
        m_GameManager.gameState = GameState.Run;
    }
    #endregion

    #region 箭头
    void ArrowShow()
    {
        transform.Find("Guide_Back/Arrow_Sprite").gameObject.active = true;
    }

    void ArrowHide()
    {
        transform.Find("Guide_Back/Arrow_Sprite").gameObject.active = false;
    }
    #endregion
}
