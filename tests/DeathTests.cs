/*
 * Kills the player's shark by putting fish 1005 just ahead of it, waiting for that fish to attack
 * and firing its bite at 3 HP. The tests then follow the two ways on: paying gems to revive, or
 * letting the result popup total the run, save the best, ask for a rating and return through the
 * loading scene.
 */
using UnityEngine;
using Xunit;

/// <summary>Death, the revive offer, the result screen and the rate popup.</summary>
public class DeathTests : FightScene
{
	GameObject ReviveButton { get { return hud.Find("Revive_Panel/TweenScale/Revive_Button").gameObject; } }

	/// <summary>A stronger fish catches the shark and bites it down to 0 HP.</summary>
	void BittenToDeath()
	{
		m_NpcController strong = First<m_NpcController>("1005");
		strong.transform.position = shark.transform.position + shark.transform.forward * 3f;
		// Gives the fish's own logic up to 300 frames to reach Attack before the bite is fired by
		// hand.
		for (int i = 0; i < 300 && strong.CurState != m_NpcState.Attack; i++)
			Frames(1);
		m_SharkController.playerInfo.CurHp = 3;
		strong.transform.Find("1005").SendMessage("AttackSharkEffect");
		Assert.Equal(m_SharkState.Dead, m_SharkController.curState);
	}

	[Fact]
	public void Revive_for_5_gems_restores_full_hp_and_with_fewer_opens_the_recharge_prompt()
	{
		// Four gems is one short of the revive price, so the first click must open the recharge
		// prompt and leave the balance unchanged.
		m_PlayerPrefsManager.Gem = 4;
		BuildFight();
		Frames(2);
		BittenToDeath();
		Assert.True(ReviveButton.activeInHierarchy);

		Click(ReviveButton);
		Assert.Equal(4, m_PlayerPrefsManager.Gem);
		Assert.True(hud.Find("Shop/Skipper").gameObject.activeInHierarchy);
		Assert.True(ReviveButton.activeInHierarchy);

		// Six gems less the five-gem price leaves the 1 asserted below.
		m_PlayerPrefsManager.Gem = 6;
		Click(ReviveButton);
		Assert.Equal(1, m_PlayerPrefsManager.Gem);
		Assert.False(ReviveButton.activeInHierarchy);
		Assert.Equal(m_SharkController.playerInfo.MaxHp, m_SharkController.playerInfo.CurHp);
		Assert.Equal(m_SharkState.MovingIdel, m_SharkController.curState);
		Assert.False(hud.GetComponent<m_FightUIController>().revivePopup.CanRevive);
	}

	[Fact]
	public void Without_revive_the_result_counts_up_stores_the_best_asks_for_a_rating_and_closes_to_the_menu()
	{
		// Set below this run's total, so the stored best must change to the level total.
		m_PlayerPrefsManager.MaxCoins = 10;
		BuildFight();
		Frames(2);
		m_GameData.UpdateCoins(30);
		m_GameData.UpdateTaskBonus(100);
		BittenToDeath();
		Frames(160);

		Transform result = hud.Find("Result_Popup");
		Assert.True(result.gameObject.activeInHierarchy);
		Assert.False(ReviveButton.activeInHierarchy);
		Assert.Equal(GameState.Finish, m_GameManager.gameState);
		// A second wait lets the result labels finish counting before they are read.
		Frames(160);
		Assert.Equal("30", result.Find("Result_Back/CollectedCoins").GetComponent<UILabel>().text);
		Assert.Equal("100", result.Find("Result_Back/MissionBonus").GetComponent<UILabel>().text);
		Assert.Equal(m_GameData.levelCoins.ToString(), result.Find("Result_Back/LevelCoins").GetComponent<UILabel>().text);
		Assert.Equal(m_GameData.levelCoins, m_PlayerPrefsManager.MaxCoins);
		// The 30 collected coins plus the 100 mission bonus give this floor for the level total.
		Assert.True(m_GameData.levelCoins >= 130);
		Assert.Equal(m_PlayerPrefsManager.Gold.ToString(), result.Find("Result_Back/TotolCoins").GetComponent<UILabel>().text);
		Assert.True(hud.Find("Rate_Popup").gameObject.activeInHierarchy);
		Assert.True(m_PlayerPrefsManager.HasRate);

		Click(result, "Result_Back/Close_Button");
		Frames(40);
		Assert.Equal("LoadingScene", Application.loadedLevelName);
	}
}
