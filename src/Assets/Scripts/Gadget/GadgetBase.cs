using UnityEngine;

/// <summary>
/// Base of the gadgets the player uses in a level (radar, thruster pack, repulsor, zorb ball, extra grip hook):
/// the player it belongs to, its place on the player, and the grapple launch event.
/// </summary>
public class GadgetBase : MonoBehaviour
{
    protected PlayerController m_player;

    // One-shot gadgets get rid of themselves once they have been used.
    protected bool m_autoDestroy = false;

    private bool m_destroyed = false;

    public Vector2 PlayerPos2D
    {
        get { return m_player.m_RigidBody.position; }
    }

    public virtual void Init(PlayerController pc)
    {
        m_player = pc;
    }

    public void SetParent(PlayerController pc)
    {
        transform.SetParent(pc.transform, false);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }

    public virtual void AddListener()
    {
        GrappleHook.OnGrappleLaunchedOut += OnGrappleLaunchedOut;
    }

    public virtual void RemoveListener()
    {
        GrappleHook.OnGrappleLaunchedOut -= OnGrappleLaunchedOut;
    }

    protected virtual void OnGrappleLaunchedOut()
    {
    }

    public virtual void Dispose()
    {
        RemoveListener();
        m_player = null;

        if (m_autoDestroy && !m_destroyed)
        {
            m_destroyed = true;
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        m_destroyed = true;
        Dispose();
    }
}
