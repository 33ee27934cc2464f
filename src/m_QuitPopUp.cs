/*
 * Quit confirmation. QuitShow activates the popup and fades in the backdrop. If a small
 * full-screen exit ad is ready, it shows the ad and holds both panel tweens at their start until
 * the ad's close callback plays them. Otherwise it places both panels directly at their end
 * positions. It then pushes OnNoButtonClicked, so the next back press dismisses the popup. "Yes"
 * quits the application, "No" hides the popup and any ad still showing, and "more games" opens the
 * platform's list.
 */
using UnityEngine;

/// <summary>
/// 離開遊戲的Popup
/// </summary>
public class m_QuitPopUp : MonoBehaviour
{
    /// <summary>
    /// 上半Panel表情
    /// </summary>
    [SerializeField]
    Transform quitUpper;

    /// <summary>
    /// 下半Panel表情
    /// </summary>
    [SerializeField]
    Transform quitDown;

    /// <summary>
    /// 上半Panel動畫
    /// </summary>
    [SerializeField]
    TweenPosition upperTween;

    /// <summary>
    /// 下半Panel動畫
    /// </summary>
    [SerializeField]
    TweenPosition downTween;

    /// <summary>
    /// 實黑背景動畫
    /// </summary>
    [SerializeField]
    TweenAlpha backTween;

    /// <summary>
    /// 否Button
    /// </summary>
    [SerializeField]
    GameObject noButton;

    /// <summary>
    /// 是Button
    /// </summary>
    [SerializeField]
    GameObject yesButton;

    /// <summary>
    /// 查看更多遊戲Button
    /// </summary>
    [SerializeField]
    GameObject moreGameButton;

    void Awake()
    {
        UIEventListener.Get(noButton).RegisterDynamicBtn(OnNoButtonClicked, UIEventListener.buttonEffect.normal);
        UIEventListener.Get(yesButton).RegisterDynamicBtn(OnYesButtonClicked, UIEventListener.buttonEffect.normal);
        UIEventListener.Get(moreGameButton).RegisterDynamicBtn(OnMoreGamesButtonClicked, UIEventListener.buttonEffect.normal);
    }

    /// <summary>
    /// Popup資料呈現
    /// </summary>
    /// <param name="button"></param>
    public void QuitShow(GameObject button)
    {
        gameObject.SetActiveRecursively(true);

        backTween.PlayForward(true);

        // full screen small
		#region ApplifScreen
		if (Platform.IsFullScreenSmallReady())
		{
			Platform.ShowFullScreenExitSmall();
			
			// Rewinding and then disabling keeps both panels parked at their start positions while
			// the ad is on screen.
			downTween.ResetToBeginning();
	        upperTween.ResetToBeginning();
			downTween.enabled = false;
	        upperTween.enabled = false;
			
			// CloseAdsCallback clears this callback after playing the panel tweens, so it fires
			// once per show.
			Platform.onFullSCreenExitClosed = CloseAdsCallback;
		}
		else
		{
			downTween.enabled = false;
			upperTween.enabled = false;
			// Without an ad, the panels skip their tweens and are placed directly at the tweens'
			// end positions.
			quitUpper.localPosition = upperTween.to;
	        quitDown.localPosition = downTween.to;
		}
        #endregion

        //註冊點選第二次離開遊戲時的返回Event
        m_BackListener.PushBackMethod(OnNoButtonClicked);
    }

    void CloseAdsCallback()
    {
        upperTween.PlayForward(true);
        downTween.PlayForward(true);
        
		#region ApplifScreen
		Platform.onFullSCreenExitClosed = null;
		#endregion
    }
    /// <summary>
    /// 否Button事件
    /// </summary>
    /// <param name="button"></param>
    void OnNoButtonClicked(GameObject button)
    {
        gameObject.SetActiveRecursively(false);

        if (Platform.IsFullScreenSmallShowing())
        {
            Platform.HideFullScreenSmall();
        }

        // Only a real button press pops the handler that QuitShow pushed.
        if (button != null)
        {
            m_BackListener.RemoveTopMethod();
        }
    }

    /// <summary>
    /// 是Button事件
    /// </summary>
    /// <param name="button"></param>
    void OnYesButtonClicked(GameObject button)
    {
        // Application.Quit has no effect inside the Unity editor.
        Application.Quit();
    }

    /// <summary>
    /// 查看更多遊戲Button事件
    /// </summary>
    /// <param name="button"></param>
    void OnMoreGamesButtonClicked(GameObject button)
    {
        Platform.ShowMoreGames();
    }
}
