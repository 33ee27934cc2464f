/*
 * Each test drives game components through the UnityHost harness and steps frames with Frames,
 * then checks the visible result. Detect sets the memory sizes and device model on the host and
 * clears QualityManager's cached flag, so the next read of CurrentQuality is computed again from
 * those values. SceneFor builds a scene while it is inactive, so m_SceneHide only starts after its
 * board fields are set, and it then needs one frame for that start-up to act. The quality test
 * changes shared static state, so its finally block puts the memory back and clears both cached
 * values for later tests.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Quality, pools, screen fitting, effects and sound, the screenshot and the test cheat.</summary>
public class PartsTests : GameTest
{
	/// <summary>
	/// Sets memory and model, clears the cached flag and returns the freshly computed quality; the
	/// test calls it several times in a row and expects a different answer each time.
	/// </summary>
	static Quality Detect(int systemMemory, int graphicsMemory, string model = "Stand-in Phone")
	{
		UnityHost.SetMemory(systemMemory, graphicsMemory);
		UnityHost.Activity.Model = model;
		// Without this reset, CurrentQuality would keep returning the value detected by the first
		// call.
		QualityManager.hasInit = false;
		return QualityManager.CurrentQuality;
	}

	/// <summary>
	/// Writes -1 into m_GameManager's private static refreshRatio by reflection; the test expects
	/// REFRESH_RATIO to be worked out again from the current quality once the field holds -1.
	/// </summary>
	static void ForgetRefreshRatio()
	{
		typeof(m_GameManager).GetField("refreshRatio", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, -1f);
	}

	/// <summary>
	/// The root stays inactive while the children and the component are added, because Unity runs
	/// Awake only when the object becomes active, and by then blackBoard and whiteBoard are filled
	/// in.
	/// </summary>
	static m_SceneHide SceneFor()
	{
		GameObject scene = new GameObject("Scene");
		scene.SetActive(false);
		foreach (string part in new[] { "CombinedObj/2_Normal", "CombinedObj/3_Close", "Scene_Bubble", "waterPlane_Up" })
			Make(part, scene.transform);
		// Starts inactive so that, at Low quality, the check that it became active shows the
		// component switched it on.
		Make("Daylight Simple Water_Up", scene.transform).SetActive(false);
		m_SceneHide hide = scene.AddComponent<m_SceneHide>();
		Set(hide, "blackBoard", Make("BlackBoard", scene.transform));
		Set(hide, "whiteBoard", Make("WhiteBoard", scene.transform));
		scene.SetActive(true);
		Frames(1);
		return hide;
	}

	/// <summary>
	/// With graphics memory at 512, system memory 256, 400, 800 and 1024 give Worst, Low, Medium
	/// and High. Graphics memory of 200 drops 1024 to Medium, and the listed model name gives Worst
	/// whatever the memory.
	/// </summary>
	[Fact]
	public void Memory_picks_the_quality_that_decides_the_fish_count_and_the_scene_parts()
	{
		new GameObject("Platform").AddComponent<Platform>();
		try
		{
			Assert.Equal(Quality.Worst, Detect(256, 512));
			Assert.Equal(Quality.Low, Detect(400, 512));
			Assert.Equal(Quality.Medium, Detect(800, 512));
			Assert.Equal(Quality.High, Detect(1024, 512));
			Assert.Equal(Quality.Medium, Detect(1024, 200));
			Assert.Equal(Quality.Worst, Detect(1024, 512, "GT-P5110"));
			// The last Detect left the quality at Worst, so the ratio computed again here is the
			// one the test expects for Worst.
			ForgetRefreshRatio();
			Assert.Equal(0.4f, m_GameManager.REFRESH_RATIO);

			// At Worst, neither combined layer can be found in the built scene any more.
			Transform worst = SceneFor().transform;
			Assert.Null(worst.Find("CombinedObj/2_Normal"));
			Assert.Null(worst.Find("CombinedObj/3_Close"));

			// Low keeps the normal layer but not the close one, turns off the bubbles, the upper
			// water plane and the black board, and turns on the other water object.
			Detect(400, 512);
			Transform low = SceneFor().transform;
			Assert.NotNull(low.Find("CombinedObj/2_Normal"));
			Assert.Null(low.Find("CombinedObj/3_Close"));
			Assert.False(low.Find("Scene_Bubble").gameObject.activeInHierarchy);
			Assert.False(low.Find("waterPlane_Up").gameObject.activeInHierarchy);
			Assert.True(low.Find("Daylight Simple Water_Up").gameObject.activeInHierarchy);
			Assert.False(low.Find("BlackBoard").gameObject.activeInHierarchy);

			// High keeps the close layer and leaves the upper water plane active.
			Detect(1024, 512);
			Transform high = SceneFor().transform;
			Assert.NotNull(high.Find("CombinedObj/3_Close"));
			Assert.True(high.Find("waterPlane_Up").gameObject.activeInHierarchy);
		}
		finally
		{
			// Restores the host memory and clears both cached values, so later tests detect the
			// quality again instead of reusing this test's last result.
			UnityHost.SetMemory(1024, 256);
			QualityManager.hasInit = false;
			ForgetRefreshRatio();
		}
	}

	/// <summary>
	/// The blood pool hands out an inactive object before it creates a new one. The arrow pool
	/// first takes children that already exist under its parent, then instantiates more under that
	/// parent, and after ResetPool it reuses them all.
	/// </summary>
	[Fact]
	public void A_returned_object_is_reused_before_a_new_one_is_made()
	{
		GameObject blood = new GameObject("Blood_Npc");
		blood.AddComponent<ParticleSystem>();
		blood.AddComponent<PoolObj_Blood>();
		UnityHost.RegisterResource("Prefabs/Blood_Npc", blood);
		// Empties the pools held by the singleton so objects from earlier tests don't take part.
		PoolManager.Instance.ClearPools();
		BloodPool pool = PoolManager.Instance.GetBloodPool();

		PoolObj_Blood first = pool.GetGameObject();
		Assert.True(first.GetComponent<ParticleSystem>().isPlaying);
		// The effect is still active after 190 frames and inactive by 210, so it gives itself back
		// to the pool within that window.
		Frames(190);
		Assert.True(first.gameObject.activeInHierarchy);
		Frames(20);
		Assert.False(first.gameObject.activeInHierarchy);
		// The returned object comes back first and is active again.
		Assert.Same(first, pool.GetGameObject());
		Assert.True(first.gameObject.activeInHierarchy);
		// While the first object is in use, a second request has to create another one.
		Assert.NotSame(first, pool.GetGameObject());

		UnityHost.RegisterResource("Prefabs/Arrow_0", new GameObject("Arrow_0"));
		Transform arrows = new GameObject("Arrows").transform;
		Make("Arrow_A", arrows);
		// Arrow_A is already a child of arrows, so the first GetObj returns it and the second has
		// to instantiate from Prefabs/Arrow_0.
		Qte_ArrowPool arrowPool = new Qte_ArrowPool(arrows);
		GameObject spare = arrowPool.GetObj();
		GameObject made = arrowPool.GetObj();
		Assert.Same(arrows.Find("Arrow_A").gameObject, spare);
		Assert.Same(arrows, made.transform.parent);
		arrowPool.ResetPool();
		// active is Unity's older flag for the object's own active state.
		Assert.False(spare.active);
		Assert.False(made.active);
		arrowPool.GetObj();
		arrowPool.GetObj();
		// After the reset, two requests reuse both existing arrows, so no third child is created.
		Assert.Equal(2, arrows.childCount);
		Assert.True(spare.active && made.active);
	}

	/// <summary>
	/// Built inactive so _AdapterType is set before m_UIAdapter starts. It sits at local position
	/// (100, 50, 0), so the tests can see whether its position is scaled.
	/// </summary>
	static Transform Widget(Transform root, string name, m_UIAdapter.AdapterTypes type)
	{
		GameObject widget = Make(name, root);
		widget.SetActive(false);
		widget.transform.localPosition = new Vector3(100, 50, 0);
		Set(widget.AddComponent<m_UIAdapter>(), "_AdapterType", type);
		widget.SetActive(true);
		return widget.transform;
	}

	static void UiFor(int width, int height, out Transform full, out Transform shrink)
	{
		// Clears the host before sizing the screen, so each call starts from a fresh scene with
		// one UI root, a game manager and two widgets.
		UnityHost.Reset();
		UnityHost.SetScreen(width, height);
		Transform ui = new GameObject("UI Root").transform;
		ui.gameObject.AddComponent<UIRoot>();
		new GameObject("GameManager").AddComponent<m_GameManager>();
		full = Widget(ui, "Full", m_UIAdapter.AdapterTypes.FullScreen);
		shrink = Widget(ui, "Shrink", m_UIAdapter.AdapterTypes.OnlyShrink);
		Frames(1);
	}

	/// <summary>
	/// On 480x960 the aspect is 480/960 = 0.5, and the expected ChangeRatio is 0.5/0.6, about
	/// 0.833. Both widget kinds scale by it, and the shrink-only widget's x of 100 moves to about
	/// 83.3. The expected UI height of 800 equals 480 / 0.6.
	/// </summary>
	[Fact]
	public void Narrower_screens_shrink_the_adapted_widgets_and_wider_ones_keep_the_shrink_only_ones()
	{
		Transform full, shrink;
		UiFor(480, 960, out full, out shrink);
		Assert.Equal(0.5f / 0.6f, m_GameManager.ChangeRatio, 4);
		Assert.Equal(m_GameManager.ChangeRatio, full.localScale.x, 4);
		Assert.Equal(m_GameManager.ChangeRatio, shrink.localScale.x, 4);
		Assert.Equal(100 * m_GameManager.ChangeRatio, shrink.localPosition.x, 3);
		Assert.Equal(800, m_GameManager.UI_HEIGHT);

		// On 480x600 the aspect is 0.8, wider than 0.6. The full-screen widget grows past 1, while
		// the shrink-only widget keeps scale 1 and x 100.
		UiFor(480, 600, out full, out shrink);
		Assert.True(full.localScale.x > 1f);
		Assert.Equal(1f, shrink.localScale.x);
		Assert.Equal(100f, shrink.localPosition.x);

		// Two children of the main camera mark the corners, 10 units in front of it. UIViewport is
		// expected to set the viewport camera's rect x to the top-left screen x divided by the
		// 480-pixel width, and to make its orthographic size equal to the rect height.
		GameObject main = new GameObject("Main Camera");
		main.tag = "MainCamera";
		main.AddComponent<Camera>();
		Transform topLeft = Make("TopLeft", main.transform).transform;
		topLeft.localPosition = new Vector3(-1, 1, 10);
		Transform bottomRight = Make("BottomRight", main.transform).transform;
		bottomRight.localPosition = new Vector3(1, -1, 10);
		GameObject viewCamera = new GameObject("ViewportCamera");
		Camera view = viewCamera.AddComponent<Camera>();
		UIViewport viewport = viewCamera.AddComponent<UIViewport>();
		viewport.topLeft = topLeft;
		viewport.bottomRight = bottomRight;
		Frames(1);
		Vector3 screenTopLeft = main.GetComponent<Camera>().WorldToScreenPoint(topLeft.position);
		Assert.Equal(screenTopLeft.x / 480f, view.rect.x, 4);
		Assert.True(view.rect.width > 0 && view.rect.height > 0);
		Assert.Equal(view.rect.height, view.orthographicSize, 4);
	}

	/// <summary>
	/// Checks, in order, the click sound, the sound-off switch, the music cross-fade, the rising
	/// gold and health-cost labels, the blood overlay fading out, and the cycling of projector
	/// textures.
	/// </summary>
	[Fact]
	public void Effects_sound_only_while_sound_is_on_music_cross_fades_and_floating_labels_hide()
	{
		Transform ui = new GameObject("UI Root").transform;
		m_AudioManager audio = BuildAudio(null);
		AudioClip menu = new AudioClip(), water = new AudioClip();
		Set(audio, "menu", menu);
		Set(audio, "water", water);
		GameObject button = Make("Button", ui);
		// In this test, registering a handler is what makes a press play the audio manager's
		// Button source.
		UIEventListener.Get(button).RegisterDynamicBtn(b => { });
		AudioSource click = audio.transform.Find("Button").GetComponent<AudioSource>();
		button.SendMessage("OnPress", true);
		Assert.True(click.isPlaying);
		click.Stop();
		// With sound off, neither the press nor the gold effect plays anything.
		audio.IsSoundOn = false;
		button.SendMessage("OnPress", true);
		audio.PlayGoldEffect();
		Assert.False(click.isPlaying);
		Assert.False(audio.transform.Find("Others").GetComponent<AudioSource>().isPlaying);
		audio.IsSoundOn = true;

		AudioSource music = audio.transform.Find("BGM").GetComponent<AudioSource>();
		// Menu music is in place after 110 frames. Twenty-five frames after switching to Water,
		// the old clip is still on at under 0.6 volume. After 100 more frames, the Water clip
		// plays at full volume.
		audio.ChangeMainBgm(m_AudioManager.MainBgm.Menu);
		Frames(110);
		Assert.Same(menu, music.clip);
		audio.ChangeMainBgm(m_AudioManager.MainBgm.Water);
		Frames(25);
		Assert.Same(menu, music.clip);
		Assert.True(music.volume < 0.6f);
		Frames(100);
		Assert.Same(water, music.clip);
		Assert.Equal(1f, music.volume);
		Assert.True(music.isPlaying);

		// The pool's single label starts inactive.
		GameObject gold = Make("GoldPool", ui);
		GameObject label = Make("GoldLabel_0", gold.transform);
		label.AddComponent<UILabel>();
		Tween<TweenScale>("GoldLabel_0", gold.transform);
		label.AddComponent<m_GoldEffect>();
		label.SetActive(false);
		gold.AddComponent<GoldPool>();
		GameObject cost = Make("HpCost_Label", ui);
		cost.AddComponent<UILabel>();
		Tween<TweenScale>("HpCost_Label", ui);
		m_HealthCost health = cost.AddComponent<m_HealthCost>();
		cost.SetActive(false);

		// The gold label gets a plus sign, the health cost shows the bare number. Both rise above
		// y 50 within 25 frames and are hidden by frame 55.
		GoldPool.Instance.ShowGoldEffect(12);
		health.LabelShow(7);
		Assert.Equal("+12", label.GetComponent<UILabel>().text);
		Assert.Equal("7", cost.GetComponent<UILabel>().text);
		Frames(25);
		Assert.True(label.transform.localPosition.y > 50f);
		Assert.True(cost.transform.localPosition.y > 50f);
		Frames(30);
		Assert.False(label.activeInHierarchy);
		Assert.False(cost.activeInHierarchy);

		MeshRenderer screen = Make<MeshRenderer>("Blood_Effect", ui);
		m_BloodEffect blood = screen.gameObject.AddComponent<m_BloodEffect>();
		// The overlay's _CurAlpha starts at 1 and reaches 0 within 12 frames.
		blood.StartBloodEffect();
		Assert.Equal(1f, screen.material.GetFloat("_CurAlpha"));
		Frames(12);
		Assert.Equal(0f, screen.material.GetFloat("_CurAlpha"));

		GameObject shadow = new GameObject("Shadow");
		// Inactive until the frames array is assigned, so the controller starts with textures to
		// show.
		shadow.SetActive(false);
		shadow.AddComponent<Projector>().material = new Material((Shader)null);
		Texture2D[] frames = { new Texture2D(1, 1), new Texture2D(1, 1) };
		shadow.AddComponent<m_ProjectorController>().frames = frames;
		shadow.SetActive(true);
		// The shadow texture goes from the first frame to the second and back to the first,
		// checked every 4 frames after the first 5.
		Frames(5);
		Assert.Same(frames[0], shadow.GetComponent<Projector>().material.GetTexture("_ShadowTex"));
		Frames(4);
		Assert.Same(frames[1], shadow.GetComponent<Projector>().material.GetTexture("_ShadowTex"));
		Frames(4);
		Assert.Same(frames[0], shadow.GetComponent<Projector>().material.GetTexture("_ShadowTex"));
	}

	[Fact]
	public void A_screenshot_is_written_as_a_png_and_its_path_handed_on()
	{
		Platform platform = new GameObject("Platform").AddComponent<Platform>();
		string path = null;
		// The path stays null until a frame has passed. It must then lie under persistentDataPath,
		// and the file's first four bytes must equal a fixed header.
		platform.StartCoroutine(platform.TakeScreenshot(null, p => path = p));
		Assert.Null(path);
		Frames(1);
		Assert.StartsWith(Application.persistentDataPath, path);
		byte[] png = File.ReadAllBytes(path);
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, new[] { png[0], png[1], png[2], png[3] });
		// Exactly one long toast is shown on the activity.
		Assert.Equal(1, UnityHost.Activity.CountCalls("showToastLong"));
	}

	[Fact]
	public void The_right_mouse_button_sets_the_gold_to_10000()
	{
		// One frame lets the component start; pressing mouse button 1 then sets the saved gold
		// from 0 to 10000 on the next frame.
		new GameObject("Test").AddComponent<Test>();
		Frames(1);
		Assert.Equal(0, m_PlayerPrefsManager.Gold);
		UnityHost.SetMouseButton(1, true);
		Frames(1);
		Assert.Equal(10000, m_PlayerPrefsManager.Gold);
	}
}
