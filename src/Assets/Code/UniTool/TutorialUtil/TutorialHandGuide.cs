/*
 * Chains hand-guide hints in a level. The first guide stays hidden until the level's start
 * sequence finishes, and when this guide's trigger fires it hides itself and shows the next one.
 * The static event subscription made in Awake is removed in OnDestroy.
 */
using UnityEngine;

public class TutorialHandGuide : MonoBehaviour {

    public GameObject m_nextHandGuide;

    public bool isFirst;

    public ActionTrigger m_trigger;

    void Awake()
    {
        LevelManager.OnStartSequenceFinished += OnStartSequenceFinished;
        if(m_nextHandGuide != null) m_nextHandGuide.SetActive(false);
        // Assignment replaces any handler already set on the trigger.
        if(m_trigger != null) m_trigger.onTriggerActivated = OnTriggerActivated;
        if(isFirst) transform.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        LevelManager.OnStartSequenceFinished -= OnStartSequenceFinished;
    }

    void OnStartSequenceFinished()
    {
        if(isFirst) transform.gameObject.SetActive(true);
    }

    void OnTriggerActivated()
    {
        Debug.Log("OnDisable");
        transform.gameObject.SetActive(false);
        if(m_nextHandGuide != null) m_nextHandGuide.SetActive(true);
    }
}
