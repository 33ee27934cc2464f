/*
 * Animates a guide finger by switching its UISprite between the down and up images each time the
 * timer reaches 0.4; enabling the object resets it to the up image with a zero timer.
 */
using UnityEngine;

public class m_FingerEffect : MonoBehaviour
{
    private const float SPRITE_CHANGE_TIME = .4f;
    private bool isTouchDown;
    private UISprite fingerSprite;
    private float curTimer;

    #region 外部接口
    private void Awake()
    {
        Init();
    
    }
    private void OnEnable()
    {
        isTouchDown = false;
        ChangeFingerSprite(isTouchDown);
        curTimer = 0;
    }
    #endregion

    private void Init()
    {
        fingerSprite = GetComponent<UISprite>();
    }
    private void Update()
    {
        if (curTimer < SPRITE_CHANGE_TIME)
        {
            // Each Update adds Time.fixedDeltaTime rather than frame time, so the switch comes
            // after a set number of frames, not after 0.4 s of real time.
            curTimer += Time.fixedDeltaTime;
        }
        else
        {
            curTimer = 0;
            isTouchDown = !isTouchDown;
            ChangeFingerSprite(isTouchDown);
        }
    }
    private void ChangeFingerSprite(bool isTouchDown)
    {
        if (isTouchDown)
        {
            fingerSprite.spriteName = "Guide_Finger_Down";
        }
        else
        {
            fingerSprite.spriteName = "Guide_Finger_Up";
        }
        // MakePixelPerfect resizes the sprite to the newly chosen image.
        fingerSprite.MakePixelPerfect();
    }
}
