/*
 * Drives the main screen through three layers: the menu, level (scene) select and shark
 * (character) select. LayerChoice switches layers, usually through a black flicker. Awake finds
 * child objects by path, wires the buttons, makes the quit popup the back listener's base handler
 * and starts the menu music. Start shows the menu on the first entry, with an ad and the daily
 * reward; on later entries it jumps straight to shark select. Each forward step pushes
 * OnBackBtnMethod and each back step pops it, so the back stack tracks the layer depth. The menu
 * layer also builds the shark preview and refreshes the more-games and sale buttons. The shark
 * layer may push a sale popup, depending on the number of days since first play.
 */
using UnityEngine;
using System;

/// <summary>
/// 主畫面
/// </summary>
public class m_MainUI : MonoBehaviour
{
    /// <summary>
    /// Back navigation walks this enum downward: Charactor goes back to Scene, and Scene goes back
    /// to Menu.
    /// </summary>
    public enum mainLayer
    {
        Menu,
        Scene,
        Charactor
    }

    /// <summary>
    /// 主畫面層
    /// </summary>
    const int layerCount = 3;

    /// <summary>
    /// 主畫面的上一步
    /// </summary>
    mainLayer curLayer;

    /// <summary>
    /// 主畫面的上一步Button
    /// </summary>
    GameObject mainBackBtn;

    /// <summary>
    /// 離開遊戲Popup
    /// </summary>
    [SerializeField]
    m_QuitPopUp quitPop;

    /// <summary>
    /// 主畫面层
    /// </summary>
    GameObject origin_layer;

    /// <summary>
    /// 選擇關卡畫面
    /// </summary>
    m_SelectLevel select_UI;

    /// <summary>
    /// 選擇魚種畫面
    /// </summary>
    m_CharactorSelect charactor_UI;

    /// <summary>
    /// 腳本需重複利用之魚種容器
    /// </summary>
    Transform modelParent;

    /// <summary>
    /// 播放鯊魚小動畫
    /// </summary>
    m_SharkAnimationChanger sharkAnimationChange;

    /// <summary>
    /// 設定畫面
    /// </summary>
    m_SettingUI setting;

    m_DailyLoginPopUp dailyLogin;

    /// <summary>
    /// LayerChoice invokes StartGuideHandler on each menu entry, SceneSelectGuideHandler on each
    /// scene entry, and UpgradeGuideHandler on a shark-layer entry when no turning-up animation
    /// will play.
    /// </summary>
    public Action StartGuideHandler;

    public Action SceneSelectGuideHandler;

    public Action UpgradeGuideHandler;

    /// <summary>
    /// Invoked only when backing out of the scene layer to the menu.
    /// </summary>
    public Action BackButtonStopGuideScene;

    /// <summary>
    /// 是否已經有push過salePopup
    /// </summary>
    public static bool hasPushSalePopup = false;

    /// <summary>
    /// Adds a handler alongside the OnStartBtnClick registered in Initiate, so both run on a click.
    /// </summary>
    public void AddStartButtonMethod( UIEventListener.VoidDelegate buttonMethod)
    {
        UIEventListener.Get(transform.Find("Main_UI").Find("Start_Button").gameObject).onClick += buttonMethod;
    }

    public void AddBackMethodToHideSceneFinger( Action buttonMethod )
    {
        BackButtonStopGuideScene = buttonMethod;
    }
    public void AddUpgradeButtonMethod( UIEventListener.VoidDelegate buttonMethod)
    {
        // charactor_UI is assigned in Initiate during Awake, so these helpers must be called after
        // Awake.
        UIEventListener.Get(charactor_UI.UpgradeBtn).onClick += buttonMethod;
    }
    public void AddUpgradeConfirmButtonMethod( UIEventListener.VoidDelegate buttonMethod)
    {
        UIEventListener.Get(charactor_UI.gradePopUp.upgradeBtn).onClick += buttonMethod;
    }

    public void SetLelelGuideMethod()
    {
        select_UI.ChangeGuideButtonMethod();
    }

    /// <summary>
    /// 進關卡選擇點擊事件
    /// </summary>
    void OnLevelSelectClicked()
    {
        // Picking a level leads on to shark selection, one layer deeper, so another back handler
        // is pushed.
        LayerChoiceWithFlickEffect(mainLayer.Charactor);
        m_BackListener.PushBackMethod(OnBackBtnMethod);
    }
    /// <summary>
    /// 開始事件
    /// </summary>
    /// <param name="button"></param>
    void OnStartBtnClick(GameObject button)
    {
        LayerChoiceWithFlickEffect(mainLayer.Scene);
        m_BackListener.PushBackMethod(OnBackBtnMethod);
    }

    /// <summary>
    /// 返回事件
    /// </summary>
    /// <param name="button"></param>
    void OnBackBtnMethod(GameObject button)
    {
        // The Menu case does nothing here; Awake hands quitPop.QuitShow to
        // m_BackListener.ChangeBaseListner.
        switch (curLayer)
        {
            case mainLayer.Menu:
                break;

            case mainLayer.Scene:
                LayerChoiceWithFlickEffect(mainLayer.Menu);

                // A null button skips the pop, so only a real back-button press removes the
                // handler pushed when this layer was entered.
                if (button != null)
                    m_BackListener.RemoveTopMethod();

                if (BackButtonStopGuideScene != null)
                {
                    BackButtonStopGuideScene();
                }

                break;

            case mainLayer.Charactor:
                LayerChoiceWithFlickEffect(mainLayer.Scene);

                if (button != null)
                    m_BackListener.RemoveTopMethod();

                break;

            default: break;
        }
    }

    public void LayerChoiceWithFlickEffect( mainLayer layer )
    {
        // The layer switch happens inside the callback passed to BlackFlicker.
        m_BlackBoardUI.Instance.BlackFlicker(() =>
        {
            LayerChoice(layer);
        },true); 
    }

    /// <summary>
    /// 設定層狀態
    /// </summary>
    /// <param name="layer"></param>
    public void LayerChoice(mainLayer layer)
    {
        // curLayer is set before anything else, so OnBackBtnMethod always steps back from the
        // layer chosen last.
        curLayer = layer;
        switch (layer)
        {
            case mainLayer.Menu:
                origin_layer.SetActiveRecursively(true);
                select_UI.LevelChoiceShow(false);
                charactor_UI.SharkSelectionShow(false);

                mainBackBtn.active=false;

                InitiateSharkModel();

                // 遊戲引導初始化
                if (StartGuideHandler != null)
                {
                    StartGuideHandler();
                }

                // Start sets willShowDailyReward when the start guide has already been shown,
                // which defers the daily popup to the next menu entry. A bonus count of -1 skips
                // the popup, but the flag is cleared either way.
                if (m_GameData.willShowDailyReward)
                {
                    if (Platform.GetBonusCount() != -1)
                    {
                        dailyLogin.PopupShow(null);
                    }
                    m_GameData.willShowDailyReward = false;
                }

                // Once the sale time is up the sale button is hidden; SetSaleButtonState also
                // hides it when WillShowSale_2 is false.
                if (m_SalePopup.IsSaleTimeUp) // 特價時間到 讓按扭消失
                {
                    saleButton.SetActiveRecursively(false);
                }

                SetMoreReminderState();

                sharkAnimationChange.StartPlayChange();
                SetSaleButtonState();
                break;

            case mainLayer.Scene:
                origin_layer.SetActiveRecursively(false);
                select_UI.LevelChoiceShow(true);
                charactor_UI.SharkSelectionShow(false);

                mainBackBtn.active = true;
                if (SceneSelectGuideHandler != null)
                {
                    SceneSelectGuideHandler();
                }
                break;

            case mainLayer.Charactor:
                // This case leaves origin_layer untouched.
                select_UI.LevelChoiceShow(false);
                charactor_UI.SharkSelectionShow(true);

                mainBackBtn.active = true;

                // The guide and the sale push wait whenever the turning-up animation is going to
                // play.
                if (!charactor_UI.WillShowTuringUpAnimation)
                {
                    if (UpgradeGuideHandler != null)
                    {
                        UpgradeGuideHandler();
                    }

					// The sale push runs only while Guide_Upgrade is false.
					if (!m_PlayerPrefsManager.Guide_Upgrade)
					{
						SalePushWhileSelectCharactor();
					}
                }
                break;

            default: break;
        }
    }

    /// <summary>
    /// 鯊魚模型初始化
    /// </summary>
    void InitiateSharkModel()
    {
        // Builds the preview model once under modelParent, named "modelTrans" so later calls find
        // and reuse it, at scale 180 on layer 9.
        int tempSharkId = 3002;

        Transform tempModel = modelParent.Find("modelTrans");

        if (tempModel == null)
        {
            tempModel = ((GameObject)Instantiate(m_ResourcesManager.LoadCharactorModel(tempSharkId)))
                .transform;

            tempModel.name = "modelTrans";
            tempModel.parent = modelParent;
            tempModel.localPosition = Vector3.zero;
            tempModel.localEulerAngles = Vector3.zero;
            tempModel.localScale = Vector3.one * 180;

            m_Tools.ChangeObjsLayer(tempModel, 9);
        }

        // Deactivates everything under modelParent, then reactivates only the shark model and its
        // children.
        modelParent.gameObject.SetActiveRecursively(false);
        tempModel.gameObject.SetActiveRecursively(true);

        // The skin material's shader is swapped on every call, including when the model is reused.
        tempModel.Find(tempSharkId.ToString()+"/Skin").GetComponent<SkinnedMeshRenderer>().material.shader = Shader.Find("Mobile/Unlit (Supports Lightmap)");

        // Each call adds a new m_SharkAnimationChanger, and the field keeps the newest one, which
        // the menu case then starts.
        sharkAnimationChange = tempModel.gameObject.AddComponent<m_SharkAnimationChanger>();
        tempModel.Find(tempSharkId.ToString()).gameObject.AddComponent<m_AnimationEvent>();
    }

    #region MoreGame Button
    GameObject moreGameReminder;
    Transform moreGameSprite;

    /// <summary>
    /// Records the first click and hides the reminder badge, putting the sprite back at the origin.
    /// </summary>
    void OnMoreGameBtnClicked(GameObject button)
    { 
        Platform.ShowMoreGames();

        // 玩家是否点击过more game按钮
        if (!m_PlayerPrefsManager.HasClickMoreGame)
        {
            m_PlayerPrefsManager.HasClickMoreGame = true;
        }

        if (moreGameReminder.active)
        {
            moreGameReminder.active = false;
            moreGameSprite.transform.localPosition = Vector3.zero;
        }
    }

    void SetMoreReminderState()
    {
        // The reminder shows only if more games was never clicked, the player has reached the rate
        // prompt (m_RatePopup.PopupShow sets HasRate), and the network is reachable.
        if (!m_PlayerPrefsManager.HasClickMoreGame   // 玩家是否点击过more game按钮
                    && m_PlayerPrefsManager.HasRate // 玩家是否点击过 rate 按钮
                    &&  Platform.CheckNetworkAccess())  // 玩家是否可以联网
        {
            moreGameReminder.active = true;
        }
        else
        {
            moreGameReminder.active = false;
            moreGameSprite.transform.localPosition = Vector3.zero;
        }
    }
    #endregion

    #region Sale Button

	[SerializeField]
	m_SalePopup salePopup;

    GameObject saleButton;

    public void SetSaleButtonState()
    {
        if (!m_SalePopup.WillShowSale_2)
        {
            saleButton.SetActiveRecursively(false);
        }
    }

	/// <summary>
	/// Pushes at most one sale popup per entry into the shark layer, chosen by the days since first
	/// play. Day 0 allows two pushes on separate flags, days 1 to 3 allow one each, and later days
	/// allow none.
	/// </summary>
	public void SalePushWhileSelectCharactor()
	{
		if (m_SalePopup.IsSaleTimeUp)
			return;

		DateTime currentTime = DateTime.Now;
		int days;
		// Days count from midnight of the first-play date. Example: first play yesterday at 23:00,
		// now 08:00; the difference from yesterday 00:00 is 1 day 8 h, so days = 1 and the day-two
		// flag is checked.
		days = currentTime.Subtract( m_PlayerPrefsManager.FirstPlayTime.Date ).Days; 

		switch (days) 
		{
		case 0:
			if (!hasPushSalePopup)
			{
				if(m_PlayerPrefsManager.SalePushDay_1_Time_1)
				{
					m_PlayerPrefsManager.SalePushDay_1_Time_1 = false;
					salePopup.PopupShow();
				}
				else if(m_PlayerPrefsManager.SalePushDay_1_Time_2)
				{
					m_PlayerPrefsManager.SalePushDay_1_Time_2 = false;
					salePopup.PopupShow();
				}

				// The static flag is set even when both day-0 flags are already used, so day 0
				// allows at most one push per run of the app.
				hasPushSalePopup = true;
			}
			break;

		case 1:
			if(m_PlayerPrefsManager.SalePushDay2)
			{
				m_PlayerPrefsManager.SalePushDay2 = false;
				salePopup.PopupShow();
			}
			break;

		case 2:
			if(m_PlayerPrefsManager.SalePushDay3)
			{
				m_PlayerPrefsManager.SalePushDay3 = false;
				salePopup.PopupShow();
			}
			break;

		case 3:
			if(m_PlayerPrefsManager.SalePushDay4)
			{
				m_PlayerPrefsManager.SalePushDay4 = false;
				salePopup.PopupShow();
			}
			break;
		default: break;
		}
	}
    #endregion

    void Awake()
    {
        // The quit popup becomes the base back handler, used when no layer handlers are left on
        // the stack.
        m_BackListener.ChangeBaseListner(quitPop.QuitShow);
        Initiate();

        m_AudioManager.Instance.SetOriginPos();
        m_AudioManager.Instance.ChangeMainBgm(m_AudioManager.MainBgm.Menu);
        // Fades in from black over 1.5 s.
        m_BlackBoardUI.Instance.BlackToNormal(null, 1.5f, true);

		#region ApplifScreen
		Platform.CheckConditionAndShowFeatureViewIfCan();
		#endregion
    }

    void Start()
    {
        // isFirstIn is cleared after the first pass, so later loads of this scene skip the menu
        // and open on shark selection.
        if (m_GameData.isFirstIn)
        {
            LayerChoice(mainLayer.Menu);

            // full screen small
            if (Platform.IsFullScreenSmallReady())
            {
                Platform.ShowFullScreenSmall();
            }

            // If the start guide has not been shown yet, the daily popup appears now. Otherwise
            // the popup is deferred to the next menu LayerChoice, because the menu was already
            // chosen above.
            if (!m_PlayerPrefsManager.Guide_StartShow)
            {
                if (Platform.GetBonusCount() != -1)
                {
                    dailyLogin.PopupShow(null);
                }
            }
            else
            {
                m_GameData.willShowDailyReward = true;
            }

            m_GameData.isFirstIn = false;
			
			#region ApplifScreen
			Platform.HideFakeLoading();
			#endregion
        }
        else
        {
            // Two pushes stand for the two layers above the menu (Scene and Charactor), so two
            // back presses lead back to the menu.
            m_BackListener.PushBackMethod(OnBackBtnMethod);

            // 註冊返回事件
            m_BackListener.PushBackMethod(OnBackBtnMethod);
            LayerChoice(mainLayer.Charactor);
        }
    }

    /// <summary>
    /// All lookups go by hierarchy path. A renamed child makes Find return null, and the following
    /// GetComponent or gameObject access throws.
    /// </summary>
    void Initiate()
    {
        Transform mainRoot = transform.Find("Main_UI");
        origin_layer = mainRoot.gameObject;

        mainBackBtn = transform.Find("Back_Button").gameObject;

        modelParent = mainRoot.Find("Model_Parent");

        Transform moreGamebtn = mainRoot.Find("MoreGame_Button");

        saleButton = mainRoot.Find("Sale_Button").gameObject;

        select_UI = transform.Find("Select_UI").GetComponent<m_SelectLevel>();
        select_UI.OnBackClicked = () =>
        {
            LayerChoiceWithFlickEffect(mainLayer.Menu);
        };
        select_UI.OnLevelClicked = OnLevelSelectClicked;

        charactor_UI = transform.Find("Shark_UI").GetComponent<m_CharactorSelect>();

        setting = transform.Find("Pause_PopUp").GetComponent<m_SettingUI>();
      
        dailyLogin = transform.Find("DailyLogin_Popup").GetComponent<m_DailyLoginPopUp>();

        moreGameReminder = transform.Find("Main_UI/MoreGame_Button/Reminder_Sprite").gameObject;
        moreGameSprite = transform.Find("Main_UI/MoreGame_Button/MoreGame_Sprite").transform;

        // This handler runs together with any handler added through AddStartButtonMethod.
        UIEventListener.Get(mainRoot.Find("Start_Button").gameObject).RegisterDynamicBtn(OnStartBtnClick, UIEventListener.buttonEffect.normal);
        UIEventListener.Get(mainBackBtn).RegisterDynamicBtn(OnBackBtnMethod, UIEventListener.buttonEffect.normal);
        UIEventListener.Get(mainRoot.Find("Setting_Button").gameObject).RegisterDynamicBtn(setting.SettingPopUpShow, UIEventListener.buttonEffect.normal);
        UIEventListener.Get(moreGamebtn.gameObject).RegisterDynamicBtn(OnMoreGameBtnClicked, UIEventListener.buttonEffect.normal);
        UIEventListener.Get(mainRoot.Find("DailyLogin_Button").gameObject).RegisterDynamicBtn(dailyLogin.PopupShow, UIEventListener.buttonEffect.normal);
        UIEventListener.Get(saleButton).RegisterDynamicBtn((button) => {
            salePopup.PopupShow();
        }, UIEventListener.buttonEffect.normal);
    }
}
