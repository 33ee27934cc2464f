/*
 * Tests Platform's static calls and its store callbacks against UnityHost.Activity, which records
 * each call by name and can shift the server clock with ServerTimeOffset. StartPlatform builds the
 * Platform, the audio and the back listener that these calls need. Daily reward state is read with
 * GetBonusCount and written with SetBonusCount.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Platform as the game calls it, on the stand-in of the game's Android activity.</summary>
public class PlatformTests : GameTest
{
	static UnityHost.AndroidActivity Activity { get { return UnityHost.Activity; } }

	static GameObject StartPlatform()
	{
		GameObject platform = new GameObject("Platform");
		platform.AddComponent<Platform>();
		BuildAudio(null);
		new GameObject("BackListener").AddComponent<m_BackListener>();
		return platform;
	}

	[Fact]
	public void The_daily_reward_gives_day_1_once_a_day_counts_down_to_midnight_and_day_2_the_next_day()
	{
		StartPlatform();
		m_DailyLoginPopUp popup = BuildDailyLogin(null);
		Transform board = popup.transform.Find("Board_Sprite");
		// Moves the server clock to 23:00 UTC today, so one hour is left to midnight and the label
		// reads 01:00:00, or a few seconds less if the clock has moved on.
		Activity.ServerTimeOffset = TimeSpan.FromHours(23) - DateTimeOffset.UtcNow.TimeOfDay;

		popup.PopupShow(null);
		Click(board, "Ok_Button");
		Assert.Equal(500, m_PlayerPrefsManager.Gold);
		Assert.Matches("^(01:00:00|00:59:5.)$", board.Find("Time_Label").GetComponent<UILabel>().text);
		Assert.True(board.Find("Grid_Parent/Day_1/Check").gameObject.activeInHierarchy);
		// A second claim on the same day pays nothing.
		Click(board, "Ok_Button");
		Assert.Equal(500, m_PlayerPrefsManager.Gold);
		Assert.Equal(0, m_PlayerPrefsManager.Gem);

		// One day later, day 2 pays 20 gems and leaves the gold at 500.
		Activity.ServerTimeOffset = TimeSpan.FromDays(1);
		popup.PopupShow(null);
		Click(board, "Ok_Button");
		Assert.Equal(500, m_PlayerPrefsManager.Gold);
		Assert.Equal(20, m_PlayerPrefsManager.Gem);
	}

	[Fact]
	public void The_daily_reward_cycles_through_seven_days_and_a_gap_still_gives_the_next_day()
	{
		StartPlatform();
		for (int day = 0; day < 8; day++)
		{
			Activity.ServerTimeOffset = TimeSpan.FromDays(day);
			// Day d expects index d % 7, so day 7 wraps back to 0. After SetBonusCount, the same
			// day reads -1.
			Assert.Equal(day % 7, Platform.GetBonusCount());
			Platform.SetBonusCount();
			Assert.Equal(-1, Platform.GetBonusCount());
		}
		// The last claim was on day 7, at index 0. Five days later on day 12 the index is 1, so
		// the gap doesn't reset the cycle.
		Activity.ServerTimeOffset = TimeSpan.FromDays(12);
		Assert.Equal(1, Platform.GetBonusCount());
	}

	[Fact]
	public void A_purchase_grants_nothing_until_the_store_reports_it()
	{
		GameObject platform = StartPlatform();

		// Billing only calls the activity. Gold and ads-free arrive only with OnPurchaseSuccess.
		Platform.Billing("coin_499");
		Assert.Equal(1, Activity.CountCalls("internalBilling"));
		Assert.Equal(0, m_PlayerPrefsManager.Gold);
		Assert.False(Platform.IsAdsFree());

		platform.SendMessage("OnPurchaseSuccess", "coin_499");
		Assert.Equal(13000, m_PlayerPrefsManager.Gold);
		Assert.True(Platform.IsAdsFree());

		// The sale pack brings sharks 1006, 3002 and 3004 to level 0, while 4006 stays at -1.
		platform.SendMessage("OnPurchaseSuccess", "sale_499");
		foreach (int shark in new[] { 1006, 3002, 3004 })
			Assert.Equal(0, m_PlayerPrefsManager.GetSharkLevel(shark));
		Assert.Equal(-1, m_PlayerPrefsManager.GetSharkLevel(4006));
	}

	[Fact]
	public void The_first_start_sets_the_first_alarm_once()
	{
		StartPlatform();
		Assert.True(m_PlayerPrefsManager.HasSetFirstAlarm);
		Assert.Equal(1, Activity.CountCalls("Lc_setNotificationAlarm"));
		Assert.True(Activity.NotificationOn);

		// The saved HasSetFirstAlarm survives the reset and reload of prefs, so a second start
		// sets no alarm.
		UnityHost.Reset();
		UnityHost.ReloadPlayerPrefs();
		StartPlatform();
		Assert.Equal(0, Activity.CountCalls("Lc_setNotificationAlarm"));
	}

	[Fact]
	public void A_once_only_analytics_event_is_sent_once()
	{
		StartPlatform();
		// The second call sends nothing; the recorded entry shows the event's arguments.
		m_Flurry.GuideStart();
		m_Flurry.GuideStart();
		Assert.Equal(1, Activity.CountCalls("flurryLogEventMap"));
		Assert.Contains("flurryLogEventMap(guide, guide, guide_start)", Activity.Calls);
	}
}
