/*
 * Checks, without running any scene, that the tables in m_DataManager hold together for every
 * player shark. Stat array lengths must match, and the 38 spawn positions of scene levels 1 and 2,
 * the eight three-value tasks, the refresh weights and five boss ids must all point at ids found
 * in the character table.
 */
using System.Collections.Generic;
using Xunit;

public class DataTests
{
	[Fact]
	public void Shipped_data_can_feed_a_fight_for_every_shark_and_level()
	{
		m_DataManager data = m_DataManager.Instance;
		// Assert.Equal on the two arrays also requires the table's keys to come in the same order
		// as PLAYER_SHARK_ID.
		Assert.Equal(m_GameManager.PLAYER_SHARK_ID, new List<int>(data._Data_PlayerInfo.Keys).ToArray());
		foreach (int shark in m_GameManager.PLAYER_SHARK_ID)
		{
			Data_PlayerInfo info = data._Data_PlayerInfo[shark];
			Assert.Equal(10, info.AttackValue.Length);
			Assert.Equal(10, info.HelthValue.Length);
			Assert.Equal(9, info.UpgradePrice.Length);
			Assert.True(info.Speed > 40);
			Assert.True(data._Data_Charactor.ContainsKey(shark));

			for (int level = 1; level <= 2; level++)
			{
				// Scene rows are keyed by level times 10000 plus shark id, so level 2 of shark
				// 1002 is row 21002.
				Data_Scene scene = data._Data_Scene[level * 10000 + shark];
				for (int i = 0; i < 38; i++)
				{
					var pos = (CreatePosInfo)typeof(Data_Scene).GetField("Pos_" + i).GetValue(scene);
					Assert.True(data._Data_Charactor.ContainsKey(pos.NpcId), "Pos_" + i + " of " + shark);
					Assert.True(pos.SpawnsCount > 0);
				}
			}

			Data_Task tasks = data._Data_Task[shark];
			for (int i = 0; i < 8; i++)
			{
				int[] task = (int[])typeof(Data_Task).GetField("Task_" + i).GetValue(tasks);
				Assert.Equal(3, task.Length);
				Assert.True(data._Data_Charactor.ContainsKey(task[0]));
			}

			RefreshCondition[] weights = data._Data_Refresh[shark].RefreshWeight;
			for (int i = 0; i < weights.Length; i++)
			{
				Assert.True(data._Data_Charactor.ContainsKey(weights[i].Id));
				Assert.True(i == 0 || weights[i].weight > weights[i - 1].weight);
			}
			Assert.Equal(1f, weights[weights.Length - 1].weight);
		}
		foreach (int boss in new[] { 1001, 1003, 4003, 5003, 5005 })
			Assert.True(data._Data_Charactor.ContainsKey(boss));
	}
}
