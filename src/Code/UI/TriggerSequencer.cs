/*
 * Repeatedly fires the sibling Triggerable after a delay picked by Util.Random between a min and
 * max setting, starting on Start unless disabled. A flag plus a name-based coroutine lets the loop
 * be stopped.
 */
using System.Collections;
using UnityEngine;

[RequireComponent (typeof (Triggerable))]
public class TriggerSequencer : MonoBehaviour 
{	
	Triggerable m_TriggerableObject;
	[SerializeField] private float m_DelayBetweenTriggersMin = 10f;
	[SerializeField] private float m_DelayBetweenTriggersMax = 15f;
	bool m_TriggeringAtIntervals;
	[SerializeField] private bool m_ActivateTimerOnStartup = true;

	void Awake( ) 
	{
		m_TriggerableObject = GetComponent<Triggerable>( );
	}
	
	void Start( ) 
	{
		if( m_ActivateTimerOnStartup ) 
		{
			StartTriggeringAtTimeIntervals ();
		}
	}

	public void StartTriggeringAtTimeIntervals( ) 
	{
		m_TriggeringAtIntervals = true;
		// Started by name so that StopCoroutine with the same string can stop it.
		StartCoroutine( "CR_TriggerAfterDelay" );
	}

	public void StopTriggeringAtTimeIntervals( ) 
	{
		m_TriggeringAtIntervals = false;
		StopCoroutine( "CR_TriggerAfterDelay" );
	}

	IEnumerator CR_TriggerAfterDelay( ) 
	{
		while( m_TriggeringAtIntervals ) 
		{
			var delay = Util.Random( m_DelayBetweenTriggersMin, m_DelayBetweenTriggersMax );
			yield return new WaitForSeconds( delay );
			// Checked again because stopping may have happened during the wait.
			if( m_TriggeringAtIntervals ) 
			{
				m_TriggerableObject.AttemptToTrigger();
			}
		}
	}
}
