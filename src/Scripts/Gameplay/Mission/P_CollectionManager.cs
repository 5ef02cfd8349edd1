using System.Collections.Generic;

/// <summary>
/// Answers which survivors (members) and survivor groups have been rescued, from the levels' saved pickups,
/// and which groups the last level played completed (checked each time the main menu is entered).
/// </summary>
public class P_CollectionManager
{
	private static P_CollectionManager _instance;

	public static P_CollectionManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new P_CollectionManager();
			}
			return _instance;
		}
	}

	private List<string> m_completeGroups;

	private List<string> m_lastLevelCompleteGroups = new List<string>();

	/// <summary>
	/// Groups completed since the main menu was entered the time before (by the level played in between).
	/// </summary>
	public List<string> LastLevelCompleteGroups
	{
		get
		{
			return m_lastLevelCompleteGroups;
		}
	}

	private P_CollectionManager()
	{
		m_completeGroups = GetCompleteGroups();
		GlobalEvents.OnEnteringMainMenu += OnEnteringMainMenu;
	}

	private void OnEnteringMainMenu()
	{
		List<string> completeGroups = GetCompleteGroups();
		m_lastLevelCompleteGroups = new List<string>();
		foreach (string groupId in completeGroups)
		{
			if (!m_completeGroups.Contains(groupId))
			{
				m_lastLevelCompleteGroups.Add(groupId);
			}
		}
		m_completeGroups = completeGroups;
	}

	private static List<string> GetCompleteGroups()
	{
		List<string> groups = new List<string>();
		if (P_GameManager.instance == null || P_GameManager.instance.m_GameData == null || Global.MemberConfig == null)
		{
			return groups;
		}

		foreach (MemberConfigItem member in Global.MemberConfig.members)
		{
			if (!groups.Contains(member.m_group_id) && IsMemberGroupCollected(member.m_group_id))
			{
				groups.Add(member.m_group_id);
			}
		}
		return groups;
	}

	/// <summary>
	/// True when every member of the group has been rescued.
	/// </summary>
	public static bool IsMemberGroupCollected(string groupId)
	{
		List<MemberConfigItem> members = Global.MemberConfig.FindItemsByGroupId(groupId);
		if (members.Count == 0)
		{
			return false;
		}

		GameData gameData = P_GameManager.instance.m_GameData;
		foreach (MemberConfigItem member in members)
		{
			if (!IsMemberCollected(member, gameData))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// A member is rescued when the pickup at its position in its level is saved as collected.
	/// </summary>
	public static bool IsMemberCollected(MemberConfigItem member, GameData gameData)
	{
		if (gameData == null)
		{
			return false;
		}

		LevelData levelData = gameData.GetLevelData(member.m_level_id);
		return levelData != null && levelData.IsPickupCollected(member.m_level_pos - 1);
	}
}
