// Stand-in for UnityEngine.Animator (Unity engine animation): holds its controller, parameters and the state each
// layer last played; no state machine runs and nothing is animated. A played state stays current until another
// is played; its time advances with the game clock (or the unscaled one) times speed while the animator is active
// and enabled, and by Update(deltaTime). Its length is that of the controller's clip of the same name, else 1 s.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

    public class Animator : Behaviour
    {
        sealed class LayerState
        {
            public int fullPathHash;
            public int shortNameHash;
            public string shortName;
            public float time;
        }

        RuntimeAnimatorController m_Controller;
        float m_Speed = 1f;
        bool m_ApplyRootMotion;
        AnimatorUpdateMode m_UpdateMode = AnimatorUpdateMode.Normal;
        AnimatorCullingMode m_CullingMode = AnimatorCullingMode.AlwaysAnimate;
        bool m_KeepAnimatorControllerStateOnDisable;
        bool m_FireEvents = true;
        bool m_LogWarnings = true;

        // Run-time state, which an instantiated copy starts without, as in Unity.
        [NonSerialized] Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        [NonSerialized] Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        [NonSerialized] Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        [NonSerialized] Dictionary<int, LayerState> m_Layers = new Dictionary<int, LayerState>();
        [NonSerialized] Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
        [NonSerialized] bool m_Clocked;
        [NonSerialized] float m_LastClock;
        [NonSerialized] bool m_InPlayback;
        [NonSerialized] float m_PlaybackTime = -1f;

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
        public float speed { get { return m_Speed; } set { Sync(); m_Speed = value; } }
        public bool applyRootMotion { get { return m_ApplyRootMotion; } set { m_ApplyRootMotion = value; } }
        public AnimatorUpdateMode updateMode { get { return m_UpdateMode; } set { Sync(); m_UpdateMode = value; m_Clocked = false; } }
        public AnimatorCullingMode cullingMode { get { return m_CullingMode; } set { m_CullingMode = value; } }
        public bool keepAnimatorControllerStateOnDisable { get { return m_KeepAnimatorControllerStateOnDisable; } set { m_KeepAnimatorControllerStateOnDisable = value; } }
        public bool fireEvents { get { return m_FireEvents; } set { m_FireEvents = value; } }
        public bool logWarnings { get { return m_LogWarnings; } set { m_LogWarnings = value; } }
        public bool isInitialized { get { return m_Controller != null; } }
        /// <summary>
        /// isHuman, hasRootMotion, the deltas and velocity are fixed values in this stub; Unity
        /// derives them from a humanoid avatar and the root motion of the playing clips.
        /// </summary>
        public bool isHuman { get { return false; } }
        public bool hasRootMotion { get { return false; } }
        public float humanScale { get { return 1f; } }
        public Vector3 deltaPosition { get { return Vector3.zero; } }
        public Quaternion deltaRotation { get { return Quaternion.identity; } }
        public Vector3 velocity { get { return Vector3.zero; } }
        public Vector3 rootPosition { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rootRotation { get { return transform.rotation; } set { transform.rotation = value; } }
        /// <summary>
        /// This stub counts only parameters that have been set, while Unity counts every parameter
        /// the controller defines, set or not.
        /// </summary>
        public int parameterCount { get { return m_Floats.Count + m_Ints.Count + m_Bools.Count; } }

        // ---- layers ----

        public int layerCount
        {
            get
            {
                int n = 1;
                foreach (int l in m_Layers.Keys) n = Math.Max(n, l + 1);
                return n;
            }
        }
        /// <summary>
        /// Layer names are made up here and GetLayerIndex knows only "Base Layer"; Unity takes both
        /// from the layers the controller defines.
        /// </summary>
        public string GetLayerName(int layerIndex) { return layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex; }
        public int GetLayerIndex(string layerName) { return layerName == "Base Layer" ? 0 : -1; }
        public float GetLayerWeight(int layerIndex) { return m_LayerWeights.TryGetValue(layerIndex, out float w) ? w : (layerIndex == 0 ? 1f : 0f); }
        public void SetLayerWeight(int layerIndex, float weight) { if (layerIndex != 0) m_LayerWeights[layerIndex] = weight; }

        // ---- states ----

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { Enter(stateName, 0, layer, normalizedTime, false); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { Enter(null, stateNameHash, layer, normalizedTime, false); }

        public void PlayInFixedTime(string stateName) { PlayInFixedTime(stateName, -1, float.NegativeInfinity); }
        public void PlayInFixedTime(string stateName, int layer) { PlayInFixedTime(stateName, layer, float.NegativeInfinity); }
        public void PlayInFixedTime(string stateName, int layer, float fixedTime) { Enter(stateName, 0, layer, fixedTime, true); }
        public void PlayInFixedTime(int stateNameHash) { PlayInFixedTime(stateNameHash, -1, float.NegativeInfinity); }
        public void PlayInFixedTime(int stateNameHash, int layer) { PlayInFixedTime(stateNameHash, layer, float.NegativeInfinity); }
        public void PlayInFixedTime(int stateNameHash, int layer, float fixedTime) { Enter(null, stateNameHash, layer, fixedTime, true); }

        // No transition is blended: the target state becomes current at once.
        public void CrossFade(string stateName, float normalizedTransitionDuration) { CrossFade(stateName, normalizedTransitionDuration, -1, float.NegativeInfinity, 0f); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { CrossFade(stateName, normalizedTransitionDuration, layer, float.NegativeInfinity, 0f); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) { CrossFade(stateName, normalizedTransitionDuration, layer, normalizedTimeOffset, 0f); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset, float normalizedTransitionTime) { Enter(stateName, 0, layer, normalizedTimeOffset, false); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration) { CrossFade(stateHashName, normalizedTransitionDuration, -1, float.NegativeInfinity, 0f); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer) { CrossFade(stateHashName, normalizedTransitionDuration, layer, float.NegativeInfinity, 0f); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) { CrossFade(stateHashName, normalizedTransitionDuration, layer, normalizedTimeOffset, 0f); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset, float normalizedTransitionTime) { Enter(null, stateHashName, layer, normalizedTimeOffset, false); }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) { CrossFadeInFixedTime(stateName, fixedTransitionDuration, -1, 0f, 0f); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer) { CrossFadeInFixedTime(stateName, fixedTransitionDuration, layer, 0f, 0f); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer, float fixedTimeOffset) { CrossFadeInFixedTime(stateName, fixedTransitionDuration, layer, fixedTimeOffset, 0f); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer, float fixedTimeOffset, float normalizedTransitionTime) { Enter(stateName, 0, layer, fixedTimeOffset, true); }
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration) { CrossFadeInFixedTime(stateHashName, fixedTransitionDuration, -1, 0f, 0f); }
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer) { CrossFadeInFixedTime(stateHashName, fixedTransitionDuration, layer, 0f, 0f); }
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer, float fixedTimeOffset) { CrossFadeInFixedTime(stateHashName, fixedTransitionDuration, layer, fixedTimeOffset, 0f); }
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer, float fixedTimeOffset, float normalizedTransitionTime) { Enter(null, stateHashName, layer, fixedTimeOffset, true); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Sync();
            if (!m_Layers.TryGetValue(layerIndex, out LayerState s)) return default(AnimatorStateInfo);
            AnimationClip clip = ClipOf(s);
            float length = StateLength(s);
            return new AnimatorStateInfo(s.fullPathHash, s.shortNameHash, s.time / length, length, 1f, clip != null && clip.isLooping);
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
        /// <summary>
        /// No transition ever exists in this stub, so this is always false and the next state info
        /// is always default, unlike Unity during a cross-fade.
        /// </summary>
        public bool IsInTransition(int layerIndex) { return false; }
        public bool HasState(int layerIndex, int stateID)
        {
            return m_Layers.TryGetValue(layerIndex, out LayerState s) && (s.fullPathHash == stateID || s.shortNameHash == stateID)
                || (m_Controller != null && m_Controller.FindClip(null, stateID) != null);
        }

        // Back to the start: no state played, every parameter at its default.
        public void Rebind()
        {
            m_Layers.Clear();
            m_Floats.Clear();
            m_Ints.Clear();
            m_Bools.Clear();
            m_Clocked = false;
        }

        // Moves every layer's state on by deltaTime times speed, as a manual evaluation of the animator does.
        public void Update(float deltaTime)
        {
            Sync();
            Advance(deltaTime * m_Speed);
        }

        public void StartPlayback() { Sync(); m_InPlayback = true; }
        public void StopPlayback() { Sync(); m_InPlayback = false; }
        public float playbackTime { get { return m_PlaybackTime; } set { m_PlaybackTime = value; } }
        /// <summary>
        /// Recording does nothing in this stub; Unity records frames so that playback can replay
        /// them.
        /// </summary>
        public void StartRecording(int frameCount) { }
        public void StopRecording() { }

        // ---- parameters ----

        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(StringToHash(name), value, dampTime, deltaTime); }
        public void SetFloat(int id, float value) { m_Floats[id] = value; }
        // Moves the value toward the target as a critically damped follower with the given time would in deltaTime.
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(id);
            m_Floats[id] = dampTime <= 0f ? value : current + (value - current) * (1f - Mathf.Exp(-deltaTime / dampTime));
        }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return m_Floats.TryGetValue(id, out float v) ? v : 0f; }

        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { m_Ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return m_Ints.TryGetValue(id, out int v) ? v : 0; }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { m_Bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return m_Bools.TryGetValue(id, out bool v) && v; }

        // A trigger is a bool that stays set until a transition uses it or it is reset; no transition runs here.
        public void SetTrigger(string name) { SetBool(name, true); }
        public void SetTrigger(int id) { SetBool(id, true); }
        public void ResetTrigger(string name) { SetBool(name, false); }
        public void ResetTrigger(int id) { SetBool(id, false); }

        /// <summary>
        /// Always false in this stub, whereas Unity returns true for a parameter that a curve of
        /// the playing clip drives.
        /// </summary>
        public bool IsParameterControlledByCurve(string name) { return false; }
        public bool IsParameterControlledByCurve(int id) { return false; }

        // Unity's hash of a state, parameter or tag name: the CRC-32 of its UTF-8 bytes.
        public static int StringToHash(string name)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        // ---- internals ----

        // Makes a state current on a layer. Without a time given, a state that is already current goes on as it is;
        // otherwise it starts at the given time (normalized, or seconds for the fixed-time calls).
        void Enter(string stateName, int hash, int layer, float time, bool fixedTime)
        {
            // A state the controller does not have still becomes current here, unlike Unity, which
            // logs a warning for a state it cannot find.
            if (m_Controller == null) return; // as in Unity: an Animator with no controller plays nothing
            Sync();
            // Layer -1 always means layer 0 in this stub; in Unity it means the first layer that
            // holds the state.
            int li = layer < 0 ? 0 : layer;
            var s = new LayerState();
            if (stateName != null)
            {
                int dot = stateName.LastIndexOf('.');
                s.shortName = dot >= 0 ? stateName.Substring(dot + 1) : stateName;
                s.fullPathHash = StringToHash(dot >= 0 ? stateName : GetLayerName(li) + "." + stateName);
                s.shortNameHash = StringToHash(s.shortName);
            }
            else
            {
                s.fullPathHash = s.shortNameHash = hash;
                AnimationClip clip = m_Controller != null ? m_Controller.FindClip(null, hash) : null;
                s.shortName = clip != null ? clip.name : null;
            }
            m_Layers.TryGetValue(li, out LayerState current);
            bool same = current != null && (current.fullPathHash == s.fullPathHash || current.shortNameHash == s.fullPathHash);
            if (float.IsNegativeInfinity(time))
            {
                if (same) return;
                time = 0f;
            }
            s.time = fixedTime ? time : time * StateLength(s);
            m_Layers[li] = s;
        }

        AnimationClip ClipOf(LayerState s) { return m_Controller != null ? m_Controller.FindClip(s.shortName, s.shortNameHash) : null; }

        float StateLength(LayerState s)
        {
            AnimationClip clip = ClipOf(s);
            return clip != null && clip.length > 0f ? clip.length : 1f;
        }

        float Clock { get { return m_UpdateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time; } }

        // Brings the states up to the clock; time passes for them only while the animator is active and enabled.
        void Sync()
        {
            float now = Clock;
            if (!m_Clocked) { m_Clocked = true; m_LastClock = now; return; }
            float dt = now - m_LastClock;
            m_LastClock = now;
            if (dt > 0f && !m_InPlayback && isActiveAndEnabled) Advance(dt * m_Speed);
        }

        void Advance(float seconds)
        {
            foreach (LayerState s in m_Layers.Values) s.time += seconds;
        }
    }
}
