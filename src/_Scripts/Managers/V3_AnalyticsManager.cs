/*
 * Sends game analytics to three back ends: Unity Analytics custom events, SwrveAgent calls, and
 * Yodo1U3dAnalytics mission, reward and purchase reports. The instance methods all pass through
 * ModifiedCustomEvent, which sends each event to P_Yodo1SDKManager and then to Unity Analytics
 * with a version key added. Many static methods turn a level id into its config code through
 * Global.LevelConfig and send nothing when the id is unknown. The TD methods report levels and
 * missions as begin, completed or failed steps, pairing a begin with a later completed or failed
 * report for the same id.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class P_AnalyticsManager : MonoBehaviour {

	/// <summary>
	/// Sent by name through ToString as the reward reason in TDGetCoin, so renaming a member
	/// changes the reported string.
	/// </summary>
	public enum GetCoinReason
	{
		Unkown = 0,
		DailyBonus,
		MissionRewards,
		KTRewards,
		ADRewards,
		EventRewards,
		IAP,
		NormalLevel,
		EndlessLevel
	}

	private static P_AnalyticsManager _instance = null;
	/// <summary>
	/// Filled by Awake; TutorialFinished and StartupInfo are static but call through this, so they
	/// need the component to have woken first.
	/// </summary>
	public static P_AnalyticsManager instance { get { return _instance; } }

	void Awake()
	{
		// Singleton
		if (_instance == null) _instance = this;							
		else if (_instance != this) GameObject.Destroy(this.gameObject);
		
		// A second instance destroys its GameObject, and the first stays across scene loads.
		GameObject.DontDestroyOnLoad(this.gameObject);						//MUST NOT DESTROY
	}

	#region Swrve level events
	/// <summary>
	/// Adds LevelName, NumTimesCompletedLevelBefore and TimeBeenPlayingLevelThisAttempt to the
	/// caller's dictionary, then sends it. Without a level manager these are "NoScene", -1 and -1.
	/// On an endless level with null data, the count is the endless attempt count and the name is
	/// "EB_". The dictionary is changed in place, and Add throws if any of these keys is already
	/// present.
	/// </summary>
	public void LevelEvent(string eventName, IDictionary<string, object> eventData, LevelData currentLevelData)
	{
		int numTimesCompletedLevel = -1;
		float timeBeenPlayingLevel = -1;
		string currentLevelName = "NoScene";
		if(LevelManager.instance == null)
		{
			Debug.LogError("Something went seriously wrong: no level manager object yet trying to log analytic event for level: " + currentLevelName);
		}
		else
		{
			timeBeenPlayingLevel = LevelManager.instance.GetTimeBeenPlayingLevel();
			if(currentLevelData != null)
			{
				numTimesCompletedLevel = currentLevelData.m_NumTimesCompletedLevel;
				currentLevelName = currentLevelData.m_LevelId;
			}
			else if(LevelManager.instance.m_GameMode == GameMode.Endless)
			{
				Debug.LogWarning("Called LevelEvent for analytics even though we are on endless level: should use LevelEventEndless");
				numTimesCompletedLevel = P_GameManager.instance.m_GameData.m_NumTimesAttemptedEndlessMountain;
				currentLevelName = "EB_";
			}
			else
			{
				Debug.LogError("Level data is null but we are not on endless level");
			}
		}
		
		// Add level specific data here
		eventData.Add("LevelName", currentLevelName);
		eventData.Add("NumTimesCompletedLevelBefore", numTimesCompletedLevel);
		eventData.Add("TimeBeenPlayingLevelThisAttempt", timeBeenPlayingLevel);
		
		ModifiedCustomEvent(eventName, eventData);
	}

	/// <summary>
	/// Adds LastSubSceneReached and the attempt time. The sub-scene name is read only in Endless
	/// mode; otherwise "NoScene" is sent after the error is logged.
	/// </summary>
	public void LevelEventEndless(string eventName, IDictionary<string, object> eventData)
	{
		float timeBeenPlayingLevel = -1;
		string currentLevelName = "NoScene";
		if(LevelManager.instance == null)
		{
			Debug.LogError("Something went seriously wrong: no level manager object yet trying to log analytic event for level: " + Util.GetCurrentSceneNameKey());
		}
		else
		{
			timeBeenPlayingLevel = LevelManager.instance.GetTimeBeenPlayingLevel();
			if(LevelManager.instance.m_GameMode != GameMode.Endless)
			{
				Debug.LogError("Called LevelEventEndless for analytics even though we are NOT on endless level, we are on level: " + Util.GetCurrentSceneNameKey());
			}
			else
			{
				currentLevelName = EndlessModeManager.instance.GetCurrentSubSceneName();
			}
		}
		
		// Add level specific data here
		eventData.Add("LastSubSceneReached", currentLevelName);
		eventData.Add("TimeBeenPlayingLevelThisAttempt", timeBeenPlayingLevel);
		
		ModifiedCustomEvent(eventName, eventData);
	}
	#endregion

	#region Unity Event

	/// <summary>
	/// Sends with no data, so ModifiedCustomEvent substitutes a dictionary holding Count = 1.
	/// </summary>
	public void CustomEvent(string eventName)
	{
		ModifiedCustomEvent(eventName);
	}

	public void MiscEvent(string eventName, IDictionary<string, object> eventData)
	{
		ModifiedCustomEvent(eventName, eventData);
	}

	#endregion

	/// <summary>
	/// A null dictionary becomes a fresh one holding Count = 1. The same dictionary goes to
	/// P_Yodo1SDKManager and then, with VersionNumber added, to Unity Analytics. For example, null
	/// data sends {Count} to the SDK manager and {Count, VersionNumber} to Unity. Reusing one
	/// dictionary for two calls throws on the second VersionNumber Add.
	/// </summary>
	private void ModifiedCustomEvent(string eventName, IDictionary<string, object> eventData = null)
	{

		if(eventData == null)
		{
			eventData = new Dictionary<string, object> { {"Count", 1} };
		}

		P_Yodo1SDKManager.GetInstance().CustomEvent(eventName, eventData);

		// This is a second reference, not a copy, so the caller's dictionary gains VersionNumber
		// as well.
		IDictionary<string, object> eventDataUnityEvent = eventData;
		eventDataUnityEvent.Add("VersionNumber", P_Yodo1SDKManager.GetInstance().GetVersionName());

		// The result is only logged: nothing is retried or returned to the caller.
		AnalyticsResult analyticsResult = Analytics.CustomEvent(eventName, eventDataUnityEvent);
		switch(analyticsResult)
		{
		case AnalyticsResult.Ok:
			Debug.Log("Analytics logged successfully, yay!");
			break;
		case AnalyticsResult.AnalyticsDisabled:
			Debug.LogWarning("Analytics Not logging: it's disabled");
			break;
		case AnalyticsResult.InvalidData:
			Debug.LogWarning("Analytics Not logging: invalid argument data");
			break;
		case AnalyticsResult.NotInitialized:
			Debug.LogWarning("Analytics Not logging: not initialised");
			break;
		case AnalyticsResult.SizeLimitReached:
			Debug.LogWarning("Analytics Not logging: argument size limit reached");
			break;
		case AnalyticsResult.TooManyItems:
			// The count includes the VersionNumber entry added above, because both names refer to
			// one dictionary.
			Debug.LogWarning("Analytics Not logging: too many paramenters. Num parameters: " + eventData.Count);
			break;
		case AnalyticsResult.TooManyRequests:
			Debug.LogWarning("Analytics Not logging: too many requests made");
			break;
		case AnalyticsResult.UnsupportedPlatform:
			Debug.LogWarning("Analytics Not logging: platform does not support analytics");
			break;
		default:
			Debug.LogWarning("Analytics probablyl not logging: reason unkown, this is the default case i.e. didnt know the enum: " + analyticsResult);
			break;
		}
	}

	#region Swrve Event

	///tutorial_success 教学关完成
	///Tutorial_xx（xx是教学关ID，比如Tutorial_0、Tutorial_1）
	///教学关ID，OPTIONAL
	///double类型
	public void SwrveCustomEvent(string eventName)
	{
		// SwrveAgent.NamedEvent receives the event name with a null payload.
		SwrveAgent.NamedEvent(eventName, null);
	}

	///festival_event_success
	///玩家领取活动奖励的时候埋点
	///活动编号，OPTIONAL
	///double类型
	public void FestivalRewardEvent(string eventId)
	{
		SwrveAgent.FestivalRewardEvent(eventId);
	}

	#endregion

	#region Swrve IAP

	//iap事件（付费成功后）
	public	static	void IAP(int quantity, string productId, double productPrice, string currency)
	{
		SwrveAgent.IAP(quantity, productId, productPrice, currency);
	}
	#endregion
	
	#region Swrve Levels

	/// <summary>
	/// [Swrve]新手引导关完成 ///tutorial_success /新手引导关完成时触发
	/// </summary>
	/// <param name="stepId">Step identifier.</param>
	public static void TutorialFinished(string stepId)
	{
		SwrveAgent.TutorialFinished(stepId);

		//记录完成 Tutorial 步骤的次数
		instance.CustomEvent("TutorialSuccess_" + stepId);
	}
	
	//first_enter_level /关卡第一次开始时埋和Tapdb冲突
	/// <summary>
	/// [Swrve]第一次开始关卡时打点 ///first_enter_level/关卡第一次开始时埋和Tapdb冲突
	/// </summary>
	/// <param name="levelId">Level identifier.</param>
	public static void FirstEnterLevel(string levelId)
	{
		LevelConfigItem Level = Global.LevelConfig.GetLevelById(levelId);
		if(Level != null)
			SwrveAgent.FirstEnterLevel(Level.code);
	}
	
	//first_complete_level 关卡第一次胜利时埋点和Tapdb冲突
	///first_get_star_in_x/关卡第一次获得x个星星时埋点和Tapdb冲突
	/// <summary>
	/// [Swrve]First passed the level with stars数量 ///first_complete_level 关卡第一次胜利时埋点和Tapdb冲突
	/// ///first_get_star_in_x/关卡第一次获得x个星星时埋点和Tapdb冲突
	/// </summary>
	/// <param name="levelId">Level identifier.</param>
	/// <param name="collectedNumber">Collected number.</param>
	public static void FirstCompleteLevelWithStars(string levelId, int collectedNumber = 0)
	{
		LevelConfigItem Level = Global.LevelConfig.GetLevelById(levelId);
		if(Level != null)
		{
			SwrveAgent.FirstCompleteLevel(Level.code);
			if(collectedNumber > 0)
			{
				SwrveAgent.FirstCompleteLevelWithStars("m" + Level.code, collectedNumber);
			}
		}
	}
	/// <summary>
	/// [Swrve]每次通关一个关卡都打一个级 ///level_complete_withtime 每次通关一个关卡都打一个级
	/// </summary>
	/// <param name="levelId">当前任务ID</param>
	/// <param name="timeStage">评级</param>
	public static void CompleteLevelWithPlayTime(string levelId, string timeStage)
	{
		LevelConfigItem Level = Global.LevelConfig.GetLevelById(levelId);
		if(Level != null)
		{
			SwrveAgent.CompleteLevelWithPlayTime(Level.code, timeStage);
		}
	}

	//endless_event_last_sublevel/登山结束（无论成功还是失败都要统计）
	/// <summary>
	/// [Swrve]Endlesses the event last sub level.登山结束（无论成功还是失败都要统计）
	/// </summary>
	/// <param name="levelId">Level identifier.</param>
	/// <param name="subLevel">Sub level.</param>
	public static void EndlessEventWithLastSubLevel(string levelId, string subLevel)
	{
		LevelConfigItem Level = Global.LevelConfig.GetLevelById(levelId);
		if(Level != null)
		{
			SwrveAgent.EndlessEventWithLastSubLevel(Level.code, subLevel);
		}
	}

	///endless_cross_over_sublevel  过一个sub要打一个点
	public static void EndlessEventPassedSubLevels(string levelId, int num)
	{
		LevelConfigItem Level = Global.LevelConfig.GetLevelById(levelId);
		if(Level != null)
		{
			SwrveAgent.EndlessEventPassedSubLevels(Level.code, num.ToString());
		}
	}

	///endless_event_dead_with_ads
	///登山过并且观看视频那次复活时调用
	public static void EndlessEventDeadWithAds(string levelId)
	{
		LevelConfigItem Level = Global.LevelConfig.GetLevelById(levelId);
		if(Level != null)
		{
			SwrveAgent.EndlessEventDeadWithAds(Level.code);
		}
	}
	///endless_event_deadwithoutads
	///登山过没有观看视频或者观看视频没有成功的话就在保存当前sublevel乘以alt
	public	static	void EndlessEventDeadWithOutAds(string levelId)
	{
		LevelConfigItem Level = Global.LevelConfig.GetLevelById(levelId);
		if(Level != null)
		{
			SwrveAgent.EndlessEventDeadWithOutAds(Level.code);
		}
	}
	///endless_event_show_sos/跳出第一次选择层时发生
	public static void EndlessEventShowSOS(string levelId)
	{
		LevelConfigItem Level = Global.LevelConfig.GetLevelById(levelId);
		if(Level != null)
		{
			SwrveAgent.EndlessEventShowSOS(Level.code);
		}
	}

	///endless_event_click_sos 只有成功点开视频的时候才打这个点
	public static void EndlessEventClickSOS(string levelId)
	{
		LevelConfigItem Level = Global.LevelConfig.GetLevelById(levelId);
		if(Level != null)
		{
			SwrveAgent.EndlessEventClickSOS(Level.code);
		}
	}

	#endregion

	#region Swrve Zones
	
	//first_pass_zone 关卡玩过某个区域埋点 
	/// <summary>
	/// [Swrve]First passed the zone ///first_pass_zone 关卡玩过埋点
	/// </summary>
	/// <param name="zoneId">Zone.</param>
	public static void FirstPassZone(string zoneId)
	{
		SwrveAgent.FirstPassZone(zoneId);
	}

	#endregion

	#region Swrve Ads
	
	/// <summary>
	/// The ad type is sent by enum name, so renaming an AdType member changes the reported value;
	/// the three methods below do the same.
	/// </summary>
	public static void VideoShow(AdType adType)
	{
		SwrveAgent.VideoShow(adType.ToString());
	}
	public static void VideoClick(AdType adType)
	{
		SwrveAgent.VideoClick(adType.ToString());
	}
	public static void VideoFinish(AdType adType)
	{
		SwrveAgent.VideoFinish(adType.ToString());
	}
	public static void InterstitalShow(AdType adType)
	{
		SwrveAgent.InterstitialShow(adType.ToString());
	}
	#endregion

	#region Swrve Gadgets
	//gadget_info_use**每次用的时候打一次
	public static void UseGadget(GadgetType gadget)
	{
		SwrveAgent.UseGadget(gadget.ToString());
	}
	
	/// <summary>
	/// The price comes from the helicopter config. A known id is reported to SwrveAgent as a coin
	/// purchase of quantity 1 and through TDBuyHelicopter; an unknown id is only logged.
	/// </summary>
	public static void BuyHelicopterWithCoin(string id)
	{
		HelicopterConfigItem conf = Global.HelicopterConfig.FindHelicopterConfig(id);
		if(conf!=null){
			int price = conf.price;
			SwrveAgent.CoinBuy(conf.id, price, 1);
			TDBuyHelicopter(conf.id, price);
		}
		else{
			Debug.LogFormat(">>> Can't report event: BuyHelicopterWithCoin with id [{0}] ", id);
		}
	}
	#endregion

	#region Swrve Events

	//Game start/每次App启动会在第一张界面打一次点
	public static void StartupInfo()
	{
		SwrveAgent.StartupInfo();

		instance.ModifiedCustomEvent("game_start", new Dictionary<string, object>{
			{"version", P_GameManager.instance.GetBuildAndVersionNumber()},
			{"platform", Application.platform.ToString()},
		});
	}

	#endregion

	#region TD Game Beigin & Failed & Completed

	//TD开始
	public static void TDLevelBegin(LevelData levelData)
	{
		Yodo1U3dAnalytics.missionBegin(levelData.Config().code);
		// 开始 挑战任务
		TDChallengeMissionsBegin();
		// 开始 剧情任务
		TDStoryMissionsBegin(levelData.m_ZoneId);
	}

	/// <summary>
	/// TD手动统计玩家等级
	/// 以已完成关卡的数量作为 PlayerInfo.Level 上报
	/// </summary>
	/// <param name="levelId">Level identifier.</param>
	public static void TDLevelFirstPssed(string levelId)
	{
		if(P_GameManager.instance.m_GameData != null)
		{
			int count = P_GameManager.instance.m_GameData.GetCompletedLevels().Count;
			TDSetPlayerLevel(count);
		}
	}

	/// <summary>
	/// TD手动统计通关
	/// </summary>
	/// <param name="levelCode">Level code.</param>
	public static void TDLevelCompleted(string levelCode)
	{
		Yodo1U3dAnalytics.missionCompleted( levelCode );
	}

	/// <summary>
	/// TD手动统计失败关卡
	/// </summary>
	/// <param name="levelCode">Level code.</param>
	/// <param name="cause">Cause.</param>
	public static void TDLevelFailed(string levelCode, string cause)
	{
		Yodo1U3dAnalytics.missionFailed(levelCode, cause);
	}



	///////////////////////////////////////////////
	//直接统计 TD_Mission 来看
	//////////////////////////////////////////////

	/// <summary>
	/// 开始当前的 ChallengeMissions
	/// </summary>
	public static void TDChallengeMissionsBegin()
	{
		List<UserMissionItem> missions = P_MissionManager.GetCurrentChallengeMissions();
		if(missions == null || missions.Count == 0)
			return;

		foreach(UserMissionItem m in missions)
		{
			if(m.Config.CanComplete(string.Empty) && m.Status != MissionStatus.Completed){
				TDMissionBegin(m.id);
			}
		}
	}

	/// <summary>
	/// 结束当前的 ChallengeMissions
	/// </summary>
	public static void TDChallengeMissionEnd(string failReason="UnFinished")
	{
		List<UserMissionItem> missions = P_MissionManager.GetCurrentChallengeMissions();
		if(missions == null || missions.Count == 0)
			return;
		foreach(UserMissionItem m in missions)
		{
			if(m.Config.CanComplete(string.Empty)){
				Debug.Log(">>> m.Status: " + m.Status);
				if(m.Status != MissionStatus.Completed && m.Status != MissionStatus.Balanced)
					TDMissionFailed(m.id , failReason);
			}
		}
	}

	/// <summary>
	/// Completed and Balanced missions in the zone's uncompleted list are skipped.
	/// </summary>
	public static void TDStoryMissionsBegin(string zoneId)
	{
		List<UserMissionItem> missions = P_MissionManager.GetUncompleteStoryMission(zoneId);
		if(missions == null || missions.Count == 0)
			return;

		foreach(UserMissionItem m in missions)
		{
			if(m.Status != MissionStatus.Completed && m.Status != MissionStatus.Balanced)
			{
				TDMissionBegin(m.id);
			}
		}
	}

	/// <summary>
	/// TDs the story missions end.
	/// </summary>
	/// <param name="failReason">Fail reason.</param>
	public static void TDStoryMissionEnd(string zoneId, string failReason="StoryMissionsUnfinished")
	{
		List<UserMissionItem> missions = P_MissionManager.GetUncompleteStoryMission(zoneId);
		if(missions == null || missions.Count == 0)
			return;

		foreach(UserMissionItem m in missions)
		{
			Debug.Log(">>> m.Status: " + m.Status);
			if(m.Status == MissionStatus.Completed || m.Status == MissionStatus.Balanced)
				TDMissionCompleted(m.id);
			else
				TDMissionFailed(m.id, failReason);
		}
	}

	public static void TDMissionBegin(string missionId)
	{
		Yodo1U3dAnalytics.missionBegin(missionId) ;
	}
	
	public static void TDMissionCompleted(string missionId)
	{
		Yodo1U3dAnalytics.missionCompleted(missionId) ;
	}
	
	public static void TDMissionFailed(string missionId, string cause="MissionFailed")
	{
		Yodo1U3dAnalytics.missionFailed(missionId, cause ) ;
	}

	/// <summary>
	/// TD手动统计玩家等级, 直接调用 Yodo1U3dAnalytics.setPlayerLevel
	/// </summary>
	/// <param name="count">玩家 PlayerInfo.Level.</param>
	public static void TDSetPlayerLevel(int count)
	{
		// 统计玩家等级
		Yodo1U3dAnalytics.setPlayerLevel(count);
	}
	
	#endregion

	#region TD Gold Count
	
	/// <summary>
	/// 统计玩家得到金币行为
	/// </summary>
	/// <param name="count">得到金币数量.</param>
	/// <param name="reson">获得金币的原因</param>
	public static void TDGetCoin(int count,  GetCoinReason reson)
	{
		// Forwards the enum name, so GetCoinReason.DailyBonus is reported as "DailyBonus".
		TDGetCoin(count, reson.ToString ());
	}

	public static void TDEventRewardCoin(int count)
	{
		TDGetCoin(count, GetCoinReason.EventRewards);
	}
	
	/// <summary>
	/// Reports the coin count with the reason; the third argument to onGameReward is fixed at 1.
	/// </summary>
	public static void TDGetCoin(int count,  String reson)
	{
		// 统计玩家得到金币行为
		Yodo1U3dAnalytics.onGameReward(count ,reson,1);
	}
	
	/// <summary>
	/// TD 统计用金币 开启或者解锁地图
	/// </summary>
	/// <param name="levelCode">Level code.</param>
	/// <param name="count">Count.</param>
	public static void TDUnlockLevel(string levelCode, int count)
	{
		string reason = "unlock_level";
		Yodo1U3dAnalytics.onPurchanseGamecoin(reason, 1, count);
	}
	/// <summary>
	/// Skips when the data or its config is missing; the coin count is the config's
	/// requireCoinCount.
	/// </summary>
	public static void TDUnlockLevel(LevelData data)
	{
		if(data != null && data.Config() != null)
		{
			TDUnlockLevel(data.Config().code , data.Config().requireCoinCount);
		}
    }
	
	/// <summary>
	/// TD 统计用金币 购买直升机
	/// </summary>
	/// <param name="itemId">Item identifier.</param>
	/// <param name="count">Count.</param>
	public static void TDBuyHelicopter(string itemId, int count)
	{
		string reason = "buy_helicopter_" + itemId;

		Yodo1U3dAnalytics.onPurchanseGamecoin(reason, 1, count);
	}

	#endregion

	/// <summary>
	/// These event helpers pass straight to SwrveAgent with no level lookup.
	/// </summary>
	public static void SpringEventClick()
	{
		SwrveAgent.SpringEventClick();
	}
	public static void SpringEventShow()
	{
		SwrveAgent.SpringEventShow();
	}
	public static void SpringEventEquipCharacter()
	{
		SwrveAgent.SpringEventEquipCharacter();
	}
	public static void SpringEventCollections(string num)
	{
		SwrveAgent.SpringEventCollections(num);
	}
	public static void SpringEventGetReward(int index)
	{
		SwrveAgent.SpringEventGetReward(index);
	}


	public static void LevelProgress(string levelname)
	{
		SwrveAgent.LevelProgress(levelname);
	}
	/// <summary>
	/// As with the other level helpers, an unknown id sends nothing.
	/// </summary>
	public static void LevelEnter(string levelid)
	{
		LevelConfigItem Level = Global.LevelConfig.GetLevelById(levelid);
		if(Level != null)
		{
			SwrveAgent.LevelEnter(Level.code);
		}
	}
	
	public static void LevelCompelete(string levelid)
	{
		LevelConfigItem Level = Global.LevelConfig.GetLevelById(levelid);
		if(Level != null)
		{
			SwrveAgent.LevelCompelete(Level.code);
		}
	}
	
	public static void VideoADClick(AnalyticeVideoType type)
	{
		// Calls SwrveAgent.VideoADIcon with the same type.
		SwrveAgent.VideoADClick(type);
	}
	
	public static void VideoADShow(AnalyticeVideoType type)
	{
		SwrveAgent.VideoADIcon(type);
	}
	
	public static void ButtonClick(string key)
	{
		SwrveAgent.ButtonClick(key);
	}

	/// <summary>
	/// Sends a subscription.buy named event whose only field, times, carries the given string.
	/// </summary>
	public static void SubScriptionBuy(string times)
	{
		SwrveAgent.NamedEvent("subscription.buy", new Dictionary<string, object> { { "times", times } });
	}
	
	public static void GadgetInfo(GadgetType type)
	{
		SwrveAgent.GadgetInfo(type);
	}
}
