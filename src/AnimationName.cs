/// <summary>
/// Holds the animation state names as string constants, so every caller that plays or checks an
/// animation uses the same spelling.
/// </summary>
public class AnimationName
{
    public const string MOVE_NORMAL = "MoveNormal";
    public const string DEAD = "Dead";
    public const string MOVE_Left = "MOVE_Left";
    public const string MOVE_Right = "MOVE_Right";
    public const string NPC_ATTACKING = "Npc_Attacking";
    public const string PLAYER_ATTACKING = "Player_Attacking";
    public const string QUICK_MOVE = "QuickMove";
    public const string STAND_BY = "Stand_By";
}
