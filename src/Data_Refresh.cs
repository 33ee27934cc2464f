/// <summary>
/// 刷怪配置，刷怪条件以及刷怪权重
/// </summary>
public class Data_Refresh
{
    /// <summary>
    /// The only member; it stays null until assigned.
    /// </summary>
    public RefreshCondition[] RefreshWeight;
}
