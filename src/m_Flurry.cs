/*
 * Static helpers that send analytics events through Platform.FlurryLogEventMap as title, name and
 * value strings. Most guide and update events go through FlurryOnce, which stores a PlayerPrefs
 * flag keyed on all three strings, so each is logged only while that flag is unset. Play clicks
 * are counted in PlayerPrefs and logged as play1 to play40, after which they stop.
 * MissionPlayerGoToSceneSum logs on every call, with no flag.
 */
using UnityEngine;

/// <summary>
/// 辅助记录项目数据的类
/// </summary>
public class m_Flurry
{
    #region 各种类别字符串
    private const string GUIDE = "guide";
    private const string MISSION = "mission";
    private const string UPDATE = "update";
    #endregion

    #region 主动方法
    public static bool isUpgradeGuide = false;

    /// <summary>
    /// 教学开始统计
    /// </summary>
    public static void GuideStart()
    {
        FlurryOnce(GUIDE, GUIDE, "guide_start");
    }
    /// <summary>
    /// 教学跳转
    /// </summary>
    public static void GuideScene()
    {
        FlurryOnce(GUIDE, GUIDE, "guide_scene");
    }
    public static void GuideMove()
    {
        FlurryOnce(GUIDE, GUIDE, "guide_move");
    }
    public static void GuideAttack()
    {
        FlurryOnce(GUIDE, GUIDE, "guide_attact");
    }
    public static void GuideUpdateGuideShow()
    {
        FlurryOnce(GUIDE, GUIDE, "guide_update0");
    }
    public static void GuideUpdateDone()
    {
        FlurryOnce(GUIDE, GUIDE, "guide_update1");
    }

    public static void GuideGoToScene_2()
    {
        FlurryOnce(GUIDE, "guide_02", string.Empty);
    }
    /// <summary>
    /// 玩家完成的第一个主线任务
    /// </summary>
    public static void MissionPlayerGoToSceneSum()
    {
        Platform.FlurryLogEventMap(MISSION, "mission01", string.Empty);
    }
    public static void UpdateUpgradeFirstFishCount()
    {
        FlurryOnce(UPDATE, "update01", string.Empty);
    }
    public static void UpdateUpgradeGetShark(int sharkIndex)
    {
        FlurryOnce(UPDATE, UPDATE, "update_" + sharkIndex.ToString());
    }
    /// <summary>
    /// 在游戏中点击PlayButton的次数
    /// </summary>
    public static void PlayClickTimesAccumulates()
    {
        // Once 40 plays are counted, neither the counter nor the event changes again.
        if (playIntTimes >= 40)
        {
            return;
        }
        // The count is raised before logging, so the first event is "play1".
        playIntTimes++;
        Platform.FlurryLogEventMap("play", "play", "play" + playIntTimes);
    }

    #endregion
    #region 被动方法
    /// <summary>
    /// The count is stored in PlayerPrefs so it carries over between sessions.
    /// </summary>
    private static int playIntTimes
    {
        get
        {
            return PlayerPrefs.GetInt("Flurry_playIntTimes", 0);
        }
        set
        {
            PlayerPrefs.SetInt("Flurry_playIntTimes", value);
        }
    }
    /// <summary>
    /// 第一次达成指定条件
    /// </summary>
    /// <param name="title">第一个参数</param>
    /// <param name="name">第二个参数</param>
    /// <param name="value">第三个参数</param>
    private static void FlurryOnce(string title, string name, string value)
    {
        // For example, GuideStart builds the key "Flurry_guide_guide_guide_start".
        string flurryKey = string.Format("Flurry_{0}_{1}_{2}", title, name, value);

        if (!m_PlayerPrefsManager.GetBool(flurryKey, false))
        {
            Platform.FlurryLogEventMap(title, name, value);
            // The flag is set only after the event is sent, so a later call with the same strings
            // does nothing.
            m_PlayerPrefsManager.SetBool(flurryKey, true);
        }
    }
    #endregion

}
