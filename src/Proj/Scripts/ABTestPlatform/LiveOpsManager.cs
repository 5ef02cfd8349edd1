using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// LiveOps parameters (ad switches, cool-downs, event windows) from the remote A/B test configuration
/// (keys in LiveOpsConsts). The remote configuration can't be reached here: RemoteParameters is null and every
/// parameter has its default value below; a cool-down without a value keeps its TimerConfig duration and the
/// seasonal events keep their configured values.
/// </summary>
public class LiveOpsManager
{
	private static LiveOpsManager _instance;

	public static LiveOpsManager Instance
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// The remote configuration: the value of a key, null when it has none. Null = no remote configuration.
	/// </summary>
	public static Func<string, object> RemoteParameters;

	private const int K_DEFAULT_GADGET_FREE_COUNT = 3; // gadgets a day for watching an ad

	private static readonly Dictionary<string, object> s_Defaults = new Dictionary<string, object>()
	{
		{ LiveOpsConsts.K_AD_INTERSTITIAL_SWITCH, true },
		{ LiveOpsConsts.K_AD_INTERSTITIAL_ROUND, 1 },
		{ LiveOpsConsts.K_AD_INTERSTITIAL_DELAY, 30f },
		{ LiveOpsConsts.K_AD_RESURRECT_SWITCH, true },
		{ LiveOpsConsts.K_AD_MISSION_REPLACE_SWITCH, true },
		{ LiveOpsConsts.K_AD_MISSION_RELOAD_SWITCH, true },
		{ LiveOpsConsts.K_AD_GADGET_PUSH_SWITCH, true },
		{ LiveOpsConsts.K_SHARE_SWITCH, true },
		{ LiveOpsConsts.K_RATE_SWITCH, true },
		{ LiveOpsConsts.K_ENDLESS_SOS_TIME, 10f },
		{ LiveOpsConsts.K_TUTORIAL_FALLING_INFO_TIME, 3f },
	};

	#region switches and numbers

	public static bool AdInterstitialSwitch { get { return GetValue<bool>(LiveOpsConsts.K_AD_INTERSTITIAL_SWITCH); } }
	public static bool AdResurrectSwitch { get { return GetValue<bool>(LiveOpsConsts.K_AD_RESURRECT_SWITCH); } }
	public static bool AdMissionReplaceSwitch { get { return GetValue<bool>(LiveOpsConsts.K_AD_MISSION_REPLACE_SWITCH); } }
	public static bool AdMissionReloadSwitch { get { return GetValue<bool>(LiveOpsConsts.K_AD_MISSION_RELOAD_SWITCH); } }
	public static bool AdGadgetPushSwitch { get { return GetValue<bool>(LiveOpsConsts.K_AD_GADGET_PUSH_SWITCH); } }
	public static bool ShareSwitch { get { return GetValue<bool>(LiveOpsConsts.K_SHARE_SWITCH); } }
	public static bool RateSwitch { get { return GetValue<bool>(LiveOpsConsts.K_RATE_SWITCH); } }

	public static int AdInterstitialRound { get { return GetValue<int>(LiveOpsConsts.K_AD_INTERSTITIAL_ROUND); } }
	public static int GadgetFreeCount { get { return K_DEFAULT_GADGET_FREE_COUNT; } }

	public static float AdInterstitialDelay { get { return GetValue<float>(LiveOpsConsts.K_AD_INTERSTITIAL_DELAY); } }
	public static float EndlessSosTime { get { return GetValue<float>(LiveOpsConsts.K_ENDLESS_SOS_TIME); } }
	public static float TutorialFallingInfoTime { get { return GetValue<float>(LiveOpsConsts.K_TUTORIAL_FALLING_INFO_TIME); } }

	#endregion

	public static void Setup(MonoBehaviour owner)
	{
		if (_instance == null)
		{
			_instance = new LiveOpsManager();
		}

		if (RemoteParameters != null)
		{
			_instance.UpdateOnlineParameters();
		}
	}

	// The remote configuration has answered: timers and events take its values
	private void UpdateOnlineParameters()
	{
		foreach (TimerType type in Enum.GetValues(typeof(TimerType)))
		{
			UpdateTimer(type);
		}

		Global.EventConfig.UpdateAll();
	}

	public bool GetParameter<T>(string key, out T value)
	{
		return TryGetValue<T>(key, out value);
	}

	private static T GetValue<T>(string key)
	{
		T value;
		TryGetValue<T>(key, out value);
		return value;
	}

	// The remote value of the key, else its default
	private static bool TryGetValue<T>(string key, out T value)
	{
		object raw = null;
		if (RemoteParameters != null)
		{
			raw = RemoteParameters(key);
		}

		if (raw == null && !s_Defaults.TryGetValue(key, out raw))
		{
			value = default(T);
			return false;
		}

		if (raw is T)
		{
			value = (T)raw;
		}
		else if (raw is string)
		{
			value = Util.ToValue<T>((string)raw, default(T));
		}
		else
		{
			value = (T)Convert.ChangeType(raw, typeof(T), CultureInfo.InvariantCulture);
		}
		return true;
	}

	/// <summary>
	/// Sets the duration of the timer's next start: the LiveOps cool-down, else the TimerConfig one. The free gadget
	/// timer waits until tomorrow once today's free gadgets are used up.
	/// </summary>
	public void UpdateTimer(TimerType type)
	{
		int duration;
		if (!GetParameter<int>(GetCoolDownKey(type), out duration))
		{
			TimerConfigItem config = Global.TimerConfig.GetTimerConfig(type);
			duration = config != null ? config.m_duration : 0;
		}

		if (type == TimerType.GadgetByAD && P_GadgetManager.Instance != null &&
			P_GadgetManager.Instance.GadgetByAdCount >= GadgetFreeCount)
		{
			duration = (int)Math.Ceiling((DateTime.Now.Date.AddDays(1) - DateTime.Now).TotalSeconds);
		}

		P_TimerManager.SetTimerDuration(type, duration);
	}

	private static string GetCoolDownKey(TimerType type)
	{
		switch (type)
		{
			case TimerType.DailyBonus:
				return LiveOpsConsts.K_DAILYLOGIN_BONUS_CD;
			case TimerType.DoubleCoin:
				return LiveOpsConsts.K_AD_DOUBLE_COIN_CD;
			case TimerType.GadgetByAD:
				return LiveOpsConsts.K_AD_GADGET_FREE_CD;
			case TimerType.GadgetPush:
				return LiveOpsConsts.K_AD_GADGET_PUSH_CD;
			case TimerType.Interstitial:
				return LiveOpsConsts.K_AD_INTERSTITIAL_CD;
			case TimerType.MissionRefill:
				return LiveOpsConsts.K_AD_MISSION_REFILL_CD;
			case TimerType.MissionReload:
				return LiveOpsConsts.K_AD_MISSION_RELOAD_CD;
			case TimerType.MissionReplace:
				return LiveOpsConsts.K_AD_MISSION_REPLACE_CD;
			case TimerType.Resurrect:
				return LiveOpsConsts.K_AD_RESURRECT_CD;
		}
		return string.Empty;
	}
}
