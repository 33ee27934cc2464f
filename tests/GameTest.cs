/*
 * Base class for every test: it resets the engine host, clears the static UI root list, time scale
 * and game state, and removes the temp save folder in Dispose. Parallel runs are turned off for
 * the whole assembly because the host and static fields are shared between tests. Make builds or
 * reuses a slash-separated path of GameObjects. The Build helpers use it to lay out pieces such as
 * the audio manager, shop, sale, daily login and grade popups, with the child names their scripts
 * look for, and fill private fields through reflection with Set. Frames and Escape move time and
 * input forward.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a reset engine with its own empty save folder, and builds the objects its
/// job needs as a scene would hold them.
/// </summary>
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// A new GUID per test instance gives each test its own folder under the temp path.
	/// </summary>
	readonly string saveFolder = Path.Combine(Path.GetTempPath(), "shark-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		// The host is reset first, then UIRoot.list is cleared, because it is static and would
		// still hold roots from the previous test.
		UnityHost.Reset(saveFolder);
		UIRoot.list.Clear();
		Time.timeScale = 1f;
		m_GameManager.gameState = GameState.Start;
	}

	public void Dispose()
	{
		// Reset with no folder; the temp folder and everything in it are then deleted if it was
		// created.
		UnityHost.Reset();
		if (Directory.Exists(saveFolder))
			Directory.Delete(saveFolder, true);
	}

	/// <summary>
	/// Walks the path one name at a time, reusing a child that already exists under the current
	/// parent and creating one otherwise, and returns the last object. For example, Make("A/B", p)
	/// then Make("A/C", p) gives a single A holding B and C. With a null parent, no lookup is done,
	/// so the first name is created again at the root on every call.
	/// </summary>
	protected static GameObject Make(string path, Transform parent = null)
	{
		foreach (string name in path.Split('/'))
		{
			Transform found = parent == null ? null : parent.Find(name);
			if (found == null)
			{
				found = new GameObject(name).transform;
				found.parent = parent;
			}
			parent = found;
		}
		return parent.gameObject;
	}

	protected static T Make<T>(string path, Transform parent = null) where T : Component
	{
		GameObject go = Make(path, parent);
		// T is added only when GetComponent gives null, so a second call for the same path and
		// type adds no second component.
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	/// <summary>A tween as the editor leaves one that the code plays: disabled.</summary>
	protected static T Tween<T>(string path, Transform parent = null) where T : UITweener
	{
		T tween = Make<T>(path, parent);
		tween.enabled = false;
		return tween;
	}

	/// <summary>Sets a field as the editor would, [SerializeField] or public.</summary>
	protected static void Set(object target, string field, object value)
	{
		// Searches the runtime type and then each base type in turn, with DeclaredOnly, so a
		// private field of a base class is found at its own level and the most derived match wins.
		// If no level has the field, MissingFieldException is thrown, so a renamed field fails the
		// test at once.
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null)
			{
				f.SetValue(target, value);
				return;
			}
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	protected static T Get<T>(object target, string field)
	{
		// Same lookup as Set; the value is cast to T, so asking for the wrong type throws.
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null)
				return (T)f.GetValue(target);
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	protected static void Click(GameObject button)
	{
		// Calls OnClick on each script of the button, as a UI click would.
		button.SendMessage("OnClick");
	}

	protected static void Click(Transform root, string path)
	{
		// Transform.Find takes a path relative to root; a wrong path gives null and the
		// .gameObject access throws.
		Click(root.Find(path).gameObject);
	}

	protected static void Frames(int count, float deltaTime = 0.02f)
	{
		// Each step moves the host on by deltaTime, 0.02 s by default, so 50 frames make one
		// second of game time.
		for (int i = 0; i < count; i++)
			UnityHost.Step(deltaTime);
	}

	protected static void Escape()
	{
		// The press is followed by exactly one Step, so scripts handle the key in that frame.
		UnityHost.PressKey(KeyCode.Escape);
		UnityHost.Step();
	}

	protected static m_AudioManager BuildAudio(Transform parent)
	{
		GameObject audio = Make("AudioManager", parent);
		// One AudioSource child for each name, made before m_AudioManager is added, so the
		// manager's Awake can already find them.
		foreach (string source in new[] { "BGM", "Button", "PageTurning", "Others", "Chew", "gameSource", "ContinueReward", "PlayerAttack", "EnemyAttack", "Tail" })
			Make<AudioSource>(source, audio.transform);
		return audio.AddComponent<m_AudioManager>();
	}

	protected static m_BlackBoardUI BuildBlackBoard(Transform parent)
	{
		GameObject board = Make("BlackBoard", parent);
		// The fade child holds a TweenAlpha, a BoxCollider and a UISprite; Make<UISprite> finds
		// that same object instead of making a new one.
		Tween<TweenAlpha>("TweenAlpha", board.transform).gameObject.AddComponent<BoxCollider>();
		Make<UISprite>("TweenAlpha", board.transform);
		return board.AddComponent<m_BlackBoardUI>();
	}

	protected static m_ShopManager BuildShop(Transform parent)
	{
		GameObject shop = Make("Shop", parent);
		Transform panel = Make("Shop_Panel", shop.transform).transform;
		// Later paths that start with Shop_Tween reuse this object, so the Shop_Back buttons sit
		// under the tween.
		Transform tween = Tween<TweenScale>("Shop_Tween", panel).transform;
		Make("Shop_Tween/Shop_Back/Coins_Button/Mask", panel);
		Make("Shop_Tween/Shop_Back/Gems_Button/Mask", panel);
		// Six gold packs, Gold_0 to Gold_5, and six gem packs, Gem_6 to Gem_11, each with a
		// Buy_Button.
		for (int i = 0; i < 6; i++)
		{
			Make("Gold_Parent/Gold_" + i + "/Buy_Button", tween);
			Make("Gem_Parent/Gem_" + (i + 6) + "/Buy_Button", tween);
		}
		Make("UnityAds_Button/Mask", tween);
		Tween<TweenAlpha>("Shop_Back", panel);
		Make<UISprite>("Shop_Back", panel);
		// Each balance gets a tween, a sprite, and a Value_Label that holds both a UILabel and an
		// m_Counter.
		foreach (string counter in new[] { "Gold_Sprite", "Gem_Sprite" })
		{
			Tween<TweenPosition>(counter, panel);
			Make<UISprite>(counter, panel);
			Make<UILabel>(counter + "/Value_Label", panel);
			Make<m_Counter>(counter + "/Value_Label", panel);
		}
		Tween<TweenPosition>("Back_Button", panel);
		Make<UISprite>("Back_Button", panel);
		// The panel and, further down, the Skipper are hidden only after being filled, so the shop
		// starts closed with all its parts in place.
		panel.gameObject.SetActive(false);

		TweenScale skipper = Tween<TweenScale>("Skipper", shop.transform);
		GameObject recharge = Make("Skipper/Recharge_Button", shop.transform);
		GameObject close = Make("Skipper/Close_Button", shop.transform);
		UISprite currency = Make<UISprite>("Skipper/Currency_Sprite", shop.transform);
		skipper.gameObject.SetActive(false);

		m_ShopManager manager = shop.AddComponent<m_ShopManager>();
		Set(manager, "skipperTween", skipper);
		Set(manager, "rechargetButton", recharge);
		Set(manager, "skipperCloseButton", close);
		Set(manager, "rechargeCurrencySprite", currency);
		return manager;
	}

	protected static m_SalePopup BuildSale(Transform parent)
	{
		Transform sale = Make("Sale_Popup", parent).transform;
		Tween<TweenAlpha>("Back", sale);
		Tween<TweenScale>("Board_Back", sale);
		Make("Board_Back/Close_Button", sale);
		Make<UISprite>("Board_Back/Buy_Button/Price_Sprite", sale);
		Make<UISprite>("Board_Back/Board_Back/Sale_Not_Sprite", sale);
		Make<UITexture>("Board_Back/Board_Back/Sale_Texture", sale);
		Make<UISprite>("Board_Back/Board_Back/Description_Sprite", sale);
		Make<UILabel>("Board_Back/Time_Label", sale);
		// The script is added while Sale_Popup is still active, so its Awake runs now, before the
		// popup is hidden.
		m_SalePopup popup = sale.gameObject.AddComponent<m_SalePopup>();
		sale.gameObject.SetActive(false);
		return popup;
	}

	protected static m_DailyLoginPopUp BuildDailyLogin(Transform parent)
	{
		GameObject popup = Make("DailyLogin_Popup", parent);
		// Hidden before its parts and script are added, so its Awake waits until something shows
		// the popup.
		popup.SetActive(false);
		Tween<TweenAlpha>("Back", popup.transform);
		Transform board = Tween<TweenScale>("Board_Sprite", popup.transform).transform;
		Make("Close_Button", board);
		Make("Ok_Button/Mask", board);
		for (int day = 1; day <= 7; day++)
		{
			Tween<TweenAlpha>("Grid_Parent/Day_" + day + "/Check", board);
			Make("Grid_Parent/Day_" + day + "/Mask", board);
		}
		Make("SelectNormalBack", board);
		Make("Select7DayBack", board);
		Make<UILabel>("Time_Label", board);
		return popup.AddComponent<m_DailyLoginPopUp>();
	}

	protected static m_GradePopUp BuildGrade(Transform parent)
	{
		Transform grade = Make("Property_PopUp", parent).transform;
		m_GradePopUp gradePopup = grade.gameObject.AddComponent<m_GradePopUp>();
		// Five private label fields are filled under their own names, each with a UILabel at
		// Property_Back/<name>.
		foreach (string label in new[] { "attackOriginLabel", "healthOriginLabel", "attackTargetLabel", "healthTargetLabel", "costLabel" })
			Set(gradePopup, label, Make<UILabel>("Property_Back/" + label, grade));
		gradePopup.upgradeBtn = Make("Property_Back/Yes_Button", grade);
		gradePopup.cancelBtn = Make<BoxCollider>("Property_Back/No_Button", grade).gameObject;
		Set(gradePopup, "tweenScale", Tween<TweenScale>("Property_Back", grade));
		Set(gradePopup, "tweenAlpha", Tween<TweenAlpha>("Back", grade));
		grade.gameObject.SetActive(false);
		return gradePopup;
	}

	/// <summary>A character prefab: inactive, with the children the scripts look up.</summary>
	protected static GameObject CharacterPrefab(int id)
	{
		// The root starts inactive, so the scripts a test adds later wait for activation.
		GameObject root = new GameObject(id.ToString());
		root.SetActive(false);
		root.AddComponent<Rigidbody>();
		Transform model = Make(id + "", root.transform).transform;
		model.gameObject.AddComponent<Animation>();
		// Id 1001 gets a skinned mesh named Bone_0 and no bone chain; every other id gets Skin and
		// the Bone0/Bone1/Bone_tou/Bone_zui chain.
		Make<SkinnedMeshRenderer>(id == 1001 ? "Bone_0" : "Skin", model);
		if (id != 1001)
			Make("Bone0/Bone1/Bone_tou/Bone_zui", model);
		Make("BloodPoint", root.transform);
		Make("LockPoint", root.transform);
		return root;
	}

	/// <summary>The tutorial's object, as the menu and the first game scene hold it.</summary>
	protected static m_GuideManager BuildGuide()
	{
		// Built inactive so that m_GuideManager wakes only once everything under it exists. The
		// back's collider starts disabled and its sprite fully transparent, and the finger and
		// arrow start hidden.
		GameObject guide = new GameObject("Guide");
		guide.SetActive(false);
		Transform back = Tween<TweenAlpha>("Guide_Back", guide.transform).transform;
		back.gameObject.AddComponent<BoxCollider>().enabled = false;
		back.gameObject.AddComponent<UISprite>().alpha = 0f;
		Make<UISprite>("Finger_Sprite", back).gameObject.AddComponent<m_FingerEffect>();
		back.Find("Finger_Sprite").gameObject.SetActive(false);
		Make("Arrow_Sprite", back).SetActive(false);
		Tween<TweenScale>("GuideLabel_Back", guide.transform);
		Make<UILabel>("GuideLabel_Back/Label", guide.transform);
		m_GuideManager manager = guide.AddComponent<m_GuideManager>();
		guide.SetActive(true);
		return manager;
	}
}
