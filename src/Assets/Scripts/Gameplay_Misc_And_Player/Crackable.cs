/*
 * Deforms a mesh at runtime so that cracks seem to spread across it over time, starting near the
 * player's last safe grapple position. A coroutine works through each submesh. For each segment it
 * pulls triangle corners inward in m_ModifiedVerts and writes that array back to the mesh, while a
 * pooled particle system and a sound mark new segments. A flag per triangle stops faces from being
 * cracked twice. When no neighbouring face can continue a line, a new line starts at the first
 * face still flagged. Reset restores the vertices read in Awake and allows cracking to run again.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using System.Collections;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class Crackable : SceneObject, ITriggerable
{
    /// <summary>
    /// Vertex positions as read in Awake; Reset writes them back into the mesh and into
    /// m_ModifiedVerts.
    /// </summary>
    private Vector3[] m_OriginalVerts = null;
    /// <summary>
    /// Working vertex array that every crack step edits and assigns back to the mesh; Reset refills
    /// it in place.
    /// </summary>
    private Vector3[] m_ModifiedVerts = null;
    [SerializeField]
    private MeshFilter m_MeshFilter;
    private Mesh m_OriginalMesh = null;
    /// <summary>
    /// Cleared by StopCracking or when the segment cap is passed; the segment loop checks it before
    /// each step.
    /// </summary>
    private bool m_ContinueCracking = true;
    /// <summary>
    /// Blocks a second run of CR_Crack until Reset clears it.
    /// </summary>
    private bool m_HasStartedCracking = false;
    [SerializeField]
    private float m_CrackSizeMin = 0.12f;
    [SerializeField]
    private float m_CrackSizeMax = 0.27f;
    [SerializeField]
    private float m_TriangleMaxZDistBetweenPoints = 0.3f;
    [SerializeField]
    private int m_NumCracksToCreateAtOnceMin = 5;
    [SerializeField]
    private int m_NumCracksToCreateAtOnceMax = 8;
    [SerializeField]
    private float m_TimeBetweenEachCrackSegment = 0.005f;
    [SerializeField]
    private float m_TimeBetweenCrackLineMin = 0.7f;
    [SerializeField]
    private float m_TimeBetweenCrackLineMax = 0.9f;
    [SerializeField]
    private float m_PauseBeforeContinuingCrackLineMin = 0.28f;
    [SerializeField]
    private float m_PauseBeforeContinuingCrackLineMax = 0.35f;
    [SerializeField]
    private float m_DifferenceFactorInComparingIfTwoPointsAreTheSame = 0.05f;
    [SerializeField]
    private int m_MinimumNumCrackSegementsNededToWaitBetweenCrackLines = 3;
    [SerializeField]
    private int m_MaxNumberOfCracksToGenerateTotal = 500;
    private ParticleSystem m_ParticleSystemCrackAppearingPrefab;
    private ParticleSystem m_ParticleSystemCrackAppearing;
    
    protected override void Awake()
    {
        base.Awake();

        bool foundMesh = false;


        if(m_MeshFilter != null)
        {
            foundMesh = true;
            m_OriginalMesh = m_MeshFilter.mesh;
        }
        else
        {
            // Fallback so that m_OriginalMesh is not null in the vertex reads below and in the
            // coroutine.
            m_OriginalMesh = new Mesh();
            Debug.LogWarning("No mesh renderer found on object " + name);
        }
        
        if(foundMesh == false)
        {
            Debug.LogError("No mesh filter or Skinned Mesh Renderer - need at least one to crack a mesh");
        }

        m_OriginalVerts = m_OriginalMesh.vertices;
        // Read a second time so the two fields are separate arrays, since each read of
        // Mesh.vertices returns a new array; editing m_ModifiedVerts then leaves m_OriginalVerts
        // untouched.
        m_ModifiedVerts = m_OriginalMesh.vertices;
    }

    protected override void Start()
    {
        base.Start();

        m_ParticleSystemCrackAppearingPrefab = LevelManager.instance.m_Prefab_CollapsingPanelCrackAppearingParticles;
    }

    private void OnDisable()
    {
        // The pooled particle system is returned one frame later through UIRoot.CallAtNextFrame,
        // not inside OnDisable itself.
        UIRoot.CallAtNextFrame(() =>
        {
            PoolManager.RepoolObject(m_ParticleSystemCrackAppearingPrefab, ref m_ParticleSystemCrackAppearing);
        });
    }

    public void PerformTriggeredAction()
    {
        Crack();
    }

    public void Crack()
    {
        // Started by name so that Reset can stop it with StopCoroutine("CR_Crack"). A second call
        // while cracking has already started only logs a warning inside the coroutine.
        StartCoroutine("CR_Crack");
    }

    public void StopCracking()
    {
        m_ContinueCracking = false;
    }

    private IEnumerator CR_Crack()
    {
        if (m_HasStartedCracking == true)
        {
            Debug.LogWarning("Already cracking object " + name + ", cannot crack more than once.");
            yield break;
        }

        m_HasStartedCracking = true;
        m_ContinueCracking = true;

        // Each submesh gets its own counters and triangle flags. Once m_ContinueCracking is false,
        // later submeshes still get a starting crack but skip the segment loop.
        for (int subMesh = 0; subMesh < m_OriginalMesh.subMeshCount; subMesh++)
        {
            int[] indices = m_OriginalMesh.GetTriangles(subMesh);

            int numCracksGeneratedTotal = 0;
            int numCracksGeneratedThisLine = 0;
            // The first batch always uses the maximum, so with the default of 8 the first pause
            // follows the 9th segment.
            int numCracksToCreateAtOnce = m_NumCracksToCreateAtOnceMax;
            int numCracksCreatedSincePause = 0;

            // Undeformed positions of the two corners the last step left on the crack's leading
            // edge; the next face must have vertices at both spots.
            Vector3 previousCrackBeforeDeformPoint1 = Vector3.zero;
            Vector3 previousCrackBeforeDeformPoint2 = Vector3.zero;

            // One flag per triangle, indexed by the triangle's start position in indices divided
            // by 3.
            bool[] validTriangles = new bool[indices.Length / 3];
            SetInitialTriangleValidState(validTriangles, indices);

            Vector2 posOfParentsParent = Vector2.zero;

            // The grapple position is made local by subtracting the grandparent's XY world
            // position. Without a grandparent, the raw world position is used, so the crack may
            // start away from the hook.
            if (transform.parent != null)
            {
                if (transform.parent.parent != null)
                {
                    posOfParentsParent = transform.parent.parent.transform.position;
                }
                else
                {
                    Debug.LogWarning("Cannot get parent's parent of crackable object: " + name + ", crack will not start next to grapple hook");
                }
            }
            else
            {
                Debug.LogWarning("Cannot get parent of crackable object: " + name + ", crack will not start next to grapple hook");
            }

            Vector2 localGrappleHookPos = LevelManager.instance.m_Player.m_Grapple.m_LastSafeGrapplePosition - posOfParentsParent;
            // Chosen by the first vertex of each face only.
            int startingTriIndex = GetIndexOfNextValidTriangleClosestToPoint(indices, validTriangles, localGrappleHookPos);
            
            // The starting crack uses corners 0 and 1 of the face and moves only corner 1.
            MakeBeginningCrackByDeformingOnlySecondPoint(indices, startingTriIndex, 0, 1, out previousCrackBeforeDeformPoint1, out previousCrackBeforeDeformPoint2);
            
            PlayCrackSound(transform);

            validTriangles[startingTriIndex / 3] = false;

            yield return new WaitForEndOfFrame();

            while (m_ContinueCracking == true)
            {
                int nextTriToDeform = -1;
                int nextTriToDeformMatchingFacePointIndex1 = -1;
                int nextTriToDeformMatchingFacePointIndex2 = -2;
                
                int numIndices = indices.Length;

                for (int i = 0; i < numIndices && nextTriToDeform < 0; i += 3)    //Search through all the triangles, to find one which is valid and is a possible tri to deform next
                {
                    nextTriToDeformMatchingFacePointIndex1 = -1;
                    nextTriToDeformMatchingFacePointIndex2 = -1;

                    int triIndex = i / 3;

                    if (validTriangles[triIndex] == true)                       //If this triangle is not already cracked on that subMesh
                    {
                        //We want to find a triangle which contains a vertex nearby to the 1st vertex that we moved last time we cracked a crack. 
                        //All triangles have 3 vertices, so loop through these 3 to find one nearby, then loop through the other 2 vertices to find another 
                        //1. Find vertex within this face which is within range of the previous crack we created's first vertex that deformed by itself
                        for (int c = 0; c < 3 && nextTriToDeformMatchingFacePointIndex1 < 0; c++)  
                        {
                            // Matching is by position, not by vertex index, so faces whose
                            // vertices are separate copies at the same spot still count as
                            // neighbours.
                            if (Util.AreTheseTwoVectorsDifferentEnough3D(m_ModifiedVerts[ indices[i + c] ], previousCrackBeforeDeformPoint2, m_DifferenceFactorInComparingIfTwoPointsAreTheSame) == false)
                            {
                                nextTriToDeformMatchingFacePointIndex1 = c;
                            }
                        }

                        //2. Next find a vertex which has matches to the previous crack start pos. If this triangle's first point is nearby the previous crack's second point, then the second point must belong to the previous crack because the new crack will start at the previous crack's second point (not at its first).
                        //In terms of matching it up with the original point the crack started from, we dont know what index in the 3(points in each triangle) that the previous crack start pos came from. Hence the [nextTriToDeformToMatchPointIndex1 - 1]
                        if (nextTriToDeformMatchingFacePointIndex1 >= 0)
                        {
                            for (int c = 0; c < 3 && nextTriToDeformMatchingFacePointIndex2 < 0; c++)           //This is the point we are calling the start of this next crack. We want to cycle through all of this triangle's points to make sure we find an appropriate point which is far from the nextTriToDeformMatchingPoint1
                            {
                                // The check c != nextTriToDeformMatchingFacePointIndex1 keeps the
                                // two matches on different corners of the face.
                                if (c != nextTriToDeformMatchingFacePointIndex1 && Util.AreTheseTwoVectorsDifferentEnough3D(m_ModifiedVerts[indices[i + c]], previousCrackBeforeDeformPoint1, m_DifferenceFactorInComparingIfTwoPointsAreTheSame) == false)
                                {
                                    nextTriToDeform = i;
                                    nextTriToDeformMatchingFacePointIndex2 = c;
                                }
                            }
                        }
                    }
                }

                // This wait runs after every search, including one that ends by starting a new
                // line.
                yield return new WaitForSeconds(m_TimeBetweenEachCrackSegment);

                if (nextTriToDeform < 0)
                {
                    //Go to another location and create a new crack beginning
                    int validTriangleIndex = GetNextValidTriangleIndex(validTriangles);

                    if (validTriangleIndex < 0)
                    {
                        // The break leaves only the while loop, so cracking goes on with the next
                        // submesh.
                        break;
                    }
                    else
                    {
                        // With the default of 3, a line of 4 or more segments is followed by a 0.7
                        // to 0.9 s pause and a new batch size. Shorter lines chain on at once.
                        if (numCracksGeneratedThisLine > m_MinimumNumCrackSegementsNededToWaitBetweenCrackLines)
                        {
                            float delayTillNextCrackLine = Util.Random(m_TimeBetweenCrackLineMin, m_TimeBetweenCrackLineMax);
                            yield return new WaitForSeconds(delayTillNextCrackLine);

                            numCracksToCreateAtOnce = Util.Random(m_NumCracksToCreateAtOnceMin, m_NumCracksToCreateAtOnceMax + 1);
                        }

                        // This deformation reaches the mesh only at the next
                        // m_OriginalMesh.vertices assignment, when the next segment is cut.
                        MakeBeginningCrackByDeformingOnlySecondPoint(indices, validTriangleIndex, 0, 1, out previousCrackBeforeDeformPoint1, out previousCrackBeforeDeformPoint2);

                        validTriangles[validTriangleIndex / 3] = false;

                        numCracksGeneratedThisLine = 0;
                        numCracksCreatedSincePause = 0;

                        //Play sound here all the time, sounded better / makes more sense
                        PlayCrackSound(transform);

                    }
                }
                else
                {
                    // Corner index 1 sits where the previous point 2 was, and corner index 2 sits
                    // where the previous point 1 was.
                    MakeCrackOnSingleFace(indices, nextTriToDeform, nextTriToDeformMatchingFacePointIndex1, nextTriToDeformMatchingFacePointIndex2, out previousCrackBeforeDeformPoint1, out previousCrackBeforeDeformPoint2);

                    // If the pooled system has been reparented elsewhere, it is no longer used
                    // here; the reference is dropped and a fresh one is taken under this
                    // transform.
                    if (m_ParticleSystemCrackAppearing != null && m_ParticleSystemCrackAppearing.transform.parent != transform)
                    {
                        m_ParticleSystemCrackAppearing = null;
                    }
                    if (m_ParticleSystemCrackAppearing == null)
                    {
                        m_ParticleSystemCrackAppearing = PoolManager.GetPoolObject(m_ParticleSystemCrackAppearingPrefab, transform);
                    }

                    if (m_ParticleSystemCrackAppearing != null)
                    {
                        // Placed at the undeformed position of the face's third corner, treated as
                        // local to this transform.
                        m_ParticleSystemCrackAppearing.transform.localPosition = previousCrackBeforeDeformPoint2;
                        m_ParticleSystemCrackAppearing.Play();
                    }

                    // Assigned after every segment so each step shows at once.
                    m_OriginalMesh.vertices = m_ModifiedVerts;                  //Re-set the vertices with modifications

                    validTriangles[nextTriToDeform / 3] = false;                //This triangle is complete, dont Re-use it

                    numCracksGeneratedTotal++;
                    numCracksGeneratedThisLine++;
                    numCracksCreatedSincePause++;

                    // Checked after incrementing, so with the default of 500 the loop stops after
                    // the 501st segment of this submesh.
                    if (numCracksGeneratedTotal > m_MaxNumberOfCracksToGenerateTotal)
                    {
                        Debug.LogError("Generated: " + numCracksGeneratedTotal + " cracks, not cracking any more");
                        m_ContinueCracking = false;
                    }

                    // Example: with a batch size of 6, the pause comes after the 7th segment since
                    // the last pause, then the count restarts.
                    if (numCracksCreatedSincePause > numCracksToCreateAtOnce)
                    {
                        m_OriginalMesh.vertices = m_ModifiedVerts;

                        float delayTillContinueCrackLine = Util.Random(m_PauseBeforeContinuingCrackLineMin, m_PauseBeforeContinuingCrackLineMax);
                        yield return new WaitForSeconds(delayTillContinueCrackLine);

                        numCracksCreatedSincePause = 0;
                        numCracksToCreateAtOnce = Util.Random(m_NumCracksToCreateAtOnceMin, m_NumCracksToCreateAtOnceMax + 1);
                    }
                }
            }
        }

        // The particle system is held for 5 seconds after all submeshes finish, then returned to
        // the pool.
        yield return new WaitForSeconds(5f);
        PoolManager.RepoolObject(m_ParticleSystemCrackAppearingPrefab, ref m_ParticleSystemCrackAppearing);
    }

    private void PlayCrackSound(Transform transform)
    {
        SoundManager.Instance.PlayOneShotSound("event:/FX/Enviro/SnowPanelCrack", transform);
    }

    /// <summary>
    /// Every face is marked valid unless the z check flags it.
    /// </summary>
    private void SetInitialTriangleValidState(bool[] validTriangles, int[] indices)
    {
        for (int i = 0; i < validTriangles.Length; i++)
        {
            int index3D = i * 3;

            bool triangleHasTooLargeZDist = Util.IsTheZDistBetweenAnyPointsOnThisTriTooLong(m_ModifiedVerts[indices[index3D]], m_ModifiedVerts[indices[index3D + 1]], m_ModifiedVerts[indices[index3D + 2]], m_TriangleMaxZDistBetweenPoints);

            if (triangleHasTooLargeZDist == true)
            {
                validTriangles[i] = false;
            }
            else
            {
                validTriangles[i] = true;
            }
        }
    }

    /// <summary>
    /// Returns the start position in indices of the first valid face, for example 12 for triangle
    /// 4, or -1 when none is left.
    /// </summary>
    private int GetNextValidTriangleIndex(bool[] validTriangles)
    {
        int validIndex = -1;

        for (int i = 0; i < validTriangles.Length && validIndex < 0; i++)
        {
            if (validTriangles[i] == true)
            {
                validIndex = i * 3;
            }
        }

        return validIndex;
    }

    /// <summary>
    /// Distance is measured in XY from each valid face's first vertex. Returns 0 when no valid face
    /// is closer than 10,000,000.
    /// </summary>
    private int GetIndexOfNextValidTriangleClosestToPoint(int[] indices, bool[] validTriangles, Vector2 target)
    {
        int closestIndex = 0;
        float closestDist = 10000000;       //Start looking for something which is shorter than this distance

        for (int i = 0; i < indices.Length; i += 3)
        {
            if (validTriangles[i / 3] == true)
            {
                float dist = Vector2.Distance(m_ModifiedVerts[indices[i]], target);

                if (dist < closestDist)
                {
                    closestDist = dist;
                    closestIndex = i;
                }
            }
        }
        
        return closestIndex;
    }

    /// <summary>
    /// Moves only the second corner toward the remaining corner and reports the undeformed first
    /// and second corners as the crack's leading edge.
    /// </summary>
    private void MakeBeginningCrackByDeformingOnlySecondPoint(int[] indices, int triArrayIndex, int triPointIndex0, int triPointIndex1, out Vector3 CrackPosBeforeDeformPoint1, out Vector3 CrackPosBeforeDeformPoint2)
    {
        int point1 = triPointIndex0;
        int point2 = triPointIndex1;
        int point3 = GetRemainingTriIndex(triPointIndex0, triPointIndex1);

        float crackSize = Util.Random(m_CrackSizeMin, m_CrackSizeMax);
        // The fraction is the crack size over the XY length of the point2–point3 edge; for
        // example, 0.2 / 1.0 gives 0.2 for Util.GetPointAlongFace. A zero length gives an infinite
        // fraction.
        float interpBetweenPoints1And2 = crackSize / Vector2.Distance(m_ModifiedVerts[indices[triArrayIndex + point2]], m_ModifiedVerts[indices[triArrayIndex + point3]]);

        CrackPosBeforeDeformPoint1 = m_ModifiedVerts[indices[triArrayIndex + point1]];
        CrackPosBeforeDeformPoint2 = m_ModifiedVerts[indices[triArrayIndex + point2]];

        m_ModifiedVerts[indices[triArrayIndex + point2]] = Util.GetPointAlongFace(m_ModifiedVerts[indices[triArrayIndex + point2]], m_ModifiedVerts[indices[triArrayIndex + point3]], interpBetweenPoints1And2);
    }

    /// <summary>
    /// Pulls the two matched-edge corners, point1 and point3, toward the pivot corner point2, each
    /// by a random crack size scaled to its own edge length in XY.
    /// </summary>
    private void MakeCrackOnSingleFace(int[] indices, int triArrayIndex, int triPointIndex0, int triPointIndex1, out Vector3 CrackPosBeforeDeformPoint1, out Vector3 CrackPosBeforeDeformPoint2)
    {
        int point1 = triPointIndex0;
        int point2 = triPointIndex1;
        int point3 = GetRemainingTriIndex(triPointIndex0, triPointIndex1);

        float crackSize = Util.Random(m_CrackSizeMin, m_CrackSizeMax);
        float interpBetweenPoints1And2 = crackSize / Vector2.Distance(m_ModifiedVerts[indices[triArrayIndex + point1]], m_ModifiedVerts[indices[triArrayIndex + point2]]);
        float interpBetweenPoints3And2 = crackSize / Vector2.Distance(m_ModifiedVerts[indices[triArrayIndex + point3]], m_ModifiedVerts[indices[triArrayIndex + point2]]);

        //The float positions before we deform them, used to find other points
        CrackPosBeforeDeformPoint1 = m_ModifiedVerts[indices[triArrayIndex + point1]];
        // Hands back the undeformed point1–point3 edge; the next face must share it, so the crack
        // walks across faces that share edges.
        CrackPosBeforeDeformPoint2 = m_ModifiedVerts[indices[triArrayIndex + point3]];
        
        //Modify
        m_ModifiedVerts[indices[triArrayIndex + point1]] = Util.GetPointAlongFace(m_ModifiedVerts[indices[triArrayIndex + point1]], m_ModifiedVerts[indices[triArrayIndex + point2]], interpBetweenPoints1And2);
        m_ModifiedVerts[indices[triArrayIndex + point3]] = Util.GetPointAlongFace(m_ModifiedVerts[indices[triArrayIndex + point3]], m_ModifiedVerts[indices[triArrayIndex + point2]], interpBetweenPoints3And2);
    }

    /// <summary>
    /// Returns the corner of 0..2 not named; for example, (0,1) gives 2 and (2,0) gives 1. Equal
    /// inputs give the lowest other corner, so (1,1) gives 0.
    /// </summary>
    private int GetRemainingTriIndex(int index1, int index2)
    {
        for (int i = 0; i < 3; i++)
        {
            if (i != index1 && i != index2)
            {
                return i;
            }
        }

        Debug.LogError("Cannot find a tri index: input indicies must be wrong. Index1: " + index1 + ", Index2: " + index2);
        return -1;
    }

    // Return the object to the state is was before the game started
    protected override void Reset()
    {
        base.Reset();

        m_HasStartedCracking = false;
        // Stopped by the same name used in Crack.
        StopCoroutine("CR_Crack");

        PoolManager.RepoolObject(m_ParticleSystemCrackAppearingPrefab, ref m_ParticleSystemCrackAppearing);

        // Puts the mesh back to the vertices read in Awake.
        m_OriginalMesh.vertices = m_OriginalVerts;

        int numVerts = m_OriginalMesh.vertices.Length;
        // Copied element by element so m_ModifiedVerts stays the same array object rather than
        // sharing m_OriginalVerts.
        for (int i = 0; i < numVerts; i++)
        {
            m_ModifiedVerts[i] = m_OriginalVerts[i];
        }
    }
}
