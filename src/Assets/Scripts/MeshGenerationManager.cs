/*
 * Turns polygon outlines held by PolyMesh components into detailed generated meshes, using named
 * settings bundles kept on a single scene-wide manager. The batch methods find PolyMesh objects by
 * config name and ask each one to rebuild its mesh, collision or vertex colours. GenerateMesh
 * starts CR_GenerateMesh as an editor coroutine. That coroutine triangulates the outline, sets up
 * a child renderer, optionally refines, deforms and simplifies the mesh, then extrudes, smooths,
 * recomputes normals and colours it. Deformation and simplification run as nested coroutines. The
 * main coroutine polls the PolyMesh's m_RunningSubCoroutine flag until each of them clears it.
 * Per-mesh state lives on the PolyMesh itself: coroutine handles, the processing flag and the
 * cached outline area m_MeshSize2D.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CoherentNoise;
using CoherentNoise.Generation.Fractal;
using CoherentNoise.Generation.Voronoi;
using EditorCoroutines;
using nobnak.Geometry;
using TriangleNet.Tools;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Runs its Unity messages in edit mode too, so the generation coroutines and scene lookups work
/// without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class MeshGenerationManager : MonoBehaviour
{
    public bool                                     m_ApplyFixToPolyMeshSelection;
    public bool                                     m_AllowCurveEditing;

    /// <summary>
    /// Hidden in the inspector but still serialized, because it is a public field.
    /// </summary>
    [HideInInspector]
    public int                                      m_LastSelectedMeshConfig;

    /// <summary>
    /// Cache behind the instance property; it stays null until the first access finds or creates a
    /// manager.
    /// </summary>
    static MeshGenerationManager                    _instance = null;
    /// <summary>
    /// Configs are found by a linear, exact, case-sensitive match on Name, and the first match wins
    /// for duplicates. Element 0 is the fallback whenever a null name is requested.
    /// </summary>
    public MeshGeneratorConfig[]                    m_MeshConfigs;

    /// <summary>
    /// Selects the per-vertex formula in CR_DeformMesh; None skips deformation entirely.
    /// </summary>
    public enum DeformationType { None, ZAxisOnly, Spherical, SphericalAdditive, AlongOriginalNormals }

    /// <summary>
    /// Selects the base CoherentNoise generator; every choice is then wrapped in turbulence.
    /// </summary>
    public enum NoiseType { CoherentNoiseBillow, CoherentNoiseRidge, CoherentNoisePink, CoherentNoiseVoronoiPits, CoherentNoiseVoronoiValleys }

    /// <summary>
    /// Applied only on a full regeneration; None keeps the triangles built straight from the
    /// outline.
    /// </summary>
    public enum TriangulationMethod { None, SimpleSubdivision, Triangulation}

    /// <summary>
    /// Chosen per iteration inside SmoothMesh; CR_GenerateMesh skips smoothing when this is None.
    /// </summary>
    public enum SmoothType { None, Laplacian, Humphrey }

    /// <summary>
    /// Picks Unity's built-in normal recalculation or the angle-limited NormalSolver.
    /// </summary>
    public enum NormalCalc { StandardUnity, NormalSolver }

    /// <summary>
    /// VertexColours is the value CR_GenerateVertexColoursForMesh checks before colouring triangles
    /// individually.
    /// </summary>
    public enum SnowGen { None, VertexColours, DuplicatedMesh}


    /// <summary>
    /// Number of loop iterations between yields in deformation and simplification. It is used as a
    /// modulus divisor, so zero would throw DivideByZeroException.
    /// </summary>
    [SerializeField] private int                                    m_NumIterationsOfCalculationsBeforeWait                       = 10;

    /// <summary>
    /// Reference area for automatic refine scaling. An outline of area 1000 with the default of 500
    /// gives a size scale of 2.
    /// </summary>
    [SerializeField] private float                                  m_SizeOfStandardMeshForTriangulation                            = 500;
    /// <summary>
    /// Reference triangle count for automatic refine scaling. A mesh with 5 triangles gets a
    /// triangle scale of 10 / 5 = 2 under the default.
    /// </summary>
    [SerializeField] private float                                  m_NumOfTrisInStandardMesh                                 = 10f;
    /// <summary>
    /// Outline area at which a prefab's Rigidbody2D keeps its authored mass; mass scales linearly
    /// with area against this value.
    /// </summary>
    [SerializeField] private float                                  m_SizeOfStandardMeshForMassCalc                                 = 4;
    /// <summary>
    /// Triangles coloured before CR_GenerateVertexColoursForMesh yields a frame. The check is
    /// strictly greater, so 20 means a yield after every 21.
    /// </summary>
    [SerializeField] private int                                    m_NumVertsToColourizeInOneGo                                = 20;


    /// <summary>
    /// Lazily resolves the manager: first any active one in the loaded scenes, otherwise a new one
    /// on a fresh GameObject. The result is cached in _instance.
    /// </summary>
    public static MeshGenerationManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (MeshGenerationManager)FindObjectOfType(typeof(MeshGenerationManager));

                if (_instance == null)
                {
                    // A freshly created manager has no configs assigned from the inspector, so
                    // name lookups on it log errors rather than returning settings.
                    _instance = new GameObject("EasySingleton").AddComponent<MeshGenerationManager>();
                }
            }
            return _instance;
        }
    }


    /// <summary>
    /// Serializable settings bundle edited in the inspector. Because it is a class, lookups return
    /// the same instance stored in m_MeshConfigs, and edits through a returned reference change the
    /// stored config.
    /// </summary>
    [Serializable]
    public class MeshGeneratorConfig
    {
        /// <summary>
        /// Compared with == against PolyMesh.m_MeshConfigName, so spelling and case must match
        /// exactly.
        /// </summary>
        public string                   Name;
        [HideInInspector]
        public bool                     m_SubOperationRunning;

        public Material                 m_Material;
        /// <summary>
        /// Copied to the PolyMesh only in scenes without endless-mode objects; endless scenes force
        /// non-static generation.
        /// </summary>
        public bool                     m_GenerateAsStatic                          = true;
        public bool                     m_GenerateVertexColours;
        /// <summary>
        /// When false, the initial triangulated front is not added. The generated mesh then starts
        /// with no vertices and later steps work on that empty mesh.
        /// </summary>
        public bool                     m_BuildMeshFront                            = true;
        public bool                     m_ReceiveShadows;
        public ShadowCastingMode        m_ShadowCastingMode;
        /// <summary>
        /// Absolute world Z given to the source object's parent, not an offset added to it; zero
        /// leaves the parent where it is.
        /// </summary>
        public float                    m_ParentOffsetZ;
        public bool                     m_ExtrudeMesh;
        /// <summary>
        /// Each entry becomes one translate-and-scale matrix for extrusion. ExtrudeMesh refuses
        /// lists with fewer than two entries.
        /// </summary>
        public ExtrusionData[]          m_ExtrusionList;

        /// <summary>
        /// Passed to extrusion only on a full regeneration; otherwise 0 is used. The vertex factor
        /// below is passed every time.
        /// </summary>
        public float                    m_EdgeBevelFactorTris;
        public float                    m_EdgeBevelFactorVerts;
        
        public bool                     m_GenerateUVs;
        /// <summary>
        /// Applied as its reciprocal. A value of 2 halves UV coordinates, and 0 gives a scale of 0
        /// that collapses every UV onto the negated UV position.
        /// </summary>
        public float                    m_UVScale                                   = 1f;
        public Vector2                  m_UVPosition;
        public float                    m_UVRotation;
        public Color                    m_VertexColour = Color.white;

        /// <summary>
        /// Mapped to PolyMesh collider flags in RebuildCollision.
        /// </summary>
        public ColliderCreation         m_ColliderCreation                          = ColliderCreation.Build2D;
        /// <summary>
        /// Copied to the PolyMesh only for the face-and-sides and sides-only collider modes.
        /// </summary>
        public float                    m_ColliderDepth3D;
        public int                      m_ColliderLayer;

        /// <summary>
        /// When set, an instance is created as a child of the source object each run, replacing any
        /// earlier "(Clone)" of the same name. The generated mesh object is parented under it.
        /// </summary>
        public GameObject               m_PrefabToConstructMeshAround;
        
        public TriangulationMethod      m_TriangulationMethod;
        /// <summary>
        /// Only counts above zero subdivide; zero or less leaves the mesh as built.
        /// </summary>
        public int                      m_NumSimpleSubdivisions                     = 6;
        /// <summary>
        /// Minimum triangle angle, in degrees, used in TriangleNet's quality refinement.
        /// </summary>
        public double                   m_TriangulateMinAngle                       = 20;
        /// <summary>
        /// Passed to TriangleNet's Statistic.Update when measuring the refined mesh.
        /// </summary>
        public int                      m_TriangulateSampleDegrees                  = 1;
        /// <summary>
        /// Divides the largest triangle area to get the maximum allowed area, so larger values give
        /// smaller and more numerous triangles.
        /// </summary>
        public int                      m_TriangulateRefineFactor                   = 4;
        /// <summary>
        /// When true, the refine factor is multiplied by the outline-area scale and the
        /// triangle-count scale in TriangulateMesh.
        /// </summary>
        public bool                     m_AutoModifyRefineFactorByObjSize           = true;
        /// <summary>
        /// Final noise is scaled by half this value and shifted by half of it plus m_NoiseOffset.
        /// With 1 and no offset, a noise of -1 becomes 0 and +1 becomes 1.
        /// </summary>
        public float                    m_ProportionOfDeformToAddToOriginalShape    = 1.0f;

        public DeformationType          m_DeformType;

        public NoiseType                m_NoiseType;
        public int                      m_Octaves                                   = 5;
        /// <summary>
        /// Vertex positions, or their unit directions, are multiplied by this before sampling
        /// noise, so larger values give finer detail across the mesh.
        /// </summary>
        public float                    m_NoiseInputResolution                      = 370;
        public float                    m_NoiseOffset;
        public float                    m_Frequency                                 = 0.3f;
        public float                    m_Lacunarity                                = 1.0f;
        public float                    m_Persistence                               = 1.0f;
        /// <summary>
        /// Noise above this is clamped, but only when the limit is non-zero; 0 disables the cap.
        /// </summary>
        public float                    m_MaxOutputVal;
        /// <summary>
        /// Noise below this is clamped, but only when the limit is non-zero; 0 disables the floor.
        /// </summary>
        public float                    m_MinOutputVal;
        /// <summary>
        /// Added to the per-call seed so different configs given the same seed produce different
        /// noise.
        /// </summary>
        public int                      m_SeedOffset;

        /// <summary>
        /// Frequency, power and seed here are passed to NoiseEx.Turbulence around every base noise
        /// type.
        /// </summary>
        public float                    m_TurbulenceFreqency;
        public float                    m_TurbulencePower;
        public int                      m_TurbulenceSeed                            = 1;

        /// <summary>
        /// Gain and bias are each applied only when non-zero.
        /// </summary>
        public float                    m_CoherentNoiseGain                         = 0.5f;
        public float                    m_CoherentNoiseBias                         = 0.5f;
        /// <summary>
        /// Non-zero values apply NoiseEx.Binarize with this threshold after the curve step.
        /// </summary>
        public float                    m_CoherentBinarizeThreshold;
        public bool                     m_UseCurve;
        public AnimationCurve           m_CoherentNoiseCurve;

        /// <summary>
        /// Read only by the ridge noise type.
        /// </summary>
        public float                    m_RidgeExponent                             = 0.5f;
        public float                    m_RidgeOffset                               = 0.5f;

        public SmoothType               m_SmoothType;
        /// <summary>
        /// Number of passes; each pass feeds its output positions into the next.
        /// </summary>
        public int                      m_SmoothIterations                          = 1;
        public float                    m_SmoothHumpfreyAlpha;
        public float                    m_SmoothHumpfreyBeta                        = 0.5f;

        public bool                     m_SimplifyMesh;
        /// <summary>
        /// Multiplies the target ratio at every level, and each target is taken from the already
        /// simplified mesh. With 0.5, 2 levels and 1000 faces, level 0 aims for 500 faces and level
        /// 1 for 0.25 × 500 = 125.
        /// </summary>
        public float                    m_SimplifyRatio                             = 0.5f;
        public int                      m_SimplifyRecursionLevel                    = 2;

        public SnowGen                  m_SnowGenType;
        public Color                    m_SnowColour                                = Color.white;
        public float                    m_SnowVertexColourAngleLimit;
        public float                    m_SnowVertexColourTriSizeMin;
        public Vector3                  m_SnowMeshOffset;
        public Vector3                  m_SnowMeshScale;

        public NormalCalc               m_NormalCalc;
        public float                    m_NormalCalculationAngle                    = 60;
        /// <summary>
        /// Passed straight to NormalSolver.RecalculateNormals with the angle above.
        /// </summary>
        public bool                     m_ForceNormalSolverToUseWholeTriangle;
        /// <summary>
        /// Splits shared vertices before normals are computed, so each triangle gets its own flat
        /// normal.
        /// </summary>
        public bool                     m_MakeAllVerticesUniqueForFlatShading;
    }

    [Serializable]
    public struct ExtrusionData
    {
        public Vector3                  m_MeshExtrusionScale;
        public Vector3                  m_MeshExtrusionOffset;
    }

    /// <summary>
    /// Rebuilds the generated mesh and then the collision of every PolyMesh in the scene that uses
    /// the named config.
    /// </summary>
    public void RegenerateAllOfAMeshType(string meshConfigName, bool fullDebugOutput)
    {
        PolyMesh[] polyMeshList = FindObjectsOfType<PolyMesh>();

        foreach (var pm in polyMeshList)
        {
            if (pm.m_MeshConfigName == meshConfigName)
            {
                Debug.Log("Regenerating polymesh detailed mesh: " + pm.name + " using meshConfig: " + meshConfigName);
                pm.RebuildGeneratedMesh(true, fullDebugOutput);

                // The config is looked up once per matching PolyMesh, inside the loop.
                MeshGeneratorConfig meshConfig = instance.GetMeshConfigFromName(meshConfigName);

                RebuildCollision(pm, meshConfig);
            }
        }
    }


    /// <summary>
    /// Rebuilds meshes for every PolyMesh whatever its config; collision is left as it is.
    /// </summary>
    public void RegenerateAllGeneratedMeshes(bool fullDebugOutput)
    {
        PolyMesh[] allPolymeshes = FindObjectsOfType<PolyMesh>();

        foreach (var pm in allPolymeshes)
        {
            Debug.Log("Regenerating polymesh detailed mesh: " + pm.name); 
            pm.RebuildGeneratedMesh(true, fullDebugOutput);
        }
    }


    /// <summary>
    /// Re-applies collider settings only; the generated meshes are not rebuilt.
    /// </summary>
    public void RebuildAllCollisionForMeshType(string meshConfigName)
    {
        PolyMesh[] polyMeshList = FindObjectsOfType<PolyMesh>();

        foreach (var pm in polyMeshList)
        {
            if (pm.m_MeshConfigName == meshConfigName)
            {
                MeshGeneratorConfig meshConfig = instance.GetMeshConfigFromName(meshConfigName);
                RebuildCollision(pm, meshConfig);
            }
        }
    }

    /// <summary>
    /// Translates the config's collider mode into PolyMesh flags, then forces a collider rebuild.
    /// Face-only mode leaves m_Collider3DDepth at its previous value. An enum value not listed
    /// leaves every flag untouched, though the layer is still set and the rebuild still runs.
    /// </summary>
    private void RebuildCollision(PolyMesh polyMesh, MeshGeneratorConfig meshConfig)
    {
        Debug.Log("Regenerating polymesh collision: " + polyMesh.name + " using meshConfig: " + meshConfig.Name);
        switch (meshConfig.m_ColliderCreation)
        {
            case ColliderCreation.Build2D:
                polyMesh.m_BuildCollider2D = true;
                polyMesh.m_BuildCollider3D = false;
                break;
            case ColliderCreation.Build3DFaceAndSides:
                polyMesh.m_BuildCollider2D = false;
                polyMesh.m_BuildCollider3D = true;
                polyMesh.m_Collider3DBuildFront = true;
                polyMesh.m_Collider3DBuildEdges = true;
                polyMesh.m_Collider3DDepth = meshConfig.m_ColliderDepth3D;
                break;
            case ColliderCreation.Build3DFaceOnly:
                polyMesh.m_BuildCollider2D = false;
                polyMesh.m_BuildCollider3D = true;
                polyMesh.m_Collider3DBuildFront = true;
                polyMesh.m_Collider3DBuildEdges = false;
                break;
            case ColliderCreation.Build3DSidesOnly:
                polyMesh.m_BuildCollider2D = false;
                polyMesh.m_BuildCollider3D = true;
                polyMesh.m_Collider3DBuildFront = false;
                polyMesh.m_Collider3DBuildEdges = true;
                polyMesh.m_Collider3DDepth = meshConfig.m_ColliderDepth3D;
                break;
            case ColliderCreation.None:
                polyMesh.m_BuildCollider2D = false;
                polyMesh.m_BuildCollider3D = false;
                break;
        }

        // Layer is written for every mode, including None.
        polyMesh.m_ColliderLayer = meshConfig.m_ColliderLayer;

        polyMesh.ForceRebuildCollision();
    }

    /// <summary>
    /// Renames the config on each matching PolyMesh and rebuilds its mesh. Collider settings from
    /// the old config stay in place until a collision rebuild is requested.
    /// </summary>
    public void ConvertAllMeshesOfFirstTypeToSecond(string meshConfigType1, string meshConfigType2, bool fullDebugOutput)
    {
        PolyMesh[] polyMeshList = FindObjectsOfType<PolyMesh>();

        foreach (var pm in polyMeshList)
        {
            if (pm.m_MeshConfigName == meshConfigType1)
            {
                Debug.Log("Converting polymesh: " + pm.name + " of type: " + meshConfigType1 + " into type: " + meshConfigType2);
                pm.m_MeshConfigName = meshConfigType2;
                pm.RebuildGeneratedMesh(true, fullDebugOutput);
            }
        }
    }


    /// <summary>
    /// Entry point for one mesh. The source MeshFilter must share its GameObject with a PolyMesh.
    /// Any run already in progress for that PolyMesh is stopped before a new CR_GenerateMesh is
    /// started.
    /// </summary>
    public void GenerateMesh(MeshFilter sourceMeshFilter, MeshGeneratorConfig meshConfig, int seed, bool fullMeshRegen, bool printDebugInfo)
    {
        PolyMesh sourcePolyMesh = sourceMeshFilter.GetComponent<PolyMesh>();

        if (sourcePolyMesh == null)
        {
            Debug.LogError("Cannot generate a mesh without first having a polymesh component");
            return;
        }

        // Every later debug check reads this flag from the PolyMesh, not from the parameter.
        sourcePolyMesh.m_DebugLogging = printDebugInfo;

        // m_ProcessingMesh is set when CR_GenerateMesh starts and cleared at its end, so true
        // means an earlier run is still pending. Both stored handles are stopped so they cannot
        // keep editing the same mesh.
        if (sourcePolyMesh.m_ProcessingMesh)
        {
            EditorCoroutines.EditorCoroutines.StopCoroutine(sourcePolyMesh.m_CoroutineMainMeshProcessing, this);
            EditorCoroutines.EditorCoroutines.StopCoroutine(sourcePolyMesh.m_CoroutineSubProcessing, this);
            Debug.Log("Stopping coroutines " + sourcePolyMesh.m_CoroutineMainMeshProcessing + " and " + sourcePolyMesh.m_CoroutineSubProcessing);
        }

        // The enumerator itself is kept as the handle, so the next call can stop exactly this run.
        sourcePolyMesh.m_CoroutineMainMeshProcessing = CR_GenerateMesh(sourceMeshFilter, meshConfig, seed, sourcePolyMesh, fullMeshRegen, printDebugInfo);
        EditorCoroutines.EditorCoroutines.StartCoroutine(sourcePolyMesh.m_CoroutineMainMeshProcessing, this);
    }

    /// <summary>
    /// Main pipeline: scene flags, optional parent Z and prefab, front triangulation, renderer
    /// setup, then the geometry steps in a fixed order. Refinement, deformation, simplification,
    /// smoothing and flat shading run only on a full regeneration. Extrusion, normals, colours and
    /// bounds run every time.
    /// </summary>
    private IEnumerator CR_GenerateMesh(MeshFilter sourceMeshFilter, MeshGeneratorConfig meshConfig, int seed, PolyMesh sourcePolyMesh, bool fullMeshRegen, bool printDebugInfo)
    {
        sourcePolyMesh.m_TimeStartedProcessingMesh = Time.realtimeSinceStartup;
        sourcePolyMesh.m_ProcessingMesh            = true;
        // Cleared here because a nested coroutine stopped mid-run never reaches its own reset,
        // which would leave the wait loops below polling forever.
        sourcePolyMesh.m_RunningSubCoroutine       = false;
        
        // A scene counts as endless when it contains either an EndlessModeManager or an
        // EndlessEndMarker.
        bool sceneIsEndless = false;
        EndlessModeManager emm = FindObjectOfType<EndlessModeManager>();
        if (emm != null)
        {
            sceneIsEndless = true;
        }
        else
        {
            EndlessEndMarker eem = FindObjectOfType<EndlessEndMarker>();
            if (eem != null)
            {
                sceneIsEndless = true;
            }
        }

        if (sceneIsEndless)
        {
            Debug.Log("scene is endless, so overriding flag and forcing mesh to be generated as NOT static");
            sourcePolyMesh.m_GenerateAsStatic = false;
        }
        else
        {
            Debug.Log("scene is NOT endless, so setting static flag to same as MeshConfig: " + meshConfig.m_GenerateAsStatic);
            sourcePolyMesh.m_GenerateAsStatic = meshConfig.m_GenerateAsStatic;
        }

        // If there is a non-zero 'parent offset z'
        if (meshConfig.m_ParentOffsetZ != 0f)
        {
            if (sourceMeshFilter.gameObject.transform.parent == null)
            {
                Debug.LogWarning("Cannot apply Z offset of " + meshConfig.m_ParentOffsetZ +
                                 " because the mesh we are generating from has no parent");
            }
            else
            {
                sourceMeshFilter.gameObject.transform.parent.transform.position = new Vector3(
                    sourceMeshFilter.transform.parent.transform.position.x,
                    sourceMeshFilter.transform.parent.transform.position.y, meshConfig.m_ParentOffsetZ);
            }
        }

        // Reset so each area consumer below, and TriangulateMesh, recomputes the area from the
        // current outline instead of reusing one from an earlier run.
        sourcePolyMesh.m_MeshSize2D = 0;

        // The outline being generated from; its vertices are the polygon points.
        Mesh sourceMesh = sourceMeshFilter.sharedMesh;

        GameObject baseObject;

        // Create an instance of the prefab in the mesh generator, then do all calculations and put the stuff into the mesh generating prefab.
        if (meshConfig.m_PrefabToConstructMeshAround != null)
        {
            // Instantiate names copies with a "(Clone)" suffix. Transform.Find looks only at
            // direct children by that exact name, so one earlier instance per run is found and
            // replaced.
            string expectedPrefabName = meshConfig.m_PrefabToConstructMeshAround.name + "(Clone)";

            Transform existingPrefabInstance = sourceMeshFilter.gameObject.transform.Find(expectedPrefabName);

            if (existingPrefabInstance != null)
            {
                if (sourcePolyMesh.m_DebugLogging)
                {
                    sourcePolyMesh.DebugOutput("Found previous prefab instance so destroying it first");
                }

                // DestroyImmediate is used because the deferred Destroy cannot be called in edit
                // mode.
                DestroyImmediate(existingPrefabInstance.gameObject);
            }

            // Passing false keeps the prefab's own local transform relative to the source object.
            GameObject prefabInstance = Instantiate(meshConfig.m_PrefabToConstructMeshAround,
                                                    sourceMeshFilter.gameObject.transform, false);
            prefabInstance.isStatic = sourcePolyMesh.m_GenerateAsStatic;
            baseObject = prefabInstance;
            Rigidbody2D rb = prefabInstance.GetComponent<Rigidbody2D>();
            if (rb != null)
            {
                // Area of the source outline mesh, cached on the PolyMesh for the later steps.
                sourcePolyMesh.m_MeshSize2D = Util.CalculateArea(sourceMesh);

                if (sourcePolyMesh.m_DebugLogging)
                {
                    sourcePolyMesh.DebugOutput("Size is " + sourcePolyMesh.m_MeshSize2D);
                }

                // The prefab instance is new on every run, so mass starts from the prefab value
                // and scaling never compounds. Area 8, standard 4 and authored mass 2 give a mass
                // of 4.
                rb.mass = sourcePolyMesh.m_MeshSize2D / m_SizeOfStandardMeshForMassCalc * rb.mass;
            }


            CollapsingPanel collapsingPanel = prefabInstance.GetComponent<CollapsingPanel>();

            if (collapsingPanel != null)
            {
                // Zero means the rigidbody step did not run, so the area is computed here instead.
                if (sourcePolyMesh.m_MeshSize2D == 0.0f)
                {
                    sourcePolyMesh.m_MeshSize2D = Util.CalculateArea(sourceMesh);
                }

                collapsingPanel.SetMeshSize(sourcePolyMesh.m_MeshSize2D);
                Debug.Log("------------- Found collapsing panel, sourcePolyMesh.m_MeshSize2D: " + sourcePolyMesh.m_MeshSize2D);
            }

            if (sourcePolyMesh.m_DebugLogging)
            {
                sourcePolyMesh.DebugOutput("Finished instantiating prefab to base generated mesh on: " + prefabInstance.name);
            }
        }
        else
        {
            // Without a prefab, the generated child hangs directly off the source object.
            baseObject = sourceMeshFilter.gameObject;
        }

        if (sourcePolyMesh.m_DebugLogging)
        {
            sourcePolyMesh.DebugOutput("begin building new mesh. Source mesh original num verts: " + sourceMesh.vertices.Length);
        }


        // Triangulate raw polygon points onto initial verts and tris between them.
        var points = sourceMesh.vertices.ToList();
        // Triangulates the raw outline points and returns triangle indices into that same point
        // list.
        var tris = Triangulate.Points(points);
        List<Vector3> vertices = new List<Vector3>();
        List<int> triangles = new List<int>();

        // In case we don't want to build the front/top of the object
        // (m_BuildMeshFront = false) the points and the triangles
        // from "tris" are simply not added.
        if (meshConfig.m_BuildMeshFront)
        {
            // Shifts indices by the vertices already collected. The list is empty at this point,
            // so the offset is 0.
            for (int i = 0; i < tris.Length; ++i)
            {
                tris[i] += vertices.Count;
            }

            vertices.AddRange(points);
            triangles.AddRange(tris);
        }

        Vector2[] uv = null;
        if (meshConfig.m_GenerateUVs)
        {
            // Reciprocal scale. Scale 2, position (1, 0), no rotation and vertex (4, 2) give (2,
            // 1) - (1, 0) = UV (1, 1), because the translation applies after scaling and rotation.
            float scale = meshConfig.m_UVScale != 0 ? 1 / meshConfig.m_UVScale : 0;
            Matrix4x4 TRS = Matrix4x4.TRS(
                -meshConfig.m_UVPosition,
                Quaternion.Euler(0, 0, meshConfig.m_UVRotation),
                new Vector3(scale, scale, 1)
            );

            // One UV per front vertex. When the front is not built, this is an empty array.
            uv = new Vector2[vertices.Count];
            for (int i = 0; i < uv.Length; i++)
            {
                Vector3 point = TRS.MultiplyPoint(vertices[i]);
                uv[i] = new Vector2(point.x, point.y);
            }
        }

        // Is there a child object with a MeshFilter to put the generated mesh on?
        MeshFilter generatedMeshFilter = null;
        // The results include the source object's own MeshFilter, plus filters inside any prefab
        // instance. The loop keeps the last one not on the source GameObject.
        var meshFilterList = sourceMeshFilter.GetComponentsInChildren<MeshFilter>();

        foreach (var mf in meshFilterList)
        {
            if (mf.gameObject.GetInstanceID() != sourceMeshFilter.gameObject.GetInstanceID())
            {
                generatedMeshFilter = mf;
            }
        }

        MeshRenderer generatedMeshRenderer = null;

        // If we didn't find a child object with a
        // MeshFilter on it, create one and put it
        // on the source object
        if (generatedMeshFilter == null)
        {
            if (sourcePolyMesh.m_DebugLogging)
            {
                sourcePolyMesh.DebugOutput("No mesh filter found, creating new one.");
            }

            // Created with a MeshFilter and parented to the base object, which is the prefab
            // instance or the source itself. A renderer is added just after.
            GameObject newGO = new GameObject("GeneratedMesh", typeof(MeshFilter));
            generatedMeshFilter = newGO.GetComponent<MeshFilter>();
            newGO.transform.SetParent(baseObject.transform);
            // Zero local offset keeps the generated mesh aligned with the outline it was built
            // from.
            newGO.transform.localPosition = Vector3.zero;
            generatedMeshRenderer = newGO.AddComponent<MeshRenderer>();
        }
        else
        {
            if (sourcePolyMesh.m_DebugLogging)
            {
                sourcePolyMesh.DebugOutput("Found existing generated mesh filter in children, using this one.");
            }
            
            // May be null when the found child has no MeshRenderer; material setup is then
            // skipped.
            generatedMeshRenderer = generatedMeshFilter.GetComponent<MeshRenderer>();
        }

        if (generatedMeshRenderer != null)
        {
            generatedMeshRenderer.gameObject.isStatic = sourcePolyMesh.m_GenerateAsStatic;

            if (meshConfig.m_Material != null)
            {
                // Important to ensure shadow casting is accurate with
                // the specified mesh geometry.
                generatedMeshRenderer.shadowCastingMode = meshConfig.m_ShadowCastingMode;
                generatedMeshRenderer.receiveShadows = meshConfig.m_ReceiveShadows;
                generatedMeshRenderer.sharedMaterial = meshConfig.m_Material;
                generatedMeshRenderer.lightProbeUsage = LightProbeUsage.BlendProbes;
                generatedMeshRenderer.reflectionProbeUsage = ReflectionProbeUsage.BlendProbes;
                generatedMeshRenderer.probeAnchor = null;
                
                if (sourcePolyMesh.m_DebugLogging)
                {
                    sourcePolyMesh.DebugOutput("Finished Setting material of generated mesh to: " +
                                               meshConfig.m_Material.name);
                }
            }
            else
            {
                // With no material in the config, the source object's renderer settings are copied
                // to the generated renderer instead.
                MeshRenderer mr = sourceMeshFilter.GetComponent<MeshRenderer>();
                if (mr != null)
                {
                    Util.CopyMeshRendererValues(mr, generatedMeshRenderer);
                    if (sourcePolyMesh.m_DebugLogging)
                    {
                        sourcePolyMesh.DebugOutput("Finished copying material from polymesh. Name is : " +
                                               (mr.sharedMaterial != null ? mr.sharedMaterial.name : "null"));
                    }
                }
                else
                {
                    Debug.LogError("No material specified in config and no MeshRenderer to get material from on polyMesh");
                }
            }
        }
        else if (sourcePolyMesh.m_DebugLogging)
        {
            Debug.LogError("No mesh renderer exists - something went wrong.");
        }

        // Actually generate the mesh.
        Mesh generatedMesh = generatedMeshFilter.sharedMesh;

        if (generatedMesh == null)
        {
            generatedMesh = new Mesh();
            generatedMesh.name = "Generated_Mesh";
            generatedMeshFilter.mesh = generatedMesh;
        }

        if (sourcePolyMesh.m_DebugLogging)
        {
            sourcePolyMesh.DebugOutput("finished creating initial mesh directly from polyMesh");
        }

        // Cleared first so earlier triangles cannot refer past the end of a shorter vertex array
        // when the new data is assigned.
        generatedMesh.Clear();
        generatedMesh.vertices = vertices.ToArray();

        // UVs are set after vertices, since Unity requires their length to match the vertex count.
        if (meshConfig.m_GenerateUVs)
            generatedMesh.uv = uv;

        // Triangles come after vertices so their indices are checked against the new vertex array.
        generatedMesh.triangles = triangles.ToArray();

        if (sourcePolyMesh.m_DebugLogging)
        {
            sourcePolyMesh.DebugOutput("finished copying vertices to new generated mesh");
        }

        int numVertsOriginally = generatedMesh.vertices.Length;
        int numVertsAfterSubdividing = numVertsOriginally;

        // A partial regeneration keeps whatever triangulation the mesh has after the reset above.
        if (fullMeshRegen)
        {
            switch (meshConfig.m_TriangulationMethod)
            {
                case TriangulationMethod.None:
                    break;
                case TriangulationMethod.SimpleSubdivision:
                    if (meshConfig.m_NumSimpleSubdivisions > 0)
                    {
                        MeshHelper.Subdivide(generatedMesh, meshConfig.m_NumSimpleSubdivisions);
                        numVertsAfterSubdividing = generatedMesh.vertices.Length;

                        if (sourcePolyMesh.m_DebugLogging)
                        {
                            sourcePolyMesh.DebugOutput("finished subdiving by " + meshConfig.m_NumSimpleSubdivisions +
                                                   " subdivisions. Verts before: " + numVertsOriginally +
                                                   ", Verts after: " + numVertsAfterSubdividing);
                        }
                    }
                    else
                    {
                        numVertsAfterSubdividing = numVertsOriginally;

                        if (sourcePolyMesh.m_DebugLogging)
                        {
                            sourcePolyMesh.DebugOutput("simple subdivide is chosen as subdivision method, but numSubdivisions is zero, so not doing anything.");
                        }
                    }

                    break;
                case TriangulationMethod.Triangulation:
                    // Replaces the vertices and triangles completely, using the current vertices
                    // in array order as a closed outline.
                    TriangulateMesh(generatedMesh, meshConfig, sourcePolyMesh);
                    numVertsAfterSubdividing = generatedMesh.vertices.Length;

                    if (sourcePolyMesh.m_DebugLogging)
                    {
                        sourcePolyMesh.DebugOutput("finished triangulating. Verts before: " + numVertsOriginally +
                                                   ", Verts after: " + numVertsAfterSubdividing);
                    }
                    break;
            }
        }

        if (meshConfig.m_DeformType != DeformationType.None && fullMeshRegen)
        {
            // Runs as a nested coroutine. The loop below yields once per fixed update until
            // CR_DeformMesh clears m_RunningSubCoroutine.
            sourcePolyMesh.m_CoroutineSubProcessing = CR_DeformMesh(generatedMesh, meshConfig, seed, sourcePolyMesh);
            EditorCoroutines.EditorCoroutines.StartCoroutine(sourcePolyMesh.m_CoroutineSubProcessing, this);
            while (sourcePolyMesh.m_RunningSubCoroutine)
            {
                yield return new WaitForFixedUpdate();
            }

            if (sourcePolyMesh.m_DebugLogging)
            {
                sourcePolyMesh.DebugOutput("finished deforming mesh");
            }
        }

        if (meshConfig.m_SimplifyMesh && fullMeshRegen)
        {
            // Same handshake as deformation; both share the one sub-coroutine handle stored on the
            // PolyMesh.
            sourcePolyMesh.m_CoroutineSubProcessing = CR_SimplifyMesh(generatedMesh, meshConfig, sourcePolyMesh);
            EditorCoroutines.EditorCoroutines.StartCoroutine(sourcePolyMesh.m_CoroutineSubProcessing, this);
            while (sourcePolyMesh.m_RunningSubCoroutine)
            {
                yield return new WaitForFixedUpdate();
            }

            if (sourcePolyMesh.m_DebugLogging)
            {
                sourcePolyMesh.DebugOutput("finished simplifying mesh");
            }
        }

        if (meshConfig.m_ExtrudeMesh)
        {
            // Runs even on partial regeneration; ExtrudeMesh itself zeroes the triangle bevel
            // factor in that case.
            ExtrudeMesh(generatedMesh, meshConfig, fullMeshRegen, sourcePolyMesh);
        }

        if ((meshConfig.m_SmoothType != SmoothType.None) && (fullMeshRegen))
        {
            SmoothMesh(generatedMesh, meshConfig, sourcePolyMesh);
        }

        // Done before normals so each triangle's own vertices receive a flat normal.
        if (meshConfig.m_MakeAllVerticesUniqueForFlatShading && fullMeshRegen)
        {
            MeshHelper.MakeAllVerticesUnique(generatedMesh, false, meshConfig.m_GenerateUVs);
            if (sourcePolyMesh.m_DebugLogging)
            {
                sourcePolyMesh.DebugOutput("finished making all vertices unique");
            }
        }

        // Normals are computed after every geometry change so they match the final vertex
        // positions.
        switch (meshConfig.m_NormalCalc)
        {
            case NormalCalc.StandardUnity:
                generatedMesh.RecalculateNormals();
                break;
            case NormalCalc.NormalSolver:
                NormalSolver.RecalculateNormals(generatedMesh,
                                                meshConfig.m_NormalCalculationAngle,
                                                meshConfig.m_ForceNormalSolverToUseWholeTriangle);
                break;
        }

        if (sourcePolyMesh.m_DebugLogging)
        {
            sourcePolyMesh.DebugOutput("finished recalculating normals.");
        }

        // Counted before colouring, which does not add vertices.
        int numVertsFinal = generatedMesh.vertices.Length;

        // Synchronous colouring, unlike the coroutine variant further down.
        if (meshConfig.m_GenerateVertexColours)
        {
            MeshColourizer.GenerateVertexColoursForMesh(generatedMesh, meshConfig);

            if (sourcePolyMesh.m_DebugLogging)
            {
                sourcePolyMesh.DebugOutput("finished setting vertex colours");
            }
        }

        if (meshConfig.m_SnowGenType == SnowGen.DuplicatedMesh && fullMeshRegen)
        {
            UnityEngine.Debug.LogError("Duplication of mesh for snow not implemented you dummy!");
        }

        // Bounds are recomputed after the last vertex change so culling uses the final shape.
        generatedMesh.RecalculateBounds();

        sourcePolyMesh.DebugOutput("---------<<< finished everything. Verts before: " + numVertsOriginally + ", Verts after subdividing: " + numVertsAfterSubdividing + ", final num verts: " + numVertsFinal);

        sourcePolyMesh.InitClipObject();
        
        if (sourcePolyMesh != null)
        {
            // Clearing the flag tells the next GenerateMesh call that there is nothing left to
            // stop.
            sourcePolyMesh.m_ProcessingMesh = false;
        }

        yield break;
    }

    /// <summary>
    /// Finds the generated mesh the same way CR_GenerateMesh does, but inactive children are
    /// included here. Returns null with an error when the PolyMesh has no MeshFilter, or no other
    /// MeshFilter exists below it.
    /// </summary>
    public static MeshFilter GetGeneratedMeshFromPolyMesh(PolyMesh polyMesh)
    {
        MeshFilter sourceMeshFilter = polyMesh.GetComponent<MeshFilter>();

        if (sourceMeshFilter == null)
        {
            Debug.LogError("No mesh filter on polymesh: " + polyMesh.name + ", cannot get Mesh Filter");
            return null;
        }

        // Is there a child object with a MeshFilter to put the generated mesh on?
        MeshFilter generatedMeshFilter = null;
        var meshFilterList = polyMesh.GetComponentsInChildren<MeshFilter>(true);

        foreach (var mf in meshFilterList)
        {
            if (mf.gameObject.GetInstanceID() != sourceMeshFilter.gameObject.GetInstanceID())
            {
                generatedMeshFilter = mf;
            }
        }

        if (generatedMeshFilter == null)
        {
            Debug.LogError("No generated mesh found on polymesh");
            return null;
        }

        return generatedMeshFilter;
    }

    /// <summary>
    /// Recolours existing generated meshes for one config without touching their geometry.
    /// </summary>
    public void RegenerateVertexColoursForMeshType(string meshConfigName, bool fullDebugOutput)
    {
        PolyMesh[] polyMeshList = FindObjectsOfType<PolyMesh>();

        foreach (var pm in polyMeshList)
        {
            if (pm.m_MeshConfigName == meshConfigName)
            {
                Debug.Log("Regenerating vertex colours for polymesh: " + pm.name + " using meshConfig: " + meshConfigName);

                MeshGeneratorConfig meshConfig = GetMeshConfigFromName(meshConfigName);

                MeshFilter generatedMesh = GetGeneratedMeshFromPolyMesh(pm);

                if (generatedMesh == null)
                {
                    continue;
                }

                // Colours are written into the shared mesh, so every renderer using that mesh sees
                // the change.
                MeshColourizer.GenerateVertexColoursForMesh(generatedMesh.sharedMesh, meshConfig);
            }
        }
    }


    public void RegenerateVertexColoursForAllMeshTypes(bool fullDebugOutput)
    {
        PolyMesh[] allPolymeshes = FindObjectsOfType<PolyMesh>();

        foreach (var pm in allPolymeshes)
        {
            Debug.Log("Regenerating vertex colours for: " + pm.name);

            // A PolyMesh with a null config name gets config 0, as GetMeshConfigFromName returns
            // for null.
            MeshGeneratorConfig meshConfig = GetMeshConfigFromName(pm.m_MeshConfigName);

            MeshFilter generatedMesh = GetGeneratedMeshFromPolyMesh(pm);

            if (generatedMesh == null)
            {
                continue;
            }

            MeshColourizer.GenerateVertexColoursForMesh(generatedMesh.sharedMesh, meshConfig);
        }
    }

    /// <summary>
    /// Coroutine form of colouring. It either colours triangle by triangle for snow, yielding
    /// periodically, or fills one flat colour. The mesh only receives the colours once the whole
    /// array is built.
    /// </summary>
    public IEnumerator CR_GenerateVertexColoursForMesh(Mesh generatedMesh, MeshGeneratorConfig meshConfig,
        PolyMesh sourcePolyMesh, bool skipDoingSecondaryColour) {

        int numVerts = generatedMesh.vertices.Length;

        int numVertsProcessedSinceWait = 0;

        // Entries start as zero, transparent black, until they are written below.
        Color32[] coloursArray = new Color32[numVerts];
        
        bool addSnowColours = false;
        // Passing true for skipDoingSecondaryColour forces the flat colour even when the config
        // asks for snow colours.
        if (meshConfig.m_SnowGenType == SnowGen.VertexColours && skipDoingSecondaryColour == false)
        {
            addSnowColours = true;
        }

        if (addSnowColours)
        {
            // Three indices per triangle; 30 indices give 10 triangles.
            var numTris = generatedMesh.triangles.Length / 3;
            for (int tri = 0; tri < numTris; tri++)
            {
                MeshColourizer.ColourizeTriangle(generatedMesh, meshConfig, tri, coloursArray);

                numVertsProcessedSinceWait++;

                // The counter is incremented before the check, so with a limit of 20 the 21st
                // triangle triggers the yield.
                if (numVertsProcessedSinceWait > m_NumVertsToColourizeInOneGo)
                {
                    numVertsProcessedSinceWait = 0;
                    yield return new WaitForEndOfFrame();
                }
            }
        }
        else
        {
            for (int v = 0; v < numVerts; v++)
            {
                // The cast converts 0..1 float channels into 0..255 bytes.
                coloursArray[ v ] = (Color32)meshConfig.m_VertexColour;

                if (numVertsProcessedSinceWait > m_NumVertsToColourizeInOneGo)
                {
                    numVertsProcessedSinceWait = 0;
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        // Assigned once at the end; the array length equals the vertex count read at the start.
        generatedMesh.colors32 = coloursArray;

        if (sourcePolyMesh.m_DebugLogging)
        {
            sourcePolyMesh.DebugOutput("finished setting vertex colours - used 32 bit format");
        }

        yield break;
    }

    /// <summary>
    /// Builds a TriangleNet constrained triangulation of the polygon formed by the current vertices
    /// in array order. It refines first for angle quality, then for a maximum triangle area, and
    /// writes the result back into the mesh in place.
    /// </summary>
    public void TriangulateMesh(Mesh sourceMesh, MeshGeneratorConfig meshConfig, PolyMesh sourcePolyMesh)
    {
        int numVerts = sourceMesh.vertices.Length;

        if (meshConfig.m_AutoModifyRefineFactorByObjSize)
        {
			// Reuses the area computed earlier in the run when available; zero means it still
			// needs computing.
			if( sourcePolyMesh.m_MeshSize2D == 0 )
			{
				sourcePolyMesh.m_MeshSize2D = Util.CalculateArea( sourceMesh );
			}
			if( sourcePolyMesh.m_DebugLogging )
            {
                sourcePolyMesh.DebugOutput("TriangulateMesh() mesh size is " + sourcePolyMesh.m_MeshSize2D);
            }
        }

        TriangleNet.Geometry.InputGeometry newGeometry = new TriangleNet.Geometry.InputGeometry(numVerts);

        if (sourcePolyMesh.m_DebugLogging)
        {
            sourcePolyMesh.DebugOutput("TriangulateMesh() finished creating new TriangleNet geometry object.");
        }

        foreach (var v in sourceMesh.vertices)
        {
            // Only X and Y are used, so any existing Z values are lost.
            newGeometry.AddPoint(v.x, v.y);
        }

        // Segments join consecutive vertices. Together with the closing segment, four vertices
        // give 0-1, 1-2, 2-3 and 3-0.
        for (int v = 0; v < numVerts - 1; v++)
        {
            newGeometry.AddSegment(v, v + 1);
        }

        newGeometry.AddSegment(numVerts - 1, 0);

        if (sourcePolyMesh.m_DebugLogging)
        {
            sourcePolyMesh.DebugOutput("TriangulateMesh() finished adding " + numVerts + " points to TriangleNet geometry object.");
        }

        TriangleNet.Mesh triangleNetMesh = new TriangleNet.Mesh();
        triangleNetMesh.Triangulate(newGeometry);

        if (sourcePolyMesh.m_DebugLogging)
        {
            sourcePolyMesh.DebugOutput("TriangulateMesh() finished triangulating geometry object.");
        }

        // The minimum angle is set before this refinement so the quality pass applies it.
        triangleNetMesh.behavior.MinAngle = meshConfig.m_TriangulateMinAngle;
        triangleNetMesh.Refine(true);

        Statistic statistic = new Statistic();
        // Measures the refined mesh; LargestArea from it sets the area limit below.
        statistic.Update(triangleNetMesh, meshConfig.m_TriangulateSampleDegrees);

        float refineFactor;

        if (meshConfig.m_AutoModifyRefineFactorByObjSize)
        {
			// First, determine scale factor based on size of mesh
			float sizeScale = sourcePolyMesh.m_MeshSize2D / m_SizeOfStandardMeshForTriangulation;
			// Next, determine triangle scale factor relative to mesh size
			float numTriScale = m_NumOfTrisInStandardMesh / (sourceMesh.triangles.Length / 3);
			refineFactor = meshConfig.m_TriangulateRefineFactor * sizeScale * numTriScale;
            if (sourcePolyMesh.m_DebugLogging)
            {
                sourcePolyMesh.DebugOutput("TriangulateMesh() modified triangle refine factor: " + refineFactor);
            }
        }
        else
        {
			// Without auto sizing, the configured factor is used as it is.
			refineFactor = meshConfig.m_TriangulateRefineFactor;
        }

        // factor of higher # makes verts smaller near shrink area
        triangleNetMesh.Refine(statistic.LargestArea / refineFactor);
        // Renumbered so the vertex ids read by tri.P0..P2 line up with positions in the vertex
        // enumeration below.
        triangleNetMesh.Renumber();

        if (sourcePolyMesh.m_DebugLogging)
        {
            sourcePolyMesh.DebugOutput("TriangulateMesh() finished refining. Resulting holes: " + triangleNetMesh.Holes.Count + ", resulting num vertices: " + triangleNetMesh.Vertices.Count);
        }

        Vector3[] newVerts = new Vector3[triangleNetMesh.Vertices.Count];
        int i = 0;

        foreach (var p in triangleNetMesh.Vertices)
        {
            // Refined vertices are planar, at Z = 0.
            newVerts[ i++ ] = new Vector3((float) p.X, (float) p.Y, 0);
        }

        int[] newIndicies = new int[triangleNetMesh.Triangles.Count * 3];
        i = 0;

        foreach (var tri in triangleNetMesh.Triangles)
        {
            // Writing P1, P0, P2 swaps the first two corners, reversing TriangleNet's
            // counter-clockwise winding into the clockwise winding Unity treats as front-facing.
            newIndicies[ i ] = tri.P1;
            i++;
            newIndicies[ i ] = tri.P0;
            i++;
            newIndicies[ i ] = tri.P2;
            i++;
        }

        sourceMesh.vertices = newVerts;
        sourceMesh.triangles = newIndicies;
    }

    /// <summary>
    /// Samples the generator, then applies the config's clamps; a limit of exactly 0 cannot be
    /// used, because 0 turns that clamp off. With a max of 0.8, a sample of 0.9 returns 0.8.
    /// </summary>
    float GetNoiseValue(CoherentNoise.Generator generator, MeshGeneratorConfig meshConfig, float x, float y, float z)
    {
        float val = generator.GetValue(x, y, z);

        if (meshConfig.m_MaxOutputVal != 0 && val > meshConfig.m_MaxOutputVal)
        {
            val = meshConfig.m_MaxOutputVal;
        }

        if (meshConfig.m_MinOutputVal != 0 && val < meshConfig.m_MinOutputVal)
        {
            val = meshConfig.m_MinOutputVal;
        }

        return val;
    }

    /// <summary>
    /// Builds a noise generator chain from the config, then moves every vertex according to the
    /// deformation type. It yields at regular intervals and writes all positions back at the end.
    /// </summary>
    private IEnumerator CR_DeformMesh(Mesh sourceMesh, MeshGeneratorConfig meshConfig, int seed, PolyMesh sourcePolyMesh)
    {
        // Set first so the wait loop in CR_GenerateMesh keeps polling until this coroutine
        // finishes.
        sourcePolyMesh.m_RunningSubCoroutine = true;
        // -----------First, set up noise type and generator.


        CoherentNoise.Generator m_CoherentNoiseGenerator = null;

        switch (meshConfig.m_NoiseType)
        {
            case NoiseType.CoherentNoiseBillow:

                m_CoherentNoiseGenerator =
                    NoiseEx.Turbulence(new BillowNoise(seed + meshConfig.m_SeedOffset)
                                       {
                                           Frequency = meshConfig.m_Frequency,
                                           Persistence = meshConfig.m_Persistence,
                                           Lacunarity = meshConfig.m_Lacunarity,
                                           OctaveCount = meshConfig.m_Octaves
                                       },
                                       meshConfig.m_TurbulenceFreqency,
                                       meshConfig.m_TurbulencePower,
                                       meshConfig.m_TurbulenceSeed);
                break;
            case NoiseType.CoherentNoiseRidge:
                m_CoherentNoiseGenerator =
                    NoiseEx.Turbulence(new RidgeNoise(seed + meshConfig.m_SeedOffset)
                                       {
                                           Frequency = meshConfig.m_Frequency,
                                           Lacunarity = meshConfig.m_Lacunarity,
                                           OctaveCount = meshConfig.m_Octaves,
                                           Exponent = meshConfig.m_RidgeExponent,
                                           Offset = meshConfig.m_RidgeOffset
                                       },
                                       meshConfig.m_TurbulenceFreqency,
                                       meshConfig.m_TurbulencePower,
                                       meshConfig.m_TurbulenceSeed);

                break;
            case NoiseType.CoherentNoisePink:
                m_CoherentNoiseGenerator =
                    NoiseEx.Turbulence(new PinkNoise(seed + meshConfig.m_SeedOffset)
                                       {
                                           Frequency = meshConfig.m_Frequency,
                                           Persistence = meshConfig.m_Persistence,
                                           Lacunarity = meshConfig.m_Lacunarity,
                                           OctaveCount = meshConfig.m_Octaves
                                       },
                                       meshConfig.m_TurbulenceFreqency,
                                       meshConfig.m_TurbulencePower,
                                       meshConfig.m_TurbulenceSeed);
                break;
            case NoiseType.CoherentNoiseVoronoiPits:
                m_CoherentNoiseGenerator =
                    NoiseEx.Turbulence(new VoronoiPits(seed + meshConfig.m_SeedOffset)
                                       {
                                           Frequency = meshConfig.m_Frequency
                                       },
                                       meshConfig.m_TurbulenceFreqency,
                                       meshConfig.m_TurbulencePower,
                                       meshConfig.m_TurbulenceSeed
                                      );
                break;
            case NoiseType.CoherentNoiseVoronoiValleys:
                m_CoherentNoiseGenerator =
                   NoiseEx.Turbulence(new VoronoiValleys(seed + meshConfig.m_SeedOffset)
                                      {
                                          Frequency = meshConfig.m_Frequency
                                      },
                                      meshConfig.m_TurbulenceFreqency,
                                      meshConfig.m_TurbulencePower,
                                      meshConfig.m_TurbulenceSeed
                                      );
                break;
            default:
                // An unlisted noise type leaves the generator null.
                Debug.LogError("Invalid noise type specified: " + meshConfig.m_NoiseType);
                break;
        }

        if (sourcePolyMesh.m_DebugLogging)
        {
            sourcePolyMesh.DebugOutput("DeformMesh() start: finished setting up noise function.");
        }

        // Wrappers are applied in this order: turbulence, gain, bias, curve, binarize, then scale
        // and shift. Each one wraps the result of the previous step.
        if (meshConfig.m_CoherentNoiseGain != 0)
        {
            m_CoherentNoiseGenerator = NoiseEx.Gain(m_CoherentNoiseGenerator, meshConfig.m_CoherentNoiseGain);
            if (sourcePolyMesh.m_DebugLogging)
            {
                sourcePolyMesh.DebugOutput("DeformMesh() finished gain.");
            }
        }

        if (meshConfig.m_CoherentNoiseBias != 0)
        {
            m_CoherentNoiseGenerator = NoiseEx.Bias(m_CoherentNoiseGenerator, meshConfig.m_CoherentNoiseBias);
            if (sourcePolyMesh.m_DebugLogging)
            {
                sourcePolyMesh.DebugOutput("DeformMesh() finished bias.");
            }
        }

        if (meshConfig.m_UseCurve)
        {
            m_CoherentNoiseGenerator = NoiseEx.Curve(m_CoherentNoiseGenerator, meshConfig.m_CoherentNoiseCurve);
            if (sourcePolyMesh.m_DebugLogging)
            {
                sourcePolyMesh.DebugOutput("DeformMesh() finished applying curve.");
            }
        }

        if (meshConfig.m_CoherentBinarizeThreshold != 0)
        {
            m_CoherentNoiseGenerator = NoiseEx.Binarize(m_CoherentNoiseGenerator, meshConfig.m_CoherentBinarizeThreshold);
            if (sourcePolyMesh.m_DebugLogging)
            {
                sourcePolyMesh.DebugOutput("DeformMesh() finished binarizing.");
            }
        }

        // Always applied last. It maps the noise to value × p/2 + p/2 + offset, where p is the
        // proportion setting.
        m_CoherentNoiseGenerator = NoiseEx.ScaleShift(m_CoherentNoiseGenerator, meshConfig.m_ProportionOfDeformToAddToOriginalShape * 0.5f, ( meshConfig.m_ProportionOfDeformToAddToOriginalShape * 0.5f ) + meshConfig.m_NoiseOffset);



        // Copy verts of original mesh.
        Vector3[] newVertices = sourceMesh.vertices;

        if (sourcePolyMesh.m_DebugLogging)
        {
            sourcePolyMesh.DebugOutput("DeformMesh() finished making new vert array.");
        }

        // Loop through verts and deform
        int numVerts = sourceMesh.vertices.Length;
        // Normals are recalculated when they are missing or do not match the vertex count, because
        // the normals mode reads one normal per vertex.
        if (meshConfig.m_DeformType == DeformationType.AlongOriginalNormals && sourceMesh.normals.Length != numVerts)
        {
            sourceMesh.RecalculateNormals();
        }
        for (int i = 0; i < numVerts; i++)
        {
            Vector3 tempPos;

            switch (meshConfig.m_DeformType)
            {
                case DeformationType.ZAxisOnly:
                    // Noise is added to Z only; X and Y stay as they were.
                    tempPos = sourceMesh.vertices[i] * meshConfig.m_NoiseInputResolution;

                    newVertices[i].z = (sourceMesh.vertices[i].z + GetNoiseValue(m_CoherentNoiseGenerator, meshConfig, tempPos.x, tempPos.y, tempPos.z));
                    break;

                case DeformationType.Spherical:
                    // Distance from the origin becomes the noise value. Vertex (3, 4, 0) with
                    // noise 2 moves to (1.2, 1.6, 0).
                    tempPos = sourceMesh.vertices[i].normalized * meshConfig.m_NoiseInputResolution;
                    newVertices[i] = sourceMesh.vertices[i].normalized * GetNoiseValue(m_CoherentNoiseGenerator, meshConfig, tempPos.x, tempPos.y, tempPos.z);
                    break;

                case DeformationType.SphericalAdditive:
                    tempPos = sourceMesh.vertices[i].normalized * meshConfig.m_NoiseInputResolution;
                    // Noise is added along the direction from the origin. Vertex (3, 4, 0) with
                    // noise 2 moves to (4.2, 5.6, 0).
                    newVertices[i] = sourceMesh.vertices[i] + sourceMesh.vertices[i].normalized * GetNoiseValue(m_CoherentNoiseGenerator, meshConfig, tempPos.x, tempPos.y, tempPos.z);
                    break;

                case DeformationType.AlongOriginalNormals:
                    // Noise is sampled at the vertex's unit direction, as in the spherical modes,
                    // but the offset runs along the stored normal.
                    tempPos = sourceMesh.vertices[i].normalized * meshConfig.m_NoiseInputResolution;
                    newVertices[i] = sourceMesh.vertices[i] + sourceMesh.normals[i] * GetNoiseValue(m_CoherentNoiseGenerator, meshConfig, tempPos.x, tempPos.y, tempPos.z);
                    break;
            }

            // The check is true at i = 0 as well, so with 10 it yields at vertices 0, 10, 20 and
            // so on.
            if (i % m_NumIterationsOfCalculationsBeforeWait == 0)
            {
                yield return new WaitForFixedUpdate();
            }
        }

        if (sourcePolyMesh.m_DebugLogging)
        {
            sourcePolyMesh.DebugOutput("DeformMesh() finished looping through verts applying deform to each one.");
        }


        // Assign the new array of verts to the mesh.
        sourceMesh.vertices = newVertices;

        if (sourcePolyMesh.m_DebugLogging)
        {
            sourcePolyMesh.DebugOutput("DeformMesh() END: finished putting mesh verts back into mesh.");
        }

        sourcePolyMesh.m_RunningSubCoroutine = false;
        yield break;
    }

    /// <summary>
    /// Collapses edges level by level until each level's target face count is met. Each level
    /// rebuilds the mesh from the simplifier's output, yielding between batches of collapses.
    /// </summary>
    private IEnumerator CR_SimplifyMesh(Mesh sourceMesh, MeshGeneratorConfig meshConfig, PolyMesh sourcePolyMesh)
    {
        sourcePolyMesh.m_RunningSubCoroutine = true;
        float rationAtLevel = 1.0f;

        if (sourcePolyMesh.m_DebugLogging)
        {
            sourcePolyMesh.DebugOutput("SimplifyMesh() Starting mesh simplification");
        }

        for (int level = 0; level < meshConfig.m_SimplifyRecursionLevel; level++)
        {
            rationAtLevel *= meshConfig.m_SimplifyRatio;

            // A new simplifier is built from the mesh as it stands, so each level starts from the
            // previous level's result.
            Simplification simp = new Simplification(sourceMesh.vertices, sourceMesh.triangles, 1000f, 10f);

            if (sourcePolyMesh.m_DebugLogging)
            {
                sourcePolyMesh.DebugOutput("SimplifyMesh() finished creating new Simplification");
            }

            // Target count uses the compounded ratio against the current face count; see
            // m_SimplifyRatio for a worked case.
            int targetFaceCount = (int)(rationAtLevel * sourceMesh.triangles.Length / 3f);

            if (sourcePolyMesh.m_DebugLogging)
            {
                sourcePolyMesh.DebugOutput("SimplifyMesh() finished calculating targetFaceCount: " + targetFaceCount+". simp.faceDb.FaceCount is " + simp.faceDb.FaceCount);
            }

            int iterations = 0;
            // Takes the entry at the front of the cost queue and collapses it, repeating until the
            // face count reaches the target.
            while (targetFaceCount < simp.faceDb.FaceCount)
            {
                Simplification.EdgeCost edge = simp.costs.RemoveFront();
                simp.CollapseEdge(edge);
                iterations++;

                // Yields after every N collapses, where N is
                // m_NumIterationsOfCalculationsBeforeWait.
                if (iterations % m_NumIterationsOfCalculationsBeforeWait == 0)
                {
                    yield return new WaitForFixedUpdate();
                }
            }
            if (sourcePolyMesh.m_DebugLogging)
            {
                sourcePolyMesh.DebugOutput("SimplifyMesh() finished collapsing edge loop, iterations: "+ iterations + ", target face count was " + targetFaceCount + ". simp.faceDb.FaceCount is "+simp.faceDb.FaceCount);
            }

            Vector3[] outVertices;
            int[]     outTriangles;
            simp.ToMesh(out outVertices, out outTriangles);

            if (sourcePolyMesh.m_DebugLogging)
            {
                sourcePolyMesh.DebugOutput(string.Format("SimplifyMesh() Simplification face {0}/{1}", outTriangles.Length / 3, sourceMesh.triangles.Length / 3));
            }

            // Cleared before reassigning so the old triangle indices are not checked against the
            // smaller vertex array.
            sourceMesh.Clear();
            sourceMesh.vertices = outVertices;
            sourceMesh.triangles = outTriangles;

            if (sourcePolyMesh.m_DebugLogging)
            {
                sourcePolyMesh.DebugOutput("SimplifyMesh() finished recursion level " + level);
            }
        }

        if (sourcePolyMesh.m_DebugLogging)
        {
            sourcePolyMesh.DebugOutput("SimplifyMesh() finished simplifying");
        }

        sourcePolyMesh.m_RunningSubCoroutine = false;
        yield break;
    }


    /// <summary>
    /// Builds one translate-and-scale matrix per extrusion entry, with no rotation. The mesh is
    /// passed as both source and target, so the extruded result replaces it in place.
    /// </summary>
    public void ExtrudeMesh(Mesh sourceMesh, MeshGeneratorConfig meshConfig, bool fullMeshRegen, PolyMesh sourcePolyMesh)
    {
        // With fewer than two entries, an error is logged and the mesh is left unchanged.
        if (meshConfig.m_ExtrusionList.Length < 2)
        {
            Debug.LogError("ExtrudeMesh(): Cannot extrude mesh without specifying a list of at least 2 extrusions");
            return;
        }

        Matrix4x4[] extrusionTransforms = new Matrix4x4[meshConfig.m_ExtrusionList.Length];

        for (int i = 0; i < meshConfig.m_ExtrusionList.Length; i++)
        {
            extrusionTransforms[ i ] = Matrix4x4.TRS(meshConfig.m_ExtrusionList[ i ].m_MeshExtrusionOffset, Quaternion.identity, meshConfig.m_ExtrusionList[ i ].m_MeshExtrusionScale);
        }

        float edgeFactor = 0.0f;
        // The triangle bevel factor is used only on a full regeneration; partial runs pass 0.
        if (fullMeshRegen)
        {
            edgeFactor = meshConfig.m_EdgeBevelFactorTris;
        }

        MeshExtrusion.ExtrudeMesh(sourceMesh, sourceMesh, extrusionTransforms, edgeFactor, meshConfig.m_EdgeBevelFactorVerts, false, false, meshConfig.m_GenerateUVs);

        if (sourcePolyMesh.m_DebugLogging)
        {
            sourcePolyMesh.DebugOutput("ExtrudeMesh() finished extrusion. New num verts: " + sourceMesh.vertices.Length);
        }
    }

    /// <summary>
    /// Smooths a cloned copy of the mesh, then copies only the vertex positions back. Triangle
    /// layout and vertex count stay the same.
    /// </summary>
    public void SmoothMesh(Mesh sourceMesh, MeshGeneratorConfig meshConfig, PolyMesh sourcePolyMesh)
    {
        Mesh mesh = MeshSmoothFilter.CloneMesh(sourceMesh);

        if (sourcePolyMesh.m_DebugLogging)
        {
            sourcePolyMesh.DebugOutput("SmoothMesh() finished cloning mesh.");
        }

        for (int i = 0; i < meshConfig.m_SmoothIterations; i++)
        {
            switch (meshConfig.m_SmoothType)
            {
                case SmoothType.None:
                    // Inside the loop this warning repeats once per iteration, though
                    // CR_GenerateMesh never calls SmoothMesh with None.
                    Debug.LogWarning("Trying to smooth mesh but smoothType is none");
                    break;
                case SmoothType.Laplacian:
                    // Each pass reads the previous pass's output, so the iterations accumulate.
                    mesh.vertices = MeshSmoothFilter.laplacianFilter( mesh.vertices, mesh.triangles);
                    break;

                case SmoothType.Humphrey:
                    mesh.vertices = MeshSmoothFilter.hcFilter( mesh.vertices, 
                                                                mesh.triangles, 
																meshConfig.m_SmoothHumpfreyAlpha, 
																meshConfig.m_SmoothHumpfreyBeta);
                    break;
            }
        }

        if (sourcePolyMesh.m_DebugLogging)
        {
            sourcePolyMesh.DebugOutput("SmoothMesh() finished smoothing mesh.");
        }

        // Positions only; normals and bounds are recomputed later in CR_GenerateMesh.
        sourceMesh.vertices = mesh.vertices;
        if (sourcePolyMesh.m_DebugLogging)
        {
            sourcePolyMesh.DebugOutput("SmoothMesh() finished copying verts array.");
        }
    }

    /// <summary>
    /// Returns the first config whose Name matches exactly. A null name returns config 0 with a
    /// warning; no match or a missing array returns null with an error. An empty string is not
    /// null, so it is searched like any other name.
    /// </summary>
    public MeshGeneratorConfig GetMeshConfigFromName(string meshConfigName)
    {
        if (m_MeshConfigs == null)
        {
            Debug.LogError("Mesh configs is null, something has gone horribly wrong.");
            return null;
        }

        if (meshConfigName == null)
        {
            Debug.LogWarning("mesh config name string is blank, choosing default mesh config named: " + m_MeshConfigs[0].Name);
            return m_MeshConfigs[ 0 ];
        }

        for( int i = 0; i < m_MeshConfigs.Length; i++)
        {
            if (m_MeshConfigs[ i ].Name == meshConfigName)
            {
                return m_MeshConfigs[ i ];
            }
        }

        Debug.LogError("Could not find a mesh config named: " + meshConfigName + " in the config array in MeshGenerationManager.");
        return null;
    }

    /// <summary>
    /// Index form of GetMeshConfigFromName. Every failure returns 0, so callers cannot tell a
    /// fallback from a real match at index 0.
    /// </summary>
    public int GetMeshIndexFromName(string meshConfigName)
    {
        if (m_MeshConfigs == null)
        {
            Debug.LogError("Mesh configs is null, something has gone horribly wrong.");
            return 0;
        }

        if (meshConfigName == null)
        {
            Debug.LogWarning("mesh config name string is blank, choosing default mesh config named: " + m_MeshConfigs[0].Name);
            return 0;
        }

        for( int i = 0; i < m_MeshConfigs.Length; i++)
        {
            if (m_MeshConfigs[ i ].Name == meshConfigName)
            {
                return i;
            }
        }

        Debug.LogError("Could not find a mesh config named: " + meshConfigName + " in the config array in MeshGenerationManager.");
        return 0;
    }

    /// <summary>
    /// Names come back in array order, so positions here match the indices returned by
    /// GetMeshIndexFromName.
    /// </summary>
    public string[] GetConfigNames()
    {
        string[] configNames = new string[m_MeshConfigs.Length];

        for (int i = 0; i < m_MeshConfigs.Length; i++)
        {
            configNames[ i ] = m_MeshConfigs[ i ].Name;
        }

        return configNames;
    }
}
