using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cool-down timers, one per TimerType, on the real clock so that they keep running while the game is closed.
/// A timer is idle until started, running until its duration (TimerConfig, or the LiveOps value) has passed,
/// then completed until it is reset or started again. The daily bonus timer is the time since the daily login bonus
/// was last collected (GameData.m_LastDailyLoginCollectedTimeStamp, saved with the game; never collected = due);
/// the other timers are kept in PlayerPrefs. Callbacks get TimerType.ToString() when a timer completes.
/// </summary>
public static class P_TimerManager
{
	private class TimerData
	{
		public long m_StartTime;
		public int m_Duration;
	}

	private const string K_TIMER_PREFIX = "timer_";

	private static Dictionary<TimerType, TimerData> s_Timers;
	private static Dictionary<TimerType, int> s_Durations = new Dictionary<TimerType, int>();
	private static Dictionary<TimerType, Action<string>> s_OnComplete = new Dictionary<TimerType, Action<string>>();
	private static HashSet<TimerType> s_CompleteNotified = new HashSet<TimerType>();

	private static MonoBehaviour s_Owner;
	private static Coroutine s_TickCoroutine;

	#region setup

	public static void Setup(MonoBehaviour owner)
	{
		if (s_Owner != null && s_TickCoroutine != null)
		{
			s_Owner.StopCoroutine(s_TickCoroutine);
		}

		s_Timers = null;
		s_OnComplete.Clear();
		s_CompleteNotified.Clear();
		LoadTimers();

		// Timers that completed while the game was closed are picked up by their owners through IsTimerCompleted
		foreach (TimerType type in Enum.GetValues(typeof(TimerType)))
		{
			if (IsTimerCompleted(type))
			{
				s_CompleteNotified.Add(type);
			}
		}

		s_Owner = owner;
		s_TickCoroutine = owner.StartCoroutine(CR_Tick());
	}

	private static IEnumerator CR_Tick()
	{
		while (true)
		{
			yield return new WaitForSecondsRealtime(1f);
			CheckCompletedTimers();
		}
	}

	private static void CheckCompletedTimers()
	{
		foreach (TimerType type in Enum.GetValues(typeof(TimerType)))
		{
			if (!IsTimerCompleted(type) || s_CompleteNotified.Contains(type))
			{
				continue;
			}

			s_CompleteNotified.Add(type);

			Action<string> onComplete;
			if (s_OnComplete.TryGetValue(type, out onComplete) && onComplete != null)
			{
				onComplete(type.ToString());
			}
		}
	}

	#endregion

	#region timer state

	public static bool IsTimerRunning(TimerType type)
	{
		TimerData timer = GetTimer(type);
		return timer != null && Now < timer.m_StartTime + timer.m_Duration;
	}

	public static bool IsTimerCompleted(TimerType type)
	{
		TimerData timer = GetTimer(type);
		return timer != null && Now >= timer.m_StartTime + timer.m_Duration;
	}

	public static bool IsTimerAvailabled(TimerType type)
	{
		return !IsTimerRunning(type);
	}

	/// <summary>
	/// How many whole durations have passed since a completed timer was started (at least 1), 0 when not completed.
	/// </summary>
	public static int GetTimerCompletedTimes(TimerType type)
	{
		if (!IsTimerCompleted(type))
		{
			return 0;
		}

		TimerData timer = GetTimer(type);
		if (timer.m_Duration <= 0)
		{
			return 1;
		}
		long times = (Now - timer.m_StartTime) / timer.m_Duration;
		return (int)Math.Max(1, Math.Min(times, int.MaxValue));
	}

	/// <summary>
	/// Seconds left on a running timer, 0 otherwise.
	/// </summary>
	public static int TimerLeftTime(TimerType type)
	{
		if (!IsTimerRunning(type))
		{
			return 0;
		}

		TimerData timer = GetTimer(type);
		return (int)(timer.m_StartTime + timer.m_Duration - Now);
	}

	#endregion

	#region control

	public static void StartTimer(TimerType type, Action<string> onComplete = null)
	{
		TimerData timer = new TimerData();
		timer.m_StartTime = Now;
		timer.m_Duration = GetDuration(type);
		SetTimer(type, timer);

		s_CompleteNotified.Remove(type);
		s_OnComplete[type] = onComplete;
	}

	public static void SetOnTimerComplete(TimerType type, Action<string> onComplete)
	{
		s_OnComplete[type] = onComplete;
	}

	public static void ResetTimer(TimerType type)
	{
		SetTimer(type, null);

		s_CompleteNotified.Remove(type);
		s_OnComplete.Remove(type);
	}

	/// <summary>
	/// Duration in seconds for the next start of this timer (LiveOpsManager.UpdateTimer sets it).
	/// </summary>
	public static void SetTimerDuration(TimerType type, int seconds)
	{
		s_Durations[type] = seconds;
	}

	#endregion

	#region format

	/// <summary>
	/// "HH:MM:SS", or "MM:SS" under an hour unless alwaysShowHours.
	/// </summary>
	public static string GetButtonFormatTimer(int seconds, bool alwaysShowHours)
	{
		if (seconds < 0)
		{
			seconds = 0;
		}

		int hours = seconds / 3600;
		int minutes = (seconds % 3600) / 60;
		int secs = seconds % 60;

		if (hours > 0 || alwaysShowHours)
		{
			return string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, secs);
		}
		return string.Format("{0:D2}:{1:D2}", minutes, secs);
	}

	public static string GetFormatTimer(double seconds, bool alwaysShowHours)
	{
		return GetButtonFormatTimer((int)Math.Ceiling(seconds), alwaysShowHours);
	}

	#endregion

	#region storage

	private static long Now
	{
		get { return Global.GetLocalTimeStamp(); }
	}

	private static int GetDuration(TimerType type)
	{
		int duration;
		if (s_Durations.TryGetValue(type, out duration))
		{
			return duration;
		}

		if (Global.TimerConfig != null)
		{
			TimerConfigItem config = Global.TimerConfig.GetTimerConfig(type);
			if (config != null)
			{
				return config.m_duration;
			}
		}

		Debug.LogWarningFormat("P_TimerManager: no timer config for {0}", type);
		return 0;
	}

	private static TimerData GetTimer(TimerType type)
	{
		if (type == TimerType.DailyBonus)
		{
			// Time since the daily login bonus was last collected
			TimerData daily = new TimerData();
			daily.m_StartTime = 0;
			daily.m_Duration = GetDuration(type);
			GameData gameData = P_GameManager.instance != null ? P_GameManager.instance.m_GameData : null;
			if (gameData != null)
			{
				long.TryParse(gameData.m_LastDailyLoginCollectedTimeStamp, out daily.m_StartTime);
			}
			return daily;
		}

		if (s_Timers == null)
		{
			LoadTimers();
		}

		TimerData timer;
		s_Timers.TryGetValue(type, out timer);
		return timer;
	}

	private static void SetTimer(TimerType type, TimerData timer)
	{
		if (type == TimerType.DailyBonus)
		{
			GameData gameData = P_GameManager.instance != null ? P_GameManager.instance.m_GameData : null;
			if (gameData != null)
			{
				gameData.m_LastDailyLoginCollectedTimeStamp = timer != null ? timer.m_StartTime.ToString() : string.Empty;
			}
			return;
		}

		if (s_Timers == null)
		{
			LoadTimers();
		}

		string key = K_TIMER_PREFIX + type.ToString();
		if (timer != null)
		{
			s_Timers[type] = timer;
			PlayerPrefs.SetString(key, timer.m_StartTime + "," + timer.m_Duration);
		}
		else
		{
			s_Timers.Remove(type);
			PlayerPrefs.DeleteKey(key);
		}
		PlayerPrefs.Save();
	}

	private static void LoadTimers()
	{
		s_Timers = new Dictionary<TimerType, TimerData>();
		foreach (TimerType type in Enum.GetValues(typeof(TimerType)))
		{
			if (type == TimerType.DailyBonus)
			{
				continue;
			}

			string saved = PlayerPrefs.GetString(K_TIMER_PREFIX + type.ToString(), string.Empty);
			string[] args = saved.Split(',');
			TimerData timer = new TimerData();
			if (args.Length == 2 && long.TryParse(args[0], out timer.m_StartTime) && int.TryParse(args[1], out timer.m_Duration))
			{
				s_Timers[type] = timer;
			}
		}
	}

	#endregion
}
