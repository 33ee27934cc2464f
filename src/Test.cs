/*
 * On the frame the right mouse button goes down, Update overwrites the saved gold with 10000.
 */
using UnityEngine;

public class Test : MonoBehaviour {
	
	void Update() {
		if(Input.GetMouseButtonDown(1)) {
			m_PlayerPrefsManager.Gold = 10000;
		}
	}
}
