/// <summary>
/// Holds player values as plain public fields: three integer arrays and three scalars, with no
/// behaviour.
/// </summary>
public class Data_PlayerInfo
{
    public int[] AttackValue;
    public int[] HelthValue;
    public int[] UpgradePrice;
    public int UnLockPrite;
    public float ValueLose;
    public int Speed;
}
