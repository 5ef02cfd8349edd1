/*
 * Drives one zone on the overworld map. Clicks on the zone mesh become select or open requests to
 * MapZoneManager, and the zone status decides which peak models and materials are shown.
 * InitialiseMapZone binds each LevelMarker to its config entry by 1-based index and links it to
 * the marker of its required level; RedrawLines then colours and shows those lines from each
 * level's saved status. Global events toggle m_ZoneSelectionActive, which gates every click, and
 * unlocking a level in this zone triggers a redraw. Zone data is fetched from game data on first
 * use and cached in m_Data.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Linq.Expressions;
using System.Reflection;
using System;

/// <summary>
/// This is located in the world map in the overworld and is a zone in the game
/// which can contain many levels in it.  The levels are selected by the ill appropriately named LevelMarker class.
/// </summary>
public class MapZone : MonoBehaviour
{
    [SerializeField]
    private string m_zoneId;
    /// <summary>
    /// Gates clicks on this zone. It starts false and becomes true when the main menu is ready, a
    /// popup closes or sub menus are cleared; a level load request or a shown sub menu sets it
    /// false again.
    /// </summary>
    private bool m_ZoneSelectionActive;
    private Renderer m_RendererUsedForPeakMesh;
    private ParticleSystem m_ParticleSystemUnlockCelebration;

    public LevelMarker[] m_LevelMarkers;
    public EnviroType m_EnviroType;
    [SerializeField]
    private GameObject m_MountainObjects;
    [SerializeField]
    private GameObject m_MoutainAttach;
    [SerializeField]
    private GameObject m_ObjectsToEnableWhenActive;
    /// <summary>
    /// Rest position captured in Start; the shake offsets from it and StopShake restores it.
    /// </summary>
    private Vector3 m_OriginalPos;
    private IEnumerator m_CRShake;
    private Vector3 m_MouseDownPos;

    public Transform m_HelicopterPoint;

    private ZoneData m_Data;

    public string ZoneID => m_zoneId;
    public string m_ZoneName { get; private set; }

    void Awake()
    {
        var renderer = GetComponent<MeshRenderer>();
        Util.WarnIfObjectNull(() => renderer);
        Util.WarnIfObjectNull(() => renderer.material);
        m_RendererUsedForPeakMesh = renderer;
    }

    void Start()
    {
        GlobalEvents.OnMainMenuReady += HandleEventReadyToMoveMap;
        UIInfoPopup.OnPopupClosed += HandleEventReadyToMoveMap;

        GlobalEvents.OnLevelUnlocked += OnLevelUnlocked;
        GlobalEvents.OnLoadLevelRequest += HandleEventLoadLevelRequest;

        GlobalEvents.OnSubMenuShown += OnSubMenuShown;
        GlobalEvents.OnSubMenuCleard += OnSubMenuCleard;

        m_OriginalPos = this.transform.localPosition;

        // The celebration particles are created as a child of this zone, so
        // MapZoneManager.instance must exist before Start runs.
        m_ParticleSystemUnlockCelebration = GameObject.Instantiate(MapZoneManager.instance.m_PrefabParticleSystemUnlockCelebration, transform, false);

        // Passing true still hides the attachments for Locked or Inaccessible zones, because
        // ShowAttach overrides the value by status.
        ShowAttach(true);

    }

    void OnDestroy()
    {
        GlobalEvents.OnMainMenuReady -= HandleEventReadyToMoveMap;
        UIInfoPopup.OnPopupClosed -= HandleEventReadyToMoveMap;

        GlobalEvents.OnLevelUnlocked -= OnLevelUnlocked;
        GlobalEvents.OnLoadLevelRequest -= HandleEventLoadLevelRequest;

        GlobalEvents.OnSubMenuShown -= OnSubMenuShown;
        GlobalEvents.OnSubMenuCleard -= OnSubMenuCleard;
    }

    void OnMouseDown()
    {
        // Screen position of the press, compared on release to tell a click from a drag.
        m_MouseDownPos = Input.mousePosition;
    }

    /// <summary>
    /// Time of the last accepted click. It is set only after the gate checks below pass, so an
    /// ignored click never starts a double click.
    /// </summary>
    private float m_lastClickTime = 0;
    void OnMouseUp()
    {
        // Two accepted releases less than 0.25 seconds apart in unscaled time count as a double
        // click, whatever the time scale.
        var doubleClick = Time.unscaledTime - m_lastClickTime < 0.25f;

        // While the forced tutorial guide is still running, a double click is treated as a single
        // click.
        if(TutorialManager.Instance != null && !TutorialManager.Instance.IsForceGuideEnd()) {
            doubleClick = false;
        }

        // A release more than 10 pixels from the press is a drag of the map and is ignored. Clicks
        // are also ignored while selection is inactive or any menu is open.
        if (!m_ZoneSelectionActive || Vector3.Distance(Input.mousePosition, m_MouseDownPos) > 10f ||
            UIRoot.CurrentSceneMenu.HasAnyMenu)
        {
            return;
        }

        // A single click also needs the scroll mover to be available; a double click skips that
        // check.
        if (!doubleClick && !ScrollRectMover.IsAvailable)
        {
            return;
        }

        if (GetData().m_Status == ZoneStatus.Inaccessible)
        {
            return;
        }

        var clickOnUI = false;

        m_lastClickTime = Time.unscaledTime;

        //点击的地方不在按键上
        var pointerData = new PointerEventData(EventSystem.current);

        pointerData.position = Input.mousePosition;

        var raycastResults = new List<RaycastResult>();

        //检查点击坐标是否在按键，或者需要触发点击功能的物体上
        EventSystem.current.RaycastAll(pointerData, raycastResults);

        // A Button anywhere under the pointer swallows the click; other UI hits do not block it.
        if (raycastResults.Count > 0)
        {
            foreach (var hit in raycastResults)
            {
                if (hit.gameObject.GetComponent<Button>() != null)
                {
                    clickOnUI = true;
                    break;
                }

                if (hit.gameObject.name != "Viewport")
                {
                    Debug.Log("Found an object in the ui raycast which is an important ui element");

                    clickOnUI = false;
                }
            }
        }

        if (!clickOnUI)
        {
            // Any running shake is stopped, returning the zone to its rest position, before the
            // select or open request.
            StopShake();

            // A double click opens the zone directly; a single click only selects it.
            if (doubleClick)
            {
                MapZoneManager.instance.OpenZone(m_zoneId, null);
            }
            else
            {
                MapZoneManager.instance.SelectZone(m_zoneId, false);
            }
        }
        else
        {
            Debug.Log("===========================Pointer over important ui element, ignoring click on map zone");
        }
    }

    //取得地区状态
    public ZoneData GetData()
    {
        // The lookup result is cached only when found, so a missing zone is looked up and logged
        // again on every call.
        if (m_Data == null)
        {
            m_Data = P_GameManager.instance.m_GameData.GetZoneData(m_zoneId);
        }

        if (m_Data == null)
        {
            Debug.LogErrorFormat("Could not find ZoneData for {0}, id {1}", m_ZoneName, m_zoneId);
        }

        return m_Data;
    }

    public void RedrawLines()
    {
        //画回界面内所有的线路
        foreach (var levelMarker in m_LevelMarkers)
        {
            var levelData = P_GameManager.instance.m_GameData.GetLevelData(levelMarker.LevelID);
            if (levelData == null)
            {
                Debug.LogError("Level not found in DB - this should be impossible as we should have already setup DB entries from missing levels");
            }
            else
            {
                // Enable line if there is any chance that the next level is playable/unlockable
                switch (levelData.m_Status)
                {
                    // Playable or Completed levels draw their line to the previous marker in the
                    // available colour. Hidden levels get no DrawLine call, and their line is
                    // hidden by SetInitialVisibleState.
                    case LevelStatus.Playable:      //可玩的关卡
                    case LevelStatus.Completed:     //完成的关卡
                        levelMarker.DrawLine(true);
                        break;

                    case LevelStatus.Locked:        //上锁的关卡
                        // A locked level with a coin cost gets the available colour once its
                        // required level is Completed, because it can then be bought.
                        if (levelData.Config().requireCoinCount > 0)
                        {
                            LevelData requireLevelData = P_GameManager.instance.m_GameData.GetLevelData(levelData.Config().requireLevelId);
                            levelMarker.DrawLine(requireLevelData != null && requireLevelData.m_Status == LevelStatus.Completed);
                        }
                        else
                        {
                            levelMarker.DrawLine(false);   // Line won't ever be unlocked, draw it as locked
                        }
                        break;
                }

                // Set initial visibility 设置哪部分内容可见
                levelMarker.SetInitialVisibleState(levelData.m_Status);
            }
        }
    }

    public void UpdateZoneVisualsBasedOnZoneStatus()
    {
        SetZoneVisuals(GetData().m_Status);
    }

    //选择了某一地区，设置该界面的显示或隐藏
    public void SetZoneVisuals(ZoneStatus zoneStatus)
    {
        switch (zoneStatus)
        {
            case ZoneStatus.Inaccessible: //不可进入
            case ZoneStatus.Locked:  //上锁不可进入
                // Locked and Inaccessible zones both hide the peak objects but use different peak
                // materials.
                if (zoneStatus == ZoneStatus.Locked)
                {
                    m_RendererUsedForPeakMesh.material = MapZoneManager.instance.m_MaterialPeakLocked;
                }
                else
                {
                    m_RendererUsedForPeakMesh.material = MapZoneManager.instance.m_MaterialPeakUnavailable;
                }

                if (m_MountainObjects != null)
                {
                    m_MountainObjects.SetActive(false);
                }

                if (m_ObjectsToEnableWhenActive != null)
                {
                    m_ObjectsToEnableWhenActive.SetActive(false);
                }

                break;

            case ZoneStatus.Playable: //可玩的，可进入的
            case ZoneStatus.Completed: //已经完成的
                m_RendererUsedForPeakMesh.material = MapZoneManager.instance.m_MaterialPeakAvailable;
                if (m_MountainObjects != null)
                {
                    m_MountainObjects.SetActive(true);
                }

                if (m_ObjectsToEnableWhenActive != null)
                {
                    m_ObjectsToEnableWhenActive.SetActive(true);
                }
                break;

        }
    }

    public void InitialiseMapZone(string name)
    {
        m_ZoneName = name;
        Dictionary<LevelMarker, string> refDict = new Dictionary<LevelMarker, string>();
        var configItems = Global.LevelConfig.GetLevelsByZoneId(this.m_zoneId);
        foreach (var item in configItems)
        {
            // The config index is 1-based into m_LevelMarkers, so index 1 uses marker 0. Index 0,
            // negatives and values past the array length are logged and skipped.
            if (item.index > m_LevelMarkers.Length || item.index < 1)
            {
                Debug.LogFormat("<color=red>-- Index error in LevelConfigItem : {0}</color>", item.id);
                continue;
            }
            var marker = m_LevelMarkers[item.index - 1];
            marker.InitialiseMarker(item.id, item.name);
            // Each marker can be added once: two config items with the same index reach the same
            // marker, and Dictionary.Add throws on the second.
            refDict.Add(marker, item.requireLevelId);
        }

        // Assign Pre-level markers
        foreach (var marker in m_LevelMarkers)
        {
            // Links run only after every marker has its id, so GetLevelMarkerById finds a required
            // level whatever the config order. Markers with no config entry get a null id and so
            // no previous marker.
            string requireLevelId;
            refDict.TryGetValue(marker, out requireLevelId);
            marker.SetPreLevelMarker(GetLevelMarkerById(requireLevelId));
        }
    }

    /// <summary>
    /// 显示山顶的旗子，这个是区分2个模型，其中一个是旗子还有其他内容，一个则是头顶有雪均匀的山，
    /// 是否显示山顶看地图是否已选中为准
    /// </summary>
    public void ShowAttach(bool value)
    {
        // Locked and Inaccessible zones always hide the attachments, whatever value is passed.
        switch (GetData().m_Status) {
            case ZoneStatus.Inaccessible: 
            case ZoneStatus.Locked:  
                value = false;
                break;
        }
            
        if (m_MoutainAttach != null)
        {
            m_MoutainAttach.gameObject.SetActive(value);
        }
        if (m_MountainObjects != null)
        {
            m_MountainObjects.SetActive(value);
        }
        if (m_ObjectsToEnableWhenActive != null)
        {
            m_ObjectsToEnableWhenActive.SetActive(value);
        }


    }

    private void OnLevelUnlocked(string levelId)
    {
        var levelInList = false;

        // Redraws only when the unlocked level belongs to one of this zone's markers.
        foreach (var levelMarker in m_LevelMarkers)
        {
            if (levelMarker.LevelID == levelId)
            {
                levelInList = true;
                break;
            }
        }

        if (levelInList)
        {
            RedrawLines();
        }
    }

    public void PlayCelebrationEffects()
    {
        StartCoroutine(CR_PlayCelebrationEffects());
    }

    private IEnumerator CR_PlayCelebrationEffects()
    {
        yield break;
    }

    public void MakeAccessible()
    {
        var zoneData = GetData();

        // Only Inaccessible advances, to Locked; every other state just logs. Visuals are
        // refreshed in every case.
        switch (zoneData.m_Status)
        {
            case ZoneStatus.Inaccessible:
                zoneData.m_Status = ZoneStatus.Locked;
                break;

            case ZoneStatus.Locked:
                Debug.LogWarning("Can't make zone accessible as it already is");
                break;

            case ZoneStatus.Playable:
                Debug.LogWarning("Trying to make zone accessable but it's already playable");
                break;

            case ZoneStatus.Completed:
                Debug.LogWarning("Trying to make zone accessable but it's already completed");
                break;

            default:
                Debug.LogError("Unhandled ZoneStatus: " + zoneData.m_Status);
                break;
        }

        UpdateZoneVisualsBasedOnZoneStatus();
    }

    /// <summary>
    /// Returns a gameobject in this zone that has the level id matching the param passed in
    /// </summary>
    //根据关卡id获取对应zone的大地图模型
    public LevelMarker GetLevelMarkerById(string levelId)
    {


        // Empty and "0" both mean there is no required level, so they return null without the
        // warning logged for an id that is not found.
        if (string.IsNullOrEmpty(levelId) || levelId == "0")
        {
            return null;
        }

        for (int i = 0; i < m_LevelMarkers.Length; i++)
        {
            if (m_LevelMarkers[i].LevelID == levelId)
            {
                return m_LevelMarkers[i];
            }
        }

        Debug.LogWarning("Could not find a level id: " + levelId + " from levelMakers in zone " + this.name);
        return null;
    }

    /// <summary>
    /// Shows or hides all of the level markers which can be clicked on the map which belong to this zone
    /// </summary>
    public void ShowLevelMarker(bool show)
    {
        foreach (var item in m_LevelMarkers)
        {
            item.gameObject.SetActive(show);
        }
    }

    #region Shake

    /// <summary>
    /// The delay before shaking
    /// </summary>
    public void Shake(float delay = 0f, float duration = 1f)
    {
        // Any earlier shake is stopped first, so two coroutines never move the zone at once and
        // the new shake starts from the rest position.
        StopShake();
        m_CRShake = CR_Shake(delay, duration);
        StartCoroutine(m_CRShake);
    }

    private void StopShake()
    {
        if (m_CRShake != null)
        {
            StopCoroutine(m_CRShake);
            m_CRShake = null;
        }

        // Restoring the position is needed because stopping the coroutine mid-shake would
        // otherwise leave the zone offset.
        transform.localPosition = m_OriginalPos;
    }

    private void OnSubMenuShown(UIGroupSubMenu subMenu)
    {
        // A null sub menu counts as no sub menu shown, so selection becomes active.
        m_ZoneSelectionActive = subMenu == null;
    }

    private void OnSubMenuCleard()
    {
        m_ZoneSelectionActive = true;
    }

    private void HandleEventLoadLevelRequest(string levelId)
    {
        m_ZoneSelectionActive = false;
    }

    private void HandleEventReadyToMoveMap()
    {
        m_ZoneSelectionActive = true;
    }

    private IEnumerator CR_Shake(float delay, float duration)
    {
        float time = 0f;
        yield return new WaitForSeconds(delay);

        // After the delay, the loop waits for frames until the zone's screen point lies in the
        // central band from 0.4 to 0.6 of the screen width and height. It runs only while the
        // counter is below delay, and the time spent here counts toward the shake's end time.
        var borderRaito = 0.4f;
        // 避免被ui挡住
        while (time < delay)
        {
            var cameraPos = Camera.main.WorldToScreenPoint(transform.position);
            if (cameraPos.x > Screen.width * borderRaito && cameraPos.x < Screen.width * (1f - borderRaito) && cameraPos.y > Screen.height * borderRaito && cameraPos.y < Screen.height * (1f-borderRaito))
            {
                break;
            }
            time += Time.deltaTime;
            yield return null;
        }
        float fps = 10f;
        // With fps 10, ratio is 20π, giving ten oscillations per second with a horizontal swing of
        // ±5 units around the rest position.
        float ratio = fps * 2 * Mathf.PI;
        // With the defaults (delay 0, duration 1), the wait loop is skipped and the zone shakes
        // for about one second, about ten full swings.
        while(time < delay + duration)
        {
            var pos = m_OriginalPos;
            pos.x = m_OriginalPos.x + Mathf.Sin(time * ratio) * 5f;
            this.transform.localPosition = pos;
            time += Time.deltaTime;
            yield return null;
        }
        // Snaps back to rest because the last sine offset is rarely exactly zero.
        this.transform.localPosition = m_OriginalPos;
    }

    #endregion
}
