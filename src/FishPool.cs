/*
 * Builds and recycles one spawn point's fish, in one of two modes chosen from the NPC id.
 * InitiateData copies the id's base stats from the data table and then calls InitiatePool, so
 * InitiatePool must not run before createPosInfo and NpcInfo are set. In single mode, each fish
 * gets its own controller and is tracked in usedList or spareList: RemoveFish parks a fish, and
 * the pool refills once too few remain. In group mode, the small fish go into an m_FishGroups
 * child that does its own resets, and RemoveFish does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class FishPool : MonoBehaviour
{
		private bool isFishGroup;
		private bool willSmallFishHaveAnimation;
		private List<m_NpcController> usedList;
		private List<m_NpcController> spareList;
		private m_CharactorInfo NpcInfo;
		private CreatePosInfo createPosInfo;
		public CreatePosInfo CreateInfo {
				get { return createPosInfo; }
		}
		private m_FishGroups fishGroup;
	
		public void InitiateData (CreatePosInfo createPosInfo)
		{
				this.createPosInfo = createPosInfo;
				int id = createPosInfo.NpcId;
				// Throws if the data table has no entry for this id, before any pool state is
				// built.
				Data_Charactor oriInfo = m_DataManager.Instance._Data_Charactor [id];
				NpcInfo = new m_CharactorInfo ();
				NpcInfo.MaxHp = oriInfo.BaseHP;
				NpcInfo.CurHp = oriInfo.BaseHP;
				NpcInfo.MoveSpeed = oriInfo.MoveSpeed;
				NpcInfo.AttackValue = oriInfo.BaseAttack;
				NpcInfo.Level = oriInfo.Level;
				NpcInfo.RecoverHp = oriInfo.RecoverHP;
				NpcInfo.GoldReward = oriInfo.GoldReward;
				NpcInfo.AttackDistance = oriInfo.AttackDistance;
				InitiatePool ();
		}

		public void InitiatePool ()
		{
				string name = createPosInfo.NpcId.ToString ();
				// Integer division picks the mode. For example, id 8003 / 1000 = 8 makes a group,
				// while 1001 / 1000 = 1 does not.
				if (CreateInfo.NpcId / 1000 == 8) {
						isFishGroup = true;
						Transform fishGroupTrans = new GameObject ("FishGroup_" + name).transform;
						fishGroupTrans.parent = this.transform;
						fishGroupTrans.localPosition = CreateInfo.CreatPos;
						fishGroupTrans.localEulerAngles = Vector3.zero;
						fishGroupTrans.localScale = Vector3.one;
						fishGroup = fishGroupTrans.gameObject.AddComponent<m_FishGroups> ();
						fishGroup.Initiate (CreateInfo, NpcInfo);
				}
				if (!isFishGroup) {
						usedList = new List<m_NpcController> ();
						spareList = new List<m_NpcController> ();
				}

				GameObject obj;
		
				// Group fish use the animated model only on High quality. Every lower tier loads
				// the prefab without animation.
				if (!isFishGroup) {
						 obj = m_ResourcesManager.LoadCharactorModel(createPosInfo.NpcId);
				} else if (QualityManager.CurrentQuality == Quality.High) {
						obj = m_ResourcesManager.LoadCharactorModel (createPosInfo.NpcId);
						willSmallFishHaveAnimation = true;
				} else {
						obj = m_ResourcesManager.LoadFishGroupWithOutAnimation (createPosInfo.NpcId);
						willSmallFishHaveAnimation = false;
				}
				
		
				// The copy count is truncated. For example, a SpawnsCount of 10 and a ratio of 0.5
				// give 5 fish.
				for (int i = 0; i < (int)(createPosInfo.SpawnsCount * m_GameManager.REFRESH_RATIO); i++) {
						GameObject fish = Instantiate (obj)as GameObject;
						fish.name = name;
						Transform fishTrans = fish.transform;
						fishTrans.parent = this.transform;
						if (!isFishGroup) {
								m_NpcController m_NpcController = fish.AddComponent<m_NpcController>() as m_NpcController;
								// Each single fish gets a cloned NpcInfo, so damage to one never
								// changes the shared template.
								m_NpcController.InitData(this, NpcInfo.Clone(), createPosInfo.CreatPos);
								usedList.Add(m_NpcController);
								fishTrans.Find(name).gameObject.AddComponent<m_AnimationEvent>();
						} else {
								m_SmallFishAI smallFishAi = fish.AddComponent<m_SmallFishAI>();
								fishGroup.fishList.Add(smallFishAi);
								// Group fish all receive the same NpcInfo object, not a clone.
								smallFishAi.InitData(fishGroup, NpcInfo, willSmallFishHaveAnimation);
						}
						// Id 1001 hangs its VisibleController on the Bone_0 child. Every other id
						// uses the Skin child.
						if (createPosInfo.NpcId != 1001) {
								Transform skinTrans = fishTrans.Find (name + "/Skin");
								skinTrans.gameObject.AddComponent<VisibleController> ();
						}else {
								Transform skinTrans = fishTrans.Find (name + "/Bone_0");
								skinTrans.gameObject.AddComponent<VisibleController> ();
						}
			
				}
				ResetPool ();
		}

		public void RemoveFish (m_NpcController m_NpcController)
		{
				// Only single mode recycles. The fish moves from used to spare, is deactivated,
				// and then the refill threshold is checked.
				if (!isFishGroup) {
						spareList.Add (m_NpcController);
						usedList.Remove (m_NpcController);
						m_NpcController.gameObject.SetActiveRecursively (false);
						RefreshFishWithCondition ();
				}
		}

		
		public void ResetPool ()
		{

				if (!isFishGroup) {
						// Restores every active fish to the spawn point with fresh stats.
						// RefreshFish then brings back the parked ones, so all fish end up in
						// usedList.
						for (int i = 0; i < usedList.Count; i++) {
								usedList [i].ResetNpc (createPosInfo.CreatPos, NpcInfo.Clone (), true);
						}
						RefreshFish ();
				} else {
						fishGroup.ResetGroups ();
				}
		}

		private void RefreshFish ()
		{
				if (!isFishGroup) {
						// Drains spareList from the front, resetting each fish and moving it to
						// usedList. The list is always empty afterwards.
						while (spareList.Count > 0) {
								m_NpcController spareEnemy= spareList [0];
								spareEnemy.ResetNpc (createPosInfo.CreatPos, NpcInfo.Clone (), true);
								spareList.Remove (spareEnemy);
								usedList.Add (spareEnemy);
						}
				}
				
		}

		private void RefreshFishWithCondition ()
		{
				// Refills only when few fish remain. For example, a condition of 4 and a ratio of
				// 0.5 give a threshold of 2, so when the active count drops to 2, all parked fish
				// return.
				if (usedList.Count <= (int)(createPosInfo.SpawnsCondition * m_GameManager.REFRESH_RATIO)) {
						RefreshFish ();
				}
		}
}
