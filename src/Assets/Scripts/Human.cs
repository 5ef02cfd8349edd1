/*
 * Keeps a human's Animator in idle: from Awake, a repeating call cross-fades to Idle every 3
 * seconds, starting after 1 second.
 */
using System;
using UnityEngine;

public class Human : MonoBehaviour
{
    [SerializeField]
    protected Animator m_Animator;


	//LIFE CYCLE
	protected void Awake(){
        OnPlayerAnimation();
    }

    public void OnPlayerAnimation()
    {
        InvokeRepeating("OnPlayerRandState", 1, 3);
    }

    private void OnPlayerRandState()
    {
        BehaviourState tmpState = BehaviourState.Idle;

        int r = UnityEngine.Random.Range(0, 10);

        ChangeBehaviourState(tmpState);
    }

    protected bool ChangeBehaviourState(BehaviourState newState)
    {
        switch (newState)
        {
            case BehaviourState.None:
            case BehaviourState.Idle:
                m_Animator.CrossFade("Idle", 0.3f);
                break;
        }
        // Always reports success; states other than None and Idle change nothing.
        return true;
    }
}
