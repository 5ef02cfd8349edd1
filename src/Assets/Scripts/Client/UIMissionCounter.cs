using UnityEngine;
using UnityEngine.UI;

// A small counter on the level HUD. Bound to a challenge mission it shows the mission's progress: its description
// with the progress (the top-left counters, refreshed each time they are shown) or its value alone (the time or
// the metres beside the player, refreshed on every update of the mission). Bound to no mission it shows what it is
// given, such as the "+1" that pops up where a mission counted.
public class UIMissionCounter : UIGroup {
  [SerializeField]
  Text m_Text;
  [SerializeField]
  Image m_Icon;

  public string m_missionId;

  bool m_realtime;
  bool m_showDescription;

  public UserMissionItem MissionItem { get; private set; }

  public string Text {
    set { m_Text.text = value; }
  }

  // realtime: follow every update of the mission; showDescription: the description with the progress, or the
  // progress value alone.
  public void Bind(UserMissionItem item, bool realtime, bool showDescription) {
    MissionItem = item;
    m_missionId = item != null ? item.id : null;
    m_realtime = realtime;
    m_showDescription = showDescription;
    Refresh();
  }

  public void SetIcon(Sprite sprite) {
    m_Icon.sprite = sprite;
  }

  protected override void Awake() {
    base.Awake();
    GlobalEvents.OnMissionUpdate += OnMissionUpdate;
  }

  protected override void OnEnable() {
    base.OnEnable();
    Refresh();
  }

  // MissionHud shows a counter again while it is still up when its mission moves on.
  public override void SetActiveState(bool switchOn) {
    base.SetActiveState(switchOn);
    Refresh();
  }

  void OnDestroy() {
    GlobalEvents.OnMissionUpdate -= OnMissionUpdate;
  }

  void OnMissionUpdate(string missionId, float value) {
    if (m_realtime && missionId == m_missionId) {
      Refresh();
    }
  }

  void Refresh() {
    if (MissionItem == null) {
      return;
    }
    Text = m_showDescription ? MissionItem.GetFormatedDesc() : MissionItem.GetFormatedValue();
  }
}
