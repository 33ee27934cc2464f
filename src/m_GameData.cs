/*
 * Holds game-wide static state, mostly the per-fight coin counters, and the methods that add to
 * them, credit the saved gold total and settle the fight result.
 */
using UnityEngine;

public class m_GameData : MonoBehaviour
{
    public static bool willShowDailyReward = false;

    public static bool isFirstIn = true;

    ///当前鲨鱼ID
    public static int CurSharkID = 0;
    ///当前鲨鱼等级
    public static int CurSharkLevel = 1;
    ///当前关卡
    public static int Level = 1;

    public static int coinsCollected = 0;
    public static int survivalBonus = 0;
    public static int missionBonus = 0;
    public static int coinsBeginStart = 0;
    public static int maxCoinsBeginStart = 0;

    public static int levelCoins = 0;
    public static float survivalFator = 0;


    public static int UpdateCoins(int coins)
    {
        //吃鱼会给coinsCollected赋值，所以是+=；下面两种也一样
        int coinWithComboAdd = coins * m_FightSceneManager.Instance.CotinueEatGoldRatio; 
        coinsCollected += coinWithComboAdd;

        int survivalBonusAdd = Mathf.RoundToInt(coins * survivalFator);
        survivalBonus += survivalBonusAdd;

        int total = coinWithComboAdd + survivalBonusAdd;

        m_PlayerPrefsManager.Gold += total;

        m_FightUIController.Instance.SetUpgradeReminderState();

        return total;
    }

    public static void UpdateTaskBonus(int coins)
    {
        missionBonus += coins;

        m_PlayerPrefsManager.Gold += coins;

        m_FightUIController.Instance.SetUpgradeReminderState();
    }

    public static void FinishSettleAcounts()
    {
        // The fight total is the sum of the three bonus counters, and the saved record is raised
        // only when this total is strictly higher.
        levelCoins = coinsCollected + survivalBonus + missionBonus;

        if (levelCoins > m_PlayerPrefsManager.MaxCoins)
        {
            m_PlayerPrefsManager.MaxCoins = levelCoins;
        }
    }

    public static void ResetNewGameData()
    {
        coinsCollected = 0;
        survivalBonus = 0;
        missionBonus = 0;
        levelCoins = 0;
        survivalFator = 0;
        // Saves the gold total and the record as they were when the fight started.
        coinsBeginStart = m_PlayerPrefsManager.Gold;
        maxCoinsBeginStart = m_PlayerPrefsManager.MaxCoins;

    }

}
