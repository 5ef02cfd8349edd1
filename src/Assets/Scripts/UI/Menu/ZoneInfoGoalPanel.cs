using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

// The goal popup that floats over a peak on the world map (it follows the peak with the UIFollowWorldObject beside
// it): the peak's name and its goal, the story missions of the zone done out of all of them (a zone is completed
// when they all are).
[RequireComponent(typeof(UIFollowWorldObject))]
public class ZoneInfoGoalPanel : MonoBehaviour
{
	[SerializeField]
	private Localize m_TextZoneName;

	[SerializeField]
	private Text m_TextGoal;

	public void InitialisePanel(string zoneId)
	{
		name = "ZoneInfoGoalPanel_" + zoneId;

		ZoneData zoneData = P_GameManager.instance.m_GameData.GetZoneData(zoneId);
		m_TextZoneName.SetTerm(zoneData.m_ZoneName);

		List<UserMissionItem> storyMissions = P_MissionManager.GetStoryMission(zoneId);
		int done = 0;
		foreach (UserMissionItem mission in storyMissions)
		{
			if (mission.Status == MissionStatus.Completed || mission.Status == MissionStatus.Balanced)
			{
				done++;
			}
		}
		m_TextGoal.text = string.Format("{0}/{1}", done, storyMissions.Count);
	}
}
