/*
 * On Start, rescales this transform horizontally by m_GameManager.ChangeRatio according to the
 * serialized adapter type. FullScreen always multiplies the current x scale by the ratio.
 * OnlyShrink acts only when the ratio is below 1, and then also scales the local x position by the
 * same ratio.
 */
using UnityEngine;

public class m_UIAdapter : MonoBehaviour {

	public enum AdapterTypes {
		FullScreen,
		OnlyShrink,
	}
	
	[SerializeField]
	private AdapterTypes _AdapterType;
	
	
	void Start() {
		AdaterMethod();
	}
	
	public void AdaterMethod() {
		switch(_AdapterType) {
		case AdapterTypes.FullScreen:
			FullScreenAdapter();
			break;
		case AdapterTypes.OnlyShrink:
			OnlyShrinkAdapter();
			break;
		default:
			break;
		}
	}
	
	private void FullScreenAdapter() {
		// Keeps y scale, multiplies x by the ratio, and forces z scale to 1.
		transform.localScale = new Vector3(transform.localScale.x * m_GameManager.ChangeRatio, transform.localScale.y, 1);
	}
	
	private void OnlyShrinkAdapter() {
		// With a ratio of 0.8, scale becomes (0.8, 1, 1) and a local x of 100 becomes 80. A ratio
		// of 1 or more leaves the transform untouched. The x scale is set to the ratio itself, not
		// multiplied.
		if(m_GameManager.ChangeRatio < 1) {
			transform.localScale = new Vector3(m_GameManager.ChangeRatio, 1,1);
			transform.localPosition = new Vector3(transform.localPosition.x * m_GameManager.ChangeRatio,
													transform.localPosition.y,
													transform.localPosition.z);
		}
	}
}
