/// <summary>
/// 角色基础数据
/// </summary>
public class Data_Charactor
{
    /// <summary>
    /// Plain value fields; nothing in this class sets, checks or clamps them.
    /// </summary>
    public int MoveSpeed;
    public int BaseHP;
    public int BaseAttack;
    public int GoldReward;
    public int RecoverHP;
    public int Level;
    public int AttackDistance;
    public float ModelScale;
}
