/*
 * Runs a triggered avalanche: a warning rumble with camera shake and warning particles, then,
 * after a delay, the main snowfall particles and sound for a set time. After that the shake fades
 * out and the mission manager is told the disaster has ended. In endless mode it runs only when
 * the endless manager allows avalanches, and it emits for longer. An optional CameraFollower on
 * the same object follows the camera during the event, and Reset or a finished level cut a running
 * sequence short.
 */
using System.Collections;
using System.Linq.Expressions;
using FMODUnity;
using UnityEngine;

public class Avalanche : SceneObject, ITriggerable
{
    private FMOD.Studio.EventInstance m_SoundEventAvalancheWarning;
    private FMOD.Studio.EventInstance m_SoundEventAvalancheSequence;

    [SerializeField]
    private ParticleSystem m_AvalancheWarningParticles;

    [SerializeField]
    private ParticleSystem m_AvalancheMainParticles;

    [SerializeField]
    private Transform m_AnchorSoundLocation;

    [SerializeField]
    private float m_TimeToEmitParticlesFor = 3f;

    [SerializeField]
    private float m_TimeToEmitParticlesForEndless = 4f;

    [SerializeField]
    private float m_ShakeFadeOutTime = 1.2f;

    [SerializeField]
    private float m_AdvanceWarningBeforeAvalancheStarts = 2f;

    private CameraFollower m_CameraFollower;
    private bool m_AttachedToCamera;

    public bool m_AvalancheActive { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        Util.WarnIfObjectNull(() => m_AvalancheWarningParticles);
        Util.WarnIfObjectNull(() => m_AvalancheMainParticles);

        // m_AttachedToCamera records whether the component exists, so later calls skip following
        // when it does not.
        m_CameraFollower = GetComponent<CameraFollower>();
        if (m_CameraFollower)
        {
            m_AttachedToCamera = true;
        }

        GlobalEvents.OnLevelFinished += OnLevelFinished;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        GlobalEvents.OnLevelFinished -= OnLevelFinished;
    }

    public void PerformTriggeredAction()
    {
        if (LevelManager.instance.m_GameMode == GameMode.Endless)
        {
            if (EndlessModeManager.instance == null)
            {
                Debug.LogError("We are in endless mode but there is no EndlessModeManager");
            }
            else
            {
                if (!EndlessModeManager.instance.AreAvalanchesAllowed())
                {
                    Debug.Log("Trying to make an avalanche occur but we are in endless and avalanches are disabled for this scene");
                    return;
                }
            }
        }

        // Following restarts on every trigger, even while a sequence is already running, and that
        // sequence is then left as it is.
        if (m_AttachedToCamera)
        {
            m_CameraFollower.StartFollowing();
        }

        if (!m_AvalancheActive)
        {
            m_AvalancheActive = true;

            // A pending fade-out from the previous run would stop the shake and report the
            // disaster's end in the middle of this run, so it is cancelled. The string names must
            // match the method names for the calls to find them.
            StopCoroutine("CR_FadeOutAvalancheEffects");
            StartCoroutine("CR_RunAvalancheSequence");
        }
    }

    /// <summary>
    /// With the default values there are 2 s of warning and 3 s of main particles (4 s in endless),
    /// then the 1.2 s fade, so the shake stops about 6.2 s (7.2 s) after the trigger.
    /// </summary>
    private IEnumerator CR_RunAvalancheSequence()
    {
        yield return new WaitForEndOfFrame();

        m_SoundEventAvalancheWarning = SoundManager.Instance.PlayEvent("event:/FX/Enviro/AvalanchePreRumble", m_AnchorSoundLocation);

        CameraShaker.instance.StartCamShake(ShakeType.Avalanche);
        m_AvalancheWarningParticles.Play();

        yield return new WaitForSeconds(m_AdvanceWarningBeforeAvalancheStarts);

        m_SoundEventAvalancheSequence = SoundManager.Instance.PlayEvent("event:/FX/Enviro/AvalancheSnowFalling", m_AnchorSoundLocation);

        m_AvalancheWarningParticles.Stop();
        m_AvalancheMainParticles.Play();

        var timeToEmitFor = m_TimeToEmitParticlesFor;
        if (LevelManager.instance.m_GameMode == GameMode.Endless)
        {
            timeToEmitFor = m_TimeToEmitParticlesForEndless;
        }
        yield return new WaitForSeconds(timeToEmitFor);

        StopAvalanche(false);
    }

    /// <summary>
    /// A hard stop cuts both sounds at once. A soft stop leaves the sounds alone and starts the
    /// delayed fade-out, which is the only place the shake is stopped and the disaster's end is
    /// reported.
    /// </summary>
    private void StopAvalanche(bool HardStop)
    {
        m_AvalancheActive = false;

        m_AvalancheMainParticles.Stop();
        m_AvalancheWarningParticles.Stop();

        if (m_AttachedToCamera)
        {
            m_CameraFollower.StopFollowing();
        }

        if (HardStop)
        {
            SoundManager.Instance.StopEvent(m_SoundEventAvalancheWarning, false);
            SoundManager.Instance.StopEvent(m_SoundEventAvalancheSequence, false);
        }
        else
        {
            StartCoroutine("CR_FadeOutAvalancheEffects");
        }
    }

    private IEnumerator CR_FadeOutAvalancheEffects()
    {
        yield return new WaitForSeconds(m_ShakeFadeOutTime);

        CameraShaker.instance.StopCamShake(ShakeType.Avalanche);

        P_MissionManager.OnEventDisasterEnd();
    }

    protected override void Reset()
    {
        base.Reset();

        // Reset uses the hard stop, so no fade-out follows it.
        if (m_AvalancheActive)
        {
            StopCoroutine("CR_RunAvalancheSequence");
            StopAvalanche(true);
        }

        // Clearing and rewinding both particle systems removes leftover snow, so a later trigger
        // starts from an empty state.
        m_AvalancheMainParticles.Clear();
        m_AvalancheMainParticles.time = 0;

        m_AvalancheWarningParticles.Clear();
        m_AvalancheWarningParticles.time = 0;
    }

    /// <summary>
    /// A finished level ends the avalanche softly, so the shake still fades and the disaster's end
    /// is reported.
    /// </summary>
    private void OnLevelFinished()
    {
        if (m_AvalancheActive)
        {
            StopCoroutine("CR_RunAvalancheSequence");
            StopAvalanche(false);
        }
    }
}
