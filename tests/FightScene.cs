/*
 * Assembles a fight scene for the tests out of plain objects. BuildFight fixes the chosen shark
 * and level in the game's statics and registers three prefabs for every character id in the data,
 * plus the effect prefabs. It then builds managers, camera, HUD and spawners under roots held
 * inactive. Fields a scene would carry are set while those roots are off, and the roots are
 * switched on together at the end, so the scripts on them wake up already wired. First lets tests
 * reach a live object by name.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// The game scene as its scripts find it: the managers, the HUD under the UI root, the camera on
/// its follower, and the prefabs registered under their Resources paths. Shared by the fight
/// tests; building it runs the scene's Awake calls, as loading it would.
/// </summary>
public class FightScene : GameTest
{
	protected Transform ui;
	protected Transform hud;
	protected m_FightSceneManager manager;
	protected m_SharkController shark;
	protected GameObject camObj;

	/// <summary>The first active object of the scene with this component and name.</summary>
	protected static T First<T>(string name) where T : Component
	{
		return Resources.FindObjectsOfTypeAll(typeof(T)).Cast<T>().First(f => f.name == name && f.gameObject.activeInHierarchy);
	}

	static void Register(string path, GameObject prefab)
	{
		UnityHost.RegisterResource(path, prefab);
	}

	/// <summary>
	/// Every effect gets a ParticleSystem, and T is added beside it only when it is another type.
	/// Effect&lt;Blood_fx&gt; holds both, while Effect&lt;ParticleSystem&gt; holds a single one.
	/// </summary>
	static GameObject Effect<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.AddComponent<ParticleSystem>();
		if (typeof(T) != typeof(ParticleSystem))
			go.AddComponent(typeof(T));
		return go;
	}

	protected void BuildFight(int sharkId = 1002, int sceneLevel = 1)
	{
		m_GameData.CurSharkID = sharkId;
		m_GameData.CurSharkLevel = m_PlayerPrefsManager.GetSharkLevel(sharkId);
		m_GameData.Level = sceneLevel;
		// These statics outlive a single fight, so they are reset before each build in case an
		// earlier test left a dead shark, a target or an active boss behind.
		m_SharkController.curState = m_SharkState.MovingIdel;
		m_SharkController.targetTrans = null;
		m_SharkController.LockGuideHandler = null;
		m_BossRefresh.HaveBossNow = false;

		foreach (int id in m_DataManager.Instance._Data_Charactor.Keys)
		{
			GameObject prefab = CharacterPrefab(id);
			// Only the first prefab for the player's id gets m_SharkController; CharacterPrefab is
			// called again for the group path, and that copy gets none added here.
			if (id == sharkId)
				prefab.AddComponent<m_SharkController>();
			Register("Prefabs/Charactors/" + id, prefab);
			Register("Prefabs/FishGroupWithOutAnimation/" + id, CharacterPrefab(id));
			Register("Prefabs/Dead_" + id, new GameObject("Dead_" + id));
		}
		Register("Prefabs/Blood", Effect<Blood_fx>("Blood"));
		Register("Prefabs/Blood_Npc", Effect<PoolObj_Blood>("Blood_Npc"));
		Register("Prefabs/Attack_Fx", Effect<ParticleSystem>("Attack_Fx"));
		Register("Prefabs/Speed_Fx", Effect<ParticleSystem>("Speed_Fx"));
		Register("Prefabs/LockArrow", new GameObject("LockArrow"));

		GameObject managers = new GameObject("Managers");
		// Each root is made inactive before its scripts go on, so their Awake waits until the
		// fields set below are in place.
		managers.SetActive(false);
		BuildAudio(managers.transform);
		Make<m_BackListener>("BackListener", managers.transform);

		GameObject water = new GameObject("WaterPlane");
		GameObject follower = new GameObject("CameraFollower");
		follower.AddComponent<m_SharkFollower>();
		camObj = Make("Main Camera", follower.transform);
		camObj.tag = "MainCamera";
		camObj.AddComponent<Camera>();
		// Switched off after Camera is added but before m_CameraController, whose Awake then waits
		// until waterSurface is set.
		camObj.SetActive(false);
		Set(camObj.AddComponent<m_CameraController>(), "waterSurface", water.transform);

		ui = new GameObject("UI Root").transform;
		ui.gameObject.SetActive(false);
		ui.gameObject.AddComponent<UIRoot>();
		BuildHud(ui);
		GameObject game = new GameObject("GameManager");
		game.SetActive(false);
		game.AddComponent<m_GameManager>();
		BuildBlackBoard(ui);
		BuildShop(ui);

		GameObject gold = Make("GoldPool", ui);
		for (int i = 0; i < 3; i++)
		{
			GameObject label = Make("GoldLabel_" + i, gold.transform);
			label.AddComponent<UILabel>();
			Tween<TweenScale>("GoldLabel_" + i, gold.transform);
			label.AddComponent<m_GoldEffect>();
			label.SetActive(false);
		}
		// GoldPool goes on only after its three labels are built and switched off beneath it.
		gold.AddComponent<GoldPool>();

		GameObject sceneObj = new GameObject("FightSceneManager");
		sceneObj.SetActive(false);
		manager = sceneObj.AddComponent<m_FightSceneManager>();
		Set(manager, "waterPlane", water.transform);
		Set(manager, "cameraFollower", follower.transform);
		Transform born = Make("BornPoint", sceneObj.transform).transform;
		born.position = new Vector3(0, -10, 0);
		Set(manager, "BornPoints", new[] { born });
		GameObject factory = new GameObject("FishFactory");
		factory.SetActive(false);
		manager.fishFactory = factory.AddComponent<m_FishFactory>();
		GameObject bosses = new GameObject("BossRefresh");
		bosses.SetActive(false);
		bosses.transform.position = new Vector3(0, -15, 60);
		bosses.AddComponent<m_BossRefresh>();

		// Activation order sets Awake order. First the managers root, then the camera, the UI root
		// with its active children, the game manager, the fight scene manager, the fish factory
		// and the boss spawner.
		managers.SetActive(true);
		camObj.SetActive(true);
		ui.gameObject.SetActive(true);
		game.SetActive(true);
		sceneObj.SetActive(true);
		factory.SetActive(true);
		bosses.SetActive(true);
		// hud and ui are the same root, since the HUD panels are built directly under the UI root.
		hud = ui;
		// No m_SharkController is put on a scene object here, only on the registered prefab, so
		// the instance is read only after everything has been activated.
		shark = m_SharkController.Instance;
	}

	void BuildHud(Transform root)
	{
		// Node names and nesting here are what the death tests look up, such as
		// Revive_Panel/TweenScale/Revive_Button, Result_Popup and Rate_Popup, so renaming a node
		// breaks those lookups.
		Transform normal = Tween<TweenAlpha>("Normal_Parent", root).transform;
		Make("PauseButton", normal);
		UISlider hp = Make<UISlider>("Health_Slider", normal);
		Make<UILabel>("Health_Label", hp.transform);
		Make<UISprite>("Level_Button/Level_Sprite", hp.transform);
		Tween<TweenAlpha>("Level_Button/Level_Sprite", hp.transform);
		Make("Level_Reminder", hp.transform);
		Make<UILabel>("Gold_Sprite/Gold_Label", normal);
		Make<UILabel>("Gem_Sprite/Gem_Label", normal);

		Transform reward = Make("RewardEffect", normal).transform;
		foreach (string badge in new[] { "Task_Sprite", "MultibleLabel_Sprite", "MultibleValue_Sprite" })
		{
			Make<UISprite>(badge, reward);
			Tween<TweenAlpha>(badge, reward);
			// MultibleValue_Sprite gets only the alpha tween; the other two badges also get a
			// position tween.
			if (badge != "MultibleValue_Sprite")
				Tween<TweenPosition>(badge, reward);
			reward.Find(badge).gameObject.SetActive(false);
		}
		for (int i = 0; i < 3; i++)
			Make("Coin_" + i, reward).SetActive(false);
		Set(reward.gameObject.AddComponent<m_RewardEffect>(), "coinTo", normal.Find("Gold_Sprite"));

		Transform attack = Make("Attack_Parent", root).transform;
		Transform attackTween = Tween<TweenAlpha>("Attack_Tween", attack).transform;
		Make<BoxCollider>("Escape_Button", attackTween);
		UISlider npcHp = Make<UISlider>("NpcHp_Slider", attackTween);
		Make<UILabel>("Hp_Label", npcHp.transform);
		Make<UILabel>("HpCost_Label", npcHp.transform);
		Tween<TweenScale>("HpCost_Label", npcHp.transform).gameObject.AddComponent<m_HealthCost>();
		// The Attack_Tween group with the escape button and NpcHp slider starts inactive, and its
		// TweenAlpha is also handed to the result popup below.
		attackTween.gameObject.SetActive(false);
		Make<UISprite>("Attack_Button/Mask_Sprite", attack);
		Make<UISprite>("Attack_Button", attack);
		Make<UISprite>("Lock_Button", attack);
		Tween<TweenAlpha>("Lock_Button", attack);
		Tween<TweenAlpha>("SpeedUp_Tween", attack);
		Make<BoxCollider>("SpeedUp_Tween/SpeedUp_Button", attack);
		Make("SpeedUp_Tween/SpeedUp_Button/Speed_Mask", attack).SetActive(false);
		Make<UISprite>("SpeedUp_Tween/SpeedUp_Back/SpeedUp_Foward", attack);
		attack.gameObject.AddComponent<m_FightUI>();

		Transform revive = Make("Revive_Panel", root).transform;
		Tween<TweenAlpha>("Backdrop", revive);
		Tween<TweenScale>("TweenScale", revive);
		Make("TweenScale/Revive_Button", revive);
		Make("TweenScale/Ads_Button", revive);
		revive.gameObject.AddComponent<m_RevivePopUp>();
		revive.gameObject.SetActive(false);

		Transform result = Make("Result_Popup", root).transform;
		Tween<TweenAlpha>("Backdrop", result);
		Tween<TweenScale>("Result_Back", result);
		Make("Result_Back/MoreSharks_Button", result);
		Make("Result_Back/Close_Button", result);
		m_ResultPopUp resultPopup = result.gameObject.AddComponent<m_ResultPopUp>();
		foreach (string label in new[] { "MaxCoins", "LevelCoins", "CollectedCoins", "SurvivalBonus", "MissionBonus", "TotolCoins" })
			Set(resultPopup, label, Make<UILabel>("Result_Back/" + label, result));
		Set(resultPopup, "salePopup", BuildSale(root));
		Set(resultPopup, "attackTween", attackTween.GetComponent<TweenAlpha>());
		result.gameObject.SetActive(false);

		MeshRenderer blood = Make<MeshRenderer>("Blood_Effect", root);
		blood.gameObject.AddComponent<m_BloodEffect>();

		Transform rate = Make("Rate_Popup", root).transform;
		Tween<TweenAlpha>("Back", rate);
		Tween<TweenScale>("Board", rate);
		Make("Board/Close_Button", rate);
		Make("Board/Rate_Button", rate);
		rate.gameObject.AddComponent<m_RatePopup>();
		rate.gameObject.SetActive(false);

		Transform bossReward = Make("BossRewardPanel", root).transform;
		Tween<TweenScale>("TweenScale", bossReward);
		Tween<TweenPosition>("TweenScale", bossReward);
		for (int i = 0; i < 3; i++)
			Tween<TweenPosition>("TweenScale/Coin_" + i, bossReward);
		Set(bossReward.gameObject.AddComponent<m_BossGoldReward>(), "moveTargetTrans", normal.Find("Gold_Sprite"));
		bossReward.gameObject.SetActive(false);

		Make("ButtonEnabled", root).SetActive(false);
		Transform task = Tween<TweenAlpha>("Task", root).transform;
		Make<UISprite>("TargetShark_Sprite", task);
		Make<UILabel>("Progress_Label", task);
		// The Task tween is built after the result popup, so its taskTween field is filled here,
		// still before the UI root is switched on.
		Set(resultPopup, "taskTween", task.GetComponent<TweenAlpha>());

		Transform pause = Make("Pause_Popup", root).transform;
		m_PausePopUp pausePopup = pause.gameObject.AddComponent<m_PausePopUp>();
		Set(pausePopup, "backAlphaTween", Tween<TweenAlpha>("Back", pause));
		Set(pausePopup, "optionScaleTween", Tween<TweenScale>("Options", pause));
		foreach (string button in new[] { "close_Btn", "sound_Btn", "resume_Btn", "quit_Btn" })
			Set(pausePopup, button, Make("Options/" + button, pause));
		Set(pausePopup, "soundState_Sprite", Make<UISprite>("Options/sound_Btn/State", pause));
		pause.gameObject.SetActive(false);

		m_GradePopUp gradePopup = BuildGrade(root);

		Transform levelUp = Make("LevelUp_Effect", root).transform;
		for (int i = 0; i < 3; i++)
			Make("Coin_" + i, levelUp).SetActive(false);
		m_levelUpEffect effect = levelUp.gameObject.AddComponent<m_levelUpEffect>();
		// Runs opposite to the reward effect: coinFrom is Gold_Sprite and coinTo is the health
		// slider.
		Set(effect, "coinTo", hp.transform);
		Set(effect, "coinFrom", normal.Find("Gold_Sprite"));

		// The controller goes on the root last, once the pause popup, grade popup and level-up
		// effect it is given all exist.
		m_FightUIController controller = root.gameObject.AddComponent<m_FightUIController>();
		Set(controller, "pausePopUp", pausePopup);
		Set(controller, "gradePopup", gradePopup);
		Set(controller, "levelUpEffect", effect);
		root.gameObject.AddComponent<m_TaskManager>();
	}
}
