/*
 * Holds game-wide constants for NPC and fish behaviour, the quality-based refresh ratio, the list
 * of shark ids and screen measurements. The singleton persists across scenes, and its Init fills
 * the static UI size and aspect values from the UI root and the screen.
 */
using UnityEngine;

public class m_GameManager : m_MonoSingleton<m_GameManager>
{

    #region 常量

    public const int SCREEN_HEIGHT = 800;					
    public const int SCRENN_WIDTH =  480;

    private const float REFRESH_RATIO_GOOD = 1f;
    private const float REFRESH_RATIO_NORMAL = 0.8f;
	private const float REFRESH_RATIO_LOW = 0.6f;
	private const float REFRESH_RATIO_WORST = 0.4f;

    /// <summary>
    /// NPC游动半径
    /// </summary>
    public const float NpcMoveRadius = 50f;

    public const float NpcMoveMaxRadius = 70f;

    /// <summary>
    /// 鱼游动速度
    /// </summary>
    public const float FISH_MOVE_SPEED = 0.2f;			

    /// <summary>
    /// 鱼的感应距离
    /// </summary>
    public const float fishEscapeDistance = 30f;		

    /// <summary>
    /// 鱼的追逐最大距离
    /// </summary>
    public const float fishChasingMaxDistance = 80f;	

    /// <summary>
    /// 超出该距离鱼就会逃离
    /// </summary>
    public const float fishEscapeOverDistance = 50f;	

    /// <summary>
    /// 鱼冲刺时的速度倍率
    /// </summary>
    public const float FishRushRatio = 2f;				

    /// <summary>
    /// NPC冲刺时的逃跑时间
    /// </summary>
    public const float NpcRushEscapeTime = 0.6f;		

    /// <summary>
    /// NPC冲刺时的逃跑倍数
    /// </summary>
    public const float NpcRushEscapeFactor = 1.5f;		

    /// <summary>
    /// 鱼看向鲨鱼到进入攻击距离的时间
    /// </summary>
    public const float LookAtToAttackTime = 0.5f;		

    public const float NormalRatio = 0.6f;				//调整屏幕适配参数，按照0.6的基准计算
        
    /// <summary>
    /// 一半鲨鱼攻击距离
    /// </summary>
    public const float HalfAttackDis = 0.6f;				

    /// <summary>
    /// 玩家在攻击距离内时NPC速度*该系数
    /// </summary>
    public const float AttackDisIgnoreScale = 0.8f;			
        
    #endregion	

	#region 静态成员
    /// <summary>
    /// -1 marks the ratio as not yet computed.
    /// </summary>
    private static float refreshRatio = -1;
    
	public static float REFRESH_RATIO
	{
		get
		{
			// The ratio is chosen from the quality level on the first read and cached, so later
			// quality changes do not alter it. Worst, Low, Medium and High map to 0.4, 0.6, 0.8
			// and 1, and any other level maps to 0.8.
			if (refreshRatio == -1)
			{
				switch(QualityManager.CurrentQuality)
				{
					case Quality.Worst:
						
						refreshRatio = REFRESH_RATIO_WORST;
						break;
					case Quality.Low:
						
						refreshRatio = REFRESH_RATIO_LOW;
						break;
					case Quality.Medium:
						
						refreshRatio = REFRESH_RATIO_NORMAL;
						break;
					case Quality.High:
						
						refreshRatio = REFRESH_RATIO_GOOD;
						break;
					default:

                        refreshRatio = REFRESH_RATIO_NORMAL;
						break;	
					
				}
			}
			return refreshRatio;
		}
	}

    //鲨鱼ID列表
    public static readonly int[] PLAYER_SHARK_ID = new int[] { 1002, 1004, 1006, 2004, 3002, 3004, 3006, 4004, 4006, 5002, 5006 };	
        
    public static float CurRatio;			//当前宽高比
    public static float ChangeRatio;        //变化率(curRatio/0.6)；为了保证测试时可以在各种长宽比下预览效果

    public static int UI_WIDTH;				//UI宽度
    public static int UI_HEIGHT;			//UI高度

    public bool IsTestMode;

    public static GameState gameState;		//游戏状态
    #endregion

    protected override void Init()
    {
        DontDestroyOnLoad(gameObject);
        InitiateData();
    }
        
    void InitiateData()
    {
        // Needs an object named UI Root with a UIRoot component. The rate converts screen pixels
        // to UI units, so UI_HEIGHT matches activeHeight and UI_WIDTH keeps the screen's aspect.
        // With activeHeight 800 on a 960 by 1600 screen, the rate is 0.5, UI_HEIGHT is 800 and
        // UI_WIDTH is 480.
        float rate = (float) GameObject.Find("UI Root").GetComponent<UIRoot>().activeHeight/(float) Screen.height;

        UI_HEIGHT = Mathf.CeilToInt(Screen.height*rate);
        Debug.Log(UI_HEIGHT);

        UI_WIDTH = Mathf.CeilToInt(Screen.width*rate);
        Debug.Log(UI_WIDTH);

        // Aspect is width over height, compared against the 0.6 base: 960 by 1600 gives 0.6 and a
        // ChangeRatio of 1.
        CurRatio = ((float) Screen.width)/((float) Screen.height);
        ChangeRatio = CurRatio/NormalRatio;
    }
        

}
