/*
 * Menu and fight tests of the tutorial guide. Each test registers a scene builder and then loads
 * that scene through Application.LoadLevel, so the guide is built with the scene. The guide's
 * saved flags are turned off as each step is done, and steps whose flags are already off show
 * nothing.
 */
using UnityEngine;
using Xunit;

public class MenuTutorialTests : MenuScene
{
	GameObject guide;

	/// <summary>
	/// Checks for null first, since the guide object can be gone.
	/// </summary>
	bool FingerShown { get { return guide != null && guide.transform.Find("Guide_Back/Finger_Sprite").gameObject.activeInHierarchy; } }

	void LoadMenuWithGuide()
	{
		// The builder runs when LoadLevel loads MenuScene, so the guide exists from the scene's
		// first frames.
		UnityHost.SetSceneBuilder("MenuScene", () =>
		{
			BuildMenu();
			guide = BuildGuide().gameObject;
		});
		Application.LoadLevel("MenuScene");
		Frames(2);
	}

	[Fact]
	public void The_first_run_points_at_Start_then_level_1_which_starts_level_1_with_shark_1002()
	{
		// The finger starts at (110, -200) on Start. After Start it moves to (110, 50) on level 1.
		// Going back hides it, and entering again shows it once more, because Guide_SceneSelect is
		// still set.
		LoadMenuWithGuide();
		Assert.True(FingerShown);
		Assert.Equal(new Vector3(110, -200, 0), guide.transform.Find("Guide_Back/Finger_Sprite").localPosition);

		Click(ui, "Main_UI/Start_Button");
		Assert.False(m_PlayerPrefsManager.Guide_StartShow);
		Frames(40);
		Assert.True(FingerShown);
		Assert.Equal(new Vector3(110, 50, 0), guide.transform.Find("Guide_Back/Finger_Sprite").localPosition);

		Click(ui, "Back_Button");
		Assert.False(FingerShown);
		Frames(40);
		Click(ui, "Main_UI/Start_Button");
		Frames(40);
		Assert.True(FingerShown);

		// Level 1 forces shark 1002 at level 0 whatever shark was chosen, and after 30 frames the
		// loading scene targets GameScene_1.
		m_GameData.CurSharkID = 1004;
		Click(ui, "Select_UI/Level_1");
		Assert.False(m_PlayerPrefsManager.Guide_SceneSelect);
		Assert.Equal(1002, m_GameData.CurSharkID);
		Assert.Equal(0, m_GameData.CurSharkLevel);
		Frames(30);
		Assert.Equal("LoadingScene", Application.loadedLevelName);
		Assert.Equal("GameScene_1", Get<string>(new m_LoadingManager(), "targetScene"));
	}

	[Fact]
	public void The_upgrade_hint_leads_through_the_upgrade_popup_once()
	{
		// The earlier menu steps are marked done and 1000 gold is given, so only the upgrade hint
		// shows and the purchase at Yes can be paid.
		m_PlayerPrefsManager.Guide_StartShow = false;
		m_PlayerPrefsManager.Guide_SceneSelect = false;
		m_PlayerPrefsManager.LastGreatSharkShowTime = System.DateTime.Now;
		m_PlayerPrefsManager.Gold = 1000;
		LoadMenuWithGuide();
		Assert.False(FingerShown);
		EnterSharkSelect();

		Assert.True(FingerShown);
		Assert.Equal(GameState.Guide, m_GameManager.gameState);
		Transform upgrade = guide.transform.Find("Upgrade_Button");
		// While highlighted, the upgrade button and the popup's back sit under the guide, with No
		// disabled. After Yes, both return to their own parents and the state is Start again.
		Click(upgrade.gameObject);
		Assert.Same(ui.Find("Shark_UI"), upgrade.parent);
		Assert.True(Shown("Property_PopUp"));
		Assert.NotNull(guide.transform.Find("Property_Back"));
		Assert.False(guide.transform.Find("Property_Back/No_Button").GetComponent<Collider>().enabled);

		Click(guide.transform.Find("Property_Back/Yes_Button").gameObject);
		Assert.Equal(1, m_PlayerPrefsManager.GetSharkLevel(1002));
		Assert.False(m_PlayerPrefsManager.Guide_Upgrade);
		Assert.False(FingerShown);
		Assert.Equal(GameState.Start, m_GameManager.gameState);
		Assert.Same(ui.Find("Property_PopUp"), ui.Find("Property_PopUp/Property_Back").parent);

		// A second visit shows no finger, so the hint runs only once.
		Click(ui, "Back_Button");
		Frames(40);
		Click(ui, "Select_UI/Level_1");
		Frames(40);
		Assert.True(Shown("Shark_UI"));
		Assert.False(FingerShown);
		Assert.Equal(GameState.Start, m_GameManager.gameState);
	}
}

public class GameTutorialTests : FightScene
{
	m_GuideManager guide;

	Transform Label { get { return guide.transform.Find("GuideLabel_Back"); } }

	/// <summary>
	/// GameScene_1's builder creates the fight and the guide, and one frame lets them start.
	/// </summary>
	void LoadGameWithGuide()
	{
		UnityHost.SetSceneBuilder("GameScene_1", () =>
		{
			BuildFight();
			guide = BuildGuide();
		});
		Application.LoadLevel("GameScene_1");
		Frames(1);
	}

	[Fact]
	public void Lock_and_attack_pause_on_their_buttons_and_steering_and_speed_up_show_their_hints()
	{
		LoadGameWithGuide();
		Assert.False(hud.Find("Attack_Parent/Lock_Button").gameObject.activeInHierarchy);
		// Attacking before any target leaves Guide_Attack set.
		Click(hud, "Attack_Parent/Attack_Button");
		Assert.True(m_PlayerPrefsManager.Guide_Attack);
		m_NpcController npc = First<m_NpcController>("1005");
		// An npc placed 6 units ahead gets locked on within 20 frames. Play then pauses in Guide
		// state and stays paused until the guide's lock button is clicked.
		npc.transform.position = shark.transform.position + shark.transform.forward * 6f;
		for (int i = 0; i < 20 && Time.timeScale > 0; i++)
			Frames(1);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(GameState.Guide, m_GameManager.gameState);
		Assert.Same(npc.transform, m_SharkController.targetTrans);
		Frames(20);
		Assert.Equal(0f, Time.timeScale);
		Transform lockButton = guide.transform.Find("Lock_Button");
		Click(lockButton.gameObject);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(m_PlayerPrefsManager.Guide_LockRush);
		Assert.Equal(m_SharkState.LockRush, m_SharkController.curState);

		// During the rush the game pauses again at Attack. Clicking the guide's attack button
		// resumes play, clears the flag and puts the button back in Attack_Parent.
		for (int i = 0; i < 200 && Time.timeScale > 0; i++)
			Frames(1);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(m_SharkState.Attack, m_SharkController.curState);
		Transform attack = guide.transform.Find("Attack_Button");
		Click(attack.gameObject);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(m_PlayerPrefsManager.Guide_Attack);
		Assert.Same(hud.Find("Attack_Parent"), attack.parent);
		Click(hud, "Attack_Parent/Attack_Tween/Escape_Button");
		Frames(60);

		// A short drag shows the move hint and clears Guide_Move.
		UnityHost.SetMousePosition(new Vector3(240, 400, 0));
		UnityHost.SetMouseButton(0, true);
		Frames(1);
		UnityHost.SetMousePosition(new Vector3(260, 400, 0));
		Frames(1);
		Assert.Equal(m_GuideManager.DESCRIPTION_MOVE, Label.Find("Label").GetComponent<UILabel>().text);
		Assert.False(m_PlayerPrefsManager.Guide_Move);
		UnityHost.SetMouseButton(0, false);
		Frames(1);

		Click(hud, "Attack_Parent/SpeedUp_Tween/SpeedUp_Button");
		Assert.Equal(m_GuideManager.DESCRIPTION_MOVING_FAST, Label.Find("Label").GetComponent<UILabel>().text);
		Assert.False(m_PlayerPrefsManager.Guide_SpeedUp);
		// The speed-up hint label is hidden within 260 frames.
		Frames(260);
		Assert.False(Label.gameObject.activeInHierarchy);
	}

	[Fact]
	public void After_10_s_of_swimming_the_lose_hp_hint_pauses_until_a_tap()
	{
		m_PlayerPrefsManager.Guide_LockRush = false;
		LoadGameWithGuide();
		// With no lock step pending, play runs for 490 frames and pauses with the arrow by frame
		// 510, then stays paused.
		Frames(490);
		Assert.Equal(1f, Time.timeScale);
		Frames(20);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(guide.transform.Find("Guide_Back/Arrow_Sprite").gameObject.activeInHierarchy);
		Frames(10);
		Assert.Equal(0f, Time.timeScale);

		// Any tap resumes play, clears Guide_LoseHp and returns the health slider to
		// Normal_Parent.
		UnityHost.SetMouseButton(0, true);
		Frames(1);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(m_PlayerPrefsManager.Guide_LoseHp);
		Assert.Same(hud.Find("Normal_Parent"), hud.Find("Normal_Parent/Health_Slider").parent);
	}

	[Fact]
	public void With_every_game_hint_done_the_guide_removes_itself_and_nothing_pauses()
	{
		m_PlayerPrefsManager.Guide_Move = false;
		m_PlayerPrefsManager.Guide_Attack = false;
		m_PlayerPrefsManager.Guide_LockRush = false;
		m_PlayerPrefsManager.Guide_LoseHp = false;
		m_PlayerPrefsManager.Guide_SpeedUp = false;
		LoadGameWithGuide();
		Frames(1);
		// Unity's overloaded equality makes a destroyed component compare equal to null, so this
		// shows the guide removed itself.
		Assert.True(guide == null);
		// 600 frames pass with no pause and the game still running.
		Frames(600);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(GameState.Run, m_GameManager.gameState);
	}
}
