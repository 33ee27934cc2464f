/*
 * Drives hunting in a built fight through the HUD buttons. RushUntil presses Lock_Button and waits
 * up to 200 frames for a given shark state. Bites land only when AttackSharkEffect is sent to a
 * model, as the animation event does, so each test picks the moment damage is dealt. The tests
 * cover eating for gold with the combo, biting empty water, a fight with a counter-bite and an
 * escape, and a boss kill with its reward, respawn and camera intro.
 */
using UnityEngine;
using Xunit;

/// <summary>Lock, rush, eat and fight, driven by the HUD's buttons and the animation events.</summary>
public class HuntTests : FightScene
{
	GameObject Button(string path)
	{
		return hud.Find("Attack_Parent/" + path).gameObject;
	}

	/// <summary>Puts the fish ahead of the shark and waits until the shark locks it.</summary>
	void Target(Transform fish, float distance = 6f)
	{
		fish.position = shark.transform.position + shark.transform.forward * distance;
		// Stops as soon as targetTrans is the fish; with no lock after 20 frames, the Same assert
		// fails.
		for (int i = 0; i < 20 && m_SharkController.targetTrans != fish; i++)
			Frames(1);
		Assert.Same(fish, m_SharkController.targetTrans);
	}

	void RushUntil(m_SharkState state)
	{
		Click(Button("Lock_Button"));
		for (int i = 0; i < 200 && m_SharkController.curState != state; i++)
			Frames(1);
		Assert.Equal(state, m_SharkController.curState);
	}

	[Fact]
	public void Lock_rushes_to_the_target_and_eats_it_for_its_gold_times_the_combo()
	{
		BuildFight();
		Frames(2);
		m_GameData.survivalFator = 0.4f;

		Transform small = First<m_SmallFishAI>("8001").transform;
		Target(small);
		Transform arrow = GameObject.Find("LockArrow(Clone)").transform;
		Assert.Same(small.Find("LockPoint"), arrow.parent);
		RushUntil(m_SharkState.MovingIdel);
		Assert.False(small.gameObject.activeInHierarchy);
		// After the first small fish, gold reads 3 and the task reads 1/3.
		Assert.Equal(3, m_PlayerPrefsManager.Gold);
		Assert.Equal("1/3", hud.Find("Task/Progress_Label").GetComponent<UILabel>().text);

		Target(First<m_SmallFishAI>("8001").transform);
		RushUntil(m_SharkState.MovingIdel);
		m_NpcController npc = First<m_NpcController>("1001");
		Target(npc.transform);
		RushUntil(m_SharkState.MovingIdel);

		// coinsCollected adds 2 for each small fish and 5 times the combo of 2 for the third eat,
		// which comes within 5 s of the second. Gold ends at 18, and the task reaches only 2/3, so
		// one of the last two eats does not count toward it.
		Assert.Equal(2 + 2 + 5 * 2, m_GameData.coinsCollected);
		Assert.Equal(1 + 1 + 2, m_GameData.survivalBonus);
		Assert.Equal(18, m_PlayerPrefsManager.Gold);
		Assert.Equal("18", hud.Find("Normal_Parent/Gold_Sprite/Gold_Label").GetComponent<UILabel>().text);
		Assert.Equal("2/3", hud.Find("Task/Progress_Label").GetComponent<UILabel>().text);
	}

	[Fact]
	public void Lock_with_no_target_bites_the_water_and_returns_to_idle()
	{
		BuildFight();
		Frames(2);
		// With no target, the Lock press bites in place: AttackIdel with the attack animation,
		// then MovingIdel within 30 frames, and no gold gained.
		m_SharkController.targetTrans = null;

		Click(Button("Lock_Button"));
		Assert.Equal(m_SharkState.AttackIdel, m_SharkController.curState);
		Assert.True(shark.transform.Find("1002").GetComponent<Animation>().IsPlaying(AnimationName.PLAYER_ATTACKING));
		Frames(30);
		Assert.Equal(m_SharkState.MovingIdel, m_SharkController.curState);
		Assert.Equal(0, m_PlayerPrefsManager.Gold);
	}

	[Fact]
	public void A_fight_bites_on_the_animation_event_the_enemy_bites_back_and_Escape_ends_it()
	{
		BuildFight();
		Frames(2);
		m_NpcController npc = First<m_NpcController>("1005");
		Target(npc.transform);
		RushUntil(m_SharkState.Attack);
		// 30 frames let the fight HUD come up before the enemy's HP label is read.
		Frames(30);
		UILabel enemyHp = hud.Find("Attack_Parent/Attack_Tween/NpcHp_Slider/Hp_Label").GetComponent<UILabel>();
		Assert.True(enemyHp.gameObject.activeInHierarchy);
		Assert.Equal("90/90", enemyHp.text);

		GameObject sharkModel = shark.transform.Find("1002").gameObject;
		// Two presses without the event leave HP at 90; each AttackSharkEffect then takes 20, so
		// HP goes 90, 70, 50.
		Click(Button("Attack_Button"));
		Click(Button("Attack_Button"));
		Assert.Equal(90, npc.NpcInfo.CurHp);
		sharkModel.SendMessage("AttackSharkEffect");
		Assert.Equal(70, npc.NpcInfo.CurHp);
		Assert.Equal("70/90", enemyHp.text);
		Assert.True(sharkModel.GetComponent<Animation>().IsPlaying(AnimationName.PLAYER_ATTACKING));
		// A second event in the same attack does nothing; only a new press after 45 frames (0.9 s)
		// lets the next one hit.
		sharkModel.SendMessage("AttackSharkEffect");
		Assert.Equal(70, npc.NpcInfo.CurHp);
		Frames(45);
		Click(Button("Attack_Button"));
		sharkModel.SendMessage("AttackSharkEffect");
		Assert.Equal(50, npc.NpcInfo.CurHp);

		int hp = m_SharkController.playerInfo.CurHp;
		// The enemy model receiving the same message takes 3 HP off the shark.
		npc.transform.Find("1005").SendMessage("AttackSharkEffect");
		Assert.Equal(hp - 3, m_SharkController.playerInfo.CurHp);

		Click(Button("Attack_Tween/Escape_Button"));
		Frames(60);
		Assert.Equal(m_SharkState.MovingIdel, m_SharkController.curState);
		Assert.False(enemyHp.gameObject.activeInHierarchy);
		Assert.Equal(m_NpcState.Moving, npc.CurState);
	}

	[Fact]
	public void A_boss_killed_pays_its_gold_shows_the_reward_and_the_next_comes_40_s_later_with_its_own_intro()
	{
		BuildFight();
		// The boss camera's EndPoint sits 10 units along z from StartPoint. Entering the trigger
		// pauses the game, turns the camera on within 60 frames, and 150 frames later resumes play
		// with the camera off.
		GameObject bossCamera = new GameObject("BossCamera");
		Make("StartPoint", bossCamera.transform);
		Make("EndPoint", bossCamera.transform).transform.localPosition = new Vector3(0, 0, 10);
		Make<Camera>("Camera", bossCamera.transform).gameObject.SetActive(false);
		bossCamera.AddComponent<m_BossCameraShow>();
		Frames(2);
		bossCamera.SendMessage("OnTriggerEnter", shark.collider);
		Assert.Equal(GameState.Pause, m_GameManager.gameState);
		Frames(60);
		Assert.True(bossCamera.transform.Find("Camera").gameObject.activeInHierarchy);
		Frames(150);
		Assert.Equal(GameState.Run, m_GameManager.gameState);
		Assert.False(bossCamera.transform.Find("Camera").gameObject.activeInHierarchy);

		m_BossController boss = GameObject.Find("Boss_1003").GetComponent<m_BossController>();
		Target(boss.transform, 10f);
		RushUntil(m_SharkState.Attack);
		Frames(30);
		// HP cut to 20, so that one bite kills the boss.
		boss.NpcInfo.CurHp = 20;

		Click(Button("Attack_Button"));
		shark.transform.Find("1002").SendMessage("AttackSharkEffect");

		Assert.Equal(m_NpcState.Dead, boss.CurState);
		Assert.False(m_BossRefresh.HaveBossNow);
		Assert.True(m_PlayerPrefsManager.Gold >= 1000);
		Assert.True(hud.Find("BossRewardPanel").gameObject.activeInHierarchy);
		// At 1900 frames (38 s) the next boss is not there yet; after 150 more (41 s in all),
		// Boss_4003 is active and Boss_1003 is gone.
		Frames(1900);
		Assert.Null(GameObject.Find("Boss_4003"));
		Frames(150);
		Assert.True(GameObject.Find("Boss_4003").activeInHierarchy);
		Assert.Null(GameObject.Find("Boss_1003"));

		Transform camera = bossCamera.transform.Find("Camera");
		// The second intro's camera must start at z 0, where StartPoint sits.
		bossCamera.SendMessage("OnTriggerEnter", shark.collider);
		for (int i = 0; i < 100 && !camera.gameObject.activeInHierarchy; i++)
			Frames(1);
		Assert.Equal(0f, camera.localPosition.z);
	}
}
