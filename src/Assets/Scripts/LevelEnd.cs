/*
 * Runs the end-of-level flag sequence. A trigger raises OnConnectedToEndMarker with the cached
 * auto-suck position, but only while no connection is recorded. It then plays win particles, the
 * fireworks sound and the flag animation, raises OnReachingEndMarker with the flag's position, and
 * starts a coroutine that shows the completion screen. Reset stops the effects and clears the
 * connection flag so the sequence can run again. IntroSequence listens to OnReachingEndMarker to
 * fly the helicopter in at that position.
 */
using System.Collections;
using FMOD.Studio;
using UnityEngine;

public class LevelEnd : SceneObject, ITriggerable
{    
    public delegate void LevelEndAction();
    public delegate void LevelEndLocationAction(Vector3 target);

    public static event LevelEndLocationAction OnConnectedToEndMarker;
    public static event LevelEndLocationAction OnReachingEndMarker;
    public static event LevelEndAction OnReachedEndOfLevelScreen;

    public Vector3 m_AutoSuckLocationPos
    {
        get;
        private set;
    }

    [SerializeField]
    private GameObject m_AutoSuckToLocation;
    [SerializeField]
    private ParticleSystem m_WinParticles;
    [SerializeField]
    private Animator m_AnimRaiseFlag;

    [SerializeField]
    private float m_DelayBeforeStartingFireworksSounds = 0.5f;
    [SerializeField]
    private float m_DelayBeforeLoadingEndScreen = 2f;
    [SerializeField]
    private float m_FireworksDuration = 6f;

    private EventInstance m_SoundEventFireworks;
    private bool m_ConnectedGrappleToFlag;
	
    protected override void Awake()
    {
        base.Awake();
        Util.WarnIfObjectNull((() => m_WinParticles));
        Util.WarnIfObjectNull((() => m_AutoSuckToLocation));
        Util.WarnIfObjectNull((() => m_AnimRaiseFlag));
        // Cached once in Awake, so moving the auto-suck object later does not change the reported
        // target.
        this.m_AutoSuckLocationPos = this.m_AutoSuckToLocation.transform.position;
    }

	public void PerformTriggeredAction()
	{
        if(!this.m_ConnectedGrappleToFlag)
        {
            SendEventConnectedToEndMarker(this.m_AutoSuckLocationPos);
        }

        this.m_ConnectedGrappleToFlag = true;
        m_WinParticles.Play();
        this.m_SoundEventFireworks = SoundManager.Instance.PlayEvent("event:/FX/Level/Fireworks", this.transform);
        m_AnimRaiseFlag.Play("FlagRising");

        SendEventReachedEndMarker(this.transform.position);
        StartCoroutine(CR_ShowEndScreenAfterDelay());
        Debug.Log("Starting end sequence...");

	}

    private void OnMouseDown()
    {
        // A click raises the connected event without setting the flag, so each click raises it
        // again until a trigger sets the flag.
        if (!m_ConnectedGrappleToFlag)
        {
            SendEventConnectedToEndMarker(this.m_AutoSuckLocationPos);
        }
    }

    IEnumerator CR_ShowEndScreenAfterDelay()
    {
        yield return new WaitForSeconds(this.m_DelayBeforeLoadingEndScreen);

        // After the fixed delay, it keeps waiting while the game is paused, so the end screen is
        // not shown during a pause.
        while (LevelManager.instance.IsGamePaused())
        {
            yield return new WaitForEndOfFrame();
        }
        // The fireworks keep playing at volume 0.2 behind the end screen and stop after
        // m_FireworksDuration. With the defaults, the screen appears 2 s after the trigger and the
        // fireworks stop 6 s later.
        SoundManagerParameter paramIntensityLowered = new SoundManagerParameter(
                                 "volume", 0.2f);
        SoundManager.Instance.UpdateEventParameter(this.m_SoundEventFireworks, paramIntensityLowered);

        this.SendEventReachedEndOfLevelScreen();
        UIRoot.ShowSubMenu<UIGameOver>(UIGameOverState.Complete, false);
        yield return new WaitForSeconds(this.m_FireworksDuration);
        SoundManager.Instance.StopEvent(this.m_SoundEventFireworks, true);
        m_WinParticles.Stop();
    }

    protected override void Reset()
    {
        base.Reset();
        SoundManager.Instance.StopEvent(this.m_SoundEventFireworks, false);
        m_WinParticles.Stop();
        m_WinParticles.Clear();
        this.m_ConnectedGrappleToFlag = false;
        m_AnimRaiseFlag.Play("Reset");
    }

    public void SendEventConnectedToEndMarker(Vector3 target)
    {
        if(OnConnectedToEndMarker != null)
        {
            OnConnectedToEndMarker(target);
        }
    }

    public void SendEventReachedEndMarker(Vector3 target)
    {
        if (OnReachingEndMarker != null)
        {
            OnReachingEndMarker(target);
        }
    }

    public void SendEventReachedEndOfLevelScreen()
    {
        if (OnReachedEndOfLevelScreen != null)
        {
            OnReachedEndOfLevelScreen();
        }
    }
}
