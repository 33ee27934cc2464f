/*
 * Shows an upgrade confirmation for one shark and applies the upgrade. ShowUpgradePopUp reads the
 * shark's stored level and its level data, then fills in the current and next attack and health
 * values and the price. It then activates the popup, plays its tweens and pushes the cancel
 * handler onto the back listener. Confirming with too little gold opens the recharge screen and
 * leaves the popup open. Otherwise it spends the gold, raises the stored level by one, raises
 * OnSharkLevelUp with the new level and closes the popup. Cancelling only closes it.
 */
using UnityEngine;
using System;

public class m_GradePopUp : MonoBehaviour
{
    [SerializeField]
    UILabel attackOriginLabel;

    [SerializeField]
    UILabel healthOriginLabel;

    [SerializeField]
    UILabel attackTargetLabel;

    [SerializeField]
    UILabel healthTargetLabel;

    [SerializeField]
    UILabel costLabel;

    public GameObject upgradeBtn;
    public GameObject cancelBtn;

    [SerializeField]
    TweenScale tweenScale;

    [SerializeField]
    TweenAlpha tweenAlpha;

    m_ShopManager shopManager;

    /// <summary>
    /// costMoney and curSharkId are written by ShowUpgradePopUp and read by UpgradeButtonMethod, so
    /// the popup must be shown for a shark before a confirm means anything.
    /// </summary>
    int costMoney;
    int curSharkId;

    public Action OnPopupShow;
    public Action OnPopupClose;

    public event Action<int> OnSharkLevelUp;

    // Use this for initialization
    void Awake()
    {
        InitiateData();
        RegisterBtnMethod();
    }

    void InitiateData()
    {
        shopManager = m_ShopManager.Instance;
    }

    void RegisterBtnMethod()
    {
        UIEventListener.Get(upgradeBtn).RegisterDynamicBtn(UpgradeButtonMethod, UIEventListener.buttonEffect.normal);
        UIEventListener.Get(cancelBtn).RegisterDynamicBtn(CancelButtonMethod, UIEventListener.buttonEffect.normal);
    }

    /// <summary>
    /// 升級確認Button 事件
    /// </summary>
    /// <param name="button"></param>
    void UpgradeButtonMethod(GameObject button)
    {
        // When gold is short, nothing is spent, the popup stays active and the back handler stays
        // on the stack.
        if (m_PlayerPrefsManager.Gold < costMoney)
        {
            shopManager.ShowRechargeSkipper(true);
            return;
        }

        // A null button skips the pop, so only a real button press removes the handler that
        // ShowUpgradePopUp pushed.
        if (button != null)
        {
            m_BackListener.RemoveTopMethod();
        }

        m_PlayerPrefsManager.Gold -= costMoney;
        int nextLevel = m_PlayerPrefsManager.GetSharkLevel(curSharkId) + 1;
        m_PlayerPrefsManager.SetSharkLevel(curSharkId, nextLevel);
        // The event is raised without a null check, so a subscriber must be attached before the
        // first confirm.
        OnSharkLevelUp(nextLevel);
        gameObject.SetActiveRecursively(false);
        if (OnPopupClose != null)
        {
            OnPopupClose();
        }
        // ShowUpgradePopUp clears isUpgradeGuide, so this count update runs unless other code sets
        // the flag while the popup is open.
        if (!m_Flurry.isUpgradeGuide)
        {
            m_Flurry.UpdateUpgradeFirstFishCount();
        }
    }

    /// <summary>
    /// 升級取消Button 事件
    /// </summary>
    /// <param name="button"></param>
    void CancelButtonMethod(GameObject button)
    {
        CloseGradePopUp();
        if (button != null)
        {
            m_BackListener.RemoveTopMethod();
        }
    }

    /// <summary>
    /// 關閉升級畫面
    /// </summary>
    public void CloseGradePopUp()
    {
        gameObject.SetActiveRecursively(false);
        if (OnPopupClose != null)
        {
            OnPopupClose();
        }
    }

    /// <summary>
    /// 升級畫面資料呈現
    /// </summary>
    /// <param name="ID"></param>
    public void ShowUpgradePopUp(int ID)
    {
        curSharkId = ID;
        Data_PlayerInfo levelData = m_DataManager.Instance._Data_PlayerInfo[ID];

        int nowLevel = m_PlayerPrefsManager.GetSharkLevel(ID);

        // Example: at stored level 2 the price is UpgradePrice[2], and the labels show
        // AttackValue[2] to AttackValue[3]. The arrays must hold an entry at nowLevel + 1, so the
        // popup must not be opened at a shark's last level.
        costMoney = levelData.UpgradePrice[nowLevel];

        attackOriginLabel.text = levelData.AttackValue[nowLevel].ToString();
        attackTargetLabel.text = levelData.AttackValue[nowLevel + 1].ToString();

        healthOriginLabel.text = levelData.HelthValue[nowLevel].ToString();
        healthTargetLabel.text = levelData.HelthValue[nowLevel + 1].ToString();
        costLabel.text = costMoney.ToString();

        gameObject.SetActiveRecursively(true);

        tweenScale.PlayFromBegin(true);
        // Registers cancel so that the back key closes this popup.
        m_BackListener.PushBackMethod(CancelButtonMethod);
        m_Flurry.isUpgradeGuide = false;

        tweenAlpha.PlayForward(true);

        if (OnPopupShow != null)
        {
            OnPopupShow();
        }
    }
}
