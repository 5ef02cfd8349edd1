/*
 * Shows the panel for the selected map level. It picks one of three child groups from the level's
 * status: an info group for playable or completed levels, an unlock group with the coin cost when
 * the level can be unlocked, and a locked group otherwise. Selections arrive through the global
 * level-select and level-unlocked events. On enable it replays the map manager's current selection
 * so the panel is right after being hidden. The mission info height and expand state are read by
 * the launcher for its layout.
 */
using System;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

//~~~~~~~~~~

public class UILevelInfo : UIGroup
{
	//--------
	
	[SerializeField] Text m_TextUnlockCost;
	
	[SerializeField] UIGroup m_UIGroupLevelInfo;	
	[SerializeField] UIGroup m_UIGroupUnlock;
	[SerializeField] UIGroup m_UIGroupLocked;
	[SerializeField] Localize m_TextLockedText;
	
	[SerializeField] UIMissionInfo m_missionInfo;
	
	/// <summary>
	/// Group that is currently faded in. It is null until the first successful selection, so the
	/// first switch has nothing to hide.
	/// </summary>
	UIGroup m_currentGroup;

	string m_currentLevelId;
	/// <summary>
	/// Lets ButtonPlay send only one load request however often it is tapped. It is cleared on
	/// every new selection.
	/// </summary>
	bool m_PlayRequested;
		
	//--------
	
	protected override void Awake()
	{
		base.Awake();
		
		GlobalEvents.OnLevelSelect += OnLevelSelect;
		GlobalEvents.OnLevelUnlocked += OnLevelUnlocked;
		
		// Mission info is hidden only when a tutorial manager exists and says mountain missions
		// should not show yet. With no tutorial manager the group keeps its authored state.
		if(TutorialManager.Instance != null && !TutorialManager.Instance.IsMountainMissionShow())
		{
			m_missionInfo.SetActiveState(false);
		}

		m_UIGroupLevelInfo.SetActiveState(false);
		m_UIGroupUnlock.SetActiveState(false);
		m_UIGroupLocked.SetActiveState(false);
	}
	
	//----------
	
	protected override void OnEnable()
	{
		base.OnEnable();
		
		if (MapZoneManager.instance != null && MapZoneManager.instance.m_currentSelectedLevel != null)
		{
			OnLevelSelect(MapZoneManager.instance.m_currentSelectedLevel);
		}
	}

	//----------

	void OnDestroy()
	{
		GlobalEvents.OnLevelSelect -= OnLevelSelect;
		GlobalEvents.OnLevelUnlocked -= OnLevelUnlocked;
	}

	//----------

	void OnLevelSelect(string levelId)
	{
		m_currentLevelId = levelId;

		m_PlayRequested = false;

		LevelData levelData = P_GameManager.instance.m_GameData.GetLevelData(m_currentLevelId);

		if (levelData == null)
		{
			Debug.LogWarning("Could not find LevelData : " + m_currentLevelId);
			return;
		}

		// Kept so the fade runs only when the status maps to a different group. Reselecting a
		// level of the same kind leaves the visible group untouched.
		UIGroup prevGroup = m_currentGroup;

		switch (levelData.m_Status)
		{
			case LevelStatus.Locked:
			{
				if (levelData.Unlockable())
				{
					m_currentGroup = m_UIGroupUnlock;
					m_TextUnlockCost.text = levelData.Config().requireCoinCount.ToString();
				}
				else
				{
					m_currentGroup = m_UIGroupLocked;
					//GET LAST LEVEL NAME
					LevelConfigItem lastLevel = Global.LevelConfig.GetLevelById(levelData.Config().requireLevelId);
					// The endless wording is chosen only when the required level exists and is
					// endless. A missing required level falls back to the plain term.
					if (lastLevel == null || lastLevel.leveltype != LevelType.Endless) m_TextLockedText.SetTerm("Level_Uncompleted");
					else					m_TextLockedText.SetTerm("Level_Uncompleted_Endless");
				}

				break;
			}
			case LevelStatus.Playable:
			case LevelStatus.Completed:
			{
				m_currentGroup = m_UIGroupLevelInfo;
				break;
			}
		}

		if (prevGroup != m_currentGroup)
		{
			if (prevGroup != null)
			{
				prevGroup.SetActiveState(false);
			}

			m_currentGroup.SetActiveStateWithDefaultFade(true);
		}
	}

	//--------
	
	public float GetOffsetHeight()
	{
		if (m_missionInfo.m_GroupActive)
		{
			return m_missionInfo.GetHeight();
		}
		
		return 0.0f;
	}
		
	//----------
	
	public bool IsExpand()
	{
		if (m_missionInfo.m_GroupActive)
		{
			return m_missionInfo.IsExpand;
		}
		
		return false;
	}
	
	//---------
	
	

	//BUTTONS

	//---------

	public void ButtonPlay()
	{
		LevelData levelData = P_GameManager.instance.m_GameData.GetLevelData(m_currentLevelId);

		if (levelData.m_Status == LevelStatus.Playable || levelData.m_Status == LevelStatus.Completed)
		{
			if (!m_PlayRequested)
			{
				GlobalEvents.OnLoadLevelRequest(m_currentLevelId);
				m_PlayRequested = true;
			}
		}
		else
		{
			// For a locked level, play reselects the level so the panels refresh; no load is
			// requested.
			MapZoneManager.instance.SelectLevel(m_currentLevelId);
		}
	}

	//-------
	
	public void ButtonUnlock()
	{
		LevelData levelData = P_GameManager.instance.m_GameData.GetLevelData(m_currentLevelId);

		if (levelData == null)
		{
			return;
		}

		// Without enough credits the tap does nothing and no confirmation box opens.
		if (!P_EconomyManager.instance.HasEnoughCredits(levelData.Config().requireCoinCount))
		{
			return;
		}

		var unlockParam = new UIMessageBox.MessageParam
		{
			type = UIMessageBox.MessageType.UseCoin,
			count = levelData.Config().requireCoinCount,
			coinMessage = "Info_PurchaseConfirm_2",
			button1Callback = () =>
			{
				// Runs only when the player confirms in the message box. Reselecting afterwards
				// makes the panels re-read the level's status.
				levelData.Unlock();
				if (MapZoneManager.instance != null)
				MapZoneManager.instance.SelectLevel(levelData.m_LevelId);
					
				P_AnalyticsManager.instance.MiscEvent("UnlockExploreLevel",
					new System.Collections.Generic.Dictionary<string, object> { { "LevelName", levelData.m_LevelId } });

				P_AnalyticsManager.TDUnlockLevel(levelData);
			}
		};
		
		UIRoot.ShowSubMenu<UIMessageBox>(unlockParam, false);
			
	}

	//----------

	void OnLevelUnlocked(string levelId)
	{
		// An unlock of any level re-runs selection for that id, which also makes it this panel's
		// current level.
		OnLevelSelect(levelId);
	}
}
