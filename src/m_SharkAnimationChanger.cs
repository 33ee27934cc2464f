using UnityEngine;

/// <summary>
/// Cycles a showcase model's idle animations once StartPlayChange is called. The Animation is
/// found among the children, since the model may be named "…(Clone)".
/// </summary>
public class m_SharkAnimationChanger : MonoBehaviour
{
    private const float CHANGE_TIME = 3f;
    private const float CROSS_FADE_TIME = 0.3f;
    private static readonly string[] SHOW_ANIMATIONS = { AnimationName.STAND_BY, AnimationName.MOVE_NORMAL, AnimationName.MOVE_Left, AnimationName.MOVE_Right, AnimationName.QUICK_MOVE };

    private Animation anim;
    private bool isChanging;
    private float timer;
    private int index;

    public void StartPlayChange()
    {
        isChanging = true;
        timer = 0f;
        index = 0;
        anim = GetComponentInChildren<Animation>();
        if (anim != null)
            anim.CrossFade(SHOW_ANIMATIONS[index], CROSS_FADE_TIME);
    }

    public void StopAnimationChange()
    {
        isChanging = false;
    }

    private void Update()
    {
        if (!isChanging)
            return;
        if (anim == null)
            anim = GetComponentInChildren<Animation>();
        timer += Time.deltaTime;
        if (timer >= CHANGE_TIME && anim != null)
        {
            timer = 0f;
            index = (index + 1) % SHOW_ANIMATIONS.Length;
            anim.CrossFade(SHOW_ANIMATIONS[index], CROSS_FADE_TIME);
        }
    }
}
