using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;

/// <summary>
/// Plays the game's FMOD events. Every event it starts is kept until it is stopped, so that the sound and music
/// volumes (settings, ads) reach the events already playing and the level transitions can stop them all.
/// Music events are the "event:/Music/..." and "event:/MusicDB/..." paths, and whatever PlayMusic plays;
/// every other event is a sound effect.
/// </summary>
public class SoundManager : MonoBehaviour
{
    private const string MUSIC_PATH_PREFIX = "event:/Music";

    private static SoundManager _instance = null;
    public static SoundManager Instance { get { return _instance; } }

    private class SoundEvent
    {
        public EventInstance m_Instance;
        public bool m_IsMusic;
        public bool m_WaitingToStart;
    }

    private readonly List<SoundEvent> m_Events = new List<SoundEvent>();

    private float m_VolumeFX = 1f;
    private float m_VolumeMusic = 1f;

    void Awake()
    {
        // Singleton
        if (_instance == null)
            _instance = this;
        else if (_instance != this)
            GameObject.Destroy(this.gameObject);
        GameObject.DontDestroyOnLoad(this.gameObject); //MUST NOT DESTROY
    }

    #region Play

    /// <summary>
    /// Plays the event at the transform and follows it; with a delay, the returned instance starts that many
    /// seconds later (unless it is stopped before).
    /// </summary>
    public EventInstance PlayEvent(string path, Transform t, float delay = 0f)
    {
        SoundEvent soundEvent = CreateEvent(path, IsMusicPath(path));
        RuntimeManager.AttachInstanceToGameObject(soundEvent.m_Instance, t);

        if (delay > 0f)
        {
            soundEvent.m_WaitingToStart = true;
            StartCoroutine(CR_StartEventAfterDelay(soundEvent, delay));
        }
        else
        {
            StartEvent(soundEvent);
        }
        return soundEvent.m_Instance;
    }

    /// <summary>
    /// Plays the event at a fixed place.
    /// </summary>
    public EventInstance PlayEvent(string path, Vector3 position)
    {
        SoundEvent soundEvent = CreateEvent(path, IsMusicPath(path));
        soundEvent.m_Instance.set3DAttributes(position.To3DAttributes());
        StartEvent(soundEvent);
        return soundEvent.m_Instance;
    }

    /// <summary>
    /// Plays a music event: it takes the music volume.
    /// </summary>
    public EventInstance PlayMusic(string path, Transform t)
    {
        SoundEvent soundEvent = CreateEvent(path, true);
        RuntimeManager.AttachInstanceToGameObject(soundEvent.m_Instance, t);
        StartEvent(soundEvent);
        return soundEvent.m_Instance;
    }

    /// <summary>
    /// Plays an event that nobody needs to stop or change (FMOD lets it go when it ends).
    /// </summary>
    public void PlayOneShotSound(string path, Transform t)
    {
        PlayEvent(path, t, 0f);
    }

    #endregion

    #region Stop and resume

    public void StopEvent(EventInstance instance, bool fade = false)
    {
        instance.stop(fade ? STOP_MODE.ALLOWFADEOUT : STOP_MODE.IMMEDIATE);
        instance.release();
        m_Events.RemoveAll(e => e.m_Instance.handle == instance.handle);
    }

    /// <summary>
    /// Stops every event this manager has started (and those still waiting for their delay).
    /// </summary>
    public void StopAllEvents(bool fade)
    {
        List<SoundEvent> events = new List<SoundEvent>(m_Events);
        m_Events.Clear();
        foreach (SoundEvent soundEvent in events)
        {
            soundEvent.m_Instance.stop(fade ? STOP_MODE.ALLOWFADEOUT : STOP_MODE.IMMEDIATE);
            soundEvent.m_Instance.release();
        }
    }

    /// <summary>
    /// Lets every paused event go on.
    /// </summary>
    public void ResumeAllEvents()
    {
        RemoveFinishedEvents();
        foreach (SoundEvent soundEvent in m_Events)
        {
            soundEvent.m_Instance.setPaused(false);
        }
    }

    #endregion

    #region State and parameters

    public bool IsPlaying(EventInstance instance)
    {
        PLAYBACK_STATE state;
        instance.getPlaybackState(out state);
        return state != PLAYBACK_STATE.STOPPED;
    }

    public void UpdateEventParameter(EventInstance instance, SoundManagerParameter parameter)
    {
        instance.setParameterValue(parameter.m_Name, parameter.m_Value);
    }

    #endregion

    #region Volumes

    /// <summary>
    /// Sets the volume of the sound effects: the ones playing now and the ones played from now on.
    /// </summary>
    public void ChangeFXVolume(float volume)
    {
        m_VolumeFX = volume;
        ApplyVolume(false, volume);
    }

    /// <summary>
    /// Sets the volume of the music: the music playing now and the music played from now on.
    /// </summary>
    public void ChangeMusicVolume(float volume)
    {
        m_VolumeMusic = volume;
        ApplyVolume(true, volume);
    }

    private void ApplyVolume(bool music, float volume)
    {
        RemoveFinishedEvents();
        foreach (SoundEvent soundEvent in m_Events)
        {
            if (soundEvent.m_IsMusic == music)
            {
                soundEvent.m_Instance.setVolume(volume);
            }
        }
    }

    #endregion

    #region Helpers

    private static bool IsMusicPath(string path)
    {
        return path != null && path.StartsWith(MUSIC_PATH_PREFIX);
    }

    private SoundEvent CreateEvent(string path, bool isMusic)
    {
        RemoveFinishedEvents();

        SoundEvent soundEvent = new SoundEvent();
        soundEvent.m_Instance = RuntimeManager.CreateInstance(path);
        soundEvent.m_IsMusic = isMusic;
        soundEvent.m_Instance.setVolume(isMusic ? m_VolumeMusic : m_VolumeFX);
        m_Events.Add(soundEvent);
        return soundEvent;
    }

    // Started and released at once: FMOD frees the instance when it has stopped.
    private void StartEvent(SoundEvent soundEvent)
    {
        soundEvent.m_WaitingToStart = false;
        soundEvent.m_Instance.start();
        soundEvent.m_Instance.release();
    }

    private IEnumerator CR_StartEventAfterDelay(SoundEvent soundEvent, float delay)
    {
        yield return new WaitForSeconds(delay);

        // Stopped while it was waiting?
        if (m_Events.Contains(soundEvent))
        {
            StartEvent(soundEvent);
        }
    }

    // Forgets the instances FMOD has let go (stopped and released, or never made).
    private void RemoveFinishedEvents()
    {
        m_Events.RemoveAll(e => !e.m_WaitingToStart && !e.m_Instance.isValid());
    }

    #endregion
}
