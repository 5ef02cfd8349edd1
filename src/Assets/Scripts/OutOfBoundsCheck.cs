/*
 * Acts as the level boundary. When an object's "Collision_Main" or "Collision_Dead" collider
 * leaves this trigger, a living thing is killed and the object is deactivated after a delay. In
 * endless mode the trigger is moved up by m_YOffsetForEndlessMode in Start. Nothing happens during
 * the death sequence, and Reset cancels pending deactivations.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class OutOfBoundsCheck : SceneObject
{
    [SerializeField] private float m_DelayTillFreezeOutOfBoundsObject = 2f;
    [SerializeField] private float m_TimeAfterBeingInitialisedObjCanBeChecked = 0.2f;
    [SerializeField] private float m_YOffsetForEndlessMode = 65;

    protected override void Start()
    {
        base.Start();

        if (LevelManager.instance.m_GameMode == GameMode.Endless)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y + m_YOffsetForEndlessMode, transform.position.z);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        switch (other.name)
        {
            case "Collision_Main":
            case "Collision_Dead":
                {
                    if(LevelManager.instance.m_GameState != GameState.DeathSequence)
                    {
                        PhysicalObject obj = other.transform.parent.GetComponent<PhysicalObject>();

                        if (obj != null)
                        {
                            // Objects without an active collider are ignored. The warning is only
                            // logged outside endless mode.
                            if(obj.m_ActiveCollider == null)
                            {
                                if (LevelManager.instance.m_GameMode != GameMode.Endless)
                                {
                                    Debug.LogWarning("Detected out of bounds but active collider is null and not in endless. Physical object: " + obj.name);
                                }
                                return;
                            }
                                
                            if (obj.m_ActiveCollider.enabled)
                            {                      
                                if (other.name == "Collision_Main")
                                {
                                    LivingThing living = other.transform.parent.GetComponent<LivingThing>();

                                    if (living != null)
                                    {
                                        living.Kill(CauseOfDeath.OutOfLevelBounds);

                                        // The player is killed but never queued for deactivation.
                                        if (living.tag == "Player")
                                        {
                                            return;
                                        }
                                    }
                                }

                                // Objects reset less than
                                // m_TimeAfterBeingInitialisedObjCanBeChecked ago are spared. For
                                // example, after a reset at 10.0 s, an exit at 10.1 s is not past
                                // 10.2 s, so nothing is queued.
                                if (Time.time > obj.m_TimeLastReset + this.m_TimeAfterBeingInitialisedObjCanBeChecked)
                                {
                                    // Started by name with one argument so that Reset can stop
                                    // every pending instance with StopCoroutine by name.
                                    StartCoroutine("CR_StopObjectAfterDelay", obj);
                                }
                            }
                        }
                    }
                    break;
                }
        }
    }

    IEnumerator CR_StopObjectAfterDelay(PhysicalObject physicalObject)
    {
        yield return new WaitForSeconds(this.m_DelayTillFreezeOutOfBoundsObject);

        // Unity's overloaded null check also catches objects destroyed during the delay.
        if (physicalObject != null)
        {
            physicalObject.Deactivate();
        }
    }

    protected override void Reset()
    {
        base.Reset();
        StopCoroutine("CR_StopObjectAfterDelay");
    }
}
