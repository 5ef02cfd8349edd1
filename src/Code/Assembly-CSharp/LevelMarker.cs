using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Located on the map in the overworld when browsing levels.
/// This is the marker that is placed on the map at the position of the level in the real world
/// and draws a line to previous and next levels and notifies when it should be shown to the player
/// </summary>
[RequireComponent(typeof(LineRenderer), typeof(MeshRenderer))]
public class LevelMarker : MonoBehaviour
{
    [SerializeField]
    private string m_levelId;
    private LineRenderer m_LineToPreMarker;
    private MeshRenderer m_LevelMakerMesh;

    public string LevelID => m_levelId;

    public LevelMarker m_PreLevelMaker { get; private set; }
    public List<LevelMarker> m_NextLevelMaker { get; private set; }
    public string m_LevelName { get; private set; }

    public delegate void Del_SetUIActiveState(LevelData levelData);
    public Del_SetUIActiveState Handler_SetUIActiveState;

    public delegate void Del_PlayUnlockAnim(LevelData levelData);
    public Del_PlayUnlockAnim Handler_PlayUiUnlockAnim;

    public delegate float Del_PlayCompletedAnim(LevelData levelData);
    public Del_PlayCompletedAnim Handler_PlayUiCompletedLevelAnim;

    public delegate void Del_PlayDrawAttentionAnim();
    public Del_PlayDrawAttentionAnim Handler_PlayUiDrawAttentionAnimation;

    Color m_ColourAvailable;
    Color m_ColourLocked;


    void Awake()
    {
        // Find components on prefab
        m_LineToPreMarker = GetComponent<LineRenderer>();
        m_LevelMakerMesh = GetComponent<MeshRenderer>();

        // Set up level markers
        m_LevelMakerMesh.enabled = false;
        m_LineToPreMarker.enabled = false;
        // Awake hides both the line and the marker mesh. Later calls only ever re-enable the line.
        m_LineToPreMarker.startWidth = m_LineToPreMarker.endWidth = 12;
    }

    public void InitialiseMarker(string levelId, string levelName)
    {
        m_levelId = levelId;
        m_LevelName = levelName;
        // Renames the GameObject to "id_name" so markers can be told apart in the hierarchy.
        this.name = levelId + "_" + levelName;

        m_ColourAvailable = P_UIStyleManager.instance.GetConfigColor(StyleType.Misc, StyleSubType.MiscLineAvailable);
        m_ColourLocked = P_UIStyleManager.instance.GetConfigColor(StyleType.Misc, StyleSubType.MiscLineLocked);
    }

    /// <summary>
    /// Also registers this marker in the predecessor's next list. The Contains check stops repeat
    /// calls from adding duplicates. Passing null clears the predecessor but leaves this marker in
    /// any earlier predecessor's list.
    /// </summary>
    public void SetPreLevelMarker(LevelMarker levelMarker)
    {
        m_PreLevelMaker = levelMarker;
        if (levelMarker != null)
        {
            if (levelMarker.m_NextLevelMaker == null)
            {
                levelMarker.m_NextLevelMaker = new List<LevelMarker>();
            }

            if (!levelMarker.m_NextLevelMaker.Contains(this))
            {
                levelMarker.m_NextLevelMaker.Add(this);
            }
        }
    }

    public void DrawLine(bool nextLevelAvailable)
    {
        // ignore if no prev level config
        if (m_PreLevelMaker == null)
        {
            return;
        }

        m_LineToPreMarker.enabled = true;

        if (m_LineToPreMarker == null)
        {
            m_LineToPreMarker = GetComponent<LineRenderer>();
        }
        // Point 0 is this marker's origin. Point 1 is the previous marker's world position
        // converted into this transform's local space.
        m_LineToPreMarker.positionCount = 2;
        m_LineToPreMarker.SetPosition(0, Vector3.zero);
        m_LineToPreMarker.SetPosition(1, this.transform.InverseTransformPoint(m_PreLevelMaker.transform.position));
        if (nextLevelAvailable)
        {
            m_LineToPreMarker.startColor = m_ColourAvailable;
            m_LineToPreMarker.endColor = m_ColourAvailable;
        }
        else
        {
            m_LineToPreMarker.startColor = m_ColourLocked;
            m_LineToPreMarker.endColor = m_ColourLocked;
        }
    }

    /// <summary>
    /// Only the line is toggled here. The marker mesh is left as Awake set it.
    /// </summary>
    public void SetInitialVisibleState(LevelStatus status)
    {
        // Shouldn't happen since all levels should have a previous one, excpet for the start one
        if (m_PreLevelMaker == null)
        {
            m_LineToPreMarker.enabled = false;
            return;
        }

        // Set visibility state
        switch (status)
        {
            case LevelStatus.Hidden:
                m_LineToPreMarker.enabled = false;
                break;

            case LevelStatus.Locked:
            case LevelStatus.Playable:
            case LevelStatus.Completed:
                m_LineToPreMarker.enabled = true;
                break;
        }
    }
}
