using System;
using UnityEngine;

/// <summary>
/// Sits on the swinging 3D character: shows the gadgets the player carries (thruster pack, radar, repulsor belt,
/// zorb ball cover), fires the thruster pack, wears the skin's grapple gun and hook meshes and its extra effects.
/// </summary>
public class GadgetInPlayer : MonoBehaviour
{
    // The character's main body (the one the grapple follower moves) and its grapple follower.
    public Rigidbody m_rigibody;
    public GrappleFollower m_grappleFollower;

    [SerializeField] private GameObject m_GadgetRocket;
    [SerializeField] private GameObject m_GadgetRadar;
    [SerializeField] private GameObject m_GadgetBelt;
    [SerializeField] private GameObject m_GadgetPropellerCover;

    [SerializeField] private ParticleSystem m_ThrustParticles;

    [SerializeField] private MeshFilter m_GrappleMeshFilter;
    [SerializeField] private MeshFilter m_HookMeshFilter;

    [SerializeField] private Transform m_VFXRoot;

    private FMOD.Studio.EventInstance m_SoundEventThruster;

    void Awake()
    {
        if (m_grappleFollower == null)
        {
            m_grappleFollower = GetComponentInChildren<GrappleFollower>();
        }
        if (m_rigibody == null && m_grappleFollower != null)
        {
            m_rigibody = m_grappleFollower.GetComponent<Rigidbody>();
        }
    }

    public void ShowGadgetRocket(bool show)
    {
        ShowObject(m_GadgetRocket, show);
    }

    public void ShowGadgetRadar(bool show)
    {
        ShowObject(m_GadgetRadar, show);
    }

    public void ShowGadgetBelt(bool show)
    {
        ShowObject(m_GadgetBelt, show);
    }

    public void ShowGadgetPropellerCover(bool show)
    {
        ShowObject(m_GadgetPropellerCover, show);
    }

    // Lights the thruster pack.
    public void OpenThrust(Action onOpened)
    {
        ShowGadgetRocket(true);

        SoundManager.Instance.PlayEvent(SFXLib.FX.Gadgets_JetPackStart, transform);
        SoundManager.Instance.StopEvent(m_SoundEventThruster);
        m_SoundEventThruster = SoundManager.Instance.PlayEvent(SFXLib.FX.Gadgets_JetPackThruster, transform);

        if (m_ThrustParticles != null)
        {
            m_ThrustParticles.Play();
        }

        if (onOpened != null)
        {
            onOpened();
        }
    }

    // Puts the thruster pack's flame out; the pack stays on the player's back.
    public void CloseThrust(Action onClosed)
    {
        SoundManager.Instance.StopEvent(m_SoundEventThruster, true);

        if (m_ThrustParticles != null)
        {
            m_ThrustParticles.Stop();
        }

        if (onClosed != null)
        {
            onClosed();
        }
    }

    // The character skin's grapple gun and the hook it shows while the grapple is in hand.
    public void SetHookMesh(Mesh grappleMesh, Mesh hookMesh)
    {
        if (m_GrappleMeshFilter != null)
        {
            m_GrappleMeshFilter.mesh = grappleMesh;
        }
        if (m_HookMeshFilter != null)
        {
            m_HookMeshFilter.mesh = hookMesh;
        }
    }

    // An extra effect of the character skin (a Resources prefab path).
    public void AddVFX(string path)
    {
        GameObject prefab = Resources.Load<GameObject>(path);
        if (prefab == null)
        {
            Debug.LogWarning("Could not find character vfx at " + path);
            return;
        }

        Transform parent = m_VFXRoot != null ? m_VFXRoot : transform;
        Instantiate(prefab, parent, false);
    }

    private void ShowObject(GameObject obj, bool show)
    {
        if (obj != null)
        {
            obj.SetActive(show);
        }
    }
}
