/*
 * Shows an unlock popup for a character ID: it fades and scales in, loads that ID's name texture
 * and a fresh model instance, marks the ID at level 0, and clears its pending unlock-popup flag.
 * Each showing pushes OnCloseButtonClicked onto m_BackListener and rebuilds the close button's
 * click handlers, adding one that opens the sale popup when m_SalePopup asks for it.
 */
using UnityEngine;

public class m_UnlockPopUp : MonoBehaviour {
	
	[SerializeField]
	private TweenAlpha backTween = null;

	[SerializeField]
	private TweenScale scaleTween = null;

	[SerializeField]
	private GameObject closeButton = null;

	[SerializeField]
	private UITexture nameTexture = null;
	
	[SerializeField]
	private Transform modelParent = null;
	
	[SerializeField]
	private m_SalePopup salePopup = null;
	private UIEventListener closeListener;
	
	void Awake() {
		// Kept in a field so PopUpShow can reassign onClick on each showing.
		closeListener = UIEventListener.Get(closeButton);
		closeListener.RegisterDynamicBtn(OnCloseButtonClicked, UIEventListener.buttonEffect.normal);
	}
	
	
	private void OnCloseButtonClicked(GameObject button) {
		gameObject.SetActiveRecursively(false);
		// A non-null button pops the back-stack entry pushed in PopUpShow; a null call skips the
		// pop.
		if(button != null) {
			m_BackListener.RemoveTopMethod();
		}
	}
	
	
	public void PopUpShow(int ID) {
		gameObject.SetActiveRecursively(true);
		m_AudioManager.Instance.PlayUnlockEffect();
		backTween.PlayFromBegin(true);
		scaleTween.PlayFromBegin(true);

		nameTexture.mainTexture = m_ResourcesManager.LoadTexture(ID.ToString());
		nameTexture.MakePixelPerfect();
		//加载model
		if(modelParent.childCount != 0) {
			Destroy(modelParent.GetChild(0).gameObject);
		}
		// The new instance is built from the resource for this ID, so each showing gets its own
		// copy.
		Transform modelTrans = (Instantiate(m_ResourcesManager.LoadCharactorModel(ID)) as GameObject).transform;
		modelTrans.gameObject.SetActiveRecursively(true);
		modelTrans.parent = modelParent;
		m_Tools.ChangeObjsLayer(modelTrans, 13);
		modelTrans.localScale = Vector3.one * 160;
		// A kinematic rigidbody is not moved by gravity or forces, so the model stays at the zero
		// position set next.
		modelTrans.rigidbody.isKinematic = true;
		modelTrans.localPosition = Vector3.zero;
		// Expects the model to contain a child named after the ID with a "Skin"
		// SkinnedMeshRenderer, and swaps its material's shader.
		modelTrans.Find(ID.ToString() + "/Skin").GetComponent<SkinnedMeshRenderer>().material.shader = Shader.Find("Mobile/Unlit (Supports Lightmap)");
		modelTrans.gameObject.AddComponent<m_SharkAnimationChanger>().StartPlayChange();
		
		// Saving level 0 and clearing the popup flag together mean this popup is not queued again
		// for the same ID.
		m_PlayerPrefsManager.SetSharkLevel(ID, 0);
		m_PlayerPrefsManager.SetWillShowUnlockPopup(ID, false);
		m_BackListener.PushBackMethod(OnCloseButtonClicked);
		if(m_SalePopup.WillPushSaleWhileUnlockFish(ID)) {
			// Assigning with = discards all earlier onClick handlers, so repeated showings don't
			// stack the sale-popup handler. On the sale branch, closing runs OnCloseButtonClicked
			// and then opens the sale popup.
			closeListener.onClick = OnCloseButtonClicked;
			closeListener.onClick += (button)=>{
				salePopup.PopupShow();
			};
		} else {
			closeListener.onClick = OnCloseButtonClicked;
		}
	}
		
	
}
