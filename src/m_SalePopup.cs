/*
 * Runs two time-limited shark bundles offered during the player's first SALE_TIME_DAYS days. The
 * static checks tell whether a bundle is still unbought, and the Buy methods unlock each locked
 * shark in a bundle at level 0, flag its unlock popup and close any open sale panel. PopupShow
 * refuses after the period, picks the first bundle while its marker shark is locked and otherwise
 * the second, and dresses the panel to match. Update shows the remaining time and closes the panel
 * once it passes zero, while the buy button starts billing for the chosen bundle.
 */
using UnityEngine;
using System;

public class m_SalePopup : MonoBehaviour{

	const int SALE_TIME_DAYS = 3;

	TweenAlpha backTween;
	TweenScale boardTween;

	/// <summary>
	/// Set by SetSaleType; picks which product the buy button bills.
	/// </summary>
	bool isSaleOne = false;

	/// <summary>
	/// Each bundle's last ID acts as its marker: the WillShow checks look only at index 2.
	/// </summary>
	static readonly int[] sale_1_Ids = new int[]{1006, 3002, 3004};
	static readonly int[] sale_2_Ids = new int[]{4006, 5002, 5006};

	GameObject closeButton;
	GameObject buyButton;

	UISprite priceSprite;
	UISprite notJustPriceSprite;
	UISprite percentOffSprite;
	UISprite descriptionSprite;
	UITexture saleTexutre;

	UILabel timeLabel;
	DateTime targetTime;

	#region PUBLIC

	public static bool IsSaleTimeUp{
		get {
			// TimeSpan.Days truncates, so 2 days 23 hours still counts as 2 and the sale stays
			// open.
			TimeSpan timeSpan = DateTime.Now.Subtract(m_PlayerPrefsManager.FirstPlayTime);
			int days = timeSpan.Days;
			return days >= SALE_TIME_DAYS;
		}
	}
		
	public static bool WillShowSale_1{
		get {
			// A level of -1 is treated as locked, as in the Buy methods.
			return m_PlayerPrefsManager.GetSharkLevel(sale_1_Ids[2]) == -1;
		}
	}

	public static bool WillShowSale_2{
		get {
			return m_PlayerPrefsManager.GetSharkLevel(sale_2_Ids[2]) == -1;
		}
	}

	public static void BuySale_1() {
		for (int i = 0; i < sale_1_Ids.Length; i++) {
			int sharkID = sale_1_Ids[i];
			// Only locked sharks are unlocked, so owned ones keep their level.
			if (m_PlayerPrefsManager.GetSharkLevel(sharkID) == -1) {
				m_PlayerPrefsManager.SetSharkLevel(sharkID, 0);
				m_PlayerPrefsManager.SetWillShowUnlockPopup(sharkID, true);
			}
		}

		var salePopup = GameObject.FindObjectOfType(typeof(m_SalePopup));
		if (salePopup != null) {
			var popup = salePopup as m_SalePopup;
			// Passing the close button makes the close handler also pop the back-key entry from
			// PopupShow.
			popup.OnCloseButtonClicked(popup.closeButton);
		}
	}

	public static void BuySale_2() {
		for (int i = 0; i < sale_2_Ids.Length; i++) {
			int sharkID = sale_2_Ids[i];
			if (m_PlayerPrefsManager.GetSharkLevel(sharkID) == -1) {
				m_PlayerPrefsManager.SetSharkLevel(sharkID, 0);
				m_PlayerPrefsManager.SetWillShowUnlockPopup(sharkID, true);
			}
		}

		#region Remove Sale Popup

		var salePopup = GameObject.FindObjectOfType(typeof(m_SalePopup));
		if (salePopup != null) {
			var popup = salePopup as m_SalePopup;
			popup.OnCloseButtonClicked(popup.closeButton);
		}

		#endregion

		#region Set Main UI Button Sate

		// Look up the main UI and the result popup on the first UI root; either may be absent, so
		// both are null-checked.
		Transform mainUIPanel = UIRoot.list[0].transform;
		m_MainUI mainUI = mainUIPanel.GetComponent<m_MainUI>();
		if (mainUI != null) {
			mainUI.SetSaleButtonState();
		}

		#endregion

		#region Hide MoreShars Button

		Transform resultPopUp = mainUIPanel.transform.Find("Result_Popup");

		if(resultPopUp != null) {
			resultPopUp.GetComponent<m_ResultPopUp>().HideMoreSharkButton();
		}
		#endregion
	}

	/// <summary>
	/// 当解锁1004鲨鱼的时候才花钱弹出50%的促销框
	/// </summary>
	/// <returns><c>true</c> if will show sale; otherwise, <c>false</c>.</returns>
	/// <param name="sharkId">Shark identifier.</param>
	public static bool WillPushSaleWhileUnlockFish(int sharkId) {
		// Only offered while the second bundle is unbought, and only for shark 1004.
		if(!WillShowSale_2) return false;
		if(sharkId == 1004) return true;
		return false;
	}

	#endregion

	void Awake () {
		Init();
		RegisterButtonMethod();
	}

	void Update () {
		UpdateRemainTime();
	}

	/// <summary>
	/// 更新倒计时时间
	/// </summary>
	void UpdateRemainTime() {

		string format = "0#";

		TimeSpan timeSpan = targetTime.Subtract(DateTime.Now);
		// Days are folded into hours, e.g. 1 day 5 h 3 min 9 s reads 29:03:09; the 0# format pads
		// single digits.
		int hour = timeSpan.Hours + timeSpan.Days * 24;
		int minute = timeSpan.Minutes;
		int second = timeSpan.Seconds;

		string hourString = hour.ToString(format);
		string minString = minute.ToString(format);
		string secString = second.ToString(format);

		string formatString = string.Format ("{0}:{1}:{2}", hourString, minString, secString);
		timeLabel.text = formatString;

		// Close once the deadline has passed; the label is still written on that frame.
		if (timeSpan.TotalSeconds < 0) {
			OnCloseButtonClicked(closeButton);
		}
	}

	void Init() {
		backTween = transform.Find("Back").GetComponent<TweenAlpha>();

		Transform boardTrans = transform.Find("Board_Back");
		boardTween = boardTrans.GetComponent<TweenScale>();

		closeButton = boardTrans.Find("Close_Button").gameObject;
		buyButton = boardTrans.Find("Buy_Button").gameObject;

		priceSprite = buyButton.transform.Find("Price_Sprite").GetComponent<UISprite>();

		Transform boardBlack = boardTrans.Find("Board_Back");
		percentOffSprite = boardBlack.Find("Sale_Not_Sprite").GetComponent<UISprite>();
		saleTexutre = boardBlack.Find("Sale_Texture").GetComponent<UITexture>();
		descriptionSprite = boardBlack.Find("Description_Sprite").GetComponent<UISprite>();

		timeLabel = boardTrans.Find("Time_Label").GetComponent<UILabel>();
		// The deadline is fixed at Awake and matches the IsSaleTimeUp cut-off of first play plus
		// SALE_TIME_DAYS.
		targetTime = m_PlayerPrefsManager.FirstPlayTime.AddDays(SALE_TIME_DAYS);
	}

	void RegisterButtonMethod() {
		UIEventListener.Get(closeButton).RegisterDynamicBtn(OnCloseButtonClicked);
		UIEventListener.Get(buyButton).RegisterDynamicBtn(OnBuyButtonClicked);
	}


	void OnCloseButtonClicked(GameObject button) {
		gameObject.SetActiveRecursively(false);

		if (button != null) {
			m_BackListener.RemoveTopMethod();
		}
	}

	void OnBuyButtonClicked(GameObject button) {
		// The two product slots follow the bundle chosen in ChoiceSaleType.
		if (isSaleOne) {
			Platform.Billing(Platform.coinSkus[12]);
		} else {
			Platform.Billing(Platform.coinSkus[13]);
		}
	}

	public void PopupShow () {
		// After the sale period the panel does not open.
		if (IsSaleTimeUp) return;
		gameObject.SetActiveRecursively(true);
		ChoiceSaleType();
		backTween.PlayForward(true);
		boardTween.PlayForward(true);

		m_BackListener.PushBackMethod(OnCloseButtonClicked);
	}

	/// <summary>
	/// 判断当前正确的显示
	/// </summary>
	void ChoiceSaleType() {
		#region 强行需求赋值修改
		if (WillShowSale_1) {
			SetSaleType(true);
		}
		else {
			SetSaleType(false);
		}
		#endregion
	}
	
	/// <summary>
	/// 设置当前玩家能看到那个层级的促销包
	/// </summary>
	/// <param name="isFisrtSale">If set to <c>true</c> is fisrt sale.</param>
	void SetSaleType(bool isFisrtSale) {
		// The bundles differ in sprites, texture and description offset; isSaleOne records which
		// one is shown for billing.
		if (isFisrtSale) {
			priceSprite.spriteName = "Sale_4.99";
			percentOffSprite.spriteName = "Sale_Not_9.99";
			saleTexutre.mainTexture = m_ResourcesManager.LoadTexture("Sale_Texture_1");
			descriptionSprite.spriteName = "Sale_Des_1";
			descriptionSprite.transform.localPosition = new Vector3(135, -70);
		}
		else {
			priceSprite.spriteName = "Sale_19.99";
			percentOffSprite.spriteName = "Sale_Not_39.99";
			saleTexutre.mainTexture = m_ResourcesManager.LoadTexture("Sale_Texture_2");
			descriptionSprite.spriteName = "Sale_Des_2";
			descriptionSprite.transform.localPosition = new Vector3(90, -70);
		}

		isSaleOne = isFisrtSale;

		priceSprite.MakePixelPerfect();
		percentOffSprite.MakePixelPerfect();
		saleTexutre.MakePixelPerfect();
		descriptionSprite.MakePixelPerfect();
	}

}
