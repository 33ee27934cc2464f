/*
 * Keeps a pool of arrow objects under one parent. The constructor seeds the spare list with the
 * parent's existing children, and GetObj reuses a spare or instantiates the prefab. ResetPool
 * returns every arrow to spare and hides them all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Qte_ArrowPool
{
		private const string prefabName = "Arrow_0";
		private GameObject prefab;
		private Transform parent;
		private List<GameObject> usedList = new List<GameObject> ();
		private List<GameObject> spareList = new List<GameObject> ();

		public Qte_ArrowPool (Transform parent)
		{
				prefab = m_ResourcesManager.LoadPrefab(prefabName);
				this.parent = parent;
				for(int i = 0 ; i < parent.childCount ; i++){
						spareList.Add(parent.GetChild(i).gameObject);
				}
		}

		public GameObject GetObj ()
		{
				GameObject obj;
				if (spareList.Count != 0) {
						// Takes from the end of spareList, so the arrow returned last is reused
						// first.
						obj = spareList [spareList.Count - 1];
						spareList.Remove (obj);
						usedList.Add (obj);
				} else {
						// New arrows are parented, zeroed in local space and renamed by
						// InitSprite. Reused arrows keep their current position.
						obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
						usedList.Add (obj);
						InitSprite (obj.transform);
				}
				// Both paths reactivate the arrow and clear its local rotation.
				ResetState (obj);
				return obj;
		}

		public void ResetPool ()
		{
				// Moves arrows from the end of usedList, leaving it empty. spareList then holds
				// every arrow, and the loop below deactivates them all.
				while (usedList.Count > 0) {
						spareList.Add (usedList[usedList.Count-1]);
						usedList.RemoveAt (usedList.Count - 1);
				}
		
				for (int i = 0; i < spareList.Count; i++) {
						spareList [i].active = false;
				}
		}

		private void InitSprite (Transform target)
		{
				target.transform.parent = parent;
				target.transform.localEulerAngles = Vector3.zero;
				target.transform.localPosition = Vector3.zero;
				target.transform.localScale = Vector3.one;
				target.name = prefabName;
		}

		public void ResetState (GameObject target)
		{
				target.active = true;
				target.transform.localEulerAngles = Vector3.zero;
		}
}
