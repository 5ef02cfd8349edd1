/*
 * Lists timer definitions and finds one by string id or by TimerType. Both lookups return the
 * first match or null.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TimerConfig {
	
	public List<TimerConfigItem> timers;

	public TimerConfigItem GetTimerConfig(string id) {
		foreach (var item in timers)
		{
			if (item.m_id.Equals(id))
			{
				return item;
			}
		}
		
		return null;
	}
	
	public TimerConfigItem GetTimerConfig(TimerType type) {
		foreach (var item in timers)
		{
			// Several timers may share a type; only the first in list order is returned.
			if (item.m_type.Equals(type))
			{
				return item;
			}
		}
		
		return null;
	}

}

[System.Serializable]
public class TimerConfigItem {
	
	public string m_id;
	public string m_name;
	public int m_duration;
	public TimerType m_type;
}
