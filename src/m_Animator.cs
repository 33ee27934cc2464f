using UnityEngine;

/// <summary>
/// Plays the player shark's legacy animations, on the child named after the current shark id,
/// with the state names of AnimationName. The animation is looked up on first use, because
/// m_SharkController.Awake calls in before this component's own Awake.
/// </summary>
public class m_Animator : MonoBehaviour
{
    // How fast the turn blend follows the steering, per second
    private const float TURN_BLEND_SPEED = 5f;
    private const float CROSS_FADE_TIME = 0.2f;

    // Index given by m_SharkController.SetMoveAnimationChangeEachOther: 0 idle, 1 swim, 2 fast
    // swim, 3 idle after a left turn
    private static readonly string[] MOVE_ANIMATIONS = { AnimationName.STAND_BY, AnimationName.MOVE_NORMAL, AnimationName.QUICK_MOVE, AnimationName.MOVE_Left };

    private Animation anim;
    private float turnWeight;

    private Animation Anim
    {
        get
        {
            if (anim == null)
            {
                anim = transform.Find(m_GameData.CurSharkID.ToString()).GetComponent<Animation>();
            }
            return anim;
        }
    }

    /// <summary>
    /// Blends the left and right turn states toward the steering's x.
    /// </summary>
    public void MoveWeightChange(Vector2 dir, bool isFixedTime)
    {
        float deltaTime = isFixedTime ? Time.fixedDeltaTime : Time.deltaTime;
        turnWeight = Mathf.Lerp(turnWeight, dir.x, TURN_BLEND_SPEED * deltaTime);
        Anim[AnimationName.MOVE_Left].weight = Mathf.Max(0f, -turnWeight);
        Anim[AnimationName.MOVE_Right].weight = Mathf.Max(0f, turnWeight);
    }

    public void SetMoveAnimationChangeEachOther(int index)
    {
        Anim.CrossFade(MOVE_ANIMATIONS[index], CROSS_FADE_TIME);
    }

    /// <summary>
    /// A fight bite, played from its start so that chained bites each raise the attack event.
    /// </summary>
    public void AttackAnimShow()
    {
        Anim[AnimationName.PLAYER_ATTACKING].time = 0f;
        Anim.Play(AnimationName.PLAYER_ATTACKING, PlayMode.StopAll);
    }

    /// <summary>
    /// Whether the bite is still playing.
    /// </summary>
    public bool isAnimationPlaying
    {
        get { return Anim.IsPlaying(AnimationName.PLAYER_ATTACKING); }
    }

    /// <summary>
    /// A bite while swimming: at nothing, or eating a fish whole.
    /// </summary>
    public void NormalAttackAnimShow()
    {
        AttackAnimShow();
    }

    public void AttackToMoveNormal()
    {
        Anim.CrossFade(AnimationName.MOVE_NORMAL, CROSS_FADE_TIME);
    }

    public void AttackToMoveIdle()
    {
        Anim.CrossFade(AnimationName.STAND_BY, CROSS_FADE_TIME);
    }

    public void DieAnimationShow()
    {
        Anim.CrossFade(AnimationName.DEAD, CROSS_FADE_TIME, PlayMode.StopAll);
    }

    public void DeathToNormalMove()
    {
        Anim.CrossFade(AnimationName.MOVE_NORMAL, CROSS_FADE_TIME, PlayMode.StopAll);
    }
}
