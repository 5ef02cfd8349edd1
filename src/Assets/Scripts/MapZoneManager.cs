/*
 * Keeps a single scene-wide manager over the map zones, tying the selection of zones and levels to
 * a helicopter marker that flies between them. Awake gives each MapZone its id from the zone
 * config by array index. A level request goes SelectLevel → OpenZone → SelectZone, and
 * UIRoot.CallAtNextFrame defers the re-entries so each step runs on a later frame. The methods
 * share m_currentSelectedZone, m_isZoneOpened and m_HelicopterZoneId. Global zone open and close
 * events hide or show the helicopter and each zone's attachments.
 */
using UnityEngine;
using DG.Tweening;

public class MapZoneManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake, and cleared in OnDestroy only if it still points at this
    /// object.
    /// </summary>
    private static MapZoneManager _instance = null;
    public static MapZoneManager instance
    {
        get
        {
            return _instance;
        }
    }

    public MapZone[] m_MapZones;

    public Material m_MaterialPeakAvailable;
    public Material m_MaterialPeakLocked;
    public Material m_MaterialPeakUnavailable;
    public string m_currentSelectedZone;
    public string m_currentSelectedLevel;

    public float m_ParticleDurationForUnlockZoneEffect = 5.0f;
    public ParticleSystem m_PrefabParticleSystemUnlockCelebration;

    public Transform m_HelicopterDefaultPosition;
    public Transform m_HelicopterPosition;
    public HelicopterDisplay m_PrefabHelicopter;

    /// <summary>
    /// True only between OpenZone raising OnZoneOpened and the next SelectZone or OnZoneClosed;
    /// SelectLevel reads it to choose between opening and selecting.
    /// </summary>
    private bool m_isZoneOpened = false;

    private HelicopterDisplay m_Helicopter;
    /// <summary>
    /// Zone the helicopter is parked at, which can differ from the selected zone when a locked zone
    /// was picked.
    /// </summary>
    private string m_HelicopterZoneId;

    public Transform[] m_TransViewPath;

    /// <summary>
    /// Cruise speed in local units per second; SelectZone sets it to 300 during a fade-in and back
    /// to 200 afterwards.
    /// </summary>
    private float m_speed = 200;
    private Sequence m_currentSeq;
    private Transform m_targetTrans;

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }

        Util.WarnIfObjectNull(() => m_MapZones);
        for (int i = 0; i < m_MapZones.Length; i++)
        {
            // Ids are matched by index, so m_MapZones must follow the order of
            // Global.ZoneConfig.zones and may not be longer than it.
            string zoneId = Global.ZoneConfig.zones[i].name;
            m_MapZones[i].InitialiseMapZone(zoneId);
        }
    }

    void Start()
    {
        if (m_Helicopter == null)
        {
            m_Helicopter = Instantiate(m_PrefabHelicopter, m_HelicopterPosition);
        }
        GlobalEvents.OnZoneOpened += OnZoneOpened;
        GlobalEvents.OnZoneClosed += OnZoneClosed;
    }

    private void OnDestroy()
    {
        GlobalEvents.OnZoneOpened -= OnZoneOpened;
        GlobalEvents.OnZoneClosed -= OnZoneClosed;

        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void OverrideAllZoneVisuals(ZoneStatus zoneStaus)
    {
        foreach (MapZone mapZone in m_MapZones)
        {
            mapZone.SetZoneVisuals(zoneStaus);
        }
    }

    public MapZone GetMapZone(string zoneId)
    {
        foreach (MapZone mapZone in m_MapZones)
        {
            if (mapZone.ZoneID == zoneId)
            {
                return mapZone;
            }
        }
        return null;
    }

    public LevelMarker GetLevelMarker(string levelId)
    {
        foreach (MapZone mapZone in m_MapZones)
        {
            foreach (LevelMarker marker in mapZone.m_LevelMarkers)
            {
                if (marker.LevelID == levelId)
                {
                    return marker;
                }
            }
        }
        return null;
    }

    public void SelectZone(string zoneId, bool fadeIn = false)
    {
        // The first selection has no previous zone, so the helicopter snaps into place instead of
        // flying.
        bool fastMove = string.IsNullOrEmpty(m_currentSelectedZone);
        ZoneData targetZoneData = P_GameManager.instance.m_GameData.GetZoneData(zoneId);
        if (targetZoneData == null || targetZoneData.m_Status == ZoneStatus.Unavailable)
        {
            Debug.LogWarning("Error select zone " + zoneId);
            return;
        }
        string realZoneId = zoneId;
        // A locked zone sends the helicopter to its required zone and leaves the selection
        // unchanged, which OpenZone detects.
        if (targetZoneData.m_Status == ZoneStatus.Locked)
        {
            realZoneId = targetZoneData.Config.requireZoneId;
        }
        else
        {
            m_currentSelectedZone = zoneId;
        }

        bool isZoneMove = m_HelicopterZoneId != realZoneId;

        m_HelicopterZoneId = realZoneId;

        // Snaps to the default position and then flies from there at speed 300, e.g. 600 units of
        // distance take 2 s of cruise instead of 3 s.
        if (fadeIn)
        {
            fastMove = false;
            isZoneMove = true;
            MoveHelicopter(m_HelicopterDefaultPosition, true);
            m_speed = 300;
        }

        foreach (MapZone mapZone in m_MapZones)
        {
            mapZone.UpdateZoneVisualsBasedOnZoneStatus();
            if (isZoneMove && mapZone.ZoneID == m_HelicopterZoneId)
            {
                MoveHelicopter(mapZone.m_HelicopterPoint, fastMove);
            }
        }

        // Safe to reset here because MoveHelicopter has already turned the speed into a tween
        // duration.
        m_speed = 200;

        if(m_Helicopter != null)
        {
            m_Helicopter.gameObject.SetActive(true);
        }
        m_isZoneOpened = false;

        // Raised with the requested id even when a locked zone redirected the helicopter.
        GlobalEvents.OnZoneSelected(zoneId);
    }

    public void OpenZone(string zoneId, string levelId = null)
    {
        if (m_currentSelectedZone != zoneId)
        {
            SelectZone(zoneId);

            // The selection did not take because the zone is locked, so opening stops here.
            if (m_currentSelectedZone != zoneId)
            {
                return;
            }

            // On the next frame the zone matches and the call falls through to opening it.
            UIRoot.CallAtNextFrame(() =>
            {
                OpenZone(zoneId, levelId);
            });
            return;
        }
        GlobalEvents.OnZoneOpened(m_currentSelectedZone);
        m_isZoneOpened = true;
        // With no level given, picks the last selectable level of the zone, or the config's first
        // level if there is none.
        UIRoot.CallAtNextFrame(() =>
        {
            if (levelId == null)
            {
                LevelData data = P_GameManager.instance.m_GameData.GetLastSelectableLevelData(zoneId);
                levelId = data == null ? Global.LevelConfig.GetFirstLevel(zoneId).id : data.m_LevelId;
            }
            SelectLevel(levelId);
        });
    }

    public void SelectLevel(string levelId)
    {
        LevelData data = P_GameManager.instance.m_GameData.GetLevelData(levelId);
        if (data == null)   return;
        // Routes through OpenZone, which calls SelectLevel again a frame later with the zone open,
        // ending in the else branch.
        if (m_currentSelectedZone != data.m_ZoneId || m_isZoneOpened == false)
        {
            OpenZone(data.m_ZoneId, levelId);
        }
        else
        {
            m_currentSelectedLevel = levelId;
            GlobalEvents.OnLevelSelect(levelId);
        }
    }

    public void ChangeHelicopterSkin()
    {
        if (m_Helicopter != null)
        {
            m_Helicopter.ChangeSkin();
        }
    }


    private void OnZoneOpened(string zoneId)
    {
        if(m_Helicopter != null)
        {
            m_Helicopter.gameObject.SetActive(false);
        }

        foreach (MapZone mapZone in m_MapZones)
        {
            mapZone.ShowAttach(false);
        }
    }

    private void OnZoneClosed()
    {
        m_isZoneOpened = false;

        if (m_Helicopter != null)
        {
            m_Helicopter.gameObject.SetActive(true);
        }

        foreach (MapZone mapZone in m_MapZones)
        {
            mapZone.ShowAttach(true);
        }
    }

    private void MoveHelicopter(Transform targetTrans, bool fastMove)
    {
        // Only one flight runs at a time; killing it fires onKill, which clears both fields.
        if(m_currentSeq != null)
        {
            m_currentSeq.Kill();
            m_currentSeq = null;
        }
        m_targetTrans = targetTrans;

        if (fastMove)
        {
            m_HelicopterPosition.position = m_targetTrans.position;
            m_HelicopterPosition.rotation = m_targetTrans.rotation;
            m_targetTrans = null;
            return;
        }
        // Flight: climb to local Y 250 in 1 s, cruise at that height for distance / m_speed s,
        // turn to the target's rotation, then descend over 2 s.
        float targetHeight = 250;
        Vector3 targetLocalPosition = m_HelicopterPosition.parent.InverseTransformPoint(m_targetTrans.position);
        float distance = Vector3.Distance(targetLocalPosition, m_HelicopterPosition.localPosition);
        Vector3 dir = targetLocalPosition - m_HelicopterPosition.localPosition;
        // Yaw from the flat direction, e.g. dir (0, 0, 1) gives -90 degrees; this rotation tween
        // is not part of the sequence.
        float targetAngle = -Mathf.Atan2(dir.z, dir.x) * Mathf.Rad2Deg;
        m_HelicopterPosition.DOLocalRotate(new Vector3(0, targetAngle, 0), 1);

        m_currentSeq = DOTween.Sequence();
        m_currentSeq.Append(m_HelicopterPosition.DOLocalMoveY(targetHeight, 1))
            .Append(m_HelicopterPosition.DOLocalMove(new Vector3(targetLocalPosition.x, targetHeight, targetLocalPosition.z), distance / m_speed))
            .AppendCallback(() => {
                // Reads m_targetTrans when the callback runs, after the cruise.
                m_HelicopterPosition.DORotate(m_targetTrans.rotation.eulerAngles, 1);
            })
            .Append(m_HelicopterPosition.DOLocalMove(targetLocalPosition, 2));
        m_currentSeq.onKill = () => {
            m_currentSeq = null;
            m_targetTrans = null;
        };
    }
}
