using UnityEngine;

// We need to have a rigidbody in order to receive the onTriggerEnter. It just has to be in the player hierarchy, there is no requirement for it to be on the same object.
[RequireComponent (typeof(Collider2D))]

public class ActionTrigger : SceneObject
{
	/// <summary>
	/// Set once the targets have been fired and cleared only by Reset, so a trigger marked
	/// once-per-life can fire again after the level resets.
	/// </summary>
	bool															m_TriggeredThisLife;
	[SerializeField] bool											m_TriggerOncePerLife = true;

	[SerializeField] GameObject										m_ParentOfSeveralTriggers;
	[SerializeField] Triggerable[]									m_ObjectsToTrigger;

	[SerializeField] DynamicObject									m_TriggeredByDynamicObjInsteadOfPlayer;		// Player at default

	public System.Action											onTriggerActivated;


	protected override void Start()
	{
		base.Start();

		// This should only work when the trigger has nothing in it's trigger list and just gets whatevers under it.
		if(m_ParentOfSeveralTriggers != null)
		{
			// Parent gathering only runs when the inspector array is empty; a hand-filled array
			// always wins and the parent is ignored.
			if(m_ObjectsToTrigger.Length > 0)
				Debug.LogWarning("We have both triggers passed through a parent object and triggers manually added to the array - ActionTrigger doesn't currently support this. Ignoring parent trigger group.");
			else
			{
				m_ObjectsToTrigger = m_ParentOfSeveralTriggers.GetComponentsInChildren<Triggerable>();

				if(m_ObjectsToTrigger == null)
					Debug.LogWarning("Looked for objects to trigger in parent specified but found none. Trigger list is now null.");
			}

		}

		// Check that there are no null triggers
		for(int i = 0; i < m_ObjectsToTrigger.Length; i++)
		{
			if(m_ObjectsToTrigger[i] == null)
			{
				Debug.LogWarning("One of the entries in the trigger list is null, setting trigger list to null. ActionTrigger: " + name + " will do nothing");
				m_ObjectsToTrigger = null;
				break;
			}
		}

	}




	void OnTriggerEnter2D(Collider2D other)
	{
		// This shouldn't happen.
		if(m_ObjectsToTrigger == null)
			return;

		// With m_TriggerOncePerLife off, the targets fire on every qualifying enter.
		if(m_TriggeredThisLife && m_TriggerOncePerLife)
			return;

		// Check that the collider we've hit is the main collider which has a rigidbody. The player has 2 colliders, I'm not sure why, something to do with the thrusters maybe?
		switch(other.name)
		{			
			// Only colliders named exactly "Collision_Main" count; any other collider on the
			// player or elsewhere is ignored.
			case "Collision_Main":

				bool triggered = false;

				// For dynamic objects we need to check if the instance ID of the triggering collider is the same as this one, so we turn it back on if the object has been disabled.

				if (m_TriggeredByDynamicObjInsteadOfPlayer != null)
				{
					// Compares against the collider's parent object, so the collider must sit
					// directly under the dynamic object's root.
					if (m_TriggeredByDynamicObjInsteadOfPlayer.gameObject.GetInstanceID() == other.transform.parent.gameObject.GetInstanceID())
					{
						triggered = true;
					}
				}

				// For the player, we need to check it's the player object triggering (as opposed to dynamic objects, or other bits of the player, or pickups etc
				else if(LevelManager.instance.m_GameState == GameState.Normal || LevelManager.instance.m_GameState == GameState.SuckToEndMarkerSequence)
				{
					// The player path is only open in the Normal and SuckToEndMarkerSequence
					// states, and needs the collider's parent to be tagged "Player".
					if (other.gameObject.transform.parent.tag == "Player")
					{
						triggered = true;
					}
				}

				if (triggered)
				{				
					for(int i = 0; i < m_ObjectsToTrigger.Length; i++)
					{
						m_ObjectsToTrigger[i].AttemptToTrigger();
					}

					m_TriggeredThisLife = true;
				}
				break;			
		}

		// Listeners run after the targets' AttemptToTrigger calls.
		if(m_TriggeredThisLife && onTriggerActivated != null)
			onTriggerActivated();
	}



	protected override void Reset()
	{
		base.Reset();
		m_TriggeredThisLife = false;
	}
}
