/*
 * Menu tests built on MenuScene, one class per area: main layers and quit popup, level select,
 * shark select, settings, sale offer and shop. Most of them set LastGreatSharkShowTime to now
 * before BuildMenu. They then click through with Click and Escape, wait about 40 frames for a
 * layer change and 50 for a shark page, and check which layers are active and what the save and
 * the host's Activity recorded.
 */
using UnityEngine;
using Xunit;

public class MenuTests : MenuScene
{
	[Fact]
	public void Start_Level_and_Back_walk_the_menu_layers_behind_the_fade_and_Escape_opens_the_quit_popup()
	{
		m_PlayerPrefsManager.LastGreatSharkShowTime = System.DateTime.Now;
		BuildMenu();
		// 100 frames (2 s) let the opening settle before the layers are checked.
		Frames(100);
		Assert.True(Shown("Main_UI"));
		Assert.False(Shown("Select_UI"));

		Click(ui, "Main_UI/Start_Button");
		// Escape pressed during the 40-frame transition must not undo it: Select_UI still ends up
		// shown.
		Escape();
		Frames(40);
		Assert.True(Shown("Select_UI"));
		Assert.False(Shown("Main_UI"));

		Click(ui, "Select_UI/Level_1");
		Frames(40);
		Assert.True(Shown("Shark_UI"));
		Assert.False(Shown("Select_UI"));

		Click(ui, "Back_Button");
		Frames(40);
		Assert.True(Shown("Select_UI"));
		// Backing out of the level select returns to Main_UI with Back_Button hidden and the daily
		// login popup open.
		Escape();
		Frames(40);
		Assert.True(Shown("Main_UI"));
		Assert.False(Shown("Back_Button"));
		Assert.True(Shown("DailyLogin_Popup"));

		// Escape closes the daily login popup first, and only the next Escape opens the quit popup
		// over Main_UI.
		Escape();
		Assert.False(Shown("DailyLogin_Popup"));
		Escape();
		Assert.True(Shown("Quit_PopUp"));
		Assert.True(Shown("Main_UI"));
		Click(ui, "Quit_PopUp/Down/No_Button");
		Assert.False(Shown("Quit_PopUp"));
	}

	[Fact]
	public void Returning_to_the_menu_finds_its_shark_model_again_instead_of_making_another()
	{
		m_PlayerPrefsManager.LastGreatSharkShowTime = System.DateTime.Now;
		BuildMenu();
		Frames(2);
		// Two trips from Main_UI to the level select and back must leave exactly one model under
		// Model_Parent.
		for (int i = 0; i < 2; i++)
		{
			Click(ui, "Main_UI/Start_Button");
			Frames(40);
			Click(ui, "Back_Button");
			Frames(40);
		}
		Assert.True(Shown("Main_UI"));
		Assert.Equal(1, Layer("Main_UI/Model_Parent").childCount);
	}

	[Fact]
	public void With_a_full_screen_ad_ready_the_quit_popup_waits_for_the_ad_to_close_and_No_hides_it()
	{
		m_PlayerPrefsManager.LastGreatSharkShowTime = System.DateTime.Now;
		BuildMenu();
		TweenPosition upper = Layer("Quit_PopUp/Upper").GetComponent<TweenPosition>();
		// from is moved to y 400 so the positions before and after the slide can be told apart.
		upper.from = new Vector3(0, 400, 0);
		Frames(100);
		// With a full-screen ad ready, Escape shows the ad and keeps the quit popup's upper half
		// at its from position.
		UnityHost.Activity.FullScreenReady = true;
		Escape();
		Frames(30);
		Assert.True(Shown("Quit_PopUp"));
		Assert.True(UnityHost.Activity.FullScreenShowing);
		Assert.Equal(upper.from, upper.transform.localPosition);

		// The platform message for the ad closing lets the slide reach upper.to and leaves
		// Platform.onFullSCreenExitClosed null.
		GameObject.Find("Platform").SendMessage("HideFullScreenSmallFromAndroid");
		Frames(100);
		Assert.Equal(upper.to, upper.transform.localPosition);
		Assert.Null(Platform.onFullSCreenExitClosed);

		// No hides the popup and the ad together.
		Click(ui, "Quit_PopUp/Down/No_Button");
		Assert.False(Shown("Quit_PopUp"));
		Assert.False(UnityHost.Activity.FullScreenShowing);
	}
}

public class LevelSelectTests : MenuScene
{
	[Fact]
	public void Level_1_always_leads_on_and_level_2_opens_once_a_shark_from_1006_is_owned()
	{
		m_PlayerPrefsManager.LastGreatSharkShowTime = System.DateTime.Now;
		BuildMenu();
		Frames(2);
		Click(ui, "Main_UI/Start_Button");
		Frames(40);
		// With no 1006 shark owned, only Level_2_Lock shows; clicking it keeps the level select
		// open and Level at 1.
		Assert.True(Shown("Select_UI/Level_2_Lock"));
		Assert.False(Shown("Select_UI/Level_2"));

		Click(ui, "Select_UI/Level_2_Lock");
		Frames(40);
		Assert.True(Shown("Select_UI"));
		Assert.Equal(1, m_GameData.Level);

		Click(ui, "Select_UI/Level_1");
		Frames(40);
		Assert.True(Shown("Shark_UI"));
		Assert.Equal(1, m_GameData.Level);

		// A saved level of 0 counts as owned, while -1 means not owned, as the buy test shows. The
		// level select checks again when Back returns to it.
		m_PlayerPrefsManager.SetSharkLevel(1006, 0);
		Click(ui, "Back_Button");
		Frames(40);
		Assert.True(Shown("Select_UI/Level_2"));
		Assert.False(Shown("Select_UI/Level_2_Lock"));
		Click(ui, "Select_UI/Level_2");
		Frames(40);
		Assert.True(Shown("Shark_UI"));
		Assert.Equal(2, m_GameData.Level);
	}
}

public class SharkSelectTests : MenuScene
{
	void BuildAndEnterSharkSelect()
	{
		m_PlayerPrefsManager.LastGreatSharkShowTime = System.DateTime.Now;
		BuildMenu();
		Frames(2);
		EnterSharkSelect();
	}

	string Label(string path)
	{
		return ui.Find("Shark_UI/" + path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void Paging_shows_each_shark_with_its_stats_and_lock_and_Start_loads_its_scene()
	{
		// With 1002 saved at level 2, the attack label reads index 2 of its array, and the Level_2
		// and Level_3 sprites show Level_1 and Level_2.
		m_PlayerPrefsManager.SetSharkLevel(1002, 2);
		BuildAndEnterSharkSelect();
		Data_PlayerInfo first = m_DataManager.Instance._Data_PlayerInfo[1002];
		Data_PlayerInfo second = m_DataManager.Instance._Data_PlayerInfo[1004];
		Assert.Equal(first.AttackValue[2].ToString(), Label("InfoParent/Attack_Sprite/Attack_Label"));
		Assert.Equal("Level_1", Layer("Shark_UI/InfoParent/Level_Parent/Level_Parent/Level_2").GetComponent<UISprite>().spriteName);
		Assert.Equal("Level_2", Layer("Shark_UI/InfoParent/Level_Parent/Level_Parent/Level_3").GetComponent<UISprite>().spriteName);
		// On the first shark the left arrow is hidden, and clicking it anyway must leave the page
		// unchanged.
		Assert.False(Shown("Direction/Left_Button"));
		Assert.False(Shown("Shark_UI/Lock_Panel"));

		Click(ui, "Direction/Left_Button");
		Frames(50);
		Assert.Equal(first.AttackValue[2].ToString(), Label("InfoParent/Attack_Sprite/Attack_Label"));

		Click(ui, "Direction/Right_Button");
		Frames(50);
		// The next page shows shark 1004 at index 0 of its arrays, locked, with Buy in place of
		// Select.
		Assert.Equal(second.AttackValue[0].ToString(), Label("InfoParent/Attack_Sprite/Attack_Label"));
		Assert.Equal(second.HelthValue[0].ToString(), Label("InfoParent/Health_Sprite/HP_Label"));
		Assert.Equal(second.Speed.ToString(), Label("InfoParent/Speed_Sprite/Speed_Label"));
		Assert.True(Shown("Shark_UI/Lock_Panel"));
		Assert.True(Shown("Shark_UI/Buy_Button"));
		Assert.False(Shown("Shark_UI/Select_Button"));
		Assert.True(Shown("Direction/Left_Button"));

		Click(ui, "Direction/Left_Button");
		Frames(50);
		Assert.False(Shown("Shark_UI/Lock_Panel"));
		// Select stores the shark's id and level in m_GameData and moves to LoadingScene.
		Click(ui, "Shark_UI/Select_Button");
		Frames(30);
		Assert.Equal(1002, m_GameData.CurSharkID);
		Assert.Equal(2, m_GameData.CurSharkLevel);
		Assert.Equal("LoadingScene", Application.loadedLevelName);
		// Read from a new m_LoadingManager; Get's flags include Static, so a static field is found
		// this way too.
		Assert.Equal("GameScene_1", Get<string>(new m_LoadingManager(), "targetScene"));
	}

	[Fact]
	public void Buying_a_shark_takes_its_gems_and_unlocks_it_and_too_few_gems_open_the_recharge_prompt()
	{
		// 30 gems fail the first purchase and 50 pay for it, so 1004's price is above 30 and at
		// most 50.
		m_PlayerPrefsManager.Gem = 30;
		BuildAndEnterSharkSelect();
		int price = m_DataManager.Instance._Data_PlayerInfo[1004].UnLockPrite;
		Click(ui, "Direction/Right_Button");
		Frames(50);
		Click(ui, "Shark_UI/Buy_Button");
		Assert.Equal(price.ToString(), Layer("Buy_PopUp/Board/Value_Label").GetComponent<UILabel>().text);

		Click(ui, "Buy_PopUp/Board/Buy_Button");
		Assert.Equal(30, m_PlayerPrefsManager.Gem);
		Assert.True(Shown("Shop/Skipper"));
		// A failed purchase leaves the gems and level -1 and opens the Shop's recharge Skipper.
		Assert.Equal(-1, m_PlayerPrefsManager.GetSharkLevel(1004));

		m_PlayerPrefsManager.Gem = 50;
		Click(ui, "Buy_PopUp/Board/Buy_Button");
		Assert.Equal(50 - price, m_PlayerPrefsManager.Gem);
		Assert.Equal(0, m_PlayerPrefsManager.GetSharkLevel(1004));
		Assert.True(Shown("Unlock_PopUp"));
		Assert.True(Layer("Unlock_PopUp/Board/Model_Parent").GetChild(0).gameObject.activeInHierarchy);
		Assert.False(Shown("Buy_PopUp"));
		Assert.False(Shown("Shark_UI/Lock_Panel"));
	}

	[Fact]
	public void Upgrading_takes_the_gold_and_raises_the_level_and_level_9_marks_the_next_sharks_unlock()
	{
		// 100 gold is too little for the first upgrade: gold and level 0 stay, and the Skipper
		// opens.
		m_PlayerPrefsManager.Gold = 100;
		BuildAndEnterSharkSelect();
		Data_PlayerInfo info = m_DataManager.Instance._Data_PlayerInfo[1002];

		Click(ui, "Shark_UI/Upgrade_Button");
		Click(ui, "Property_PopUp/Property_Back/Yes_Button");
		Assert.Equal(100, m_PlayerPrefsManager.Gold);
		Assert.Equal(0, m_PlayerPrefsManager.GetSharkLevel(1002));
		Assert.True(Shown("Shop/Skipper"));
		Click(ui, "Shop/Skipper/Close_Button");

		// The property popup stayed open, so Yes can be pressed again once the gold is raised;
		// UpgradePrice[0] is the cost from level 0 to 1.
		m_PlayerPrefsManager.Gold = 100000;
		Click(ui, "Property_PopUp/Property_Back/Yes_Button");
		Assert.Equal(100000 - info.UpgradePrice[0], m_PlayerPrefsManager.Gold);
		Assert.Equal(1, m_PlayerPrefsManager.GetSharkLevel(1002));
		Frames(50);
		Assert.Equal(info.AttackValue[1].ToString(), Label("InfoParent/Attack_Sprite/Attack_Label"));
		Assert.Equal("Level_1", Layer("Shark_UI/InfoParent/Level_Parent/Level_Parent/Level_1").GetComponent<UISprite>().spriteName);

		// From level 8, one upgrade reaches 9, which marks 1004's unlock popup and hides
		// Upgrade_Button.
		m_PlayerPrefsManager.SetSharkLevel(1002, 8);
		Click(ui, "Shark_UI/Upgrade_Button");
		Click(ui, "Property_PopUp/Property_Back/Yes_Button");
		Assert.Equal(9, m_PlayerPrefsManager.GetSharkLevel(1002));
		Assert.True(m_PlayerPrefsManager.GetWillShowUnlockPopup(1004));
		Assert.False(Shown("Shark_UI/Upgrade_Button"));
	}
}

public class SettingsTests : MenuScene
{
	[Fact]
	public void Settings_switch_sound_and_notifications_and_credits_close_one_layer_at_a_time()
	{
		BuildMenu();
		Frames(100);
		// BGM is one of the AudioSources that BuildAudio created.
		AudioSource music = GameObject.Find("BGM").GetComponent<AudioSource>();
		Assert.True(music.isPlaying);

		Click(ui, "Main_UI/Setting_Button");
		Assert.True(Shown("Pause_PopUp"));
		// Sound_Button flips isAudioOpen and stops or restarts the BGM along with it.
		Click(ui, "Pause_PopUp/Options/Sound_Button");
		Assert.False(m_PlayerPrefsManager.isAudioOpen);
		Assert.False(music.isPlaying);
		Click(ui, "Pause_PopUp/Options/Sound_Button");
		Assert.True(m_PlayerPrefsManager.isAudioOpen);
		Assert.True(music.isPlaying);

		// Notification_Button flips the host's notification flag and moves Foward_Sprite to x -20
		// when turning it off.
		Click(ui, "Pause_PopUp/Options/Notification_Button");
		Assert.False(UnityHost.Activity.NotificationOn);
		Assert.Equal(new Vector3(-20, 0, 0), Layer("Pause_PopUp/Options/Notification_Button/Foward_Sprite").localPosition);
		Click(ui, "Pause_PopUp/Options/Notification_Button");
		Assert.True(UnityHost.Activity.NotificationOn);

		Click(ui, "Pause_PopUp/Options/Credit_Button");
		Assert.True(Shown("Credits_PopUp"));
		Click(ui, "Credits_PopUp/BackBoard/Close_Button");
		Assert.False(Shown("Credits_PopUp"));
		Assert.True(Shown("Pause_PopUp"));
		Click(ui, "Pause_PopUp/Options/Credit_Button");
		// Each Escape closes only the top layer: credits, then settings. Only a third press, with
		// nothing else open, brings up the quit popup.
		Escape();
		Assert.False(Shown("Credits_PopUp"));
		Assert.True(Shown("Pause_PopUp"));
		Escape();
		Assert.False(Shown("Pause_PopUp"));
		Assert.False(Shown("Quit_PopUp"));
		Escape();
		Assert.True(Shown("Quit_PopUp"));
	}
}

public class SaleTests : MenuScene
{
	void BackToMenu()
	{
		// Two Back presses go from Shark_UI to the level select and then to Main_UI, 40 frames
		// each.
		Click(ui, "Back_Button");
		Frames(40);
		Click(ui, "Back_Button");
		Frames(40);
	}

	static void FirstPlayedDaysAgo(int days)
	{
		// Saves the first-play time as DateTime.ToBinary text under FirstPlayTime, the given
		// number of days before now.
		PlayerPrefs.SetString("FirstPlayTime", System.DateTime.Now.AddDays(-days).ToBinary().ToString());
	}

	[Fact]
	public void The_offer_pushes_by_its_day_schedule_shows_package_1_then_2_and_never_after_three_days()
	{
		m_PlayerPrefsManager.Guide_Upgrade = false;
		m_PlayerPrefsManager.LastGreatSharkShowTime = System.DateTime.Now;
		FirstPlayedDaysAgo(0);
		BuildMenu();
		Frames(2);
		EnterSharkSelect();
		// On day 0, entering shark select pushes the 4.99 package, and Buy sends
		// internalBilling(sale_499) to the host.
		Assert.True(Shown("Sale_Popup"));
		Assert.Equal("Sale_4.99", Layer("Sale_Popup/Board_Back/Buy_Button/Price_Sprite").GetComponent<UISprite>().spriteName);
		Click(ui, "Sale_Popup/Board_Back/Buy_Button");
		Assert.Contains("internalBilling(sale_499)", UnityHost.Activity.Calls);
		Click(ui, "Sale_Popup/Board_Back/Close_Button");

		m_PlayerPrefsManager.SetSharkLevel(3004, 0);
		BackToMenu();
		EnterSharkSelect();
		// hasPushSalePopup stays set after a push, so this visit shows nothing.
		Assert.False(Shown("Sale_Popup"));

		// With the flag cleared and 3004 marked owned, the next push shows the 19.99 package.
		m_MainUI.hasPushSalePopup = false;
		BackToMenu();
		EnterSharkSelect();
		Assert.True(Shown("Sale_Popup"));
		Assert.Equal("Sale_19.99", Layer("Sale_Popup/Board_Back/Buy_Button/Price_Sprite").GetComponent<UISprite>().spriteName);
		Click(ui, "Sale_Popup/Board_Back/Buy_Button");
		Assert.Contains("internalBilling(sale_1999)", UnityHost.Activity.Calls);
		Click(ui, "Sale_Popup/Board_Back/Close_Button");

		// One day after first play the offer still pushes; three days after, with SalePushDay4
		// set, it does not.
		FirstPlayedDaysAgo(1);
		BackToMenu();
		EnterSharkSelect();
		Assert.True(Shown("Sale_Popup"));
		Click(ui, "Sale_Popup/Board_Back/Close_Button");

		FirstPlayedDaysAgo(3);
		m_PlayerPrefsManager.SalePushDay4 = true;
		BackToMenu();
		EnterSharkSelect();
		Assert.False(Shown("Sale_Popup"));
	}
}

public class ShopTests : MenuScene
{
	[Fact]
	public void The_shop_shows_the_balances_bills_a_pack_unpaid_masks_the_video_and_closes_back()
	{
		m_PlayerPrefsManager.Gold = 1200;
		m_PlayerPrefsManager.Gem = 34;
		m_PlayerPrefsManager.LastGreatSharkShowTime = System.DateTime.Now;
		BuildMenu();
		Frames(2);
		EnterSharkSelect();

		// GetMoney opens the shop on the gem page and hides the shark select's balance.
		Click(ui, "Shark_UI/Gold_Parent/GetMoney_Button");
		Assert.True(Shown("Shop/Shop_Panel/Shop_Tween/Gem_Parent"));
		Assert.False(Shown("Shark_UI/Gold_Parent"));
		Assert.Equal("1200", Layer("Shop/Shop_Panel/Gold_Sprite/Value_Label").GetComponent<UILabel>().text);
		Assert.Equal("34", Layer("Shop/Shop_Panel/Gem_Sprite/Value_Label").GetComponent<UILabel>().text);
		Assert.True(Shown("Shop/Shop_Panel/Shop_Tween/UnityAds_Button/Mask"));

		Click(ui, "Shop/Shop_Panel/Shop_Tween/Shop_Back/Coins_Button");
		Assert.True(Shown("Shop/Shop_Panel/Shop_Tween/Gold_Parent"));
		Assert.False(Shown("Shop/Shop_Panel/Shop_Tween/Gem_Parent"));
		// A pack click only calls the host's billing, so gold stays at 1200.
		Click(ui, "Shop/Shop_Panel/Shop_Tween/Gold_Parent/Gold_1/Buy_Button");
		Assert.Contains("internalBilling(coin_499)", UnityHost.Activity.Calls);
		Assert.Equal(1200, m_PlayerPrefsManager.Gold);

		// The mask goes away once VideoReady is set and the platform gets UnityAdsReady.
		UnityHost.Activity.VideoReady = true;
		GameObject.Find("Platform").SendMessage("UnityAdsReady");
		Assert.False(Shown("Shop/Shop_Panel/Shop_Tween/UnityAds_Button/Mask"));

		Click(ui, "Shop/Shop_Panel/Back_Button");
		Assert.False(Shown("Shop/Shop_Panel"));
		Assert.True(Shown("Shark_UI/Gold_Parent"));
		Assert.True(Shown("Shark_UI"));

		// Called with false, the Skipper shows the gems sprite, and its Recharge button opens the
		// shop on the gem page.
		m_MonoSingleton<m_ShopManager>.Instance.ShowRechargeSkipper(false);
		Assert.Equal("gems", Layer("Shop/Skipper/Currency_Sprite").GetComponent<UISprite>().spriteName);
		Click(ui, "Shop/Skipper/Recharge_Button");
		Assert.True(Shown("Shop/Shop_Panel/Shop_Tween/Gem_Parent"));
		Assert.False(Shown("Shop/Shop_Panel/Shop_Tween/Gold_Parent"));
	}
}
