/*
 * Drives the mission HUD during a level. Setup finds or creates the instance under the HUD node
 * and calls Init, which builds hidden counters and result list items from the current challenge
 * missions that can be completed in this level. Global events drive it after that. Mission updates
 * queue counters into m_showCounterList, and CRCounterShow plays that queue one counter at a time.
 * Completed or failed missions play their list item, and grapple actions and pickups spawn short
 * "+N" popups that follow world objects. Nothing animates until OnStartedClimbingMountain sets
 * m_readyForAnim, and OnPlayerStartingLevel stops everything and hides the HUD again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIGroup))]
public class MissionHud : MonoBehaviour {
  /// <summary>
  /// One weighted band of the event coin table. A pickup that lands in this band awards a random
  /// count between min and max, and ratio is the band's weight, which Start rescales so that all
  /// bands sum to 1.
  /// </summary>
  private struct EventCoinRatio {
    public int min;
    public int max;
    public float ratio;
  }

  private const string INSTANCE_NAME = "MissionHud";

  [SerializeField]
  Transform m_sceneObjectsNode;
  [SerializeField]
  Transform m_topLeftNode;
  [SerializeField]
  Transform m_failOrCompleteMissionContainer;
  [SerializeField]
  UIMissionListViewItem m_prefabListItem;

  private LevelElementScaner m_scaner;
  private UIGroup m_uiGroup;
  /// <summary>
  /// Counters for accumulative and single-level missions, all parented to the top-left node and
  /// created hidden; OnMissionUpdate looks them up by mission id.
  /// </summary>
  private List<UIMissionCounter> m_counterList = new List<UIMissionCounter>();
  /// <summary>
  /// Queue that CRCounterShow plays; index 0 is the counter currently on screen, and
  /// OnMissionUpdate adds a counter only if it is not already queued.
  /// </summary>
  private List<UIMissionCounter> m_showCounterList = new List<UIMissionCounter>();
  /// <summary>
  /// Popups in flight; each popup coroutine adds its counter at the start and removes it just
  /// before destroying it.
  /// </summary>
  private List<UIMissionCounter> m_deltaCounterList = new List<UIMissionCounter>();
  private List<UIMissionListViewItem> m_itemList = new List<UIMissionListViewItem>();
  /// <summary>
  /// Latest object registered for each action type; CR_CheckObjectCounter removes the entry once it
  /// uses it.
  /// </summary>
  private Dictionary<ActionType, GameObject> m_actionObject = new Dictionary<ActionType, GameObject>();
  /// <summary>
  /// Handle of the running CRCounterShow, or null when none runs; checked so that only one queue
  /// player runs at a time.
  /// </summary>
  private IEnumerator m_CRCounterShow = null;
  /// <summary>
  /// Set only by OnStartedClimbingMountain and cleared by Init and OnPlayerStartingLevel; while
  /// false, mission updates and status changes are ignored.
  /// </summary>
  private bool m_readyForAnim = false;

  #region public
  /// <summary>
  /// Reuses a MissionHud already under the UI root, otherwise creates one under the "HUD" node. If
  /// that node is not found, it returns null and skips Init. Init runs on every successful call, so
  /// calling Setup again rebuilds the counters.
  /// </summary>
  public static MissionHud Setup() {
    MissionHud hud = UIRoot.FindInChild<MissionHud>();
    if (hud == null) {
      Transform node = UIRoot.FindNode("HUD");
      if (node != null) {
        hud = UIRoot.CurrentSceneMenu.CreateInstance<MissionHud>();
        if (hud != null) {
          hud.transform.SetParent(node, false);
          hud.name = INSTANCE_NAME;
        } else {
          Debug.LogError("----- SetupHud failed, can't find instance... -----");
        }
      }
    }

    if (hud != null) {
      hud.Init();
    }

    return hud;
  }

  [SerializeField]
  PlayerHud m_playerHud;

  EventConfigItem m_EventConfig;

  int m_EventItemMin;
  int m_EventItemMax;
  List<EventCoinRatio> m_EventCoins;

  /// <summary>
  /// Rebuilds the HUD from the current challenge missions. Missions that cannot complete in the
  /// current level are skipped. Accumulative and single-level missions get a top-left counter, and
  /// every kept mission gets a hidden list item for its fail or complete display.
  /// </summary>
  public void Init() {
    if (m_playerHud != null) {
      m_playerHud.Init(this);
    }

    m_counterList.Clear();
    m_showCounterList.Clear();
    m_deltaCounterList.Clear();
    m_itemList.Clear();
    Util.RemoveChildren(m_sceneObjectsNode);
    Util.RemoveChildren(m_topLeftNode);
    Util.RemoveChildren(m_failOrCompleteMissionContainer);
    m_scaner = new LevelElementScaner();

    List<UserMissionItem> items = P_MissionManager.GetCurrentChallengeMissions();
    if (items != null) {
      for (int i = 0; i < items.Count; i++) {
        UserMissionItem item = items[i];
        if (!item.Config.CanComplete(LevelManager.CurrentLevelId)) {
          continue;
        }
        switch (item.catalog) {
          case MissionCatalog.Accumulative:
          case MissionCatalog.SingleLevel:
            UIMissionCounter counter = CreateMissionCounter();
            counter.Bind(item, false, true);
            counter.transform.SetParent(m_topLeftNode, false);
            counter.SetActiveState(false);
            break;
        }

        UIMissionListViewItem listItem = UnityEngine.Object.Instantiate(m_prefabListItem);
        listItem.SetActiveState(false);
        listItem.transform.SetParent(m_failOrCompleteMissionContainer, false);
        listItem.Init(item, false);
        m_itemList.Add(listItem);
      }
    }
    // After a rebuild during a level, the HUD stays idle until climbing starts again.
    m_readyForAnim = false;
  }
  #endregion

  #region life cycle
  /// <summary>
  /// Subscribes to the global events, which OnDestroy mirrors, then runs the level-start reset once
  /// so the HUD starts hidden and idle.
  /// </summary>
  void Awake() {
    m_uiGroup = gameObject.GetComponent<UIGroup>();

    GlobalEvents.OnMissionListUpdate += OnMissionListUpdate;
    GlobalEvents.OnMissionUpdate += OnMissionUpdate;
    GlobalEvents.OnMissionStatusChange += OnMissionStatusChange;
    GlobalEvents.OnPlayerStartingLevel += OnPlayerStartingLevel;
    GlobalEvents.OnStartedClimbingMountain += OnStartedClimbingMountain;
    GlobalEvents.OnPickupCollected += OnPickupCollected;

    OnPlayerStartingLevel();
  }

  /// <summary>
  /// On event levels, reads the current event's coin table as flat triples (min, max, weight),
  /// divides each weight by their total, and reads the item count range. For example, coin =
  /// [1,3,2, 4,6,6] gives band 1–3 with ratio 0.25 and band 4–6 with ratio 0.75.
  /// </summary>
  void Start() {

    if(LevelManager.instance.m_LevelConfig.isEvent)
    {
      m_EventConfig = Global.EventConfig.GetCurrentEven();
      if(m_EventConfig!=null)
      {
        float temp = 0;

        switch (m_EventConfig.m_type)
        {
          case EventConfig.EventType.None:

            break;
          case EventConfig.EventType.SprintFestival:
            {
              int[] coins = m_EventConfig.GetConfigValues<int>("coin", 0);
              temp = 0;
              m_EventCoins = new List<EventCoinRatio>();
              // Steps by three, one band per triple.
              for (int i = 0; i < coins.Length; i += 3)
              {
                EventCoinRatio data = new EventCoinRatio();

                data.min = coins[i];
                data.max = coins[i + 1];
                data.ratio = coins[i + 2];
                m_EventCoins.Add(data);
                temp += data.ratio;
              }
              for (int i = 0; i < m_EventCoins.Count; i++)
              {
                EventCoinRatio data = m_EventCoins[i];
                data.ratio /= temp;
                m_EventCoins[i] = data;
              }

              // item[0] and item[1] become the range that CR_CollectCounter passes to Util.Random,
              // with 1 added to the max.
              int[] item = m_EventConfig.GetConfigValues<int>("item", 2);
              m_EventItemMin = item[0];
              m_EventItemMax = item[1];
            }
            break;
          // Parses the same coin and item keys as the SprintFestival case.
          case EventConfig.EventType.SpringEvent:
            {
              int[] coins = m_EventConfig.GetConfigValues<int>("coin", 0);
              temp = 0;
              m_EventCoins = new List<EventCoinRatio>();
              for (int i = 0; i < coins.Length; i += 3)
              {
                EventCoinRatio data = new EventCoinRatio();

                data.min = coins[i];
                data.max = coins[i + 1];
                data.ratio = coins[i + 2];
                m_EventCoins.Add(data);
                temp += data.ratio;
              }
              for (int i = 0; i < m_EventCoins.Count; i++)
              {
                EventCoinRatio data = m_EventCoins[i];
                data.ratio /= temp;
                m_EventCoins[i] = data;
              }

              int[] item = m_EventConfig.GetConfigValues<int>("item", 2);
              m_EventItemMin = item[0];
              m_EventItemMax = item[1];
            }

            break;
          default:
            break;
        }
      }
    }

  }

  /// <summary>
  /// Clears the show handle so that Update can start a fresh player later; m_showCounterList keeps
  /// its queued counters.
  /// </summary>
  void OnDisable() {
    m_CRCounterShow = null;
    m_deltaCounterList.Clear();
    Util.RemoveChildren(m_sceneObjectsNode);

    for (int i = 0; i < m_counterList.Count; i++) {
      var counter = m_counterList[i];
      if (counter != null) {
        counter.SetActiveState(false);
      }
    }

    for (int i = 0; i < m_itemList.Count; i++) {
      var item = m_itemList[i];
      if (item != null) {
        item.SetActiveState(false);
      }
    }
  }

  /// <summary>
  /// Restarts queue playback once climbing has begun, nothing is playing and counters are waiting,
  /// for example after OnDisable cleared the handle.
  /// </summary>
  void Update() {
    if (m_readyForAnim && m_CRCounterShow == null && m_showCounterList.Count > 0) {
      m_CRCounterShow = CRCounterShow();
      StartCoroutine(m_CRCounterShow);
    }
  }

  void OnDestroy() {
    Dispose();
    GlobalEvents.OnMissionListUpdate -= OnMissionListUpdate;
    GlobalEvents.OnMissionUpdate -= OnMissionUpdate;
    GlobalEvents.OnMissionStatusChange -= OnMissionStatusChange;
    GlobalEvents.OnPlayerStartingLevel -= OnPlayerStartingLevel;
    GlobalEvents.OnStartedClimbingMountain -= OnStartedClimbingMountain;
    GlobalEvents.OnPickupCollected -= OnPickupCollected;
  }

  /// <summary>
  /// A later call for the same type replaces the earlier object, so only the latest one gets the
  /// next popup.
  /// </summary>
  public void PushActionObject(ActionType type, GameObject target) {
    m_actionObject[type] = target;
  }

  /// <summary>
  /// Shows a "+1" popup at the object registered for this action type. It ends at once if no live
  /// object is registered. Otherwise it removes the entry and waits frame by frame until the
  /// grapple hook end sits under that object, then pins the popup at the grapple fire position. The
  /// popup appears after 0.3 s, fades in over 0.3 s, starts fading out 1 s later, and is destroyed
  /// after another 2.5 s.
  /// </summary>
  IEnumerator CR_CheckObjectCounter(ActionType type) {
    if (m_actionObject.ContainsKey(type) == false) {
      yield break;
    }

    GameObject go = m_actionObject[type];
    if (go == null) {
      yield break;
    }
    m_actionObject.Remove(type);

    UIMissionCounter counter = UIRoot.CurrentSceneMenu.CreateInstance<UIMissionCounter>();
    m_deltaCounterList.Add(counter);
    GrappleScript gs = GrappleInputManager.Instance.GetComponent<GrappleScript>();
    if (gs != null) {
      // This loop keeps waiting for as long as the hook does not attach under go.
      while (!gs.m_GrappleHookEnd.transform.IsChildOf(go.transform)) {
        yield return null;
      }

      UIFollowWorldObject follow = counter.gameObject.AddComponent<UIFollowWorldObject>();
      follow.m_WorldObjToFollow = go;
      // The fire position is converted to local space and then scaled component by component. For
      // example, local (1, 2, 0) on an object with lossy scale (2, 2, 1) becomes (2, 4, 0).
      follow.m_Offset = go.transform.InverseTransformPoint(gs.m_LastFirePosition);
      follow.m_Offset = new Vector3(follow.m_Offset.x * go.transform.lossyScale.x, follow.m_Offset.y * go.transform.lossyScale.y, follow.m_Offset.z * go.transform.lossyScale.z);
    }

    counter.Bind(null, false, false);
    counter.Text = "+1";
    counter.transform.SetParent(m_sceneObjectsNode, false);
    counter.SetActiveState(false);
    yield return new WaitForSeconds(0.3f);
    counter.SetActiveStateWithFade(true, 0.3f);
    yield return new WaitForSeconds(1f);
    counter.SetActiveStateWithDefaultFade(false);
    yield return new WaitForSeconds(2.5f);
    m_deltaCounterList.Remove(counter);
    GameObject.DestroyObject(counter.gameObject);
  }

  /// <summary>
  /// Awards and shows the event reward for a collected pickup. High pickups add a random event item
  /// count. Low and Medium pickups draw a coin count from the weighted bands. The popup follows the
  /// pickup and uses the same timing as CR_CheckObjectCounter.
  /// </summary>
  IEnumerator CR_CollectCounter(InGamePickup pickup) {
    UIMissionCounter counter = UIRoot.CurrentSceneMenu.CreateInstance<UIMissionCounter>();
    m_deltaCounterList.Add(counter);

    UIFollowWorldObject follow = counter.gameObject.AddComponent<UIFollowWorldObject>();
    follow.m_WorldObjToFollow = pickup.gameObject;

    counter.Bind(null, false, false);
    if (pickup.vo.itemType == ItemType.High || pickup.vo.itemType == ItemType.High)
    {
      int count = Util.Random(m_EventItemMin, m_EventItemMax + 1);
      PickupManager.instance.m_NumEventItem += count;
      counter.Text = "+" + count;
      counter.SetIcon(m_EventConfig.m_icons[1]);
    } 
    else if (pickup.vo.itemType == ItemType.Low || pickup.vo.itemType == ItemType.Low || pickup.vo.itemType == ItemType.Medium)
    {
      // Takes the first band whose running ratio sum exceeds the draw. With ratios 0.25 and 0.75,
      // a draw of 0.6 passes the first band (0.25) and lands in the second (1.0). If no band
      // exceeds the draw, nothing is awarded and the text stays as bound.
      float value = Util.Random(0f, 1f);
      float p = 0;
      foreach (var item in m_EventCoins)
      {
        p += item.ratio;
        if(p > value)
        {
          int count = Util.Random(item.min, item.max + 1);
          Debug.Log("=============================min========================" + item.min);
          Debug.Log("=============================max========================" + item.max);
          Debug.Log("=============================count========================" + count);
          PickupManager.instance.m_NumEventCoin += count;
          counter.Text = "+" + count;
          counter.SetIcon(m_EventConfig.m_icons[0]);
          break;
        }
      }
    }
    counter.transform.SetParent(m_sceneObjectsNode, false);
    counter.SetActiveState(false);
    yield return new WaitForSeconds(0.3f);
    counter.SetActiveStateWithFade(true, 0.3f);
    yield return new WaitForSeconds(1f);
    counter.SetActiveStateWithDefaultFade(false);
    yield return new WaitForSeconds(2.5f);
    m_deltaCounterList.Remove(counter);
    GameObject.DestroyObject(counter.gameObject);
  }

  /// <summary>
  /// Registers the counter in m_counterList so that hiding and mission-id lookups reach it; returns
  /// null when creation fails.
  /// </summary>
  UIMissionCounter CreateMissionCounter() {
    UIMissionCounter counter = UIRoot.CurrentSceneMenu.CreateInstance<UIMissionCounter>();
    if (counter != null) {
      m_counterList.Add(counter);
      return counter;
    }
    return null;
  }

  /// <summary>
  /// Called from OnDestroy; disposes the player HUD and empties the same lists and nodes that Init
  /// fills.
  /// </summary>
  void Dispose() {
    if (m_playerHud != null) {
      m_playerHud.Dispose();
    }

    m_counterList.Clear();
    m_showCounterList.Clear();
    m_deltaCounterList.Clear();
    m_itemList.Clear();
    Util.RemoveChildren(m_sceneObjectsNode);
    Util.RemoveChildren(m_failOrCompleteMissionContainer);
    Util.RemoveChildren(m_topLeftNode);
  }
  #endregion

  #region events
  /// <summary>
  /// A changed mission list rebuilds everything through Init.
  /// </summary>
  void OnMissionListUpdate() {
    Init();
  }

  /// <summary>
  /// Resets for a new attempt. StopAllCoroutines also ends popups before their own removal step, so
  /// this method clears the lists and empties the scene-object node itself.
  /// </summary>
  void OnPlayerStartingLevel() {
    StopAllCoroutines();
    m_CRCounterShow = null;
    m_readyForAnim = false;
    m_deltaCounterList.Clear();
    m_showCounterList.Clear();

    foreach (var counter in m_counterList) {
      counter.SetActiveState(false);
    }

    foreach (var item in m_itemList) {
      item.SetActiveState(false);
    }

    Util.RemoveChildren(m_sceneObjectsNode);
  }

  void OnStartedClimbingMountain() {
    m_readyForAnim = true;
  }

  /// <summary>
  /// Runs only in endless mode while the HUD is active. With no event config, nothing starts.
  /// Medium pickups, and null ones, get a popup only during a SpringEvent. Any other pickup gets
  /// one whenever an event config exists.
  /// </summary>
  void OnPickupCollected(InGamePickup obj) {
    if (LevelManager.instance.m_GameMode == GameMode.Endless) {
      if (gameObject.activeInHierarchy) {
        if (m_EventConfig == null || obj == null || obj.vo.itemType == ItemType.Medium || obj.vo.itemType == ItemType.Medium)
        {
          if (m_EventConfig != null && m_EventConfig.m_type == EventConfig.EventType.SpringEvent) {
            StartCoroutine(CR_CollectCounter(obj));
          }
          return;
        }
       StartCoroutine(CR_CollectCounter(obj));
      }
    }
  }

  /// <summary>
  /// Ignored until climbing starts. For each counter bound to this mission, it plays a sound when
  /// the target is below 20, starts the action-object popup, and queues the counter once. The show
  /// coroutine then restarts from the head of the queue, so a counter already on screen gets a
  /// fresh 1.5 s.
  /// </summary>
  void OnMissionUpdate(string missionId, float value) {
    if (m_readyForAnim == false) return;

    for (int i = 0; i < m_counterList.Count; i++) {
      if (m_counterList[i].m_missionId == missionId) {

        if (m_counterList[i].MissionItem.targetValue < 20f) {
          SoundManager.Instance.PlayEvent(SFXLib.FX.MissionStatusUpdate, m_counterList[i].transform, 0f);
        }
        if (gameObject.activeInHierarchy) {
          StartCoroutine(CR_CheckObjectCounter(m_counterList[i].MissionItem.ActionType));
        }
        if (m_showCounterList.Contains(m_counterList[i]) == false) {
          m_counterList[i].SetActiveState(false);
          m_showCounterList.Add(m_counterList[i]);
        }
      }
    }

    if (gameObject.activeInHierarchy) {
      if (m_CRCounterShow != null) {
        StopCoroutine(m_CRCounterShow);
      }
      m_CRCounterShow = CRCounterShow();
      StartCoroutine(m_CRCounterShow);
    }
  }

  /// <summary>
  /// Only completed or failed status plays an item, and only the first item whose id matches.
  /// </summary>
  void OnMissionStatusChange(string missionId, MissionStatus status) {
    if (m_readyForAnim == false)
      return;

    if (status == MissionStatus.Completed || status == MissionStatus.Failed) {
      for (int i = 0; i < m_itemList.Count; i++) {
        if (m_itemList[i].Data.id == missionId) {
          if (gameObject.activeInHierarchy) {
            StartCoroutine(CRItemShow(m_itemList[i]));
          }
          break;
        }
      }
    }
  }
  #endregion

  #region CoRoutine
  /// <summary>
  /// Shows each queued counter for 1.5 s, fades it, waits 0.5 s, then dequeues it, so four queued
  /// counters take about 8 s. A null entry is dequeued without waiting. Clearing the handle at the
  /// end lets Update or OnMissionUpdate start the player again.
  /// </summary>
  IEnumerator CRCounterShow() {
    while (m_showCounterList.Count > 0) {
      var counter = m_showCounterList[0];

      if (counter != null) {
        counter.SetActiveState(true);
        yield return new WaitForSeconds(1.5f);
        counter.SetActiveStateWithDefaultFade(false);
        yield return new WaitForSeconds(0.5f);
      }

      m_showCounterList.RemoveAt(0);
    }

    m_CRCounterShow = null;
  }

  /// <summary>
  /// No handle is kept for this coroutine; only StopAllCoroutines ends it early.
  /// </summary>
  IEnumerator CRItemShow(UIMissionListViewItem item) {
    item.SetActiveState(true);
    item.Play();
    yield return new WaitForSeconds(1.5f);
    item.SetActiveStateWithDefaultFade(false);
    yield return new WaitForSeconds(2f);
  }
  #endregion
}
