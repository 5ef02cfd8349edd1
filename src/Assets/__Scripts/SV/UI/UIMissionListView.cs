using System.Collections.Generic;
using UnityEngine;

// The list of the challenge missions that can be completed in the current level, with their progress, on the
// game start menu. It fills itself when it starts; Init fills it again each time the menu is shown.
public class UIMissionListView : MonoBehaviour
{
    private List<UIMissionListViewItem> m_items = new List<UIMissionListViewItem>();

    private void Start()
    {
        Init();
    }

    // set parent and adjust child position
    public void SetParent(Transform t)
    {
        transform.SetParent(t);
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
    }

    public void Init()
    {
        foreach (UIMissionListViewItem item in m_items)
        {
            Destroy(item.gameObject);
        }
        m_items.Clear();

        List<UserMissionItem> missions = P_MissionManager.GetCurrentChallengeMissions();
        if (missions == null)
        {
            return;
        }

        for (int i = 0; i < missions.Count; i++)
        {
            UserMissionItem mission = missions[i];
            if (!mission.Config.CanComplete(LevelManager.CurrentLevelId))
            {
                continue;
            }

            UIMissionListViewItem item = UIRoot.CurrentSceneMenu.CreateInstance<UIMissionListViewItem>(transform);
            item.Init(mission, false);
            item.SetActiveState(true);
            m_items.Add(item);
        }
    }
}
