/*
 * Boots the game from its two startup objects and steps the host until a level name appears. It
 * then checks the first-run keys in PlayerPrefs, and that the menu is held back while the
 * activity's time left is not below zero.
 */
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void Boot_writes_the_first_run_state_and_loads_the_menu()
	{
		new GameObject("Platform").AddComponent<Platform>();
		new GameObject("InitiateSceneManager").AddComponent<m_InitiateSceneManager>();

		// At most ten steps, so a boot that never loads a level ends in the assertion below
		// instead of looping.
		for (int i = 0; i < 10 && Application.loadedLevelName == ""; i++)
			UnityHost.Step();

		Assert.Equal("MenuScene", Application.loadedLevelName);
		UnityHost.ReloadPlayerPrefs();
		Assert.True(PlayerPrefs.HasKey("FirstPlayTime"));
		Assert.True(m_PlayerPrefsManager.HasSetFirstAlarm);
		Assert.True(Platform.GetServerTimeWithUpdate() > 1700000000L);
		Assert.NotNull(GameObject.Find("Platform"));
	}

	[Fact]
	public void Boot_waits_for_the_menu_while_the_time_left_is_not_below_zero()
	{
		UnityHost.Activity.TimeLeft = 2;
		new GameObject("Platform").AddComponent<Platform>();
		new GameObject("InitiateSceneManager").AddComponent<m_InitiateSceneManager>();
		for (int i = 0; i < 50; i++)
			UnityHost.Step();
		Assert.Equal("", Application.loadedLevelName);

		UnityHost.Activity.TimeLeft = -1;
		for (int i = 0; i < 10 && Application.loadedLevelName == ""; i++)
			UnityHost.Step();
		Assert.Equal("MenuScene", Application.loadedLevelName);
	}
}
