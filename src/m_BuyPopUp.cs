/*
 * Runs a popup that unlocks a shark for gems. PopUpShow fills the name texture and price from the
 * player info table and pushes ClosePopUp onto the back-button stack. Buying with enough gems
 * closes the popup, deducts the price and raises OnPurchaseSuccessed with the shark id. Otherwise,
 * the shop's recharge view opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class m_BuyPopUp : MonoBehaviour
{
		[SerializeField]
		private TweenAlpha backTween;
		[SerializeField]
		private TweenScale scaleTween;
		[SerializeField]
		private GameObject CloseButton;
		[SerializeField]
		private GameObject BuyButton;
		[SerializeField]
		private UITexture nameTexture;
		[SerializeField]
		private UILabel value_Label;
		private Dictionary<int, Data_PlayerInfo> playerDic;
		private int unlockGem;
		private int sharkID;
		private m_ShopManager shopManager;


		public event Action<int> OnPurchaseSuccessed;
		private void Awake ()
		{
				UIEventListener.Get (CloseButton).RegisterDynamicBtn (ClosePopUp, UIEventListener.buttonEffect.normal);
				UIEventListener.Get (BuyButton).RegisterDynamicBtn (OnBuyButtonClicked, UIEventListener.buttonEffect.normal);
				playerDic = m_DataManager.Instance._Data_PlayerInfo;
		}

		private void OnBuyButtonClicked (GameObject button)
		{
				// An exact balance is enough. For example, 100 gems against a price of 100 buys
				// the shark and leaves 0.
				if (m_PlayerPrefsManager.Gem >= unlockGem) {
						// Passing a non-null button pops the back-stack entry pushed in PopUpShow.
						ClosePopUp (CloseButton);
						m_PlayerPrefsManager.Gem -= unlockGem;
						
						if (OnPurchaseSuccessed != null) {
								OnPurchaseSuccessed (sharkID);
						}
				} else {
						// The shop manager is looked up once and then cached.
						if (shopManager == null) {
								shopManager = m_ShopManager.Instance;
						}
						shopManager.ShowRechargeSkipper (false);
				}
		}

		private void ClosePopUp (GameObject button)
		{
				gameObject.SetActiveRecursively (false);
				// A null argument only hides the popup and leaves the back stack as it is.
				if (button != null)
						m_BackListener.RemoveTopMethod ();
		}



		public void PopUpShow (int sharkID)
		{
				gameObject.SetActiveRecursively (true);
				backTween.PlayForward(true);
				scaleTween.PlayForward(true);
				nameTexture.mainTexture = m_ResourcesManager.LoadTexture (sharkID.ToString ());
				nameTexture.MakePixelPerfect ();
				// The dictionary indexer throws if the id is missing from the player info table.
				unlockGem = playerDic [sharkID].UnLockPrite;
				this.sharkID = sharkID;
				value_Label.text = unlockGem.ToString ();
				
				m_BackListener.PushBackMethod (ClosePopUp);
		}
}
