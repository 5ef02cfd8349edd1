/*
 * Ends an endless sub-level. Each trigger accepted by PerformTriggeredAction raises
 * GlobalEvents.OnEndlessSubLevelEnd with m_SceneIndex. After a player resurrection, it asks its
 * Triggerable to fire if the player reappears above it and it has not fired yet.
 */
using UnityEngine;

public class EndlessEndMarker : SceneObject, ITriggerable
{
    private Triggerable m_Triggerable = null;

    private int m_NumTimesTriggeredEvent;

    public int m_SceneIndex;

    private float m_creatTime;

    protected override void Awake()
    {        
        base.Awake();
        this.m_Triggerable = base.GetComponent<Triggerable>();
        Util.WarnIfObjectNull((() => this.m_Triggerable));
        m_creatTime = Time.realtimeSinceStartup;
    }

    protected override void Start()
    {
        base.Start();
        IntroSequence.OnPlayerResurrectionFinished += HandleEventResurrectFinished;
    }

    protected override void OnDestroy()
    {
        IntroSequence.OnPlayerResurrectionFinished -= HandleEventResurrectFinished;
        base.OnDestroy();
    }

    protected override void Reset()
    {
        base.Reset();
        this.m_NumTimesTriggeredEvent = 0;
        m_creatTime = Time.realtimeSinceStartup;
    }

    public void PerformTriggeredAction()
    {
        // Triggers within 0.1 s of Awake or Reset are ignored. For example, if it was created at
        // 5.00 s, a trigger at 5.05 s returns here.
        if(Time.realtimeSinceStartup - m_creatTime < 0.1f)
        {
            return;
        }
        if (this.m_NumTimesTriggeredEvent == 0)
        {
            // The count goes from 0 to 1 once and stays there until Reset, which stops the
            // resurrection check. The sub-level end event below is still raised on every accepted
            // call.
            this.m_NumTimesTriggeredEvent++;
            Debug.Log("End marker triggered: " + base.name + ", instance id: " + base.GetInstanceID() + ", num times triggered: " + this.m_NumTimesTriggeredEvent);
        }
        GlobalEvents.OnEndlessSubLevelEnd(m_SceneIndex);
    }


    private void HandleEventResurrectFinished(Vector2 playerPos)
    {
        if (this.m_NumTimesTriggeredEvent == 0)
        {
            if(this.transform.position.y < playerPos.y)
            {
                Debug.Log("Triggering endlessMarker on resurrect since it's y position is " + this.transform.position.y + " but player is above at " + playerPos.y);
                this.m_Triggerable.AttemptToTrigger();
            }           
        }
    }
}
