/*
 * Lets the player pick one of two levels from the menu and gates the second level. Level buttons
 * parse their number from their object name into m_GameData.Level and raise OnLevelClicked.
 * Showing the panel decides whether level 2 or its lock is active, based on the last unlocked
 * shark in PLAYER_SHARK_ID. ChangeGuideButtonMethod rewires the level 1 button for the guide,
 * which sets a fixed shark and loads the first game scene directly.
 */
using System;
using UnityEngine;

public class m_SelectLevel : MonoBehaviour {
	private const int UNLOCK_LEVEL_2_SHARK_ID = 1006;
	GameObject level_1_Obj;
	GameObject level_2_Obj;

	GameObject level_2_Lock;

	public Action OnLevelClicked;
	public Action OnBackClicked;
	
	void Awake() {
		Init();
	}

	void OnEnable() {
		// Each enable resets the choice to level 1.
		ResetSelect();
	}
	
	/// <summary>
	/// 初始化
	/// </summary>
	void Init() {
		level_1_Obj = transform.Find("Level_1").gameObject;
		level_2_Lock = transform.Find("Level_2_Lock").gameObject;
		level_2_Obj = transform.Find("Level_2").gameObject;

		UIEventListener.Get(level_1_Obj).RegisterDynamicBtn(OnLevelSelected);
		UIEventListener.Get(level_2_Obj).RegisterDynamicBtn(OnLevelSelected);
		UIEventListener.Get(level_2_Lock).RegisterDynamicBtn(OnMaskButtonClicked);
	}

	void ResetSelect() {
		m_GameData.Level = 1;
	}

	/// <summary>
	/// scene按钮的点击响应
	/// </summary>
	/// <param name="button">Button.</param>
	void OnLevelSelected(GameObject button) {
		// The level number is the part of the name after the first underscore, e.g. Level_2 gives
		// 2; a name without a number there makes int.Parse throw.
		m_GameData.Level = int.Parse(button.name.Split('_')[1]);

		if (OnLevelClicked != null) {
			OnLevelClicked();
		}
	}

	void OnMaskButtonClicked(GameObject button) {
		Debug.Log("Scene_2 Lock");
	}
	
	public void ChangeGuideButtonMethod() {
		var button = UIEventListener.Get(level_1_Obj);
		// Existing handlers are cleared first so a click runs only the guide method.
		button.ClearPressAndClick();
		button.RegisterDynamicBtn(GuideLevelMethod);
	}

	void GuideLevelMethod(GameObject button) {
		m_GameData.Level = 1;
		m_GameData.CurSharkID = 1002;
		m_GameData.CurSharkLevel = 0;
		
		// The first pass through the guide clears its flag, so the m_Flurry call runs once.
		if (m_PlayerPrefsManager.Guide_SceneSelect) {
			m_Flurry.GuideScene();
			m_PlayerPrefsManager.Guide_SceneSelect = false;
		}

		m_BlackBoardUI.Instance.NormalToBlack(()=>{
			m_LoadingManager.LoadScene(m_LoadingManager.GAME_SCENE_1);
		}, .4f);
	}


	/// <summary>
	/// 关闭此物体
	/// </summary>
	void BackButtonOnClick(GameObject button) {
		if(OnBackClicked!=null)
			OnBackClicked();
	}

	public void LevelChoiceShow(bool isShow) {
		if (isShow) {
			gameObject.SetActiveRecursively(true);
			SetLevel_2_State();
		}
		else {
			gameObject.SetActiveRecursively(false);
		}
	}

	void SetLevel_2_State() {
		// Walk the shark list from the end and stop at the first unlocked one; level 2 opens when
		// that ID is at least UNLOCK_LEVEL_2_SHARK_ID, and if none is unlocked the lock states
		// stay as they were.
		for (int i = m_GameManager.PLAYER_SHARK_ID.Length - 1; i >= 0; i--) {
			int sharkID = m_GameManager.PLAYER_SHARK_ID[i];

			if (m_PlayerPrefsManager.GetSharkLevel(sharkID) != -1) {
				if (sharkID >= UNLOCK_LEVEL_2_SHARK_ID) {
					SetLevel_2_Enabled(true);
				} 
				else {
					SetLevel_2_Enabled(false);
				}

				break;
			}
		}
	}

	void SetLevel_2_Enabled(bool enabled) {
		if (enabled) {
			level_2_Lock.active = false;
			level_2_Obj.active = true;
		}
		else {
			level_2_Lock.active = true;
			level_2_Obj.active = false;
		}
	}
}
