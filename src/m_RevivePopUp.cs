/*
 * Offers a limited number of revives per game after the player dies, with a countdown that falls
 * through to the result panel. PopupShow activates the panel, starts a three-second timer and
 * counts the offer, and Update hands off to ResultShow when the timer runs out. Paying gems or
 * finishing a rewarded video raises reviveHandler and closes the panel. Lacking gems pauses the
 * timer and opens the recharge shop, whose close restarts it.
 */
using System;
using UnityEngine;

public class m_RevivePopUp : MonoBehaviour {
	
	#region Parmeters
	
	/// <summary>
	/// 等待接受超时
	///  超时后会关闭该弹版，进入结算面板
	/// </summary>
	const float CANCEL_TIME = 3.0f;
	
	/// <summary>
	/// 获得复活需要消耗的值
	/// </summary>
	public const int REVIVE_VALUE = 5;
	
	/// <summary>
	/// 一场游戏中的最高复活次数
	/// </summary>
	const int REVIVE_TIMES = 1;

	int curReviveTimes;
	float cancelTimer;
	bool IsTimerEnable;

	TweenAlpha tweenAlpha;
	TweenScale tweenScale;
	
	public event Action reviveHandler;
	#endregion
	
	#region Property
	
	/// <summary>
	/// True until PopupShow has been called REVIVE_TIMES times; curReviveTimes is only ever
	/// incremented here.
	/// </summary>
	public bool CanRevive{
		get {
			return curReviveTimes < REVIVE_TIMES;
		}
	}
	#endregion
	
	#region MonoBehaviour
	
	void Awake () {
		InitData();
	}
	
	void Update () {
		if (IsTimerEnable) {
			// On timeout, close and show results; ClosePopup stops the timer so this fires once.
			if (cancelTimer > CANCEL_TIME) {
				ResultShow(gameObject);
			} else {
				cancelTimer += Time.deltaTime;
			}
		}
	}
	
	#endregion
	
	void InitData() {
		tweenAlpha = transform.Find("Backdrop").GetComponent<TweenAlpha>();
		tweenScale = transform.Find("TweenScale").GetComponent<TweenScale>();
		UIEventListener.Get(tweenScale.transform.Find("Revive_Button").gameObject).RegisterDynamicBtn(OnReviveBtnClicked);

		// Closing the shop restarts the countdown from zero, giving a full three seconds again.
		m_ShopManager.Instance.OnShopClose += OnShopCloseCallback;

		//unity视频广告
		InitUnityAds();
	}

	void OnShopCloseCallback() {
		cancelTimer = 0.0f;
		IsTimerEnable = true;
	}

	void OnReviveBtnClicked(GameObject button) {
		// With enough gems, spend them and revive; e.g. 7 gems leaves 2.
		if (m_PlayerPrefsManager.Gem >= REVIVE_VALUE) {
			m_PlayerPrefsManager.Gem -= REVIVE_VALUE;
			reviveHandler();
			ClosePopup(gameObject);
		} 
		else {
			// Pause the countdown while the shop is open; OnShopCloseCallback restarts it.
			IsTimerEnable = false;
			m_ShopManager.Instance.ShowRechargeSkipper(false);
		}
	}
	
	/// <summary>
	/// 关闭84面板
	/// </summary>
	/// <param name="button">Button.</param>
	void ClosePopup(GameObject button) {
		IsTimerEnable = false;
		gameObject.SetActiveRecursively(false);
		
		if (gameObject != null) {
			m_BackListener.RemoveTopMethod();
		}
	}
	
	/// <summary>
	/// 关闭复活界面并进入结算界面
	/// </summary>
	/// <param name="button">Button.</param>
	void ResultShow(GameObject button) {
		ClosePopup(gameObject);
		m_FightUIController.Instance.resultPopUp.PopupShow();
	}
	
	public void PopupShow() {
		gameObject.SetActiveRecursively(true);
		tweenAlpha.PlayForward(true);
		tweenScale.PlayForward(true);

		cancelTimer = 0.0f;
		IsTimerEnable = true;
		// Counted when shown, not when used, so CanRevive turns false after one offer even if
		// declined.
		curReviveTimes++;

		m_BackListener.PushBackMethod(ResultShow);
	}

	#region UnityAds
	
	GameObject adsButton;
	
	void InitUnityAds() {
		Transform tweenScale = transform.Find("TweenScale");
		adsButton = tweenScale.transform.Find("Ads_Button").gameObject;
		UIEventListener.Get(adsButton).RegisterDynamicBtn(OnUnityAdsButtonClicked);
	}
	
	void OnUnityAdsButtonClicked(GameObject button) {
		if (Platform.IsUnityAdsReady()) {
			// The reward callback is set before the video starts, so a finished video revives the
			// player.
			Platform.OnUnityAdsFinished = ReviveAfterUnityAds;
			Platform.ShowRewardVideoUnityAds();
		}
	}
	
	void ReviveAfterUnityAds() {
		reviveHandler();
		ClosePopup(gameObject);
	}
	
	#endregion
}
