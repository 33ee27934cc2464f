/*
 * Values written to m_PlayerPrefsManager must come back unchanged after the prefs are reloaded and
 * Init runs again, and FirstPlayTime must not be overwritten.
 */
using UnityEngine;
using Xunit;

public class SavedStateTests : GameTest
{
	[Fact]
	public void Progress_is_kept_between_runs()
	{
		m_PlayerPrefsManager.Init();
		Assert.Equal(0, m_PlayerPrefsManager.GetSharkLevel(1002));
		Assert.Equal(-1, m_PlayerPrefsManager.GetSharkLevel(1004));
		Assert.True(m_PlayerPrefsManager.Guide_Move);
		var firstPlay = m_PlayerPrefsManager.FirstPlayTime;

		m_PlayerPrefsManager.Gold = 1234;
		m_PlayerPrefsManager.Gem += 56;
		m_PlayerPrefsManager.SetSharkLevel(1004, 3);
		m_PlayerPrefsManager.Guide_Move = false;
		// Reloading prefs and calling Init again makes every later read come from the saved store.
		UnityHost.ReloadPlayerPrefs();
		m_PlayerPrefsManager.Init();

		Assert.Equal(1234, m_PlayerPrefsManager.Gold);
		Assert.Equal(56, m_PlayerPrefsManager.Gem);
		Assert.Equal(3, m_PlayerPrefsManager.GetSharkLevel(1004));
		Assert.False(m_PlayerPrefsManager.Guide_Move);
		Assert.Equal(firstPlay, m_PlayerPrefsManager.FirstPlayTime);
	}
}
