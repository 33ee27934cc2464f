/*
 * Switches scenes in two steps. The static LoadScene stores the target and opens the loading
 * scene. There, Awake clears pools, releases unused assets and fades in from black. When the fade
 * ends, it starts an async load of the stored target, and the slider shows its progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class m_LoadingManager : MonoBehaviour
{

		private const string LOADING_SCENE = "LoadingScene";
		public const  string MAIN_SCENE = "MenuScene";
		public  const string GAME_SCENE_1 = "GameScene_1";
		public  const string GAME_SCENE_2 = "GameScene_2";
		/// <summary>
		/// Static so that the target survives the switch into the loading scene.
		/// </summary>
		private static string targetScene;
		private AsyncOperation asyncLoading;
		private UISlider slider;
		private void Awake ()
		{
				InitiateData ();
				Time.timeScale = 1;
				StopAllCoroutines ();
				// Drops the previous scene's blood pool, so the next scene builds a new one.
				PoolManager.Instance.ClearPools ();
				CleanMemory ();
				// The method group resolves to the parameterless LoadScene, so the async load
				// starts only after the fade finishes.
				m_BlackBoardUI.Instance.BlackToNormal (LoadScene, 1.0f);
				m_BackListener.ChangeBaseListner (null);
		}

		private void InitiateData ()
		{
				slider = transform.Find ("SliderBackGround").GetComponent<UISlider> ();
		}

		private void LoadScene ()
		{
				StartCoroutine (LoadSceneAsync ());
		}

		private void CleanMemory ()
		{
				UnityEngine.Object[] objs = Resources.FindObjectsOfTypeAll (typeof(GameObject));
				for (int i = 0; i < objs.Length; i++) {
						objs [i] = null;
				}
		
				UnityEngine.Object[] materials = Resources.FindObjectsOfTypeAll (typeof(Material));
				for (int i = 0; i < materials.Length; i++) {
						materials [i] = null;
				}
		
				UnityEngine.Object[] textures = Resources.FindObjectsOfTypeAll (typeof(Texture));
				for (int i = 0; i < textures.Length; i++) {
						textures [i] = null;
				}
		
				UnityEngine.Object[] audioClips = Resources.FindObjectsOfTypeAll (typeof(AudioClip));
				for (int i = 0; i < audioClips.Length; i++) {
						audioClips [i] = null;
				}
				// Unloads assets no longer referenced, then forces a managed garbage collection.
				Resources.UnloadUnusedAssets ();
				System.GC.Collect ();
		}

		private System.Collections.IEnumerator LoadSceneAsync ()
		{
				asyncLoading = Application.LoadLevelAsync (targetScene);
				slider.value = 0;
				while (!asyncLoading.isDone) {
						yield return 0;
						// Unity reports async progress up to 0.9 before activation, so dividing by
						// 0.9 maps that onto the full bar. For example, a progress of 0.45 shows
						// 0.5.
						slider.value = asyncLoading.progress / 0.9f;
				}
				
		}

		public static void LoadScene (string name)
		{
				targetScene = name;

				Application.LoadLevel (LOADING_SCENE);

		}
}
