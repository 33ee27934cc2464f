/// <summary>
/// 刷新生成的时候权重比设定
/// </summary>
public struct RefreshCondition {
	/// <summary>
	/// Relative weight of picking this Id when spawning.
	/// </summary>
	public float weight;
	public int Id;
}
