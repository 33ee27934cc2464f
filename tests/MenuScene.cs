/*
 * BuildMenu sets the static flags of a fresh launch and registers the shark prefabs and a black
 * material as resources. It then creates the managers and a UI root that stays inactive while each
 * layer and popup is assembled under it; m_MainUI is added and the root switched on last. Layer
 * and Shown look up paths under that root. EnterSharkSelect clicks Start, then Level_1, with 40
 * frames after each for the transitions.
 */
using UnityEngine;

/// <summary>
/// The menu scene as its scripts find it: the UI root carrying m_MainUI with the main layer, the
/// level select, the shark select and the popups, and the managers beside it. Building it runs
/// the scene's Awake calls, as loading it would; the first frame runs Start.
/// </summary>
public class MenuScene : GameTest
{
	protected Transform ui;
	protected m_MainUI mainUI;
	protected m_CharactorSelect select;

	protected Transform Layer(string path)
	{
		return ui.Find(path);
	}

	protected bool Shown(string path)
	{
		return ui.Find(path).gameObject.activeInHierarchy;
	}

	protected void EnterSharkSelect()
	{
		Click(ui, "Main_UI/Start_Button");
		Frames(40);
		Click(ui, "Select_UI/Level_1");
		Frames(40);
	}

	protected void BuildMenu()
	{
		// These flags are static and survive between tests, so each build resets them to a first
		// launch with no daily reward queued and no sale pushed yet.
		m_GameData.isFirstIn = true;
		m_GameData.willShowDailyReward = false;
		m_MainUI.hasPushSalePopup = false;
		m_GameManager.gameState = GameState.Start;
		// Each playable shark id gets an inactive prefab at Prefabs/Charactors/<id>.
		foreach (int id in m_GameManager.PLAYER_SHARK_ID)
			UnityHost.RegisterResource("Prefabs/Charactors/" + id, CharacterPrefab(id));
		UnityHost.RegisterResource("Materials/BlackMat", new Material((Shader)null));

		new GameObject("Platform").AddComponent<Platform>();
		BuildAudio(null);
		new GameObject("BackListener").AddComponent<m_BackListener>();
		ui = new GameObject("UI Root").transform;
		ui.gameObject.AddComponent<UIRoot>();
		new GameObject("GameManager").AddComponent<m_GameManager>();
		// With the root inactive, the scripts added beneath it wait until it is switched on, by
		// which time their children and fields are all in place.
		ui.gameObject.SetActive(false);

		Transform main = Make("Main_UI", ui).transform;
		foreach (string button in new[] { "Model_Parent", "MoreGame_Button/Reminder_Sprite", "MoreGame_Button/MoreGame_Sprite", "Sale_Button", "Start_Button", "Setting_Button", "DailyLogin_Button" })
			Make(button, main);
		Make("Back_Button", ui);
		Make("ButtonDisabled", ui).SetActive(false);
		Transform level = Make("Select_UI", ui).transform;
		Make("Level_1", level);
		Make("Level_2", level);
		Make("Level_2_Lock", level);
		level.gameObject.AddComponent<m_SelectLevel>();

		BuildBlackBoard(ui);
		BuildShop(ui);
		m_SalePopup sale = BuildSale(ui);
		m_GradePopUp grade = BuildGrade(ui);
		BuildDailyLogin(ui);
		BuildSettings();
		BuildSharkSelect(grade, sale);

		Transform quit = Make("Quit_PopUp", ui).transform;
		m_QuitPopUp quitPop = quit.gameObject.AddComponent<m_QuitPopUp>();
		Set(quitPop, "quitUpper", Make("Upper", quit).transform);
		Set(quitPop, "quitDown", Make("Down", quit).transform);
		Set(quitPop, "upperTween", Tween<TweenPosition>("Upper", quit));
		Set(quitPop, "downTween", Tween<TweenPosition>("Down", quit));
		Set(quitPop, "backTween", Tween<TweenAlpha>("Back", quit));
		Set(quitPop, "noButton", Make("Down/No_Button", quit));
		Set(quitPop, "yesButton", Make("Down/Yes_Button", quit));
		Set(quitPop, "moreGameButton", Make("Down/MoreGame_Button", quit));
		quit.gameObject.SetActive(false);

		mainUI = ui.gameObject.AddComponent<m_MainUI>();
		// Set before the root is switched on, so m_MainUI wakes up with its quit and sale popups
		// already assigned.
		Set(mainUI, "quitPop", quitPop);
		Set(mainUI, "salePopup", sale);
		ui.gameObject.SetActive(true);
		// The m_CharactorSelect that BuildSharkSelect added to Shark_UI.
		select = ui.Find("Shark_UI").GetComponent<m_CharactorSelect>();
	}

	void BuildSettings()
	{
		Transform settings = Make("Pause_PopUp", ui).transform;
		m_SettingUI setting = settings.gameObject.AddComponent<m_SettingUI>();
		TweenScale options = Tween<TweenScale>("Options", settings);
		Set(setting, "backAlphaTween", Tween<TweenAlpha>("Back", settings));
		Set(setting, "optionScaleTween", options);
		Set(setting, "close_Btn", Make("Options/Close_Button", settings));
		Set(setting, "sound_Btn", Make("Options/Sound_Button", settings));
		Set(setting, "credit_Btn", Make("Options/Credit_Button", settings));
		Set(setting, "soundState_Sprite", Make<UISprite>("Options/Sound_Button/State", settings));
		// On and Off sit at x -20 and 20; SettingsTests expects Foward_Sprite at -20 once
		// notifications are off.
		Make("Notification_Button/On_Sprite", options.transform).transform.localPosition = new Vector3(-20, 0, 0);
		Make("Notification_Button/Off_Sprite", options.transform).transform.localPosition = new Vector3(20, 0, 0);
		Make("Notification_Button/Foward_Sprite", options.transform);

		Transform credits = Make("Credits_PopUp", ui).transform;
		Tween<TweenAlpha>("BackMask", credits);
		Tween<TweenScale>("BackBoard", credits);
		Make("BackBoard/Close_Button", credits);
		Set(setting, "credisPopup", credits.gameObject.AddComponent<m_CreditsPopup>());
		credits.gameObject.SetActive(false);
		// Credits and settings are filled first and hidden last, as the other popups are.
		settings.gameObject.SetActive(false);
	}

	void BuildSharkSelect(m_GradePopUp grade, m_SalePopup sale)
	{
		Transform shark = Make("Shark_UI", ui).transform;
		Make("SharkModels", shark);
		Make("Select_Button", shark);
		Make("Upgrade_Button", shark);
		Make("Buy_Button", shark);
		Make("Gold_Parent/GetMoney_Button", shark);
		foreach (string counter in new[] { "Gold_Parent/Gold_Label", "Gold_Parent/Gem_Label", "InfoParent/Attack_Sprite/Attack_Label", "InfoParent/Health_Sprite/HP_Label", "InfoParent/Speed_Sprite/Speed_Label", "InfoParent/Level_Parent" })
		{
			// Each label starts at "0" and gets an m_Counter; only the InfoParent ones have
			// IsUserDefineValueChange set to true.
			Make<UILabel>(counter, shark).text = "0";
			Set(Make<m_Counter>(counter, shark), "IsUserDefineValueChange", counter.StartsWith("InfoParent"));
		}
		// Nine level sprites, Level_1 to Level_9, plus Level_Dynamic.
		for (int i = 1; i <= 9; i++)
			Make<UISprite>("InfoParent/Level_Parent/Level_Parent/Level_" + i, shark);
		Make<UISprite>("InfoParent/Level_Parent/Level_Parent/Level_Dynamic", shark);
		Make<UITexture>("SharkName_Label", shark);
		Tween<TweenAlpha>("Lock_Panel/Lock_Sprite", shark);

		m_CharactorSelect select = shark.gameObject.AddComponent<m_CharactorSelect>();
		Transform direction = Make("Direction", ui).transform;
		Make("Left_Button", direction);
		Make("Right_Button", direction);
		Set(select, "DirectionParent", direction);
		foreach (string slider in new[] { "attackSlider", "healthSlider", "speedSlider" })
			Set(select, slider, Make<UISlider>("InfoParent/" + slider, shark));
		// gradePopUp is assigned directly, while the private popup fields go through Set.
		select.gradePopUp = grade;

		Transform buy = Make("Buy_PopUp", ui).transform;
		m_BuyPopUp buyPopup = buy.gameObject.AddComponent<m_BuyPopUp>();
		Set(buyPopup, "backTween", Tween<TweenAlpha>("Back", buy));
		Set(buyPopup, "scaleTween", Tween<TweenScale>("Board", buy));
		Set(buyPopup, "CloseButton", Make("Board/Close_Button", buy));
		Set(buyPopup, "BuyButton", Make("Board/Buy_Button", buy));
		Set(buyPopup, "nameTexture", Make<UITexture>("Board/Name_Texture", buy));
		Set(buyPopup, "value_Label", Make<UILabel>("Board/Value_Label", buy));
		buy.gameObject.SetActive(false);
		Set(select, "popUpBuy", buyPopup);

		Transform unlock = Make("Unlock_PopUp", ui).transform;
		m_UnlockPopUp unlockPopup = unlock.gameObject.AddComponent<m_UnlockPopUp>();
		Set(unlockPopup, "backTween", Tween<TweenAlpha>("Back", unlock));
		Set(unlockPopup, "scaleTween", Tween<TweenScale>("Board", unlock));
		Set(unlockPopup, "closeButton", Make("Board/Close_Button", unlock));
		Set(unlockPopup, "nameTexture", Make<UITexture>("Board/Name_Texture", unlock));
		Set(unlockPopup, "modelParent", Make("Board/Model_Parent", unlock).transform);
		// The unlock popup gets the same sale popup that BuildMenu passed in.
		Set(unlockPopup, "salePopup", sale);
		unlock.gameObject.SetActive(false);
		Set(select, "unlockPopUp", unlockPopup);
	}
}
