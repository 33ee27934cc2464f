/*
 * Fight-scene tests of the task chain for shark 1002, read through the HUD's task icon and
 * progress label. TaskCountAddCheck reports one kill of a fish id.
 */
using UnityEngine;
using Xunit;

public class TaskTests : FightScene
{
	UILabel Progress { get { return hud.Find("Task/Progress_Label").GetComponent<UILabel>(); } }
	UISprite Icon { get { return hud.Find("Task/TargetShark_Sprite").GetComponent<UISprite>(); } }

	/// <summary>Each task of shark 1002's data, hunted to its count; the fish's death reports it.</summary>
	void Hunt(int[] task)
	{
		// task[0] is the fish id and task[1] the count. The 100 frames let the next task take
		// over.
		for (int i = 0; i < task[1]; i++)
			m_TaskManager.Instance.TaskCountAddCheck(task[0]);
		Frames(100);
	}

	[Fact]
	public void Hunting_the_target_pays_the_mission_bonus_and_moves_on_and_tasks_4_to_7_repeat()
	{
		BuildFight();
		Frames(2);
		Data_Task data = m_DataManager.Instance._Data_Task[1002];
		// The first target is 8001, with 3 needed.
		Assert.Equal("Task_8001", Icon.spriteName);
		Assert.Equal("0/3", Progress.text);

		// A kill of a different fish leaves the progress unchanged.
		m_TaskManager.Instance.TaskCountAddCheck(1001);
		Assert.Equal("0/3", Progress.text);
		m_TaskManager.Instance.TaskCountAddCheck(8001);
		Assert.Equal("1/3", Progress.text);
		m_TaskManager.Instance.TaskCountAddCheck(8001);
		m_TaskManager.Instance.TaskCountAddCheck(8001);
		Frames(100);
		// The third kill pays Task_0[2] both as the mission bonus and as saved gold, starting from
		// 0, then shows Task_1.
		Assert.Equal(data.Task_0[2], m_GameData.missionBonus);
		Assert.Equal(data.Task_0[2], m_PlayerPrefsManager.Gold);
		Assert.Equal("Task_" + data.Task_1[0], Icon.spriteName);
		Assert.Equal("0/" + data.Task_1[1], Progress.text);

		foreach (int[] task in new[] { data.Task_1, data.Task_2, data.Task_3, data.Task_4, data.Task_5, data.Task_6, data.Task_7 })
			Hunt(task);
		// After tasks 1 to 7 are done, task 4 is current again, so tasks 4 to 7 repeat.
		Assert.Equal("Task_" + data.Task_4[0], Icon.spriteName);
		Assert.Equal("0/" + data.Task_4[1], Progress.text);
	}
}
