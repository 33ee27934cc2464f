/*
 * Fight-scene tests of steering and speed-up, driven by the host's mouse input. Anim finds the
 * Animation on the shark's 1002 child to check the playing clip.
 */
using UnityEngine;
using Xunit;

public class SwimTests : FightScene
{
	static Animation Anim(m_SharkController shark)
	{
		return shark.transform.Find("1002").GetComponent<Animation>();
	}

	[Fact]
	public void A_drag_steers_the_shark_and_a_release_returns_it_to_idle()
	{
		BuildFight();
		Frames(2);
		Vector3 start = shark.transform.position;
		float yaw = shark.transform.eulerAngles.y;

		// A press at x 240, then a move to x 360 held for 50 frames: the shark swims normally,
		// moves more than 1 unit and turns.
		UnityHost.SetMousePosition(new Vector3(240, 400, 0));
		UnityHost.SetMouseButton(0, true);
		Frames(1);
		UnityHost.SetMousePosition(new Vector3(360, 400, 0));
		Frames(50);

		Assert.Equal(m_SharkState.MovingNormal, m_SharkController.curState);
		Assert.True(manager.playerController.IsMovingNow);
		Assert.True(manager.playerController.IsBorderSpeedChange);
		Assert.True(Anim(shark).IsPlaying(AnimationName.MOVE_NORMAL));
		Assert.True(Vector3.Distance(start, shark.transform.position) > 1f);
		Assert.NotEqual(yaw, shark.transform.eulerAngles.y);

		// Releasing returns it to idle with the stand-by animation.
		UnityHost.SetMouseButton(0, false);
		Frames(1);
		Assert.Equal(m_SharkState.MovingIdel, m_SharkController.curState);
		Assert.False(manager.playerController.IsMovingNow);
		Assert.True(Anim(shark).IsPlaying(AnimationName.STAND_BY));
	}

	[Fact]
	public void The_speed_up_pulls_the_camera_back_until_it_ends_needs_more_than_30_percent_of_the_bar_and_swimming_drains_health()
	{
		BuildFight();
		Frames(2);
		GameObject speedUp = hud.Find("Attack_Parent/SpeedUp_Tween/SpeedUp_Button").gameObject;

		Click(speedUp);
		Assert.Equal(m_SharkState.MovingFast, m_SharkController.curState);
		// Speed-up is still running at frame 300 and has ended by frame 700; by then the camera's
		// local z is more than 1 higher.
		Frames(300);
		float fastZ = Camera.main.transform.localPosition.z;
		Frames(400);
		Assert.Equal(m_SharkState.MovingNormal, m_SharkController.curState);
		Assert.True(Camera.main.transform.localPosition.z > fastZ + 1f);
		// Right after the speed-up ends, the bar is below 30 percent, so the button does nothing.
		Click(speedUp);
		Assert.Equal(m_SharkState.MovingNormal, m_SharkController.curState);

		int hp = m_SharkController.playerInfo.CurHp;
		// 310 frames of swimming lower the health and refill the bar enough for speed-up to start
		// again.
		Frames(310);
		Assert.True(m_SharkController.playerInfo.CurHp < hp);
		Click(speedUp);
		Assert.Equal(m_SharkState.MovingFast, m_SharkController.curState);
	}
}
