/*
 * Fight-scene tests of the pause popup and of the shark's level button. Pausing sets timeScale to
 * 0 and the state to Pause. The popup's sound, resume, Escape and quit controls each change their
 * part of the state. Upgrading charges the first price from the shark 1002 data and raises the
 * saved level, and a later click with too little gold opens the recharge prompt.
 */
using UnityEngine;
using Xunit;

public class PauseAndUpgradeTests : FightScene
{
	[Fact]
	public void Pause_stops_the_game_and_Resume_Escape_Sound_and_Quit_do_their_part()
	{
		BuildFight();
		Frames(2);
		Transform pause = hud.Find("Pause_Popup");
		Click(hud, "Normal_Parent/PauseButton");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(GameState.Pause, m_GameManager.gameState);
		Assert.True(pause.gameObject.activeInHierarchy);
		// While the time scale is 0, even a moving state leaves the shark in place for 20 frames.
		Vector3 at = shark.transform.position;
		shark.SetSharkMoveState(m_SharkState.MovingNormal);
		Frames(20);
		Assert.Equal(at, shark.transform.position);

		// Sound off clears isAudioOpen and stops the BGM source; a second click turns it back on.
		Click(pause, "Options/sound_Btn");
		Assert.False(m_PlayerPrefsManager.isAudioOpen);
		Assert.False(GameObject.Find("BGM").GetComponent<AudioSource>().isPlaying);
		Click(pause, "Options/sound_Btn");
		Assert.True(m_PlayerPrefsManager.isAudioOpen);

		Click(pause, "Options/resume_Btn");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(GameState.Run, m_GameManager.gameState);
		Assert.False(pause.gameObject.activeInHierarchy);
		Frames(5);
		Assert.NotEqual(at, shark.transform.position);

		Click(hud, "Normal_Parent/PauseButton");
		// Escape closes the popup the same way Resume does.
		Escape();
		Assert.Equal(1f, Time.timeScale);
		Assert.False(pause.gameObject.activeInHierarchy);

		Click(hud, "Normal_Parent/PauseButton");
		Click(pause, "Options/quit_Btn");
		Assert.Equal(GameState.Finish, m_GameManager.gameState);
		Assert.True(hud.Find("Result_Popup").gameObject.activeInHierarchy);
	}

	[Fact]
	public void The_level_button_upgrades_the_shark_for_gold_and_with_too_little_opens_the_recharge_prompt()
	{
		m_PlayerPrefsManager.Gold = 500;
		BuildFight();
		Frames(2);
		// The expected price and stats come from shark 1002's data row, not from fixed numbers.
		Data_PlayerInfo info = m_DataManager.Instance._Data_PlayerInfo[1002];
		Transform grade = hud.Find("Property_PopUp");

		Click(hud, "Normal_Parent/Health_Slider/Level_Button");
		Assert.True(grade.gameObject.activeInHierarchy);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(info.UpgradePrice[0].ToString(), grade.Find("Property_Back/costLabel").GetComponent<UILabel>().text);
		Click(grade, "Property_Back/Yes_Button");
		Assert.Equal(500 - info.UpgradePrice[0], m_PlayerPrefsManager.Gold);
		Assert.Equal(1, m_PlayerPrefsManager.GetSharkLevel(1002));
		Assert.Equal(1f, Time.timeScale);
		// Right after buying, the attack still has its level-0 value; the level-1 attack and
		// health are in place after 150 frames.
		Assert.Equal(info.AttackValue[0], m_SharkController.playerInfo.AttackValue);
		Frames(150);
		Assert.Equal(info.AttackValue[1], m_SharkController.playerInfo.AttackValue);
		Assert.Equal(info.HelthValue[1], m_SharkController.playerInfo.MaxHp);
		Assert.Equal("Upgrade_1", hud.Find("Normal_Parent/Health_Slider/Level_Button/Level_Sprite").GetComponent<UISprite>().spriteName);

		// The remaining 500 - UpgradePrice[0] gold falls short of the next price, so the prompt
		// opens instead of the popup, and closing it resumes play without a level change.
		Click(hud, "Normal_Parent/Health_Slider/Level_Button");
		Assert.False(grade.gameObject.activeInHierarchy);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(hud.Find("Shop/Skipper").gameObject.activeInHierarchy);
		Click(hud, "Shop/Skipper/Close_Button");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1, m_PlayerPrefsManager.GetSharkLevel(1002));
	}
}
