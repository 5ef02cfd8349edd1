/*
 * Forwards a trigger to every ITriggerable found on the same GameObject, optionally at Start. By
 * default it fires only once until Reset clears the triggered flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class Triggerable : SceneObject 
{
	public bool m_TriggeredThisLife { get; protected set; }
	List<ITriggerable> m_TriggerableObjects;
	[SerializeField] private bool m_TriggerOnStartup;
	[SerializeField] private bool m_TriggerableOnlyOncePerLife = true;

	protected override void Awake ()
	{
		base.Awake();
		Util.GetInterfaces(out m_TriggerableObjects, gameObject);
	}

	protected override void Start () 
	{
		base.Start();
		if(m_TriggerOnStartup)
		{
			AttemptToTrigger();
		}
	}

	public void AttemptToTrigger()
	{
		// Fires when not yet triggered, or every time when once-per-life is turned off.
		if( m_TriggeredThisLife == false || m_TriggerableOnlyOncePerLife == false ) 
		{
			foreach( ITriggerable triggerableObject in m_TriggerableObjects ) 
			{
				triggerableObject.PerformTriggeredAction();
			}
			m_TriggeredThisLife = true;
		}
	}

	/// <summary>
	/// Clearing the flag allows a once-per-life object to fire again after the reset.
	/// </summary>
	protected override void Reset( )
	{
		base.Reset();

		if( m_TriggeredThisLife ) 
		{
			m_TriggeredThisLife = false;
		}
	}
}
