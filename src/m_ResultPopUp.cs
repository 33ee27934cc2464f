/*
 * Shows the end-of-game result panel and counts its coin figures up over time. PopupShow settles
 * the game's accounts, activates the panel, starts its tweens and points ChangeCoinsHandler at
 * SetCoinsValue. When the scale tween finishes, StartUpdateInfo arms the count that Update drives.
 * UpdateInfoDynamic runs two one-second passes that share updatingTimer: the first fills the
 * per-category labels, then it swaps the handler to SetTotalValue for the total. After the second
 * pass it shows the rating popup or a small full-screen ad, depending on flags set in PopupShow,
 * and closing fades to black and loads the main scene.
 */
using System;
using UnityEngine;

public class m_ResultPopUp : MonoBehaviour {
	
	#region Parmeters
	
	/// <summary>
	/// 动态更新时所用的时间
	/// </summary>
	const float UPDATING_TIME = 1.0f;
	
	/// <summary>
	/// Seconds elapsed in the current count pass; when a pass overruns it is clamped to
	/// UPDATING_TIME so the last handler call lands exactly on 1.
	/// </summary>
	float updatingTimer = 0f;
	bool isUpdatingInfo = false;
	/// <summary>
	/// False during the category pass and true during the total pass; PopupShow resets it so each
	/// showing runs both passes.
	/// </summary>
	bool isUpdateTotalDone = false;

	TweenAlpha alphaTween;
	TweenScale scaleTween;

	GameObject moreSharksButton;

	[SerializeField] UILabel MaxCoins;
	[SerializeField] UILabel LevelCoins;
	[SerializeField] UILabel CollectedCoins;
	[SerializeField] UILabel SurvivalBonus;
	[SerializeField] UILabel MissionBonus;
	[SerializeField] UILabel TotolCoins;	

	[SerializeField] m_SalePopup salePopup;	

	#pragma warning disable 414
	/// <summary>
	/// Computed in PopupShow; decides whether the end of the total pass re-enables controls and
	/// shows the small full-screen ad.
	/// </summary>
	bool willShowAdsBig = false;
	#pragma warning restore 414

	[SerializeField] TweenAlpha attackTween;
	[SerializeField] TweenAlpha taskTween;

	/// <summary>
	/// Receives a 0 to 1 progress value each frame of a pass; holds SetCoinsValue first, then
	/// SetTotalValue.
	/// </summary>
	event Action<float> ChangeCoinsHandler;
		
	#endregion

	#region MonoBehaviour

	void Awake () {
		InitData();
	}
	
	void Update () {
		UpdateInfoDynamic();
	}
	
	#endregion
	
	#region parameters
	
	void InitData() {
		alphaTween = transform.Find("Backdrop").GetComponent<TweenAlpha>();
		scaleTween = transform.Find("Result_Back").GetComponent<TweenScale>();
		// The count-up begins only after the panel has finished scaling in.
		scaleTween.onFinished.Add(new EventDelegate(StartUpdateInfo));
		
		moreSharksButton = scaleTween.transform.Find("MoreSharks_Button").gameObject;
		
		UIEventListener.Get(scaleTween.transform.Find("Close_Button").gameObject).RegisterDynamicBtn(OnCloseButtonClicked);
		UIEventListener.Get(moreSharksButton).RegisterDynamicBtn(OnMoreSharkButtonClicked);
	}

	public void HideMoreSharkButton() {
		moreSharksButton.SetActiveRecursively(false);
	}

	void OnCloseButtonClicked(GameObject button) {
		gameObject.SetActiveRecursively(false);
		m_AudioManager.Instance.SetOriginPos();
		m_BlackBoardUI.Instance.NormalToBlack(ReturnToMenu, .5f);
		// Only a real button click removes the back-key entry pushed in PopupShow; a call with a
		// null argument leaves that stack unchanged.
		if (button != null) {
			m_BackListener.RemoveTopMethod();
		}
		Platform.HideFeatureView();
	}

	/// <summary>
	/// 鲨鱼的商店按钮点击
	/// </summary>
	void OnMoreSharkButtonClicked(GameObject button) {
		salePopup.PopupShow();
	}

	void ReturnToMenu() {
		m_LoadingManager.LoadScene(m_LoadingManager.MAIN_SCENE);
	}
	
	/// <summary>
	/// 结算面板动态初始化时间计算场景的更新
	/// </summary>
	void UpdateInfoDynamic() {
		if (isUpdatingInfo) {
			// Example: at 1.02 s in the first pass the categories get their final values, the
			// handler swaps, StartUpdateInfo zeroes the timer, and the lines below call
			// SetTotalValue(0) in the same frame; in the second pass the clamp makes the call
			// below SetTotalValue(1), after which counting stops.
			if (updatingTimer > UPDATING_TIME) {
				updatingTimer = UPDATING_TIME;
				isUpdatingInfo = false;
				if (!isUpdateTotalDone) {
					m_AudioManager.Instance.PlayGoldEffect();
					isUpdateTotalDone = true;
					ChangeCoinsHandler(1.0f);
					ChangeCoinsHandler = SetTotalValue;
					StartUpdateInfo();
				}
				else {
					// End of the total pass: either ask for a rating or show the small ad,
					// re-enabling controls that PopupShow disabled for exactly these cases.
					if (!m_PlayerPrefsManager.HasRate) {
						m_FightUIController.Instance.ratePopup.PopupShow(null);
						SetPlayerControllEnabled(true);
					} 
					else if (willShowAdsBig) {
						SetPlayerControllEnabled(true);
						Platform.ShowFullScreenSmall();
					}
				}
			}
			// Progress through the pass; 0.5 s elapsed gives 0.5, so each label shows half its
			// final amount.
			float normalized = updatingTimer / UPDATING_TIME;
			ChangeCoinsHandler(normalized);
			updatingTimer += Time.deltaTime;
		}
	}

	void StartUpdateInfo() {
		updatingTimer = 0f;
		isUpdatingInfo = true;
	}

	void SetCoinsValue(float normalized) {
		// Each value is lerped then truncated, e.g. levelCoins 200 at 0.37 shows 74; max coins
		// start from their value at game start rather than from 0.
		MaxCoins.text = ((int)(Mathf.Lerp(m_GameData.maxCoinsBeginStart, m_PlayerPrefsManager.MaxCoins, normalized))).ToString();
		LevelCoins.text = ((int)(Mathf.Lerp(0, m_GameData.levelCoins, normalized))).ToString();
		CollectedCoins.text = ((int)(Mathf.Lerp(0, m_GameData.coinsCollected, normalized))).ToString();
		SurvivalBonus.text = ((int)(Mathf.Lerp(0, m_GameData.survivalBonus, normalized))).ToString();
		MissionBonus.text = ((int)(Mathf.Lerp(0, m_GameData.missionBonus, normalized))).ToString();
	}

	void SetTotalValue(float normalized) {
		// Counts from the gold held at game start up to current gold, so the total rises by the
		// net gain.
		TotolCoins.text = ((int)(Mathf.Lerp(m_GameData.coinsBeginStart, m_PlayerPrefsManager.Gold, normalized))).ToString();
	}

	public void PopupShow() {
		// Controls stay disabled while a rating prompt or an ad will follow the count-up;
		// UpdateInfoDynamic re-enables them afterwards.
		willShowAdsBig = !Platform.IsAdsFree() && Platform.IsFullScreenSmallReady();

		if (!m_PlayerPrefsManager.HasRate) {
			SetPlayerControllEnabled(false);
		}
		else {
			if (willShowAdsBig) {
				SetPlayerControllEnabled(false);
			}
			else {
				SetPlayerControllEnabled(true);
			}
		}

		// Settled first, ahead of the game data and saved gold that the labels read below.
		m_GameData.FinishSettleAcounts();
		m_GameManager.gameState = GameState.Finish;
		m_FightUIController.Instance.HideGameMenuWhenGameFinish();
		gameObject.SetActiveRecursively(true);
		SetSaleButtonState();
		alphaTween.PlayForward(true);
		scaleTween.PlayForward(true);

		attackTween.PlayForward(true);
		// Clear finish callbacks on the task tween before replaying it, so none fire from this
		// showing.
		taskTween.onFinished = null;
		taskTween.PlayForward(true);

		// The back key closes the panel through the same handler as the close button.
		m_BackListener.PushBackMethod(OnCloseButtonClicked);

		// Labels start at their zero-progress values before the scale tween triggers the count.
		SetCoinsValue(0.0f);
		SetTotalValue(0.0f);

		ChangeCoinsHandler = SetCoinsValue;
		isUpdateTotalDone = false;
		m_AudioManager.Instance.GameFinishEffect();

		// The shop button is also hidden once the sale period has expired, on top of the check in
		// SetSaleButtonState.
		if (m_SalePopup.IsSaleTimeUp) {
			moreSharksButton.SetActiveRecursively(false);
		}

		Platform.CheckConditionAndShowFeatureViewIfCan();
	}

	void SetSaleButtonState() {
		if (!m_SalePopup.WillShowSale_2) {
			moreSharksButton.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// 设置玩家的操作启用或禁用
	/// </summary>
	/// <param name="enabled">If set to <c>true</c> enabled.</param>
	void SetPlayerControllEnabled(bool enabled) {
		m_FightUIController.Instance.SetButtonEnabled(enabled);
		m_BackListener.CanUseBackBtn = enabled;
	}

	#endregion
}
