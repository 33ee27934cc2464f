#region game state
/// <summary>
/// 游戏的状态
/// </summary>
public enum GameState {
	/// <summary>
	/// Values take their default numbering, 0 for Start through 4 for Guide.
	/// </summary>
	Start,
	Run,
	Finish,
	Pause,
	Guide,
}
#endregion

#region shark state
public enum m_SharkState {
	MovingIdel,
	MovingNormal,
	MovingFast,
	LockRush,
	Attack,
	AttackIdel,
	Dead,
}
#endregion

#region npc

public enum m_NpcState {
	Moving,
	Escaping,
	Pause,
	Chasing,
	Attack,
	Dead,
}
#endregion
#region quality

/// <summary>
/// Quality steps by 100 from Worst at 0 to High at 300.
/// </summary>
public enum Quality {
	Worst = 0,
	Low = 100,
	Medium = 200,
	High = 300,
}
/// <summary>
/// WaterQuality lists High first, but its integer order still runs from Low at 0 up to High at 2.
/// </summary>
public enum WaterQuality {
	High = 2,
	Medium = 1,
	Low = 0,
}
	
#endregion
