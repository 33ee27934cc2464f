/*
 * Checks the fight that the FightScene base builds with BuildFight. After a few frames, the
 * shark's stats must match table record 1002 and the HUD must show the saved gold and gems. The
 * fish pools and the boss must be filled from the data tables, and the camera must follow the
 * shark. The other two tests time eats to trace the combo multiplier, and reload GameScene_1 to
 * see the survival factor start again at zero.
 */
using UnityEngine;
using Xunit;

public class FightTests : FightScene
{
	[Fact]
	public void Entering_the_scene_sets_up_player_hud_fish_boss_and_camera()
	{
		m_PlayerPrefsManager.Gold = 120;
		m_PlayerPrefsManager.Gem = 7;
		BuildFight();
		// Three frames let the built objects run Start and their first updates before anything is
		// read.
		Frames(3);

		Data_PlayerInfo info = m_DataManager.Instance._Data_PlayerInfo[1002];
		// With no level saved, the shark takes the first entry of each stat array, and the health
		// label shows that value as both current and maximum.
		Assert.Equal(info.HelthValue[0], m_SharkController.playerInfo.MaxHp);
		Assert.Equal(info.AttackValue[0], m_SharkController.playerInfo.AttackValue);
		Assert.Equal(string.Format("{0}/{0}", info.HelthValue[0]), hud.Find("Normal_Parent/Health_Slider/Health_Label").GetComponent<UILabel>().text);
		Assert.Equal("120", hud.Find("Normal_Parent/Gold_Sprite/Gold_Label").GetComponent<UILabel>().text);
		Assert.Equal("7", hud.Find("Normal_Parent/Gem_Sprite/Gem_Label").GetComponent<UILabel>().text);
		Assert.Equal("Upgrade_0", hud.Find("Normal_Parent/Health_Slider/Level_Button/Level_Sprite").GetComponent<UISprite>().spriteName);

		Transform pools = manager.fishFactory.transform;
		Assert.NotNull(pools.Find("Fish_37"));
		Assert.True(pools.Find("Fish_1").childCount > 0);
		Assert.NotEmpty(manager.fishFactory.curRandomNpcList);
		// The refresh weight ids of record 1002 are turned into strings so they can be compared
		// with the fish GameObject names.
		var refreshIds = System.Array.ConvertAll(m_DataManager.Instance._Data_Refresh[1002].RefreshWeight, w => w.Id.ToString());
		foreach (m_NpcController fish in manager.fishFactory.curRandomNpcList)
			Assert.Contains(fish.name, refreshIds);
		Assert.True(m_BossRefresh.HaveBossNow);
		Assert.True(GameObject.Find("BossRefresh/Boss_1003").activeInHierarchy);

		Vector3 start = camObj.transform.position;
		// Moving the shark 5 units on x and stepping one frame must move the camera by the same 5,
		// to one decimal place.
		shark.transform.position += new Vector3(5, 0, 0);
		Frames(1);
		Assert.Equal(start.x + 5, camObj.transform.position.x, 1);
	}

	[Fact]
	public void The_combo_multiplier_grows_while_eats_come_under_5_s_apart_and_resets_after()
	{
		BuildFight();
		Frames(2);
		var ratios = new System.Collections.Generic.List<int>();
		// Each pass reads the multiplier, counts one eat, then waits 200 frames of 0.02 s (4 s),
		// which is under 5 s, so the chain never breaks.
		for (int i = 0; i < 9; i++)
		{
			ratios.Add(manager.CotinueEatGoldRatio);
			manager.CheckEatFishContinue();
			Frames(200);
		}
		// The reading comes before each eat, so the list trails the chain by one eat.
		Assert.Equal(new[] { 1, 1, 2, 2, 4, 4, 6, 6, 8 }, ratios);
		// 60 more frames add 1.2 s to the 4 s since the last eat, making 5.2 s, so the multiplier
		// must be back at 1.
		Frames(60);
		Assert.Equal(1, manager.CotinueEatGoldRatio);
	}

	[Fact]
	public void A_new_match_starts_with_no_survival_factor()
	{
		// The builder makes each LoadLevel of GameScene_1 rebuild the fight, while m_GameData,
		// read through its type, keeps its values across loads.
		UnityHost.SetSceneBuilder("GameScene_1", () => BuildFight());
		Application.LoadLevel("GameScene_1");
		// 1100 frames are 22 s of play.
		Frames(1100);
		Assert.True(m_GameData.survivalFator > 0);

		Application.LoadLevel("GameScene_1");
		Frames(2);
		Assert.Equal(0f, m_GameData.survivalFator);
	}
}
