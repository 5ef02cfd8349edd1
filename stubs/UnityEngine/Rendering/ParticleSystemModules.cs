// Stand-in for the modules of UnityEngine.ParticleSystem (Unity engine effects): MainModule, EmissionModule
// and ShapeModule are handles, as in Unity: a copy of the struct reads and writes the owning system's values.
namespace UnityEngine
{
    public enum ParticleSystemShapeType
    {
        Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, ConeVolume = 8, Circle = 10, SingleSidedEdge = 12,
        MeshRenderer = 13, SkinnedMeshRenderer = 14, BoxShell = 15, BoxEdge = 16, Donut = 17, Rectangle = 18,
        Sprite = 19, SpriteRenderer = 20,
    }

    public enum ParticleSystemMeshShapeType { Vertex = 0, Edge = 1, Triangle = 2 }

    public sealed partial class ParticleSystem
    {
        // The "...Multiplier" of a curve: its constant in the constant modes, its curve multiplier otherwise.
        static float GetMultiplier(MinMaxCurve c)
        {
            return c.mode == ParticleSystemCurveMode.Constant || c.mode == ParticleSystemCurveMode.TwoConstants ? c.constantMax : c.curveMultiplier;
        }
        static void SetMultiplier(ref MinMaxCurve c, float value)
        {
            if (c.mode == ParticleSystemCurveMode.Constant || c.mode == ParticleSystemCurveMode.TwoConstants) c.constantMax = value;
            else c.curveMultiplier = value;
        }

        public struct MainModule
        {
            readonly ParticleSystem m_ParticleSystem;
            internal MainModule(ParticleSystem particleSystem) { m_ParticleSystem = particleSystem; }
            ParticleSystem ps { get { return m_ParticleSystem; } }

            public float duration { get { return ps.m_Duration; } set { ps.SyncBeforeChange(); ps.m_Duration = Mathf.Max(0.05f, value); } }
            public bool loop { get { return ps.m_Looping; } set { ps.SyncBeforeChange(); ps.m_Looping = value; } }
            public bool prewarm { get { return ps.m_Prewarm; } set { ps.m_Prewarm = value; } }
            public MinMaxCurve startDelay { get { return ps.m_StartDelay; } set { ps.SyncBeforeChange(); ps.m_StartDelay = value; } }
            public float startDelayMultiplier { get { return GetMultiplier(ps.m_StartDelay); } set { ps.SyncBeforeChange(); SetMultiplier(ref ps.m_StartDelay, value); } }
            public MinMaxCurve startLifetime { get { return ps.m_StartLifetime; } set { ps.m_StartLifetime = value; } }
            public float startLifetimeMultiplier { get { return GetMultiplier(ps.m_StartLifetime); } set { SetMultiplier(ref ps.m_StartLifetime, value); } }
            public MinMaxCurve startSpeed { get { return ps.m_StartSpeed; } set { ps.m_StartSpeed = value; } }
            public float startSpeedMultiplier { get { return GetMultiplier(ps.m_StartSpeed); } set { SetMultiplier(ref ps.m_StartSpeed, value); } }
            public bool startSize3D { get { return ps.m_StartSize3D; } set { ps.m_StartSize3D = value; } }
            /// <summary>
            /// Always false in this stub, since nothing is ever batched; Unity returns true for a
            /// renderer that has been combined into a static batch.
            /// </summary>
            public MinMaxCurve startSize { get { return ps.m_StartSize; } set { ps.m_StartSize = value; } }
            public float startSizeMultiplier { get { return GetMultiplier(ps.m_StartSize); } set { SetMultiplier(ref ps.m_StartSize, value); } }
            public MinMaxCurve startSizeX { get { return ps.m_StartSize; } set { ps.m_StartSize = value; } }
            public float startSizeXMultiplier { get { return GetMultiplier(ps.m_StartSize); } set { SetMultiplier(ref ps.m_StartSize, value); } }
            public MinMaxCurve startSizeY { get { return ps.m_StartSizeY; } set { ps.m_StartSizeY = value; } }
            public float startSizeYMultiplier { get { return GetMultiplier(ps.m_StartSizeY); } set { SetMultiplier(ref ps.m_StartSizeY, value); } }
            public MinMaxCurve startSizeZ { get { return ps.m_StartSizeZ; } set { ps.m_StartSizeZ = value; } }
            public float startSizeZMultiplier { get { return GetMultiplier(ps.m_StartSizeZ); } set { SetMultiplier(ref ps.m_StartSizeZ, value); } }
            public MinMaxCurve startRotation { get { return ps.m_StartRotation; } set { ps.m_StartRotation = value; } }
            public float startRotationMultiplier { get { return GetMultiplier(ps.m_StartRotation); } set { SetMultiplier(ref ps.m_StartRotation, value); } }
            public MinMaxGradient startColor { get { return ps.m_StartColor; } set { ps.m_StartColor = value; } }
            public MinMaxCurve gravityModifier { get { return ps.m_GravityModifier; } set { ps.m_GravityModifier = value; } }
            public float gravityModifierMultiplier { get { return GetMultiplier(ps.m_GravityModifier); } set { SetMultiplier(ref ps.m_GravityModifier, value); } }
            public ParticleSystemSimulationSpace simulationSpace { get { return ps.m_SimulationSpace; } set { ps.m_SimulationSpace = value; } }
            public Transform customSimulationSpace { get { return ps.m_CustomSimulationSpace; } set { ps.m_CustomSimulationSpace = value; } }
            public float simulationSpeed { get { return ps.m_SimulationSpeed; } set { ps.SyncBeforeChange(); ps.m_SimulationSpeed = value; } }
            public bool useUnscaledTime { get { return ps.m_UseUnscaledTime; } set { ps.SyncBeforeChange(); ps.m_UseUnscaledTime = value; ps.m_LastClock = ps.Clock; } }
            public ParticleSystemScalingMode scalingMode { get { return ps.m_ScalingMode; } set { ps.m_ScalingMode = value; } }
            public bool playOnAwake { get { return ps.m_PlayOnAwake; } set { ps.m_PlayOnAwake = value; } }
            public int maxParticles { get { return ps.m_MaxParticles; } set { ps.m_MaxParticles = value; } }
            public ParticleSystemStopAction stopAction { get { return ps.m_StopAction; } set { ps.m_StopAction = value; } }
        }

        /// <summary>
        /// Offers only enabled and the two rates. Unity's emission module also has bursts
        /// (burstCount, SetBursts, GetBurst), which this stub has no way to hold, so emission here
        /// is described by the rates alone.
        /// </summary>
        public struct EmissionModule
        {
            readonly ParticleSystem m_ParticleSystem;
            internal EmissionModule(ParticleSystem particleSystem) { m_ParticleSystem = particleSystem; }
            ParticleSystem ps { get { return m_ParticleSystem; } }

            public bool enabled { get { return ps.m_EmissionEnabled; } set { ps.m_EmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return ps.m_RateOverTime; } set { ps.m_RateOverTime = value; } }
            public float rateOverTimeMultiplier { get { return GetMultiplier(ps.m_RateOverTime); } set { SetMultiplier(ref ps.m_RateOverTime, value); } }
            public MinMaxCurve rateOverDistance { get { return ps.m_RateOverDistance; } set { ps.m_RateOverDistance = value; } }
            public float rateOverDistanceMultiplier { get { return GetMultiplier(ps.m_RateOverDistance); } set { SetMultiplier(ref ps.m_RateOverDistance, value); } }
        }

        /// <summary>
        /// Offers only the members below. Shape types that need extra settings in Unity, such as
        /// Donut (donutRadius), Box shells (boxThickness) or Sprite (sprite), can be chosen here
        /// but have nothing further to set.
        /// </summary>
        public struct ShapeModule
        {
            readonly ParticleSystem m_ParticleSystem;
            internal ShapeModule(ParticleSystem particleSystem) { m_ParticleSystem = particleSystem; }
            ParticleSystem ps { get { return m_ParticleSystem; } }

            public bool enabled { get { return ps.m_ShapeEnabled; } set { ps.m_ShapeEnabled = value; } }
            public ParticleSystemShapeType shapeType { get { return ps.m_ShapeType; } set { ps.m_ShapeType = value; } }
            public float radius { get { return ps.m_Radius; } set { ps.m_Radius = value; } }
            public float radiusThickness { get { return ps.m_RadiusThickness; } set { ps.m_RadiusThickness = value; } }
            public float angle { get { return ps.m_Angle; } set { ps.m_Angle = value; } }
            public float arc { get { return ps.m_Arc; } set { ps.m_Arc = value; } }
            public float length { get { return ps.m_Length; } set { ps.m_Length = value; } }
            public Mesh mesh { get { return ps.m_ShapeMesh; } set { ps.m_ShapeMesh = value; } }
            public MeshRenderer meshRenderer { get { return ps.m_ShapeMeshRenderer; } set { ps.m_ShapeMeshRenderer = value; } }
            public SkinnedMeshRenderer skinnedMeshRenderer { get { return ps.m_ShapeSkinnedMeshRenderer; } set { ps.m_ShapeSkinnedMeshRenderer = value; } }
            public ParticleSystemMeshShapeType meshShapeType { get { return ps.m_MeshShapeType; } set { ps.m_MeshShapeType = value; } }
            public bool useMeshColors { get { return ps.m_UseMeshColors; } set { ps.m_UseMeshColors = value; } }
            public float normalOffset { get { return ps.m_NormalOffset; } set { ps.m_NormalOffset = value; } }
            public Vector3 position { get { return ps.m_ShapePosition; } set { ps.m_ShapePosition = value; } }
            public Vector3 rotation { get { return ps.m_ShapeRotation; } set { ps.m_ShapeRotation = value; } }
            public Vector3 scale { get { return ps.m_ShapeScale; } set { ps.m_ShapeScale = value; } }
            public bool alignToDirection { get { return ps.m_AlignToDirection; } set { ps.m_AlignToDirection = value; } }
            public float randomDirectionAmount { get { return ps.m_RandomDirectionAmount; } set { ps.m_RandomDirectionAmount = value; } }
        }
    }
}
