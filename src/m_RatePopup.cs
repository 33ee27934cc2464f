/*
 * Rate prompt. PopupShow pushes the close handler onto the back listener, shows the popup with
 * fade and scale tweens, and sets HasRate, which m_MainUI requires before the more-games reminder
 * can show. The rate button opens rating only if the network check passes, then closes through the
 * button path so the back handler is popped.
 */
using UnityEngine;

public class m_RatePopup : MonoBehaviour 
{
    TweenAlpha backTweenAlpha;
    TweenScale boardTweenScale;

    GameObject closeButton;
    GameObject rateButton;
    void Awake()
    {
        Init();
    }

    void Init()
    {
		backTweenAlpha = transform.Find("Back").GetComponent<TweenAlpha>();

        Transform board = transform.Find("Board");
        boardTweenScale = board.GetComponent<TweenScale>();

        closeButton = board.Find("Close_Button").gameObject;
        rateButton = board.Find("Rate_Button").gameObject;

        UIEventListener.Get(closeButton).RegisterDynamicBtn(OnCloseButtonClicked, UIEventListener.buttonEffect.normal);
        UIEventListener.Get(rateButton).RegisterDynamicBtn(OnRateButtonClicked, UIEventListener.buttonEffect.normal);
    }

    void OnCloseButtonClicked(GameObject button)
    {
		gameObject.SetActiveRecursively(false);

		if (button != null)
		{
			m_BackListener.RemoveTopMethod();
		}
	}

	void OnRateButtonClicked(GameObject button)
	{
        if (Platform.CheckNetAndShowToastIfCantUse())
        {
            Platform.Rating();
            // Passing closeButton, which is non-null, makes the close handler pop the back handler
            // pushed in PopupShow.
            OnCloseButtonClicked(closeButton);
        }
	}

	public void PopupShow(GameObject button)
    {
		m_BackListener.PushBackMethod(OnCloseButtonClicked);

		gameObject.SetActiveRecursively(true);

        backTweenAlpha.PlayForward(true);

        boardTweenScale.PlayForward(true);

        // HasRate is set as soon as the prompt is shown, whether or not the player goes on to
        // rate.
        m_PlayerPrefsManager.HasRate = true;
    }
}
