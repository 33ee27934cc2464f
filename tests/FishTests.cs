/*
 * Puts single fish and a school at set spots relative to the shark in a built fight, then steps
 * frames and checks how they behave. A weaker fish must end up farther away and then move slowly.
 * A stronger one must chase within range, drop the chase and clear shark.Hunter when moved off,
 * and reach Attack when left close. PutAhead places a fish a given distance along the shark's
 * forward, turned to face it.
 */
using UnityEngine;
using Xunit;

/// <summary>How the fish of m_NpcController, m_SmallFishAI and m_FishGroups behave around the shark.</summary>
public class FishTests : FightScene
{
	void PutAhead(Transform fish, float distance)
	{
		fish.position = shark.transform.position + shark.transform.forward * distance;
		fish.rotation = Quaternion.LookRotation(-shark.transform.forward);
	}

	[Fact]
	public void A_weaker_fish_flees_from_the_shark_with_a_short_rush()
	{
		BuildFight();
		Frames(2);
		m_NpcController weak = First<m_NpcController>("1001");
		PutAhead(weak.transform, 10f);
		Frames(100);
		Assert.True(Vector3.Distance(weak.transform.position, shark.transform.position) > 12f);

		Vector3 before = weak.transform.position;
		Frames(1);
		// Over one 0.02 s frame, the fish must cover less than 1.1 times a fifth of its table
		// speed, so after the rush it swims at about a fifth of that speed.
		float speed = m_DataManager.Instance._Data_Charactor[1001].MoveSpeed * 0.2f;
		Assert.True(Vector3.Distance(before, weak.transform.position) < 1.1f * speed * 0.02f);
	}

	[Fact]
	public void A_stronger_fish_chases_in_its_range_gives_up_beyond_80_m_and_starts_a_fight_when_close()
	{
		BuildFight();
		Frames(2);
		m_NpcController strong = First<m_NpcController>("1005");
		PutAhead(strong.transform, 9f);
		Frames(3);
		Assert.Equal(m_NpcState.Chasing, strong.CurState);
		Assert.Same(strong, shark.Hunter);

		// Moving the fish 81 units on z must, within one frame, return it to Moving and leave the
		// shark with no hunter.
		strong.transform.position += new Vector3(0, 0, 81f);
		Frames(1);
		Assert.Equal(m_NpcState.Moving, strong.CurState);
		Assert.Null(shark.Hunter);

		PutAhead(strong.transform, 9f);
		// Waits at most 300 frames, stopping as soon as the fish attacks; the shark must then be
		// in its own Attack state.
		for (int i = 0; i < 300 && strong.CurState != m_NpcState.Attack; i++)
			Frames(1);
		Assert.Equal(m_NpcState.Attack, strong.CurState);
		Assert.Equal(m_SharkState.Attack, m_SharkController.curState);
	}

	[Fact]
	public void A_school_keeps_together_around_its_moving_target()
	{
		BuildFight();
		Frames(2);
		m_FishGroups group = First<m_FishGroups>("FishGroup_8001");
		Vector3 start = group.targetPosition;
		foreach (m_SmallFishAI fish in group.fishList)
			fish.SetNpcVisible();
		// 1500 frames are 30 s, long enough that the target must have moved while each member
		// stays within 40 units of it.
		Frames(1500);
		Assert.NotEqual(start, group.targetPosition);
		foreach (m_SmallFishAI fish in group.fishList)
			Assert.True(Vector3.Distance(fish.position, group.targetPosition) < 40f, fish.position + " " + group.targetPosition);
	}
}
