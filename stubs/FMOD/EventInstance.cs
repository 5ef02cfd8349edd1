// Stand-in for FMOD Studio (FMOD.Studio), the sound engine's event API: EventInstance handles. A handle made by
// RuntimeManager.CreateInstance is valid until it is released (once stopped); the default handle is invalid. An
// instance knows whether it plays (PLAYING from start until stop), its volume, pause, timeline position,
// parameters and 3D attributes. No audio: nothing is heard and the timeline does not move by itself.
using System;
using System.Collections.Generic;

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE { PLAYING, SUSTAINING, STOPPED, STARTING, STOPPING }

    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    public struct EventInstance
    {
        public IntPtr handle;

        internal sealed class State
        {
            public string Path;
            public bool Playing;
            public bool Paused;
            public bool Released;
            public float Volume = 1f;
            public int TimelinePosition;
            public ATTRIBUTES_3D Attributes;
            public UnityEngine.Transform AttachedTo;
            public readonly Dictionary<string, float> Parameters = new Dictionary<string, float>();
        }

        static readonly Dictionary<IntPtr, State> s_Instances = new Dictionary<IntPtr, State>();
        static long s_NextHandle;

        internal static EventInstance Create(string path)
        {
            var instance = new EventInstance { handle = new IntPtr(++s_NextHandle) };
            s_Instances[instance.handle] = new State { Path = path };
            return instance;
        }

        internal State Get()
        {
            State state;
            return handle != IntPtr.Zero && s_Instances.TryGetValue(handle, out state) ? state : null;
        }

        public bool isValid() { return Get() != null; }

        public RESULT start()
        {
            State s = Get();
            if (s == null) return RESULT.ERR_INVALID_HANDLE;
            s.Playing = true;
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            State s = Get();
            if (s == null) return RESULT.ERR_INVALID_HANDLE;
            // The stop mode is ignored and both modes stop at once, whereas FMOD lets ALLOWFADEOUT
            // play out a fade in the STOPPING state.
            s.Playing = false;
            if (s.Released) s_Instances.Remove(handle);
            return RESULT.OK;
        }

        // The instance goes once it has stopped (at once if it is not playing).
        public RESULT release()
        {
            State s = Get();
            if (s == null) return RESULT.ERR_INVALID_HANDLE;
            s.Released = true;
            if (!s.Playing) s_Instances.Remove(handle);
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            State s = Get();
            // Only PLAYING or STOPPED is reported here, whereas FMOD also passes through STARTING,
            // STOPPING and SUSTAINING.
            state = s != null && s.Playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
            return s == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            State s = Get();
            if (s == null) return RESULT.ERR_INVALID_HANDLE;
            if (volume < 0f || float.IsNaN(volume)) return RESULT.ERR_INVALID_PARAM;
            s.Volume = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            State s = Get();
            volume = s != null ? s.Volume : 0f;
            return s == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            State s = Get();
            if (s == null) return RESULT.ERR_INVALID_HANDLE;
            s.Paused = paused;
            return RESULT.OK;
        }

        public RESULT getPaused(out bool paused)
        {
            State s = Get();
            paused = s != null && s.Paused;
            return s == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        // position: milliseconds.
        public RESULT setTimelinePosition(int position)
        {
            State s = Get();
            if (s == null) return RESULT.ERR_INVALID_HANDLE;
            if (position < 0) return RESULT.ERR_INVALID_PARAM;
            s.TimelinePosition = position;
            return RESULT.OK;
        }

        public RESULT getTimelinePosition(out int position)
        {
            State s = Get();
            position = s != null ? s.TimelinePosition : 0;
            return s == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setParameterValue(string name, float value)
        {
            State s = Get();
            if (s == null) return RESULT.ERR_INVALID_HANDLE;
            if (string.IsNullOrEmpty(name)) return RESULT.ERR_INVALID_PARAM;
            // Any non-empty name is stored, whereas FMOD answers ERR_EVENT_NOTFOUND for a
            // parameter the event doesn't have.
            s.Parameters[name] = value;
            return RESULT.OK;
        }

        // An event parameter that was never set reads 0.
        public RESULT getParameterValue(string name, out float value, out float finalvalue)
        {
            State s = Get();
            value = 0f;
            if (s == null) { finalvalue = 0f; return RESULT.ERR_INVALID_HANDLE; }
            if (!string.IsNullOrEmpty(name)) s.Parameters.TryGetValue(name, out value);
            // An unknown name still returns OK here, and finalvalue is just the set value, whereas
            // FMOD's final value includes automation and modulation.
            finalvalue = value;
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            State s = Get();
            if (s == null) return RESULT.ERR_INVALID_HANDLE;
            s.Attributes = attributes;
            return RESULT.OK;
        }

        // Where the instance is: its attached object's place while it has one, else the last attributes set.
        public RESULT get3DAttributes(out ATTRIBUTES_3D attributes)
        {
            State s = Get();
            if (s == null) { attributes = default(ATTRIBUTES_3D); return RESULT.ERR_INVALID_HANDLE; }
            attributes = s.AttachedTo ? FMODUnity.RuntimeUtils.To3DAttributes(s.AttachedTo) : s.Attributes;
            return RESULT.OK;
        }
    }
}
