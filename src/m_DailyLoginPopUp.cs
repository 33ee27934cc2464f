/*
 * Shows a seven-day sign-in popup and grants that day's gold or gem reward. On opening, it asks
 * Platform which day can be claimed (-1 for none) and sets the selection frame, the grid marks and
 * the claim button from that answer. If no day can be claimed, it shows a countdown label instead.
 * Claiming adds the reward from the rewardType/rewardValue tables and plays a check animation on
 * that day's grid. It then reports the claim to Platform and switches to the countdown, which
 * Update refreshes every frame. Init runs in Awake and caches every child reference that the later
 * methods use.
 */
using UnityEngine;

public class m_DailyLoginPopUp : MonoBehaviour
{
    /// <summary>
    /// 签到界面格子状态
    /// </summary>
    private enum GridStates
    {
        /// <summary>
        /// Got shows both the check and the mask, JustGet shows only the check, and CanGet shows
        /// neither; DayGrid.SetGridState applies these.
        /// </summary>
        Got, CanGet, JustGet
    }
    /// <summary>
    /// 界面的天数格子
    /// </summary>
    private DayGrid[] dayGrids;
    /// <summary>
    /// Both tables are indexed by the day index from Platform.GetBonusCount (0 to 6) and must keep
    /// seven entries to match the seven Day_ grids. For example, index 4 gives type 1 and value 50,
    /// which adds 50 gems.
    /// </summary>
    private readonly int[] rewardType = new int[] { 0, 1, 0, 0, 1, 0, 0 }; // 7天的类型(0金币,1宝石)
    private readonly int[] rewardValue = new int[] { 500, 20, 500, 750, 50, 750, 1000 }; // 7天奖励的数量

    /// <summary>
    /// This is true only while the countdown label is on screen, and Update checks it to decide
    /// whether to refresh the label text.
    /// </summary>
    private bool willShowTimeLabel;
    private UILabel timeLabel;
    private TweenAlpha backTweenAlpha;
    private TweenScale boardTweenScale;
    private GameObject closeButton, okButton, okButtonMask;
    /// <summary>
    /// 今天的选择框
    /// </summary>
    private GameObject selectBack, selectBackLong;
    private void Awake()
    {
        Init();
    }
    private void Update()
    {
        if (willShowTimeLabel)
        {
            UpdateTimeLabel();
        }
    }
    private void Init()
    {
        // Children are found by name, so renaming one in the prefab makes Find return null and the
        // following member access throw.
        backTweenAlpha = transform.Find("Back").GetComponent<TweenAlpha>();
        Transform board = transform.Find("Board_Sprite");
        boardTweenScale = board.GetComponent<TweenScale>();
        closeButton = board.Find("Close_Button").gameObject;
        okButton = board.Find("Ok_Button").gameObject;
        okButtonMask = okButton.transform.Find("Mask").gameObject;
        Transform gridParent = board.Find("Grid_Parent");
        selectBack = board.Find("SelectNormalBack").gameObject;
        selectBackLong = board.Find("Select7DayBack").gameObject;

        dayGrids = new DayGrid[7];
        for (int i = 0; i < dayGrids.Length; i++)
        {
            // Grid children are named Day_1 to Day_7, so array index i maps to the name "Day_" +
            // (i + 1).
            dayGrids[i] = new DayGrid(gridParent.Find("Day_" + (i + 1)));
        }
        timeLabel = board.Find("Time_Label").GetComponent<UILabel>();

        UIEventListener.Get(closeButton).RegisterDynamicBtn(OnCloseButtonClicked, UIEventListener.buttonEffect.normal);
        UIEventListener.Get(okButton).RegisterDynamicBtn(OnOkButtonClicked, UIEventListener.buttonEffect.normal);
    }
    private void OnCloseButtonClicked(GameObject button)
    {
        gameObject.SetActiveRecursively(false);
        // RemoveTopMethod runs only when a button object is passed, so a call with null leaves the
        // handler pushed by PopupShow in place.
        if (button != null)
        {
            m_BackListener.RemoveTopMethod();
        }
    }
    private void OnOkButtonClicked(GameObject button)
    {
        m_AudioManager.Instance.PlayGoldEffect();

        // The mask is switched on before the -1 check, so the button looks disabled even when
        // nothing is granted.
        SetOkButtonState(false);

        int bonusCount = Platform.GetBonusCount();
        // A value of -1 means no day can be claimed, so the method returns without adding currency
        // or telling Platform.
        if (bonusCount == -1)
        {
            return;
        }
        if (rewardType[bonusCount] == 0)
        {
            m_PlayerPrefsManager.Gold += rewardValue[bonusCount];
        }
        else
        {
            m_PlayerPrefsManager.Gem += rewardValue[bonusCount];
        }
        // Only the claimed grid's check is animated, and its mask is left off, which matches the
        // JustGet look.
        dayGrids[bonusCount].SetRewardCheckTween();

        // Platform is told about the claim only after the currency is added, and then the frame is
        // hidden and the countdown starts.
        Platform.SetBonusCount();
        SetGridSelect(-1);
        SetTimeLabelState(true);
    }
    /// <summary>
    /// 显示这个ui
    /// </summary>
    public void PopupShow(GameObject button)
    {
        // Without a usable network the popup is never activated, and no back handler is pushed.
        if (!Platform.CheckNetAndShowToastIfCantUse())
        {
            return;
        }
        gameObject.SetActiveRecursively(true);
        backTweenAlpha.PlayForward(true);
        boardTweenScale.PlayForward(true);

        // A value of -1 shows the countdown and masks the button; any other value enables the
        // button and moves the frame onto that day.
        int bonusCount = Platform.GetBonusCount();
        SetTimeLabelState(bonusCount == -1);
        SetOkButtonState(bonusCount != -1);
        SetGridSelect(bonusCount);
        SetGridState(bonusCount, Platform.GetBonusAlreadyGot());

        m_BackListener.PushBackMethod(OnCloseButtonClicked);
    }
    private void SetTimeLabelState(bool willShowTimeLabel)
    {
        this.willShowTimeLabel = willShowTimeLabel;
        timeLabel.gameObject.active = willShowTimeLabel;
        if (willShowTimeLabel)
        {
            // Platform.SetTimeLabelTime is called each time the label is shown, before the first
            // text update.
            Platform.SetTimeLabelTime();
            UpdateTimeLabel();
        }
    }
    private void UpdateTimeLabel()
    {
        timeLabel.text = Platform.GetBonusRemainTime();
    }
    /// <summary>
    /// 设置选中格子
    /// 当日可领取时被选中,bonusCount=-1即都获取过或找不到
    /// </summary>
    private void SetGridSelect(int bonusCount)
    {
        if (bonusCount == -1)
        {
            selectBack.active = false;
            selectBackLong.active = false;
        }
        else if (bonusCount == 6)
        {
            selectBack.active = false;
            selectBackLong.active = true;
        }
        else
        {
            selectBack.active = true;
            selectBackLong.active = false;
            selectBack.transform.localPosition = dayGrids[bonusCount].gridTrans.localPosition;
        }
    }
    /// <summary>
    /// 设置格子状态
    /// 已获取显示遮罩和打勾，刚领取只打勾不显示遮罩，可领取都不显示
    /// </summary>
    private void SetGridState(int bonusCount, int alreadyGet)
    {
        // When nothing can be claimed, remainder = alreadyGet % 7 picks the last-claimed grid. For
        // example, alreadyGet 3 makes grids 0 to 2 Got, grid 3 JustGet and grids 4 to 6 CanGet,
        // while alreadyGet 9 gives remainder 2. An alreadyGet of -1 clears every grid.
        if (bonusCount == -1)
        {
            if (alreadyGet == -1)
            {
                for (int i = 0; i < dayGrids.Length; i++)
                {
                    dayGrids[i].SetGridState(GridStates.CanGet);
                }
            }
            else
            {
                // 已获取的天数（对7取余）
                int remainder = alreadyGet % 7;
                for (int i = 0; i < dayGrids.Length; i++)
                {
                    if (i < remainder)
                    {
                        dayGrids[i].SetGridState(GridStates.Got);
                    }
                    else if (i == remainder)
                    {
                        dayGrids[i].SetGridState(GridStates.JustGet);
                    }
                    else
                    {
                        dayGrids[i].SetGridState(GridStates.CanGet);
                    }
                }
            }
        }
        else
        {
            // When a day can be claimed, grids before it are Got, and that day and the ones after
            // it are CanGet.
            for (int i = 0; i < dayGrids.Length; i++)
            {
                if (i < bonusCount)
                {
                    dayGrids[i].SetGridState(GridStates.Got);
                }
                else
                {
                    dayGrids[i].SetGridState(GridStates.CanGet);
                }
            }
        }
    }
    /// <summary>
    /// 设置打开礼物按钮状态
    /// </summary>
    /// <param name="canClick">是否能点击</param>
    private void SetOkButtonState(bool canClick)
    {
        // Only the mask object shows the disabled state; OnOkButtonClicked decides what to do from
        // GetBonusCount, not from this mask.
        if (canClick)
        {
            okButtonMask.active = false;
        }
        else
        {
            okButtonMask.active = true;
        }
    }

    /// <summary>
    /// 天数格子
    /// </summary>
    private class DayGrid
    {
        /// <summary>
        /// This field is public so that SetGridSelect can copy its localPosition onto the selection
        /// frame.
        /// </summary>
        public Transform gridTrans;
        private TweenAlpha checkTween;
        private GameObject maskObj;
        public DayGrid(Transform gridTrans)
        {
            this.gridTrans = gridTrans;
            checkTween = gridTrans.Find("Check").GetComponent<TweenAlpha>();
            maskObj = gridTrans.Find("Mask").gameObject;
        }
        public void SetGridState(GridStates gridState)
        {
            switch (gridState)
            {
                case GridStates.Got:
                    checkTween.gameObject.active = true;
                    maskObj.active = true;
                    break;
                case GridStates.JustGet:
                    checkTween.gameObject.active = true;
                    maskObj.active = false;
                    break;
                case GridStates.CanGet:
                    checkTween.gameObject.active = false;
                    maskObj.active = false;
                    break;
                default:
                    break;
            }
        }
        public void SetRewardCheckTween()
        {
            checkTween.gameObject.active = true;
            checkTween.PlayForward(true);
        }
    }
}
