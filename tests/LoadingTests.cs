/*
 * LoadScene must pass through LoadingScene, stay there for the first 26 frames while the black
 * board fades, and then load the target while the slider fills. The loading builder sets the
 * board's alpha tween to factor 1 and keeps the slider. The GameScene_2 builder only raises a
 * flag, so the test sees when the target loads and which values the bar took, including 0.5 and a
 * final 1.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LoadingTests : GameTest
{
	[Fact]
	public void LoadScene_goes_through_the_loading_scene_whose_fade_in_starts_the_load_with_the_bar_following()
	{
		UISlider slider = null;
		UnityHost.SetSceneBuilder("LoadingScene", () =>
		{
			Transform ui = new GameObject("UI Root").transform;
			m_BlackBoardUI board = BuildBlackBoard(ui);
			board.transform.Find("TweenAlpha").GetComponent<TweenAlpha>().tweenFactor = 1f;
			GameObject loading = new GameObject("Loading");
			loading.SetActive(false);
			slider = Make<UISlider>("SliderBackGround", loading.transform);
			loading.AddComponent<m_LoadingManager>();
			loading.SetActive(true);
		});
		bool gameSceneBuilt = false;
		UnityHost.SetSceneBuilder("GameScene_2", () => gameSceneBuilt = true);

		m_LoadingManager.LoadScene("GameScene_2");
		Frames(1);
		Assert.Equal("LoadingScene", Application.loadedLevelName);
		Frames(25);
		Assert.Equal("LoadingScene", Application.loadedLevelName);

		var bar = new List<float>();
		for (int i = 0; i < 40 && !gameSceneBuilt; i++)
		{
			Frames(1);
			bar.Add(slider.value);
		}
		Assert.True(gameSceneBuilt);
		Assert.Equal("GameScene_2", Application.loadedLevelName);
		Assert.Contains(0.5f, bar);
		Assert.Equal(1f, bar[bar.Count - 1]);
	}
}
