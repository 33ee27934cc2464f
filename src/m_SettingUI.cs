/*
 * Runs a settings popup that fades and scales in, flips the sound and notification switches, and
 * opens a credits popup. Awake calls InitData before RegisterButton because the notification
 * button is looked up under the scale tween's transform and must exist before a listener is
 * attached to it. Opening the popup pushes OnCancelBtnClicked onto m_BackListener. Closing it with
 * a real button pops that entry, while a call with a null button skips the pop.
 */
using UnityEngine;

public class m_SettingUI : MonoBehaviour {
	
	[SerializeField]
	private TweenAlpha backAlphaTween = null;
	[SerializeField]
	private TweenScale optionScaleTween = null;
	[SerializeField]
	private GameObject close_Btn = null;
	[SerializeField]
	private GameObject sound_Btn = null;
	[SerializeField]
	private GameObject credit_Btn = null;
	[SerializeField]
	private UISprite soundState_Sprite = null;
	[SerializeField]
	private m_CreditsPopup credisPopup = null;
	/// <summary>
	/// Found at runtime in InitData, not serialized, so it stays null until Awake has run.
	/// </summary>
	private GameObject notificationButton;
	private Vector3 onPos;
	private Vector3 offPos;
	private Transform fowardTrans;
	
	void Awake() {
		InitData();
		RegisterButton();
	}
	
	private void RegisterButton() {
		UIEventListener.Get(close_Btn).RegisterDynamicBtn(OnCancelBtnClicked, UIEventListener.buttonEffect.normal);
		UIEventListener.Get(sound_Btn).RegisterDynamicBtn(OnSoundBtnClicked, UIEventListener.buttonEffect.normal);
		UIEventListener.Get(credit_Btn).RegisterDynamicBtn(OnCreditBtnClicked, UIEventListener.buttonEffect.normal);
		UIEventListener.Get(notificationButton).onClick += OnNotificationClicked;
		UIEventListener.Get(notificationButton).SetButtonEffect();
	}
	
	private void InitData() {
		// The On_Sprite and Off_Sprite positions are read once and become the two slots that
		// Foward_Sprite jumps between.
		notificationButton = optionScaleTween.transform.Find("Notification_Button").gameObject;
		onPos = notificationButton.transform.Find("On_Sprite").localPosition;
		offPos = notificationButton.transform.Find("Off_Sprite").localPosition;
		fowardTrans = notificationButton.transform.Find("Foward_Sprite");
	}
	
	private void OnSoundBtnClicked(GameObject button) {
		m_AudioManager.Instance.IsSoundOn = !m_AudioManager.Instance.IsSoundOn;
		// The sprite flag is the inverse of the sound state, so turning sound off shows
		// "Pause_On".
		ChangeTurnSprite(!m_AudioManager.Instance.IsSoundOn);
	}
	
	private void OnCreditBtnClicked(GameObject button) {
		credisPopup.PopupShow();
	}
	
	private void OnCancelBtnClicked(GameObject button) {
		// Deactivates the whole popup hierarchy, tweens included; SettingPopUpShow reactivates it
		// and replays them.
		gameObject.SetActiveRecursively(false);
		if(button != null) {
			m_BackListener.RemoveTopMethod();
		}
	}
	
	private void ChangeTurnSprite(bool isOn) {
		if(isOn) {
			soundState_Sprite.spriteName = "Pause_On";
		} else {
			soundState_Sprite.spriteName = "Pause_Off";
		}
		soundState_Sprite.MakePixelPerfect();
	}
	
	public void SettingPopUpShow(GameObject button) {
		// Syncs the sprite before activation so the popup never appears with a stale sound icon.
		ChangeTurnSprite(!m_AudioManager.Instance.IsSoundOn);
		gameObject.SetActiveRecursively(true);
		backAlphaTween.PlayForward(true);
		optionScaleTween.PlayForward(true);
		m_BackListener.PushBackMethod(OnCancelBtnClicked);
		SetNotificationShow(Platform.IsNotificationOn());
	}
	
	/// <summary>
	/// The mapping is crossed: notifications on put the marker on Off_Sprite's position, and off
	/// put it on On_Sprite's.
	/// </summary>
	private void SetNotificationShow(bool isOn) {
		if(isOn) {
			fowardTrans.localPosition = offPos;
		} else {
			fowardTrans.localPosition = onPos;
		}
	}
	
	private void OnNotificationClicked(GameObject button) {
		// Reads the platform's current status, negates it, stores it back, then mirrors the new
		// value in the UI.
		bool isOn = !Platform.IsNotificationOn();
		Platform.SetNotificationStatus(isOn);
		SetNotificationShow(isOn);
	}
}
