/*
 * Builds mission counters that sit around the player. Init, which MissionHud calls, moves this
 * object under the mission HUD, points its follower component at the player, empties the four
 * containers and creates counters for the challenge missions that can be completed in this level.
 * Operation missions go to the right container and Time missions go to the top one; other catalogs
 * get no counter here. Dispose empties the same containers.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerHud : MonoBehaviour {
  MissionHud m_missionHud;

  [SerializeField] UIMissionCounter m_PrefabMissionCounter;
  [SerializeField] Transform m_TopContainer;
  [SerializeField] Transform m_BottomContainer;
  [SerializeField] Transform m_LeftContainer;
  [SerializeField] Transform m_RightContainer;
  List<UIMissionCounter> m_MissionCounters;
  int m_bindIndex;

  public void Init(MissionHud missionHud) {
    m_missionHud = missionHud;
    name = "PlayerHud";
    // SetParent keeps the world position by default, so the local scale and position are reset
    // afterwards to put this object at the parent's origin at unit scale.
    transform.SetParent(m_missionHud.transform);
    transform.localScale = Vector3.one;
    transform.localPosition = Vector3.zero;

    PlayerController player = GrappleInputManager.Instance.GetComponent<PlayerController>();
    UIFollowWorldObject follow = GetComponent<UIFollowWorldObject>();
    if (follow != null && player != null) {
      follow.m_WorldObjToFollow = player.gameObject;
    }

    // Created on the first Init and reused by later calls.
    if (m_MissionCounters == null) {
      m_MissionCounters = new List<UIMissionCounter>();
    }
    m_MissionCounters.Clear();

    Util.RemoveChildren(m_TopContainer);
    Util.RemoveChildren(m_BottomContainer);
    Util.RemoveChildren(m_LeftContainer);
    Util.RemoveChildren(m_RightContainer);

    CreateCounter();
    m_bindIndex = 0;
  }

  void CreateCounter() {
    List<UserMissionItem> items = P_MissionManager.GetCurrentChallengeMissions();
    if (items != null) {
      for (int i = 0; i < items.Count; i++) {
        UserMissionItem item = items[i];
        if (!item.Config.CanComplete(LevelManager.CurrentLevelId)) {
          continue;
        }

        // Catalogs other than Operation and Time fall through without a counter.
        switch (item.catalog) {
          case MissionCatalog.Operation:
            UIMissionCounter counter = UIMissionCounter.Instantiate(m_PrefabMissionCounter);
            counter.Bind(item, true, false);
            m_MissionCounters.Add(counter);
            counter.transform.SetParent(m_RightContainer, false);
            break;
          case MissionCatalog.Time:
            counter = UIMissionCounter.Instantiate(m_PrefabMissionCounter);
            counter.Bind(item, true, false);
            m_MissionCounters.Add(counter);
            counter.transform.SetParent(m_TopContainer, false);
            break;
        }
      }
    }
  }

  public void Dispose() {
    if (m_MissionCounters != null) {
      m_MissionCounters.Clear();
    }
    Util.RemoveChildren(m_TopContainer);
    Util.RemoveChildren(m_BottomContainer);
    Util.RemoveChildren(m_LeftContainer);
    Util.RemoveChildren(m_RightContainer);
  }
}
