/*
 * A single persistent CommunityManager wraps one serialized CommunityBase. The first instance to
 * run Awake becomes the static instance, survives scene loads and calls Init on the community. The
 * static methods forward to it. They return false or do nothing when no instance exists or no
 * community is assigned.
 */
using UnityEngine;

public class CommunityManager : MonoBehaviour 
{
    private static bool didInitOnce = false;
    private static CommunityManager instance;
    [SerializeField]
    private CommunityBase m_community;

    public static CommunityManager Instance
    {
        get 
        {
            return instance;
        }
    }

    void Awake()
    {
        // Later copies return here without registering or calling Init. They stay in their scene
        // but are never reached through the static accessors.
        if (didInitOnce)
        {
            return;
        }

        didInitOnce = true;
        instance = this;
        DontDestroyOnLoad(gameObject);
        Init();
    }

    private void Init()
    {
        if (m_community != null)
            m_community.Init();
    }

    public static bool IsEnabled()
    {
        if (instance == null || instance.m_community == null)
            return false;
        return instance.m_community.IsEnabled();
    }

    public static void ShowCommunity()
    {
        if (instance == null || instance.m_community == null)
            return;
        instance.m_community.Show();
    }

    public static bool HasMessage()
    {
        if (instance == null || instance.m_community == null)
            return false;
        return instance.m_community.HasMessage();
    }
}
