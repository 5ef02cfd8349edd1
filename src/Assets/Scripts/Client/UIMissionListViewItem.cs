using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// One challenge mission in a list: its description with its progress. On the level HUD one is shown when its
// mission is completed or failed, and Play marks that moment: the new progress, a pop and the mission sound.
public class UIMissionListViewItem : UIGroup {
  [SerializeField]
  Text m_TextDesc;

  UserMissionItem m_data;

  public UserMissionItem Data {
    get { return m_data; }
  }

  // lastValue: show the progress the mission had before its last change (a mission about to be shown moving on).
  public void Init(UserMissionItem data, bool lastValue) {
    m_data = data;
    name = "Mission_" + data.id;
    m_TextDesc.text = data.GetFormatedDesc(lastValue ? data.lastValue : -1f);
    transform.localScale = Vector3.one;
  }

  public void Play() {
    m_TextDesc.text = m_data.GetFormatedDesc();

    transform.localScale = Vector3.one;
    DOTween.Sequence()
      .Append(transform.DOScale(1.2f, 0.15f))
      .Append(transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack));

    string sound = m_data.Status == MissionStatus.Failed ? SFXLib.FX.MissionFailed : SFXLib.FX.MissionComplete;
    SoundManager.Instance.PlayOneShotSound(sound, transform);
  }
}
