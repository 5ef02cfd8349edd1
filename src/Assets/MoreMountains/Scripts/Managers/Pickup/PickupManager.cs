using System.Collections.Generic;

/// <summary>
/// The level's pickups as the level end screens read them. PickupAssetManager holds the pickups of the level;
/// this is a view over them, plus the spring event counters the mission HUD adds to during the climb.
/// </summary>
public class PickupManager
{
	private static PickupManager _instance;

	public static PickupManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new PickupManager();
			}
			return _instance;
		}
	}

	// Event items and event coins collected during this level (spring event).
	public int m_NumEventItem;
	public int m_NumEventCoin;

	private PickupManager()
	{
		LevelManager.OnLevelLoaded += HandleEventLevelLoaded;
	}

	private void HandleEventLevelLoaded()
	{
		m_NumEventItem = 0;
		m_NumEventCoin = 0;
	}

	/// <summary>
	/// The pickups of the level by place (the index is the level data's pickup index; null where the level holds none).
	/// </summary>
	public InGamePickup[] m_LevelPickups
	{
		get
		{
			InGamePickup[] levelPickups = new InGamePickup[3];
			List<InGamePickup> pickups = PickupAssetManager.InGamePickups;
			if (pickups != null)
			{
				foreach (InGamePickup pickup in pickups)
				{
					levelPickups[(int)pickup.GetComponent<PickupLinear>().GetPickupType()] = pickup;
				}
			}
			return levelPickups;
		}
	}

	/// <summary>
	/// Normal level: how many of the level's pickups are collected now, the ones collected in earlier plays included.
	/// Endless level: how many pickups this climb collected.
	/// </summary>
	public int m_NumLevelPickupsCollectedEver
	{
		get
		{
			if (PickupAssetManager.Instance != null && PickupAssetManager.Instance.EndlessVO != null)
			{
				return PickupAssetManager.Instance.EndlessVO.CollectedCount;
			}

			int count = 0;
			foreach (InGamePickup pickup in m_LevelPickups)
			{
				if (pickup != null && pickup.m_PickupState == PickupState.Collected)
				{
					count++;
				}
			}
			return count;
		}
	}
}
