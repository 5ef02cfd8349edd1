using UnityEngine;

/// <summary>
/// Level play time: started when the level starts, paused while the player isn't climbing
/// (before the first grapple, during the death sequence, at the end marker), stopped on restart.
/// </summary>
[System.Serializable]
public class GameTimer
{
	private float m_TimeStarted;
	private float m_TimePaused;
	private float m_TotalTimePaused;
	private float m_TimeWhenStopped;
	private bool m_Running;
	private bool m_Paused;

	public void Begin()
	{
		m_TimeStarted = Time.time;
		m_TotalTimePaused = 0f;
		m_TimeWhenStopped = 0f;
		m_Paused = false;
		m_Running = true;
	}

	public void Pause()
	{
		if (m_Running && !m_Paused)
		{
			m_Paused = true;
			m_TimePaused = Time.time;
		}
	}

	public void Resume()
	{
		if (m_Running && m_Paused)
		{
			m_TotalTimePaused += Time.time - m_TimePaused;
			m_Paused = false;
		}
	}

	public void Stop()
	{
		if (m_Running)
		{
			m_TimeWhenStopped = GetTime();
			m_Running = false;
			m_Paused = false;
		}
	}

	public float GetTime()
	{
		if (!m_Running)
		{
			return m_TimeWhenStopped;
		}

		float now = m_Paused ? m_TimePaused : Time.time;
		return now - m_TimeStarted - m_TotalTimePaused;
	}
}
