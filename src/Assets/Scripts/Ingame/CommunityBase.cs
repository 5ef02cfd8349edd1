using UnityEngine;

/// <summary>
/// The in-game player community (KTPlay), switched on from LiveOps with "ktplay_switch".
/// The community service itself can't be had here: it never comes up, so the community stays off and has no messages.
/// </summary>
public class CommunityBase : MonoBehaviour
{
    private bool m_switchOn = false;
    private bool m_serviceAvailable = false;

    public void Init()
    {
        if (LiveOpsManager.Instance != null)
        {
            LiveOpsManager.Instance.GetParameter<bool>(LiveOpsConsts.K_KTPLAY_SWITCH, out m_switchOn);
        }

        // No community service to start.
        m_serviceAvailable = false;
    }

    public bool IsEnabled()
    {
        return m_switchOn && m_serviceAvailable;
    }

    public void Show()
    {
        if (!IsEnabled())
        {
            Debug.Log("Community is not available");
        }
    }

    public bool HasMessage()
    {
        return false;
    }
}
