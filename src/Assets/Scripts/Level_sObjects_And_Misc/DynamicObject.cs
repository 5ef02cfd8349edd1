/*
 * Scene object that remembers its starting parent and local pose and restores them on Reset. It
 * also tracks whether the grapple is attached and can return itself to the pool when its subscene
 * is removed. The pose is backed up only once unless forced, and only while the object has a
 * parent. Subclasses are expected to override IsCurrentlyInMotion.
 */
using UnityEngine;
using System.Diagnostics; 
using Debug = UnityEngine.Debug;

public class DynamicObject : SceneObject
{
    public bool m_IsGrappleAttachedToMe { get; protected set; }
    public float m_TimeLastReset { get; protected set; }

    private Transform m_OriginalParent = null;
    protected Vector3 m_InitialPosition { get; private set; }
    protected Quaternion m_InitialRotation { get; private set; }
    
    protected GrappleScript m_ConnectedGrapple = null;

    protected bool m_backuped;

    protected override void Awake()
    {
        base.Awake();
        m_OriginalParent = transform.parent;
        m_backuped = false;
        BackupCurrentPositionAndRotation();
        // Large placeholder until the first Reset stores Time.time.
        m_TimeLastReset = 999999.9f;
    }

    protected override void Start()
    {
        base.Start();

        m_IsGrappleAttachedToMe = false;
    }

    public virtual void BackupCurrentPositionAndRotation(bool forceBackup = false)
    {
        // No backup is taken for an unparented object, so a later call can still take the first
        // one.
        if (transform.parent == null)
        {
            return;
        }

        // Only the first backup counts unless forceBackup is true.
        if (m_backuped == false || forceBackup)
        {
            m_OriginalParent = transform.parent;
            m_InitialPosition = transform.localPosition;
            m_InitialRotation = transform.localRotation;
            m_backuped = true;
        }
    }

    // Return the object to the state is was before the game started
    protected override void Reset()
    {
        base.Reset();

        m_IsGrappleAttachedToMe = false;
        m_TimeLastReset = Time.time;

        ResetPositionAndRotation();
    }

    protected virtual void ResetPositionAndRotation()
    {
        // Without a backup, the current pose is left as it is.
        if (m_backuped == false)
        {
            return;
        }

        transform.SetParent(m_OriginalParent);
        transform.localPosition = m_InitialPosition;
        transform.localRotation = m_InitialRotation;
    }

    protected override void ResetFromSubsceneLoad()
    {
        // Runs before the base reset so the backup exists first; it is skipped if one was already
        // taken.
        BackupCurrentPositionAndRotation();

        base.ResetFromSubsceneLoad();
    }

    protected override void TidyUpOnSubSceneRemoved()
    {
        if (EndlessModeManager.instance.ShouldThisObjectBeTidiedUp(this.gameObject))
        {
            var thisDynamicObject = this;
            // If the local reference is still non-null after the call, the object's root is
            // deactivated instead. m_IsTidyUp is set in either case.
            PoolManager.RepoolObject(null, ref thisDynamicObject);
            if (thisDynamicObject != null && m_ObjectRoot != null)
            {
                m_ObjectRoot.SetActive(false);
            }
            m_IsTidyUp = true;
        }
    }

    public virtual void GrappleConnected(GrappleScript grapple)
    {
        m_ConnectedGrapple = grapple;
        m_IsGrappleAttachedToMe = true;
    }

    // This function is called when the grapple is disconnected from any object, even if it is connected to another
    public virtual void GrappleDisconnected()
    {
        // m_ConnectedGrapple keeps its last value here.
        m_IsGrappleAttachedToMe = false;
    }

    // check whether this object is an a moving state
    public virtual bool IsCurrentlyInMotion()
    {
        // Frame 1 of the trace is the caller, whose method name goes into the warning.
        StackTrace trace = new StackTrace();
        Debug.LogWarning("IsCurrentlyInMotion was called directly in DynamicObject by " + name + " from function " + trace.GetFrame(1).GetMethod().Name + ", instead of being overidden by a child class. Doing nothing.");
        return false;
    }
}
