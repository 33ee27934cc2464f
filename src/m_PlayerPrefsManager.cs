/*
 * Wraps Unity's PlayerPrefs in typed statics. Ints are stored as they are, bools as 1 or 0, and
 * dates as the string of DateTime.ToBinary. Per-shark values go under a prefix followed by the
 * shark's id. A value's default counts only while its key is absent. Init is the first-run step:
 * it stamps the first play time, whose key then marks the first run as done, and it stores the
 * starter shark's level.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's saved state over PlayerPrefs. Every getter has its default before Init runs, and
/// each value is read back under the key it is written under.
/// </summary>
public static class m_PlayerPrefsManager
{
    private const int STARTER_SHARK_ID = 1002;
    private const string FIRST_PLAY_TIME = "FirstPlayTime";

    /// <summary>
    /// Writes the first-run state once; later runs keep what is saved.
    /// </summary>
    public static void Init()
    {
        // The first play time is written in this same block, so its key also serves as the
        // first-run flag, and the block runs only once until the prefs are cleared.
        if (!PlayerPrefs.HasKey(FIRST_PLAY_TIME))
        {
            SetDate(FIRST_PLAY_TIME, DateTime.Now);
            // Writes back what the getter answers, which is 0 on a new install because no level is
            // saved yet. From then on the starter shark's ownership is stored rather than implied
            // only by the default.
            SetSharkLevel(STARTER_SHARK_ID, GetSharkLevel(STARTER_SHARK_ID));
        }
    }

    /// <summary>
    /// Each setter writes at once through PlayerPrefs. The getter's second argument is only the
    /// answer for a missing key and is never written.
    /// </summary>
    public static int Gold { get { return PlayerPrefs.GetInt("Gold", 0); } set { PlayerPrefs.SetInt("Gold", value); } }
    public static int Gem { get { return PlayerPrefs.GetInt("Gem", 0); } set { PlayerPrefs.SetInt("Gem", value); } }
    public static int MaxCoins { get { return PlayerPrefs.GetInt("MaxCoins", 0); } set { PlayerPrefs.SetInt("MaxCoins", value); } }
    public static int lastChoiceSharkIndex { get { return PlayerPrefs.GetInt("lastChoiceSharkIndex", 0); } set { PlayerPrefs.SetInt("lastChoiceSharkIndex", value); } }

    /// <summary>
    /// Sound is on until the player turns it off.
    /// </summary>
    public static bool isAudioOpen { get { return GetBool("isAudioOpen", true); } set { SetBool("isAudioOpen", value); } }
    public static bool HasRate { get { return GetBool("HasRate", false); } set { SetBool("HasRate", value); } }
    public static bool HasClickMoreGame { get { return GetBool("HasClickMoreGame", false); } set { SetBool("HasClickMoreGame", value); } }
    public static bool HasSetFirstAlarm { get { return GetBool("HasSetFirstAlarm", false); } set { SetBool("HasSetFirstAlarm", value); } }

    // true: the sale push is still allowed
    public static bool SalePushDay_1_Time_1 { get { return GetBool("SalePushDay_1_Time_1", true); } set { SetBool("SalePushDay_1_Time_1", value); } }
    public static bool SalePushDay_1_Time_2 { get { return GetBool("SalePushDay_1_Time_2", true); } set { SetBool("SalePushDay_1_Time_2", value); } }
    public static bool SalePushDay2 { get { return GetBool("SalePushDay2", true); } set { SetBool("SalePushDay2", value); } }
    public static bool SalePushDay3 { get { return GetBool("SalePushDay3", true); } set { SetBool("SalePushDay3", value); } }
    public static bool SalePushDay4 { get { return GetBool("SalePushDay4", true); } set { SetBool("SalePushDay4", value); } }

    // true: the tutorial step is still to show
    public static bool Guide_StartShow { get { return GetBool("Guide_StartShow", true); } set { SetBool("Guide_StartShow", value); } }
    public static bool Guide_SceneSelect { get { return GetBool("Guide_SceneSelect", true); } set { SetBool("Guide_SceneSelect", value); } }
    public static bool Guide_Upgrade { get { return GetBool("Guide_Upgrade", true); } set { SetBool("Guide_Upgrade", value); } }
    public static bool Guide_Move { get { return GetBool("Guide_Move", true); } set { SetBool("Guide_Move", value); } }
    public static bool Guide_Attack { get { return GetBool("Guide_Attack", true); } set { SetBool("Guide_Attack", value); } }
    public static bool Guide_LockRush { get { return GetBool("Guide_LockRush", true); } set { SetBool("Guide_LockRush", value); } }
    public static bool Guide_SpeedUp { get { return GetBool("Guide_SpeedUp", true); } set { SetBool("Guide_SpeedUp", value); } }
    public static bool Guide_LoseHp { get { return GetBool("Guide_LoseHp", true); } set { SetBool("Guide_LoseHp", value); } }

    /// <summary>
    /// There is no setter, so only Init stores this value. Before that, each read answers the
    /// current time, so two reads differ.
    /// </summary>
    public static DateTime FirstPlayTime { get { return GetDate(FIRST_PLAY_TIME, DateTime.Now); } }
    /// <summary>
    /// MinValue stands for never set.
    /// </summary>
    public static DateTime FirstAlarmTime { get { return GetDate("FirstAlarmTime", DateTime.MinValue); } set { SetDate("FirstAlarmTime", value); } }
    public static DateTime LastGreatSharkShowTime { get { return GetDate("LastGreatSharkShowTime", DateTime.MinValue); } set { SetDate("LastGreatSharkShowTime", value); } }

    /// <summary>
    /// -1 not owned, 0..8 upgradable, 9 the top; only the starter shark is owned from the start.
    /// </summary>
    public static int GetSharkLevel(int sharkId)
    {
        // For example, shark 1002 reads the key "SharkLevel_1002" and defaults to 0. Any other id
        // without a saved key reads -1, not owned.
        return PlayerPrefs.GetInt("SharkLevel_" + sharkId, sharkId == STARTER_SHARK_ID ? 0 : -1);
    }

    public static void SetSharkLevel(int sharkId, int level)
    {
        PlayerPrefs.SetInt("SharkLevel_" + sharkId, level);
    }

    public static bool GetWillShowUnlockPopup(int sharkId)
    {
        return GetBool("WillShowUnlockPopup_" + sharkId, false);
    }

    public static void SetWillShowUnlockPopup(int sharkId, bool willShow)
    {
        SetBool("WillShowUnlockPopup_" + sharkId, willShow);
    }

    public static bool GetBool(string key, bool defaultValue)
    {
        // Any nonzero stored int reads as true, not only 1.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    /// <summary>
    /// Stored as DateTime.ToBinary, which reads back to the same instant and kind.
    /// </summary>
    private static DateTime GetDate(string key, DateTime defaultValue)
    {
        long binary;
        // An empty or unparsable string falls back to the default, as a missing key does.
        return long.TryParse(PlayerPrefs.GetString(key, ""), out binary) ? DateTime.FromBinary(binary) : defaultValue;
    }

    private static void SetDate(string key, DateTime value)
    {
        PlayerPrefs.SetString(key, value.ToBinary().ToString());
    }
}
