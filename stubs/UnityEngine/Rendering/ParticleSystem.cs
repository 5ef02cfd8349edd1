// Stand-in for UnityEngine.ParticleSystem (Unity engine effects): holds its module values and its playback
// state; no particles are simulated. Play starts it (and its child systems), a system set to play on awake
// starts when first seen active, and a non-looping one stops after its start delay and duration of game time
// (or unscaled time, as main.useUnscaledTime says), read from the clock whenever its state is asked for.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemStopAction { None = 0, Disable = 1, Destroy = 2, Callback = 3 }

    public sealed partial class ParticleSystem : Component
    {
        enum PlayState { Stopped, Playing, Paused }

        // Main module.
        float m_Duration = 5f;
        bool m_Looping = true;
        bool m_Prewarm;
        MinMaxCurve m_StartDelay = 0f;
        MinMaxCurve m_StartLifetime = 5f;
        MinMaxCurve m_StartSpeed = 5f;
        bool m_StartSize3D;
        MinMaxCurve m_StartSize = 1f;
        MinMaxCurve m_StartSizeY = 1f;
        MinMaxCurve m_StartSizeZ = 1f;
        MinMaxCurve m_StartRotation = 0f;
        MinMaxGradient m_StartColor = Color.white;
        MinMaxCurve m_GravityModifier = 0f;
        ParticleSystemSimulationSpace m_SimulationSpace = ParticleSystemSimulationSpace.Local;
        Transform m_CustomSimulationSpace;
        float m_SimulationSpeed = 1f;
        bool m_UseUnscaledTime;
        ParticleSystemScalingMode m_ScalingMode = ParticleSystemScalingMode.Local;
        bool m_PlayOnAwake = true;
        int m_MaxParticles = 1000;
        ParticleSystemStopAction m_StopAction = ParticleSystemStopAction.None;

        // Emission module.
        bool m_EmissionEnabled = true;
        MinMaxCurve m_RateOverTime = 10f;
        MinMaxCurve m_RateOverDistance = 0f;

        // Shape module.
        bool m_ShapeEnabled = true;
        ParticleSystemShapeType m_ShapeType = ParticleSystemShapeType.Cone;
        float m_Radius = 1f;
        float m_RadiusThickness = 1f;
        float m_Angle = 25f;
        float m_Arc = 360f;
        float m_Length = 5f;
        Mesh m_ShapeMesh;
        MeshRenderer m_ShapeMeshRenderer;
        SkinnedMeshRenderer m_ShapeSkinnedMeshRenderer;
        ParticleSystemMeshShapeType m_MeshShapeType = ParticleSystemMeshShapeType.Vertex;
        bool m_UseMeshColors = true;
        float m_NormalOffset;
        Vector3 m_ShapePosition;
        Vector3 m_ShapeRotation;
        Vector3 m_ShapeScale = Vector3.one;
        bool m_AlignToDirection;
        float m_RandomDirectionAmount;

        uint m_RandomSeed;
        bool m_UseAutoRandomSeed = true;

        // Playback, which an instantiated copy does not inherit.
        [NonSerialized] PlayState m_State = PlayState.Stopped;
        [NonSerialized] bool m_AutoPlayPending = true;
        [NonSerialized] float m_PlaybackTime;
        [NonSerialized] float m_LastClock;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        public bool isPlaying { get { Sync(); return m_State == PlayState.Playing; } }
        public bool isPaused { get { Sync(); return m_State == PlayState.Paused; } }
        public bool isStopped { get { Sync(); return m_State == PlayState.Stopped; } }
        public bool isEmitting
        {
            get
            {
                Sync();
                if (m_State != PlayState.Playing) return false;
                float delay = m_StartDelay.constantMax;
                return m_PlaybackTime >= delay && (m_Looping || m_PlaybackTime < delay + m_Duration);
            }
        }
        /// <summary>
        /// Always 0 here, as nothing is simulated; Unity returns the number of live particles.
        /// </summary>
        public int particleCount { get { return 0; } }
        public uint randomSeed { get { return m_RandomSeed; } set { m_RandomSeed = value; } }
        public bool useAutoRandomSeed { get { return m_UseAutoRandomSeed; } set { m_UseAutoRandomSeed = value; } }

        // Playback position in seconds within the duration (cycling when looping); 0 while stopped.
        public float time
        {
            get
            {
                Sync();
                if (m_State == PlayState.Stopped) return 0f;
                float t = Mathf.Max(0f, m_PlaybackTime - m_StartDelay.constantMax);
                if (m_Looping) return m_Duration > 0f ? t % m_Duration : 0f;
                return Mathf.Min(t, m_Duration);
            }
            set
            {
                Sync();
                m_PlaybackTime = m_StartDelay.constantMax + Mathf.Max(0f, value);
            }
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.Sync();
                ps.m_AutoPlayPending = false;
                if (!ps.gameObject.activeInHierarchy || ps.m_State == PlayState.Playing) continue;
                if (ps.m_State == PlayState.Stopped) ps.m_PlaybackTime = 0f;
                ps.m_State = PlayState.Playing;
            }
        }

        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        /// <summary>
        /// stopBehavior is ignored: either value stops at once and resets playback, whereas in
        /// Unity StopEmittingAndClear also removes live particles and StopEmitting leaves them to
        /// finish their lifetimes.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.Sync();
                ps.m_AutoPlayPending = false;
                ps.m_State = PlayState.Stopped;
                ps.m_PlaybackTime = 0f;
            }
        }

        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.Sync();
                ps.m_AutoPlayPending = false;
                if (ps.m_State == PlayState.Playing) ps.m_State = PlayState.Paused;
            }
        }

        // No particles exist, so there are none to clear or emit.
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { }
        public void Emit(int count) { }

        // Moves playback on by t seconds (from the start when restart is set) and leaves the system paused.
        public void Simulate(float t) { Simulate(t, true, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true, true); }
        public void Simulate(float t, bool withChildren, bool restart) { Simulate(t, withChildren, restart, true); }
        /// <summary>
        /// fixedTimeStep is ignored and playback moves in one step, whereas in Unity a true value
        /// splits t into steps of the fixed delta time.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.Sync();
                ps.m_AutoPlayPending = false;
                if (restart) ps.m_PlaybackTime = 0f;
                ps.m_PlaybackTime += Mathf.Max(0f, t) * ps.m_SimulationSpeed;
                ps.m_State = PlayState.Paused;
            }
        }

        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) if (!ps.isStopped) return true;
            return false;
        }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            if (!withChildren || gameObject == null) return new[] { this };
            var list = new List<ParticleSystem> { this };
            foreach (ParticleSystem ps in gameObject.GetComponentsInChildren<ParticleSystem>(true))
                if (ps != this) list.Add(ps);
            return list;
        }

        float Clock { get { return m_UseUnscaledTime ? Time.unscaledTime : Time.time; } }

        // Brings the playback state up to the clock: an inactive object's system is stopped (and plays again on
        // awake when it is next seen active); a playing system advances; a finished non-looping one stops.
        void Sync()
        {
            float now = Clock;
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                m_State = PlayState.Stopped;
                m_PlaybackTime = 0f;
                m_AutoPlayPending = true;
                m_LastClock = now;
                return;
            }
            if (m_AutoPlayPending)
            {
                m_AutoPlayPending = false;
                if (m_PlayOnAwake && m_State == PlayState.Stopped)
                {
                    m_State = PlayState.Playing;
                    m_PlaybackTime = 0f;
                    m_LastClock = now;
                }
            }
            if (m_State == PlayState.Playing)
            {
                m_PlaybackTime += (now - m_LastClock) * m_SimulationSpeed;
                if (!m_Looping && m_PlaybackTime >= m_StartDelay.constantMax + m_Duration)
                {
                    m_State = PlayState.Stopped;
                    m_PlaybackTime = 0f;
                }
            }
            m_LastClock = now;
        }

        // Keeps playback where it is when a setting that changes the clock or its speed changes.
        void SyncBeforeChange() { Sync(); }
    }
}
