/// <summary>
/// Runtime stats of one character, filled from Data_Charactor or Data_PlayerInfo.
/// </summary>
public class m_CharactorInfo
{
    public int MaxHp;
    public int CurHp;
    public int MoveSpeed;
    public int AttackValue;
    public int Level;
    public int RecoverHp;
    public int GoldReward;
    public int AttackDistance;

    /// <summary>
    /// An independent copy, so each fish of a pool keeps its own HP.
    /// </summary>
    public m_CharactorInfo Clone()
    {
        return (m_CharactorInfo)MemberwiseClone();
    }
}
