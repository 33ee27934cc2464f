/*
 * Drives a singleton shop with gold and gem tabs, a recharge prompt ("skipper") that leads into
 * one of those tabs, and a rewarded-ad button that grants 500 gold. Both tab-opening methods fire
 * OnShopShow, slide in the counters and back button, load the counters directly from
 * m_PlayerPrefsManager, hide the platform feature view and push OnShopClosedButtonClicked onto
 * m_BackListener. isShop tells whether the full shop or the skipper is open, and isGold remembers
 * which tab the skipper leads to. Close handlers pop m_BackListener only when called with a
 * non-null button.
 */
using UnityEngine;

public class m_ShopManager : m_MonoSingleton<m_ShopManager> {
	
	private const int OFFSET_UNITY_ADS_UI = 50;
	
	/// <summary>
	/// Set true by ShowGoldShop and ShowGemShop and false by ShowRechargeSkipper; while it is
	/// false, OnShopClosedButtonClicked returns without doing anything.
	/// </summary>
	private bool isShop = false;
	private bool isGold = false;
	private GameObject shopBack;
	private GameObject goldParent;
	private GameObject gemParent;
	private GameObject shopPanel;
	[SerializeField]
	private TweenScale skipperTween = null;
	
	[SerializeField]
	private GameObject rechargetButton = null;
	[SerializeField]
	private GameObject skipperCloseButton = null;
	[SerializeField]
	private UISprite rechargeCurrencySprite = null;
	private TweenScale tweenScale;
	private TweenAlpha tweenAlpha;
	private m_Counter goldCounter;
	private m_Counter gemCounter;
	private TweenPosition goldTween;
	private TweenPosition gemTween;
	private TweenPosition backBtnTween;
	private Vector3 backPos;
	private Vector3 gemPos;
	private Vector3 goldPos;
	private GameObject goldMask;
	private GameObject gemMask;
	
	/// <summary>
	/// Raised by UpdateData before the counters animate.
	/// </summary>
	public event System.Action OnGoldPayUpdate;
	public event System.Action OnShopShow;
	/// <summary>
	/// Raised when the full shop closes and by the skipper's event-raising close, but not by
	/// OnRechargeCloseClicked.
	/// </summary>
	public event System.Action OnShopClose;
	[SerializeField]
	private Transform backOther;

	private GameObject adsButton;
	private GameObject adsMask;
	
	protected override void Awake ()
	{
		base.Awake ();
		// RegisterBtnMethod looks up children of shopPanel, so Init must already have assigned it
		// when this runs.
		RegisterBtnMethod();

	}
	
	void OnDestroy() {
		// Unhooks ShowUnityAds from the static Platform.OnUnityAdsReady event so it no longer
		// calls into this destroyed instance.
		OnAdsButtonDestroy();
		// Clears the singleton reference so callers don't receive the destroyed shop.
		m_MonoSingleton<m_ShopManager>.instance = null;
	}
	
	
	protected override void Init ()
	{
		base.Init ();
		shopPanel = transform.Find("Shop_Panel").gameObject;
		Transform shopTween = shopPanel.transform.Find("Shop_Tween");
		shopBack = shopTween.Find("Shop_Back").gameObject;
		goldParent = shopTween.Find("Gold_Parent").gameObject;
		tweenScale = shopTween.GetComponent<TweenScale>();
		
		gemParent = shopTween.Find("Gem_Parent").gameObject;
		tweenAlpha = shopPanel.transform.Find("Shop_Back").GetComponent<TweenAlpha>();
		goldCounter = shopPanel.transform.Find("Gold_Sprite/Value_Label").GetComponent<m_Counter>();
		gemCounter = shopPanel.transform.Find("Gem_Sprite/Value_Label").GetComponent<m_Counter>();
		goldTween = shopPanel.transform.Find("Gold_Sprite").GetComponent<TweenPosition>();
		gemTween = shopPanel.transform.Find("Gem_Sprite").GetComponent<TweenPosition>();
		backBtnTween = shopPanel.transform.Find("Back_Button").GetComponent<TweenPosition>();
				
		// Called before the anchor math below, since it needs only shopPanel.
		InitUnityAds();
		
		// Each tween's end point keeps the object's current y and z and replaces only x with a
		// value derived from its sprite anchors.
		backPos = backBtnTween.transform.localPosition;
		UISprite backSprite = backBtnTween.GetComponent<UISprite>();
		// The int cast applies to the anchor sum before the integer division. With anchors 20 and
		// 120 and a UI width of 960, X_Absolute is 70 and backPos.x becomes 70 − 480 = −410,
		// turning an offset from the left edge into a centre-origin x.
		int X_Absolute = (int)(backSprite.leftAnchor.absolute + backSprite.rightAnchor.absolute) / 2;
		backPos.x = (X_Absolute - m_GameManager.UI_WIDTH / 2);
		backBtnTween.to = backPos;
		
		gemPos = gemTween.transform.localPosition;
		UISprite gemSprite = gemTween.GetComponent<UISprite>();
		// The offset is now added to half the UI width. With anchors −120 and −20 and a width of
		// 960, the midpoint is −70, so x becomes 480 − 70 = 410.
		X_Absolute = (int)(m_GameManager.UI_WIDTH / 2 + (gemSprite.leftAnchor.absolute + gemSprite.rightAnchor.absolute) / 2);
		gemPos.x = (X_Absolute);
		gemTween.to = gemPos;
		
		goldPos = goldTween.transform.localPosition;
		// Reuses the gem sprite's X_Absolute, so the gold counter's target x always equals the gem
		// counter's.
		goldPos.x = (X_Absolute);
		goldTween.to = goldPos;
		
		gemMask = shopBack.transform.Find("Gems_Button").Find("Mask").gameObject;
		goldMask = shopBack.transform.Find("Coins_Button").Find("Mask").gameObject;
		
	}
	
	private void RegisterBtnMethod() {
		Transform shopTween = shopPanel.transform.Find("Shop_Tween");
		Transform shopBack = shopTween.Find("Shop_Back");
		Transform goldParent = shopTween.Find("Gold_Parent");
		Transform gemParent = shopTween.Find("Gem_Parent");
		//gold shop button listener
		for(int i = 0; i < 6; i++) {
			// The buttons sit under Gold_0 to Gold_5, and their parent names give OnBillBtnClicked
			// the SKU indexes 0 to 5.
			UIEventListener.Get(goldParent.Find(string.Format("Gold_{0}/Buy_Button", i)).gameObject).
				RegisterDynamicBtn(OnBillBtnClicked);
		}
		//gem shop button listener
		for(int i = 0; i < 6; i++) {
			// The name index is offset by 6, so the gem buttons sit under Gem_6 to Gem_11 and map
			// to SKU indexes 6 to 11 of the same coinSkus array.
			UIEventListener.Get(gemParent.Find(string.Format("Gem_{0}/Buy_Button", i + 6)).gameObject).
				RegisterDynamicBtn(OnBillBtnClicked);
		}
		
		UIEventListener.Get(shopPanel.transform.Find("Back_Button").gameObject).RegisterDynamicBtn(OnShopClosedButtonClicked, UIEventListener.buttonEffect.normal);
		UIEventListener.Get(shopBack.Find("Coins_Button").gameObject).RegisterDynamicBtn(ChangeGoldShop, UIEventListener.buttonEffect.normal);
		UIEventListener.Get(shopBack.Find("Gems_Button").gameObject).RegisterDynamicBtn(ChangeGemShop, UIEventListener.buttonEffect.normal);
		UIEventListener.Get(rechargetButton).RegisterDynamicBtn(OnRechargeClicked, UIEventListener.buttonEffect.normal);
		UIEventListener.Get(skipperCloseButton).RegisterDynamicBtn(OnRechargeCloseClickedWithEvent, UIEventListener.buttonEffect.normal);
	}
	
	private void OnBillBtnClicked(GameObject button) {
		// Takes the index from the parent's name. For "Gem_7", Split('_')[1] is "7", so
		// coinSkus[7] is billed. The name must have exactly one underscore before the number, or
		// parsing fails.
		int id = int.Parse(button.transform.parent.name.Split('_')[1]);
		Platform.Billing(Platform.coinSkus[id]);
	}
	
	
	/// <summary>
	/// Unlike the Show methods, which set the counters outright, this animates them to the current
	/// saved gold and gems.
	/// </summary>
	public void UpdateData() {
		if(OnGoldPayUpdate != null) {
			OnGoldPayUpdate();
		}
		goldCounter.StartDynamicLabel(m_PlayerPrefsManager.Gold, true);
		gemCounter.StartDynamicLabel(m_PlayerPrefsManager.Gem, true);
	}
	
	private void ChangeGemShop(GameObject button) {
		// Tab switching shows one item list, hides the other, and moves the selection mask to
		// match.
		goldParent.SetActiveRecursively(false);
		gemParent.SetActiveRecursively(true);
		ChangeSelected(false);
	}
	
	private void ChangeGoldShop(GameObject butto) {
		goldParent.SetActiveRecursively(true);
		gemParent.SetActiveRecursively(false);
		ChangeSelected(true);
	}
	
	/// <summary>
	/// Activates goldParent but leaves gemParent as it was; ChangeSelected(true) then puts the gold
	/// tab's mask on.
	/// </summary>
	public void ShowGoldShop(GameObject button) {
		gameObject.active = true;
		if(OnShopShow != null) {
			OnShopShow();
		}
		isShop = true;
		
		goldTween.gameObject.SetActiveRecursively(true);
		goldTween.PlayForward(true);
		gemTween.gameObject.SetActiveRecursively(true);
		gemTween.PlayForward(true);
		backBtnTween.gameObject.SetActiveRecursively(true);
		backBtnTween.PlayForward(true);
		// Re-evaluates the ad mask on each opening, since ad readiness may have changed while the
		// shop was closed.
		UpdateAdsMask();
		tweenAlpha.gameObject.active = true;
		tweenAlpha.PlayForward(true);
		tweenScale.PlayFromBegin(true);
		tweenScale.gameObject.active = true;
		shopPanel.active = true;
		
		
		shopBack.SetActiveRecursively(true);
		goldParent.SetActiveRecursively(true);
		
		goldCounter.SetCountDirectly(m_PlayerPrefsManager.Gold);
		gemCounter.SetCountDirectly(m_PlayerPrefsManager.Gem);
		ChangeSelected(true);
		Platform.HideFeatureView();
		// The button passed in is unused here; the pushed handler lets m_BackListener close this
		// shop.
		m_BackListener.PushBackMethod(OnShopClosedButtonClicked);
		
	}
	
	/// <summary>
	/// Mirrors ShowGoldShop but activates gemParent and selects the gem tab; the step order differs
	/// slightly but covers the same objects.
	/// </summary>
	public void ShowGemShop(GameObject button) {
		gameObject.active = true;
		if(OnShopShow != null) {
			OnShopShow();
		}
		isShop = true;
		
		goldTween.gameObject.SetActiveRecursively(true);
		goldTween.PlayForward(true);
		gemTween.gameObject.SetActiveRecursively(true);
		gemTween.PlayForward(true);
		UpdateAdsMask();
		backBtnTween.gameObject.SetActiveRecursively(true);
		backBtnTween.PlayForward(true);
		tweenAlpha.gameObject.active = true;
		tweenAlpha.PlayForward(true);
		
		tweenScale.gameObject.active = true;
		tweenScale.PlayFromBegin(true);
		shopPanel.active = true;
		
		
		shopBack.SetActiveRecursively(true);
		gemParent.SetActiveRecursively(true);
		
		goldCounter.SetCountDirectly(m_PlayerPrefsManager.Gold);
		gemCounter.SetCountDirectly(m_PlayerPrefsManager.Gem);
		ChangeSelected(false);
		Platform.HideFeatureView();
		m_BackListener.PushBackMethod(OnShopClosedButtonClicked);
		
	}
	
	public void OnShopClosedButtonClicked(GameObject button) {
		if(!isShop) {
			return;
		}
		if(OnShopClose != null) {
			OnShopClose();
		}
		// Deactivates the shop panel only; the manager's own GameObject stays active.
		shopPanel.SetActiveRecursively(false);

		if(button != null) {
			m_BackListener.RemoveTopMethod();
		}
		// The feature view hidden on opening is offered again only when the loaded scene is the
		// main scene.
		if(Application.loadedLevelName.Equals(m_LoadingManager.MAIN_SCENE)){
			Platform.CheckConditionAndShowFeatureViewIfCan();
		}
	}
	
	/// <summary>
	/// Opens only the fade and the skipper tween, not the shop tabs. isShop is cleared so the
	/// full-shop close handler ignores calls until a tab is opened.
	/// </summary>
	public void ShowRechargeSkipper(bool isGold) {
		gameObject.active = true;
		isShop = false;
		this.isGold = isGold;
		tweenAlpha.gameObject.active = true;
		tweenAlpha.PlayForward(true);
		skipperTween.gameObject.SetActiveRecursively(true);
		skipperTween.PlayForward(true);
		shopPanel.active = true;
		if(isGold) {
			rechargeCurrencySprite.spriteName = "coin";
		} else {
			rechargeCurrencySprite.spriteName = "gems";
		}
		rechargeCurrencySprite.MakePixelPerfect();
		m_BackListener.PushBackMethod(OnRechargeCloseClickedWithEvent);
	}
	
	/// <summary>
	/// The mask shown marks the selected tab: gold selected turns goldMask on and gemMask off.
	/// </summary>
	private void ChangeSelected(bool isGold) {
		gemMask.active = !isGold;
		goldMask.active = isGold;
	}
	
	private void OnRechargeClicked(GameObject button) {
		// Passes skipperCloseButton rather than null so the skipper's m_BackListener entry is
		// popped before the shop pushes its own. This path does not raise OnShopClose, because a
		// Show method raises OnShopShow right after.
		OnRechargeCloseClicked(skipperCloseButton);
		// The whole GameObject was just deactivated; the chosen Show method reactivates it and its
		// tweens.
		if(isGold) {
			ShowGoldShop(null);
		} else {
			ShowGemShop(null);
		}
	}
	
	private void OnRechargeCloseClicked(GameObject button) {
		gameObject.SetActiveRecursively(false);
		if(button != null) {
			m_BackListener.RemoveTopMethod();
		}
	}
	
	/// <summary>
	/// Same as OnRechargeCloseClicked but also raises OnShopClose, since here the user leaves
	/// without entering the shop.
	/// </summary>
	private void OnRechargeCloseClickedWithEvent(GameObject button) {
		gameObject.SetActiveRecursively(false);
		if(OnShopClose != null) {
			OnShopClose();
		}
		if(button != null) {
			m_BackListener.RemoveTopMethod();
		}
	}
	
	#region unityAds
	
	private void InitUnityAds() {
		Transform shopTween = shopPanel.transform.Find("Shop_Tween");
		adsButton = shopTween.transform.Find("UnityAds_Button").gameObject;
		adsMask = adsButton.transform.Find("Mask").gameObject;
		UIEventListener.Get(adsButton).RegisterDynamicBtn(OnUnityAdsButtonClicked, UIEventListener.buttonEffect.normal);
		// Lets the ad mask clear as soon as the platform reports an ad ready, even while the shop
		// is open.
		Platform.OnUnityAdsReady += ShowUnityAds;
	}
	
	private void UpdateAdsMask() {
		adsButton.gameObject.SetActiveRecursively(true);
		// The mask covers the ad button whenever no rewarded ad is ready.
		adsMask.active = !Platform.IsUnityAdsReady();
	}
	
	private void ShowUnityAds() {
		adsMask.active = false;
	}
	
	private void OnAdsButtonDestroy() {
		Platform.OnUnityAdsReady -= ShowUnityAds;
	}
	
	private void OnUnityAdsButtonClicked(GameObject button) {
		if(Platform.IsUnityAdsReady()) {
			// Assignment replaces any earlier finish callback, so one finished ad grants the
			// reward through this handler once.
			Platform.OnUnityAdsFinished = Get_500_Gold_AfterAdsDone;
			Platform.ShowRewardVideoUnityAds();
		} else {
			// Shows the mask again when readiness has lapsed since it was last updated.
			adsMask.active = true;
		}
	}
	
	private void Get_500_Gold_AfterAdsDone() {
		// Adds 500 to the saved gold, then UpdateData animates both counters to the new totals.
		m_PlayerPrefsManager.Gold += 500;
		UpdateData();
		m_AudioManager.Instance.PlayGoldEffect();
		// Refreshes the mask, since the ad just played may leave none ready.
		UpdateAdsMask();
	}
	
	#endregion
}
