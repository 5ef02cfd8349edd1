/*
 * Turns explosions into a disruption level that triggers the attached Triggerable once it passes a
 * threshold. The level drops back to zero when too long passes between events. Additions are
 * ignored during a cooldown after each disaster. Handlers are subscribed in Start and removed in
 * OnDestroy. Each level start pushes both timestamps far into the past, so neither the gap rule
 * nor the cooldown holds over from before.
 */
using UnityEngine;

[RequireComponent (typeof (Triggerable))]
public class DisasterManager : MonoBehaviour
{
	private Triggerable m_TriggerableDisaster;

	public float m_CurrentDisruptionLevel { get; private set; }
	public float m_TimeLastDisruptionEventOccurred { get; private set; }
	public float m_TimeLastDisasterOccurred { get; private set; }

	[SerializeField] private float m_DisruptionValueExplosion = 40;

	[SerializeField] private float m_MaxDisruptionBeforeTrigger = 100;
	[SerializeField] private float m_MaxTimeBetweenDisruptionEvents = 2; // If this much time passes between disruption events, we'll reset the disruption level to 0.
	[SerializeField] private float m_MinTimeBetweenConcurrentDisasters = 10;

	private void Awake()
	{
		m_TriggerableDisaster = GetComponent <Triggerable>();
	}

	private void Start()
	{
		Explosive.OnExploded += HandleEventExplosiveExploded;
		GlobalEvents.OnPlayerStartingLevel += HandleEventPlayerStartingLevel;
	}

	private void OnDestroy()
	{
		Explosive.OnExploded -= HandleEventExplosiveExploded;
		GlobalEvents.OnPlayerStartingLevel -= HandleEventPlayerStartingLevel;
	}

	/// <summary>
	/// With the defaults, explosions landing within 2 s of each other give 40, 80, then 120 &gt;
	/// 100, which triggers and resets the level to 0. Further additions are skipped until 10 s
	/// after that trigger.
	/// </summary>
	private void AddDisruptionEvent(float disruptionValue)
	{
		// Strict comparison: a gap of exactly m_MaxTimeBetweenDisruptionEvents keeps the
		// accumulated level.
		if (Time.time > (m_MaxTimeBetweenDisruptionEvents + m_TimeLastDisruptionEventOccurred))
			m_CurrentDisruptionLevel = 0;

		// Adds only once Time.time is at least m_MinTimeBetweenConcurrentDisasters past the last
		// disaster.
		if (!(Time.time < (m_TimeLastDisasterOccurred + m_MinTimeBetweenConcurrentDisasters)))
			m_CurrentDisruptionLevel += disruptionValue;

		if (m_CurrentDisruptionLevel > m_MaxDisruptionBeforeTrigger)
		{
			Debug.Log (Time.time.ToString ("F2") + ": --- Triggering disaster, current disruption value is: " + m_CurrentDisruptionLevel + ", which is greater than m_MaxDisruptionBeforeTrigger: " + m_MaxDisruptionBeforeTrigger);
			m_TriggerableDisaster.AttemptToTrigger();
			m_TimeLastDisasterOccurred = Time.time;
			m_CurrentDisruptionLevel = 0;

			// Broadcast an event so the mission system can count it if it wants to.
			P_MissionManager.OnEventDisasterBegin ();
		}

		// Updated even when the addition was skipped, so explosions during the cooldown still keep
		// the gap window open.
		m_TimeLastDisruptionEventOccurred = Time.time;
	}

	private void HandleEventExplosiveExploded()
	{
		AddDisruptionEvent (m_DisruptionValueExplosion);
	}

	private void HandleEventPlayerStartingLevel()
	{
		// After this, the first explosion passes the cooldown check and also resets the level to 0
		// before adding.
		m_TimeLastDisruptionEventOccurred = -999;
		m_TimeLastDisasterOccurred = -999;
	}
}
