/*
 * Bridges the game to its Android activity and keeps purchase, daily-bonus and alarm state. A
 * singleton component is set up in Awake or on first Instance access. It obtains the current
 * activity through UnityPlayer, registers the SKU list for billing, schedules the first reminder
 * alarms and subscribes BillSuccessCallBack to purchase events. Most static methods forward to a
 * named Java method on currentActivity and return a fixed fallback when it is null, as in debug
 * builds. Purchase results arrive through OnPurchaseSuccess, which fans out to listeners, while
 * daily-bonus state lives in PlayerPrefs and is judged by server-time day boundaries.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;	// Required to use Lists.

public class Platform : MonoBehaviour
{

    /// <summary>
    /// Multicast delegate; Awake always adds BillSuccessCallBack, so OnPurchaseSuccess reaches it
    /// alongside any registered listeners.
    /// </summary>
    private OnPurcasePackageSuccess onPurcasePackageSuccess;
    /// <summary>
    /// Static, so listeners registered through any instance are shared;
    /// HideFullScreenSmallFromAndroid invokes them.
    /// </summary>
    public static OnFullSCreenExitClosedListener onFullSCreenExitClosed;
    public  static event System.Action OnUnityAdsReady;
    public  static System.Action OnUnityAdsFinished;

    public void RegisterOnPurchaseListener(OnPurcasePackageSuccess listener)
    {
        onPurcasePackageSuccess += listener;
    }

    public void UnRegisterOnPurchaseListener(OnPurcasePackageSuccess listener)
    {
        onPurcasePackageSuccess -= listener;
    }
    
    public void RegisterFullScreenExitClosedListener(OnFullSCreenExitClosedListener action)
    {
        onFullSCreenExitClosed += action;
    }

    public void UnRegisterFullScreenExitClosedListener(OnFullSCreenExitClosedListener action)
    {
        onFullSCreenExitClosed -= action;
    }
	
	/// <summary>
	/// Logs the SKU and ignores a null one; otherwise invokes every purchase listener, then sets
	/// ads-free if that SKU's adsFree entry is true.
	/// </summary>
	public void OnPurchaseSuccess(string skuId)
	{
		Debug.Log("on purchase success: " + skuId);
        if (skuId == null)
        {
            return;
        }
        if (onPurcasePackageSuccess != null)
        {
            onPurcasePackageSuccess(skuId);
        }
        // Example: "coin_499" is at index 1 and adsFree[1] is true, so SetAdsFree runs, while
        // "coin_199" at index 0 does not; an SKU missing from coinSkus has no effect here.
        for (int i = 0; i < coinSkus.Length; i++)
        {
            if (skuId.Equals(coinSkus[i]))
            {
                if (adsFree[i])
                {
                    SetAdsFree();
                }
                break;
            }
        }
	}

    public void HideFullScreenSmallFromAndroid()
    {
        if (onFullSCreenExitClosed != null)
        {
            onFullSCreenExitClosed();
        }
    }
	
    /// <summary>
    /// Parallel arrays: coinSkus, coinCount and adsFree are read by the same index in
    /// OnPurchaseSuccess and BillSuccessCallBack, so all three must keep 14 entries in the same
    /// order. Indices 0-5 credit gold, 6-11 gems, and 12-13 are sale packs whose count is unused.
    /// </summary>
    public static string[] coinSkus =
    {
        "coin_199", "coin_499", "coin_999", "coin_1999", "coin_4999", "coin_9999","gold_199", "gold_499", "gold_999", "gold_1999", "gold_4999", "gold_9999", "sale_499", "sale_1999"
    };

    public static int[] coinCount =
    {
        5000, 13000, 30000, 65000, 170000, 350000, 50, 130, 300, 650, 1700, 3500 , 0, 0
    };

    /// <summary>
    /// True means buying the SKU at that index turns ads off.
    /// </summary>
    public static bool[] adsFree =
    {
        false, true, true, true, true, true, false, true, true, true, true, true, true, true
    };

    /**
     *  计算带时间的登录奖励的领取规则
     *  规则: 1:第一次进入游戏时:记录连续领取的次数；记录下领取的时间；更新数据
     *        2:逢凌晨0:00时刻，次数++；
     * 
     * */
    #region get the bonus count
    private static int bonusCount = 0;//默認值
    /// <summary>
    /// Decimal string of the server time at the last claim, "0" until InitDailyBonus loads it;
    /// bonusCount above uses -1 for a player who never claimed.
    /// </summary>
    private static string bonusTime = "0";
    /// <summary>
    /// Seconds in a day; integer-dividing a server timestamp by it gives a day index, so two times
    /// fall on different days when their quotients differ.
    /// </summary>
    private const long XDAY = 86400L;
    		
	
	/// <summary>
	/// Lazily resolves the singleton: reuses _instance, else an existing Platform in the scene,
	/// else creates one on a new persistent GameObject, whose Awake then runs the full setup.
	/// </summary>
	public static Platform Instance{
		get{
			//判断单例是否创建,如果没创建,查找当前对象
			if(_instance == null){
				_instance = FindObjectOfType(typeof(Platform)) as Platform;
				if(_instance == null){
					//当前对象不存在,创建
					_instance = new GameObject("Platform").AddComponent<Platform>();
					//转场景不删除
					DontDestroyOnLoad(_instance.gameObject);
				}
			}
			return _instance;
		}
	}
	
	#region 变量结束
	private static Platform _instance;
	/**
	 * java中的一个对象
	 * 通过由C#转换而来,用于调用java中的方法
	 * **/
	public static AndroidJavaClass jc;
	/// <summary>
	/// Null in debug builds or before Init; every bridge method checks it and falls back to a fixed
	/// value.
	/// </summary>
	public static AndroidJavaObject currentActivity = null;
	#endregion
	#endregion
		
	#region 游戏运行的所有方法
    /// <summary>
    /// Server time used by the bonus countdown; -1 means SetTimeLabelTime has not produced a valid
    /// time, and GetBonusRemainTime then returns empty.
    /// </summary>
    private static long curRemainTime = -1;
    /// <summary>
    /// Accumulates frame time until a whole second can be added to curRemainTime.
    /// </summary>
    private static float timer = 0.0f;


    /// <summary>
    /// Day offsets from the first alarm day on which reminders are scheduled.
    /// </summary>
    private static readonly int[] alarmTime = new int[]{0, 1, 2, 3, 4, 6, 8};
    #region alarm while time left

    /// <summary>
    /// 第一次进入游戏的时候,执行一次初始化闹钟
    /// 晚上19:30分,
    /// 首次时间设置以后，第一个提醒时间是当前时间到次日0点,余下提醒时间为:1 2 3 4 6 8 
    /// 如果第一次登陆在晚上，闹钟设置就循序下移；
    /// 除非卸载游戏，否则闹钟设置永远不会消失掉，只有不断的修改
    /// </summary>
    public static void InitAlarmWhileFirstPlay()
    {
        // Runs once per install, since the flag is kept by m_PlayerPrefsManager. FirstAlarmTime
        // must be stored before SetNotificationStatus, which reads it through
        // Lc_SetNotificationAlarm.
        if (!m_PlayerPrefsManager.HasSetFirstAlarm)
        {//如果不存在已经设置基础值
            SetTimeOfFirstAlarm();
            SetNotificationStatus(true);
            m_PlayerPrefsManager.HasSetFirstAlarm = true;
        }
    }

    private static void SetTimeOfFirstAlarm()
    {
        // Today's 19:30, or tomorrow's if it is already 19:30 or later.
        DateTime time = ( Today_19_30);
        if (WillSetAlarmNextDay()) time = time.AddDays(1);
        m_PlayerPrefsManager.FirstAlarmTime = time;
    }

    private static DateTime Today_19_30
    {
        get{
            var time = DateTime.Now;
            return new DateTime(time.Year, time.Month, time.Day, 19, 30, 0);
        }
    }

    /// <summary>
    /// True from 19:30 local time onward, false before it; for example 19:29 gives false and 19:30
    /// gives true.
    /// </summary>
    private static bool WillSetAlarmNextDay()
    {
        var now = DateTime.Now;
        if (now.Hour<19)
        {
            return false;
        }
        else if (now.Hour==19)
        {
            if (now.Minute < 30) return false;
            else return true;
        }

        return true;
    }

    //能够合理的调整闹钟提醒时间
    public static void Lc_SetNotificationAlarm()
    {
        // isNextDay ends up true at or after 19:30 and before 10:00, and false from 10:00 up to
        // 19:30.
        bool isNextDay = false;
        if (WillSetAlarmNextDay())
        {
            isNextDay = true;
        }
        else
        {
            if (DateTime.Now.Hour < 10)
                isNextDay = true;
            else
                isNextDay = false;
        }
        // Whole days between the first alarm day and today, both taken at 19:30.
        var alarmSpan = Today_19_30.Subtract(m_PlayerPrefsManager.FirstAlarmTime);
        var alarms = new List<int>();
        // Turns each remaining offset into days from today. Example with alarmSpan.Days = 2:
        // offsets 0 and 1 are past and dropped, offset 2 adds 0 only before 19:30, and 3, 4, 6, 8
        // add 1, 2, 4, 6, giving [0,1,2,4,6] before 19:30 or [1,2,4,6] after. Past day 8 the list
        // is empty.
        for (int i = 0; i < alarmTime.Length; i++)
        {
            if (alarmSpan.Days < alarmTime[i])
            {
                alarms.Add(alarmTime[i] - alarmSpan.Days);
            }
            else if (alarmSpan.Days == alarmTime[i])
            {
                if(!WillSetAlarmNextDay())
                    alarms.Add(0);
            }
        }
        // Copied into an int array, the form passed to the Java call together with isNextDay.
        int[] days = new int[alarms.Count];
        alarms.CopyTo(days);

        if (currentActivity != null)
        {
            currentActivity.Call("Lc_setNotificationAlarm", days, isNextDay);
        }
    }
    #endregion
    #region time left
    /// <summary>
    /// Returns -1 without a bridge; the bonus code treats -1 as time unknown.
    /// </summary>
    public static long GetServerTimeWithUpdate()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<long>("LcGetServerTimeWithUpdate");
        }
        return -1;
    }
    #endregion
    #region unity ads
    /// <summary>
    /// Without a bridge this reports ready, unlike the full-screen checks, which report false.
    /// </summary>
    public static bool IsUnityAdsReady()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("IsUnityAdsReady");
        }
        return true;
    }
	
	public static void ShowRewardVideoUnityAds()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("ShowRewardVideoUnityAds");
        }
    }

    /// <summary>
    /// Raises the static ad events; each does nothing when no one is subscribed.
    /// </summary>
    public void UnityAdsReady()
    {
        if (OnUnityAdsReady != null)
        {
            OnUnityAdsReady();
        }
    }
    public void UnityAdsCallBack()
    {
        if (OnUnityAdsFinished != null)
        {
            OnUnityAdsFinished();
        }
    }
    #endregion
    public Platform()
	{
	}

    /// <summary>
    /// Keeps one persistent instance: a second Platform destroys its own GameObject and returns
    /// before any setup, so bridge calls and the purchase subscription are not repeated.
    /// </summary>
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            //保证摧毁上一个场景时，不删除目标物体
            DontDestroyOnLoad(gameObject);
        }
        else if (_instance != this)
        {
            Debug.LogWarning("There is already an instance created (" + _instance.name + "). Destroying new one.");
            Destroy(gameObject);
            return;
        }

        // Init must run first, because CreateBilling and the alarm setup only reach Java once
        // currentActivity is set.
        Init();
        InitDailyBonus();
        CreateBilling();

        #region alarm 初始化闹铃
        InitAlarmWhileFirstPlay();
        #endregion
        #region bill success callback
        // Subscribed after the duplicate check, so only the surviving instance credits purchases.
        onPurcasePackageSuccess += BillSuccessCallBack;
        #endregion
    }

    public void Test()
    {
        Debug.Log("platform shit!");
    }

    private void Init()
    {
        Debug.Log("**************Platform Unity Init:" + Debug.isDebugBuild);
        // Debug builds skip the bridge, leaving every call to its fallback.
        if (Debug.isDebugBuild)
        {
            currentActivity = null;
            return;
        }
        // The activity is static, so a later instance reuses it instead of looking it up again.
        if (currentActivity == null)
        {
            jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    public void CreateBilling()
    {
        //用#将好几个SKU连中来，传入，免得SKU改变
        if (currentActivity != null)
        {
            // SKUs go as one '#'-joined string, e.g. "coin_199#coin_499#...", so the Java side
            // receives the current coinSkus list.
            currentActivity.Call("internalCreateBilling", string.Join("#", coinSkus));
        }
    }

    public static void Billing(string skuid)
    {
        Debug.Log("Platform Billing >_< id:[" + skuid + "]");
        if (currentActivity != null)
        {
            currentActivity.Call("internalBilling", skuid);
        }
    }
	
	public static void ShowFeatureView(){
		if(currentActivity != null){
			currentActivity.Call("internalShowFeatureView");
		}
	}

	public static void HideFeatureView(){
		if(currentActivity != null){
			currentActivity.Call("internalHideFeatureView");
			}
	}

    /// <summary>
    /// With no bridge both full-screen checks report false.
    /// </summary>
    public static bool IsFullScreenSmallReady()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("internalIsFulScreenSmallReady");
        }
        return false;
    }

    public static bool IsFullScreenSmallShowing()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("internalIsFullScreenSmallShowing");
        }
        return false;
    }

    public static void ShowFullScreenExitSmall()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalShowFullScreenExitSmall");
        }
    }

    public static void ShowFullScreenSmall()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalShowFullScreenSmall");
        }
    }

    public static void HideFullScreenSmall()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalHideFullScreenSmall");
        }
    }

    public static bool IsAdsFree()
    {
		if(currentActivity != null)
		{
			return currentActivity.Call<bool>("internalIsAdsFree");
		}
		return false;
	}

    /// <summary>
    /// Ads-free is set only on the Java side, and IsAdsFree also asks Java, so without a bridge the
    /// player is never ads-free.
    /// </summary>
    public static void SetAdsFree()
    {
		Debug.Log("Platform SetAdsFree >_<" + currentActivity); 
		if(currentActivity != null)
		{
			currentActivity.Call("setAdsFree" , true);
		}
	}

	/// <summary>
	/// -1 signals that no bridge exists.
	/// </summary>
	public static long GetTimeLeft()
	{
		if (currentActivity != null)
		{
			return currentActivity.Call<long>("internalGetTimeLeft");
		}
		return -1;
	}
	
	public static void HideFakeLoading()
	{
		if (currentActivity != null)
		{
			currentActivity.Call("internalHideFakeLoading");
		}
	}
	
	public static long GetServerTime()
	{
		if (currentActivity != null)
		{
			return currentActivity.Call<long>("internalGetServerTime");
		}
		return -1;
	}
	
	public static void ShowMoreGames()
	{
        Debug.Log("Platform ShowMoreGames >_<");

        if (currentActivity != null)
        {
            currentActivity.Call("internalMoreGames");
        }
	}
	
	public static void Rating()
	{
		Debug.Log ("Platform Rating >_<");
		// Ensures the singleton exists first; creating it runs Awake and so Init, which sets
		// currentActivity before the call below.
		MakeSureInstance();
		
		if (currentActivity != null)
		{
			currentActivity.Call("internalRating");
		}
	}
    /// <summary>
    /// Test is called only to force the Instance getter.
    /// </summary>
    private static void MakeSureInstance()
    {
        if (_instance != null) return;
        Instance.Test();
    }
	#endregion
	
	/// <summary>
	/// Assumes network access when there is no bridge, so CheckNetAndShowToastIfCantUse passes in
	/// debug builds.
	/// </summary>
	public static bool CheckNetworkAccess()
	{
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("CheckNetworkAccess");
        }
        return true;
	}
	
	#region flurry
	public static void FlurryLogEvent(string eventName)
	{
		if (currentActivity != null)
		{
			currentActivity.Call("flurryLogEvent", eventName);
		}
	}
	
	public static void FlurryLogEventMap(string title, string name, string value)
	{
		if (currentActivity != null)
		{
			currentActivity.Call("flurryLogEventMap", title, name, value);
		}
	}
	#endregion

	#region daily bonus

	/// <summary>
	/// -1 from PlayerPrefs marks a player who has never claimed; bonusTime defaults to "0".
	/// </summary>
	private static void InitDailyBonus()
	{
		bonusCount = PlayerPrefs.GetInt("BonusCount", -1);
		bonusTime = PlayerPrefs.GetString ("BonusTime", "0");
	}

	public static int GetBonusAlreadyGot()
	{
		return bonusCount;
	}

	/// <summary>
	/// Returns the bonus index to offer: -1 when server time is unavailable or no day boundary has
	/// passed since the last claim, 0 for a first claim, else the next index modulo 7. Example:
	/// bonusCount 6 on a new day gives 0, restarting the cycle.
	/// </summary>
	public static int GetBonusCount()
	{
		long now = GetServerTimeWithUpdate ();
		if (now == -1)
		{
			return -1;
		}
		long lastTime = 0;
		// An unparsable stored time is replaced by now, giving zero days and so -1 for returning
		// players.
		if (!long.TryParse(bonusTime, out lastTime))
		{
			lastTime = now;
		}
		long possibleTimes = now / XDAY - lastTime / XDAY;
        Debug.Log("days: " + lastTime + "  " + now + "  " + possibleTimes+"   "+bonusCount);
		// Checked after the day count, so a first claim is offered even when no day has passed.
		if (bonusCount == -1)
		{
			return 0;// first time
		}
        if (possibleTimes < 1) return -1;
		return (bonusCount+1)% 7;
    }
	
	/// <summary>
	/// Records a claim: the first sets the count to 0, a later one on a new day increments it, and
	/// same-day claims change nothing. The count is not wrapped here; GetBonusCount applies the
	/// modulo.
	/// </summary>
	public static void SetBonusCount()
	{
		long now = GetServerTimeWithUpdate ();
		if (now == -1)
		{
			return;
		}
		long lastTime = 0;
		if (!long.TryParse(bonusTime, out lastTime))
		{
			lastTime = now;
		}
		long possibleTimes = now / XDAY - lastTime / XDAY;
        Debug.Log("days: " + lastTime + "  " + now + "  " + possibleTimes);
        if (bonusCount == -1)//第一次登录
        {
            
            bonusCount = 0;
            bonusTime = now.ToString();
            PlayerPrefs.SetInt("BonusCount", bonusCount);
            PlayerPrefs.SetString("BonusTime", bonusTime);
        }
        else if (possibleTimes > 0)//隔天登录
        {
            bonusCount++;
            bonusTime = now.ToString();
            PlayerPrefs.SetInt("BonusCount", bonusCount);
            PlayerPrefs.SetString("BonusTime", bonusTime);
        }
	}

	#endregion

	public static string GetPhoneModel()
	{
		if (currentActivity != null) 
		{
			return currentActivity.Call<string>("getModel");		
		}
        return string.Empty;
    }
	
	public static void ShareImage(string imagePath, string text, int extraData)
	{
        if (currentActivity != null)
        {
            currentActivity.Call("shareImage", imagePath, text, extraData);
        }
    }
	
	public static void ToastLong(string toastString)
	{
		if (currentActivity != null) 
		{
			currentActivity.Call("showToastLong", toastString);
		}
    }
	
	public static void ToastShort(string toastString)
	{
        if (currentActivity != null)
        {
            currentActivity.Call("showToastShort", toastString);
        }
    }

    /// <summary>
    /// Coroutine to start with StartCoroutine. It waits for end of frame so ReadPixels copies the
    /// finished frame, then saves a PNG named by the current file time under persistentDataPath and
    /// passes that path to onFinish.
    /// </summary>
    public IEnumerator TakeScreenshot(System.Action onStart, System.Action<string> onFinish)
    {
        if (onStart != null)
        {
            onStart();
        }

        yield return new WaitForEndOfFrame();
        ToastLong("Wait a moment, we are taking a photo..");
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        byte[] screenshot = tex.EncodeToPNG();
        // The texture is needed only for encoding, so it is destroyed before the file is written.
        Destroy(tex);
        string imagePath = Application.persistentDataPath + "/" + System.DateTime.Now.ToFileTime().ToString() + ".png";
        System.IO.File.WriteAllBytes(imagePath, screenshot);

        if (onFinish != null)
        {
            onFinish(imagePath);
        }
    }
	
	public static long GetPhoneMemory()
	{
		Debug.Log ("Platform GetPhoneMemory >_<");
		
		if (currentActivity != null)
		{
			return currentActivity.Call<long>("getPhoneMemory");
		}
		// Fixed fallbacks for memory and API level when no bridge exists.
		return 400;
	}
	
	public static int GetAPILevel()
	{
		Debug.Log ("Platform GetAPILevel >_<");
		
		if (currentActivity != null)
		{
			return currentActivity.Call<int>("getAPILevel");
		}
		return 20;
	}

	/// <summary>
	/// Alarms are recalculated only when a bridge exists, after the Java status has been updated.
	/// </summary>
	public static void SetNotificationStatus(bool isNotificationOn)
	{
		Debug.Log("Platform SetNotification >_<" + currentActivity); 

        if (currentActivity != null)
        {
            currentActivity.Call("setNotificationStatus", isNotificationOn);
            Lc_SetNotificationAlarm();
        }
	}
	
	public static bool IsNotificationOn()
	{
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("isNotificationOn");
        }
		return true;
	}
	
	public static void SetNotificationAlarm()
	{
		Debug.Log("Platform SetNotificationAlarm >_<" + currentActivity); 

        if (currentActivity != null)
        {
            currentActivity.Call("setNotificationAlarm");
        }
    }
	
    /// <summary>
    /// Clears the singleton so a later Instance access builds a new one.
    /// </summary>
    public void OnApplicationQuit()
	{
		Destroy(gameObject);
		_instance = null;
	}
	

    /// <summary>
    /// Credits a purchase by SKU index: 0-5 add coinCount to Gold, 6-11 add it to Gem, and 12 and
    /// 13 call the sale buys. Example: "gold_499" is index 7 and adds 130 gems. Ads-free SKUs call
    /// SetAdsFree only when not already ads-free.
    /// </summary>
    public static void BillSuccessCallBack(string goodsName)
    {
        for (int i = 0; i < coinSkus.Length; i++)
        {
            if (goodsName == coinSkus[i])
            {
                if (i < 6)//Gold
                {
                    m_PlayerPrefsManager.Gold += coinCount[i];
                    // The shop may not exist, so it is refreshed only when present.
                    if (m_ShopManager.Instance != null)
                    {
                        m_ShopManager.Instance.UpdateData();
                    }
                    m_AudioManager.Instance.PlayGoldEffect();
                }
                else if(i<12)//Gem
                {
                    m_PlayerPrefsManager.Gem += coinCount[i];
                    if (m_ShopManager.Instance != null)
                    {
                        m_ShopManager.Instance.UpdateData();
                    }
                    m_AudioManager.Instance.PlayGoldEffect();
                }
                else if (i == 12)
                {
                    m_SalePopup.BuySale_1();
                }
                else if (i == 13)
                {
                    m_SalePopup.BuySale_2();
                }
                if (adsFree[i])
                {
                    if (!IsAdsFree())
                    {
                        SetAdsFree();
                    }
                }
                break;
            }
        }
    }

	/// <summary>
	/// Shows a toast and returns false when there is no network.
	/// </summary>
	public static bool CheckNetAndShowToastIfCantUse()
	{
		if(CheckNetworkAccess())
		{
			return true;
		}
		else
		{
			ToastLong("Opps!you need a network environment to do it!");
			return false;
		}
	}

    /// <summary>
    /// The feature view appears only after the player has rated and while ads are still on.
    /// </summary>
    public static void CheckConditionAndShowFeatureViewIfCan()
    {
        if (m_PlayerPrefsManager.HasRate && !IsAdsFree())
        {
            ShowFeatureView();
        }
    }

    /// <summary>
    /// Snapshot of server time for the countdown; call it before polling GetBonusRemainTime.
    /// </summary>
    public static void SetTimeLabelTime()
	{
		curRemainTime = GetServerTimeWithUpdate();
        timer = 0.0f;
	}
	
	/// <summary>
	/// Meant to be polled each frame, since it adds whole seconds of Time.deltaTime to
	/// curRemainTime. Returns empty when time is unknown, no claim exists or the next day has
	/// begun.
	/// </summary>
	public static string GetBonusRemainTime()
	{
		if (curRemainTime < 0)
		{
			return string.Empty;
		}
		long lastTime = 0;
		if (!long.TryParse(bonusTime, out lastTime))
		{
			lastTime = GetServerTime();
		}
		// The bonus comes back at the next day boundary, so the countdown runs from the claim day's start.
		lastTime -= lastTime % XDAY;
		// Fraction of a day elapsed since the start of the claim day.
		float days = (curRemainTime - lastTime) / (float)(XDAY);
		if (bonusCount == -1)
		{
			return string.Empty;
		}
		if (days < 1)
		{
            if (days > 0)
            {
                // Seconds until the next day boundary. Example: 3600 s into the day gives 82800,
                // which is 23 hours, 0 minutes, 0 seconds, shown as "23:00:00".
                long time = XDAY - (curRemainTime - lastTime);
                int totalMinute = (int)time / 60;
                int second = (int)time % 60;
                int minute = totalMinute % 60;
                int hour = totalMinute / 60;
                timer += Time.deltaTime;
                if (timer >= 1)
                {
                    int t = (int)timer;
                    timer -= t;
                    curRemainTime += t;
                }
                return string.Format("{0}:{1}:{2}", ChangeTimeFomatIntToString(hour), ChangeTimeFomatIntToString(minute), ChangeTimeFomatIntToString(second));
            }
            else if (days == 0)
            {
                timer += Time.deltaTime;
                if (timer >= 1)
                {
                    int t = (int)timer;
                    timer -= t;
                    curRemainTime += t;
                }
                return "";
            }
            return string.Empty;
		}
		else
		{
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Zero-pads one-digit values, e.g. 7 becomes "07".
	/// </summary>
	private static string ChangeTimeFomatIntToString(int time)
	{
		if (time < 10)
		{
			return "0" + time.ToString();
		}
		return time.ToString();
	}

}
