/// <summary>
/// Holds the string keys for remotely tuned live-ops and A/B-test settings, grouped by feature:
/// ad-rewarded mission swaps, resurrect, double coins, gadget offers, interstitials, gameplay
/// timings, social and rating switches, and two seasonal events. Most features pair a _SWITCH key
/// with a _CD key, and the event groups add _START, _END and _CONFIG keys.
/// </summary>
public class LiveOpsConsts
{
	// Mission Method A广告换当前随机任务
	public const string K_AD_MISSION_REPLACE_SWITCH = "ad_mission_replace_switch"; // 开启换随机任务
	public const string K_AD_MISSION_REPLACE_CD = "ad_mission_replace_cd";         // 换任务CD
	/// <summary>
	/// The reload pair applies only to the A① B test group named in its comment, while the refill
	/// CD key is for group B②.
	/// </summary>
	public const string K_AD_MISSION_RELOAD_SWITCH = "ad_mission_reload_switch";    // 开启换随机任务记忆（A① B组）
	public const string K_AD_MISSION_RELOAD_CD = "ad_mission_reload_cd";           // 换随机任务记忆CD （A① B组）
	public const string K_AD_MISSION_REFILL_CD = "ad_mission_refill_cd";           // 换一组CD （B②组）
	public const string K_AD_RESURRECT_SWITCH = "ad_resurrect_switch";             // 开启重生
	public const string K_AD_RESURRECT_CD = "ad_resurrect_cd";                     // 重生CD
	public const string K_AD_DOUBLE_COIN_SWITCH = "ad_double_coin_switch";         // 开启双倍
	public const string K_AD_DOUBLE_COIN_CD = "ad_double_coin_cd";                 // 双倍CD
	public const string K_AD_GADGET_PUSH_SWITCH = "ad_gadget_push_switch";         // 开启跳转（GamePlay）
	public const string K_AD_GADGET_PUSH_CD = "ad_gadget_push_cd";                 // 跳转（GamePlay）CD
	public const string K_AD_INTERSTITIAL_SWITCH = "ad_interstitial_switch";       // 开启插播
	/// <summary>
	/// Interstitial ads use four keys instead of the usual pair: the switch, a round count, a
	/// cooldown and a delay.
	/// </summary>
	public const string K_AD_INTERSTITIAL_ROUND = "ad_interstitial_round";         // 插播场次
	public const string K_AD_INTERSTITIAL_CD = "ad_interstitial_cd";               // 插播CD
	public const string K_AD_INTERSTITIAL_DELAY = "ad_interstitial_delay";         // 插播延迟
	public const string K_AD_GADGET_FREE_SWITCH = "ad_gadget_free_switch";         // 开启道具逃生
	public const string K_AD_GADGET_FREE_CD = "ad_gadget_free_cd";                 // 道具逃生CD
	public const string K_DAILYLOGIN_BONUS_CD = "dailylogin_bonus_cd";              // 每日登录激励视频点击CD
	public const string K_ENDLESS_SOS_TIME = "endless_sos_time";                   // 无尽模式Timer降低时间(GamePlay)
	/// <summary>
	/// The stored key is "death_push_time", without the "gadget" in the constant name, so lookups
	/// must go through this constant rather than a string rebuilt from the name.
	/// </summary>
	public const string K_DEATH_GADGET_PUSH_TIME = "death_push_time";              // 死亡弹出购买道具等待时间(GamePlay)
	public const string K_QUICK_DEATH_SKIP_RESURRECT = "quick_death_skip_resurrect"; // 开启快速死亡时跳过复活
	public const string K_TUTORIAL_FALLING_INFO_TIME = "tutorial_falling_info_time"; // 新手引导掉入陷阱等后再次延后
	public const string K_TIPS_SHOW_TIME = "tips_show_time";   // 飞机高度10000后出现距离提示 - 已废弃
															   // KTPLAY
	public const string K_KTPLAY_SWITCH = "ktplay_switch";  // KTPLAY开关
	public const string K_SHARE_SWITCH = "share_switch"; // 社会化分享开关

	/// <summary>
	/// The social and rating switches have no matching CD key.
	/// </summary>
	public const string K_RATE_SWITCH = "rate_switch"; // 评分开关
	// Sprint Event 新年活动
	public const string K_SPRINT_FESTIVAL_SWITCH = "sprint_festival_switch"; // 开启SprintFestival活动 
	/// <summary>
	/// The start and end keys bound the festival window read with the switch; its other parameters
	/// sit under the _CONFIG key.
	/// </summary>
	public const string K_SPRINT_FESTIVAL_START = "sprint_festival_start"; // 开启SprintFestival活动 开始时间
	public const string K_SPRINT_FESTIVAL_END = "sprint_festival_end"; // 开启SprintFestival活动 结束时间
	public const string K_SPRINT_FESTIVAL_CONFIG = "sprint_festival_config"; // 春季活动参数

	// Sprint Event 2018春季活动
	public const string K_SPRING_EVENT_SWITCH = "spring_event_switch"; // 开启春季活动 
	public const string K_SPRING_EVENT_START = "spring_event_start"; // 开启春季活动 开始时间
	public const string K_SPRING_EVENT_END = "spring_event_end"; // 开启春季活动 结束时间
	public const string K_SPRING_EVENT_CONFIG = "spring_event_config"; // 春季活动参数
}
