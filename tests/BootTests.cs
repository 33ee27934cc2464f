using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void Boot_writes_the_first_run_state_and_loads_the_menu()
	{
		new GameObject("Platform").AddComponent<Platform>();
		new GameObject("InitiateSceneManager").AddComponent<m_InitiateSceneManager>();

		for (int i = 0; i < 10 && Application.loadedLevelName == ""; i++)
			UnityHost.Step();

		Assert.Equal("MenuScene", Application.loadedLevelName);
		UnityHost.ReloadPlayerPrefs();
		Assert.True(PlayerPrefs.HasKey("FirstPlayTime"));
		Assert.True(m_PlayerPrefsManager.HasSetFirstAlarm);
		Assert.True(Platform.GetServerTimeWithUpdate() > 1700000000L);
		Assert.NotNull(GameObject.Find("Platform"));
	}
}
