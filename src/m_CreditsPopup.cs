/*
 * Shows a credits popup with fade and scale-in tweens, and closes it from its close button or
 * through m_BackListener. PopupShow pushes ClosePopup as the back action. A button click also
 * removes the top back entry, while a call with a null button skips that step.
 */
using UnityEngine;

public class m_CreditsPopup : MonoBehaviour
{
    private TweenAlpha tweenAlpha;
    private TweenScale tweenScale;

    private GameObject closeButton;

    void Awake()
    {
        Init();
    }

    private void Init()
    {
        tweenAlpha = this.transform.Find("BackMask").GetComponent<TweenAlpha>();

        var panelTransform = transform.Find("BackBoard");
        tweenScale = panelTransform.GetComponent<TweenScale>();

        closeButton = panelTransform.Find("Close_Button").gameObject;
        UIEventListener.Get(closeButton).RegisterDynamicBtn(ClosePopup, UIEventListener.buttonEffect.normal);
    }

    public void PopupShow()
    {
        gameObject.SetActiveRecursively(true);
        tweenAlpha.PlayForward(true);
        tweenScale.PlayForward(true);
        m_BackListener.PushBackMethod(ClosePopup);
    }

    public void ClosePopup(GameObject button)
    {
        gameObject.SetActiveRecursively(false);

        if (button != null)
        {
            m_BackListener.RemoveTopMethod();
        }
    }
}
