/*
 * Holds the scene's main camera and light in a static slot that Awake fills, so other code can
 * reach them without a reference. Each static accessor returns null or false, or does nothing,
 * until some instance has run Awake.
 */
using UnityEngine;

public class SceneVisuals : MonoBehaviour
{
    private static SceneVisuals _instance;
    public static SceneVisuals Instance
    {
        get { return _instance; }
    }

    [SerializeField]
    private Camera m_mainCamera;

    public static Camera MainCamera
    {
        get { return (Instance != null) ? Instance.m_mainCamera : null; }
    }

    [SerializeField]
    private Light m_mainLight;

    public static Light MainLight
    {
        get { return (Instance != null) ? Instance.m_mainLight : null; }
    }

    public static bool MainLightSwitch
    {
        get { return (Instance != null) ? Instance.m_mainLight.gameObject.activeSelf : false; }
        set
        {
            if (Instance != null)
                Instance.m_mainLight.gameObject.SetActive(value);
        }
    }

	// Use this for initialization
	void Awake () 
    {
        // Each Awake overwrites the slot, so if several instances exist, the one that wakes last
        // is the one returned.
        _instance = this;
	}
}
