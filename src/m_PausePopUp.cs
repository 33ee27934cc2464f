/*
 * Pause menu for gameplay. PausePopUpShow sets the Pause state and a time scale of 0, matches the
 * sound sprite, shows the popup with its tweens, pushes the cancel handler onto the back listener
 * and may show a feature view. The close and resume buttons both run OnCancelBtnClicked, which
 * restores the Run state and a time scale of 1, hides the popup and hides the feature view. Quit
 * first resumes in the same way, then sets the Finish state and shows the result popup.
 */
using UnityEngine;

public class m_PausePopUp : MonoBehaviour
{
    /// <summary>
    /// 暫停時螢幕實黑動畫
    /// </summary>
    [SerializeField]
    TweenAlpha backAlphaTween;

    /// <summary>
    /// 暫停時選項縮放動畫
    /// </summary>
    [SerializeField]
    TweenScale optionScaleTween;

    /// <summary>
    /// 關閉Button
    /// </summary>
    [SerializeField]
    GameObject close_Btn;

    /// <summary>
    /// 聲音Button
    /// </summary>
    [SerializeField]
    GameObject sound_Btn;

    /// <summary>
    /// 繼續Button
    /// </summary>
    [SerializeField]
    GameObject resume_Btn;

    /// <summary>
    /// 退出Button
    /// </summary>
    [SerializeField]
    GameObject quit_Btn;

    /// <summary>
    /// 聲音狀態
    /// </summary>
    [SerializeField]
    UISprite soundState_Sprite;

    void Awake()
    {
        RegisterButton();
    }

    void RegisterButton()
    {
        UIEventListener.Get(close_Btn).RegisterDynamicBtn(OnCancelBtnClicked, UIEventListener.buttonEffect.normal);
        UIEventListener.Get(sound_Btn).RegisterDynamicBtn(OnSoundBtnClicked, UIEventListener.buttonEffect.normal);
        UIEventListener.Get(resume_Btn).RegisterDynamicBtn(OnCancelBtnClicked, UIEventListener.buttonEffect.normal);
        UIEventListener.Get(quit_Btn).RegisterDynamicBtn(OnQuitBtnClicked, UIEventListener.buttonEffect.normal);
    }

    /// <summary>
    /// 退出Button事件
    /// </summary>
    /// <param name="button"></param>
    void OnQuitBtnClicked(GameObject button)
    {
        // Passing close_Btn, which is non-null, makes the cancel path pop the back handler and
        // restore time scale 1 before the game switches to Finish.
        OnCancelBtnClicked(close_Btn);

        m_GameManager.gameState = GameState.Finish;
        m_FightUIController.Instance.resultPopUp.PopupShow();
    }

    /// <summary>
    /// 聲音Button事件
    /// </summary>
    /// <param name="button"></param>
    void OnSoundBtnClicked(GameObject button)
    {
        m_AudioManager.Instance.IsSoundOn = !m_AudioManager.Instance.IsSoundOn;
        // The sprite gets the negated state, so "Pause_On" is chosen while sound is off.
        ChangeTurnSprite(!m_AudioManager.Instance.IsSoundOn);
    }

    /// <summary>
    /// 取消Button事件
    /// </summary>
    /// <param name="button"></param>
    void OnCancelBtnClicked(GameObject button)
    {
        m_GameManager.gameState = GameState.Run;
        Time.timeScale = 1;
        gameObject.SetActiveRecursively(false);

#region ApplifScreen
        Platform.HideFeatureView();
#endregion

        // Only a real button press pops the handler that PausePopUpShow pushed.
        if (button != null)
        {
            m_BackListener.RemoveTopMethod();
        }
    }

    void ChangeTurnSprite(bool isOn)
    {
        // Without a sprite assigned, the sound toggle still works but nothing is redrawn.
        if (soundState_Sprite == null)
        {
            return;
        }

        if (isOn)
        {
            soundState_Sprite.spriteName = "Pause_On";
        }
        else
        {
            soundState_Sprite.spriteName = "Pause_Off";
        }

        // Resizes the sprite to the native size of the newly chosen image.
        soundState_Sprite.MakePixelPerfect();
    }

    /// <summary>
    /// 暫停畫面資料呈現
    /// </summary>
    /// <param name="button"></param>
    public void PausePopUpShow(GameObject button)
    {
        //进入暂停状态
        m_GameManager.gameState = GameState.Pause;
        // A time scale of 0 makes Time.deltaTime zero, which freezes the motion driven by it until
        // the cancel path sets the scale back to 1.
        Time.timeScale = 0.0f;
        ChangeTurnSprite(!m_AudioManager.Instance.IsSoundOn);
        gameObject.SetActiveRecursively(true);

        backAlphaTween.PlayForward(true);
        optionScaleTween.PlayForward(true);

        //注册返回事件
        m_BackListener.PushBackMethod(OnCancelBtnClicked);
		
        #region ApplifScreen
        Platform.CheckConditionAndShowFeatureViewIfCan();
        #endregion
	}
}
