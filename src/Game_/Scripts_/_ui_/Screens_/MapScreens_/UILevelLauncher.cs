/*
 * Drives the bottom launcher on the map. It swaps between the zone info panel and the level info
 * panel as zones are selected, opened and closed, and fills a tip area with the zone's story
 * missions. Zone selection builds the mission items once, then re-initialises them each time,
 * marking the item whose mission just completed so that opening the zone can animate it. The
 * handlers set flags (story missions done, all levels done, search level selected, fade-in) that
 * RefreshTip reads to decide tip visibility, tip height and whether the level name shows. Every
 * handler and the menu-size event end in RefreshTip.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

//~~~~~~~~~~

public class UILevelLauncher : UIGroup
{
	//---------

	[SerializeField] UIZoneInfo m_UIGroupZoneInfoPanel;
	[SerializeField] UILevelInfo m_UIGroupLevelInfoPanel;

	[SerializeField] UIGroup m_UIGroupTipAll;
	[SerializeField] UIGroup m_UIGroupLockedTip;
	[SerializeField] UIGroup m_UIGroupUnlockedTip;
	[SerializeField] UIGroup m_UIGroupFinishTip;
	[SerializeField] UIStoryMissionItem m_PrefabStoryMissionItem;
	/// <summary>
	/// Item for the just-completed mission. It is set during zone selection, animated by
	/// OnZoneOpened and stopped by OnZoneClosed.
	/// </summary>
	UIStoryMissionItem m_AnimStoryMissionItem;
	[SerializeField] Animation m_AnimMission;

	/// <summary>
	/// Built on the first unlocked-zone selection and reused afterwards, so its size is fixed from
	/// then on.
	/// </summary>
	List<UIStoryMissionItem> m_listStoryMissionItem;

	[SerializeField] UIGroup m_UIGroupLevelName;
	[SerializeField] Localize m_TextLevelName;

    bool m_isStoryMissionCompleted;
    bool m_isSelectSearchLevel;
    bool m_isAllLevelCompleted;

    /// <summary>
    /// While true, RefreshTip keeps the whole tip hidden. FadeIn sets it and only a zone selection
    /// clears it.
    /// </summary>
    bool m_isFadeIn;

	/// <summary>
	/// Base local Y for the tip, and the launcher height when no level panel is shown.
	/// </summary>
	[SerializeField] float m_defaultHeight = 156f;
	float m_transTime = 0.3f;

	//-----------
	
	protected override void Start()
	{
		base.Start();

		GlobalEvents.OnZoneSelected += OnZoneSelected;
		GlobalEvents.OnZoneOpened += OnZoneOpened;
		GlobalEvents.OnLevelSelect += OnLevelSelect;
		GlobalEvents.OnLevelAnimationSelect += OnLevelAnimationSelect;
		GlobalEvents.OnZoneClosed += OnZoneClosed;
		GlobalEvents.OnMenuSizeChanged += OnMenuSizeChanged;

		m_UIGroupZoneInfoPanel.SetActiveState(true);
		m_UIGroupLevelInfoPanel.SetActiveState(false);

		// Fires the size event once so listeners, including this class's RefreshTip, lay out from
		// the initial panel state.
		GlobalEvents.OnMenuSizeChanged();
	}

	//-------------------

	void OnDestroy()
	{
		GlobalEvents.OnZoneSelected -= OnZoneSelected;
		GlobalEvents.OnZoneOpened -= OnZoneOpened;
		GlobalEvents.OnLevelSelect -= OnLevelSelect;
		GlobalEvents.OnLevelAnimationSelect -= OnLevelAnimationSelect;
		GlobalEvents.OnZoneClosed -= OnZoneClosed;
		GlobalEvents.OnMenuSizeChanged -= OnMenuSizeChanged;
	}

    //--------

    public void FadeIn()
    {
		RectTransform myRectTransform = transform as RectTransform;
        m_UIGroupTipAll.SetActiveState(false);
        // Starts 300 units below its anchor and slides up over one second, snapping to whole
        // pixels.
        myRectTransform.anchoredPosition = new Vector2(0, -300);
        myRectTransform.DOAnchorPosY(0, 1.0f, true);
        m_isFadeIn = true;
    }

	//----------

	void OnZoneSelected(string zoneId)
	{
		// Cleared before the empty-id check, so even an empty selection lets the next refresh show
		// the tip again.
		m_isFadeIn = false;
		if (string.IsNullOrEmpty(zoneId))
		{
			return;
		}

		// Selecting a zone while one is open returns to the zone info panel.
		if (m_UIGroupLevelInfoPanel.m_GroupActive)
		{
			m_UIGroupZoneInfoPanel.SetActiveStateWithDefaultFade(true);
			m_UIGroupLevelInfoPanel.SetActiveState(false);
		}

		m_AnimStoryMissionItem = null;
		m_AnimMission.gameObject.SetActive(false);

		var zoneData = P_GameManager.instance.m_GameData.GetZoneData(zoneId);

		if (zoneData.m_ShowNewMission)
		{
			m_AnimMission.gameObject.SetActive(true);
			m_AnimMission.Play();
		}
		
		m_UIGroupUnlockedTip.SetActiveState(false);
		m_UIGroupLockedTip.SetActiveState(false);
		m_UIGroupFinishTip.SetActiveState(false);

		List<UserMissionItem> incompleteMissions = P_MissionManager.GetUncompleteStoryMission(zoneId);

		// True when no story missions are unfinished, including when the manager returns null.
		m_isStoryMissionCompleted = incompleteMissions == null || !(incompleteMissions.Count > 0);

		switch (zoneData.m_Status)
		{
			case ZoneStatus.Locked:
			case ZoneStatus.Inaccessible:
				m_UIGroupLockedTip.SetActiveStateWithDefaultFade(true);
				break;
			default:
				if (zoneData.m_ShowComplete)
				{
					m_UIGroupFinishTip.SetActiveStateWithDefaultFade(true);
				}
				else
				{
					m_UIGroupUnlockedTip.SetActiveStateWithDefaultFade(true);

					if (m_listStoryMissionItem == null)
					{
						m_listStoryMissionItem = new List<UIStoryMissionItem>();
						for (int i = 0; i < Global.MissionConfig.activeStoryCount; i++)
						{
							var newMissionItem = Instantiate(m_PrefabStoryMissionItem);
							newMissionItem.transform.SetParent(m_UIGroupUnlockedTip.transform, false);

							m_listStoryMissionItem.Add(newMissionItem);
						}
					}

					var storyMissions = P_MissionManager.GetStoryMission(zoneId);
					// Fills only as many items as both lists allow. Extra missions beyond the slot
					// count are not shown, and items past the mission count are not
					// re-initialised.
					for (int i = 0; i < Mathf.Min(storyMissions.Count, m_listStoryMissionItem.Count); i++)
					{
						// Only in a completed zone whose completion hasn't been shown yet does the
						// item for the last completed mission get the animated init. That item is
						// kept for OnZoneOpened.
						if (zoneData.m_Status == ZoneStatus.Completed && !zoneData.m_ShowComplete && storyMissions[i].id == zoneData.m_LastCompleteMissionId)
						{
							m_listStoryMissionItem[i].Init(storyMissions[i], true);
							m_AnimStoryMissionItem = m_listStoryMissionItem[i];
						}
						else m_listStoryMissionItem[i].Init(storyMissions[i], false);
					}
				}

				break;
		}

		RefreshTip();
	}

	//-------

	void OnZoneOpened(string zoneId)
	{
		m_AnimMission.gameObject.SetActive(false);

		m_UIGroupZoneInfoPanel.SetActiveState(false);
		m_UIGroupLevelInfoPanel.SetActiveStateWithDefaultFade(true);

		ZoneData zoneData = P_GameManager.instance.m_GameData.GetZoneData(zoneId);
		
		// Opening the zone consumes its new-mission badge.
		zoneData.m_ShowNewMission = false;//for open

		// Every zone sorted before the opened one is marked as having shown completion.
		// OnZoneSelected then gives those zones the finish tip.
		foreach (ZoneData item in P_GameManager.instance.m_GameData.m_Zones.Values)
		{
			if (item.Config.sortIndex < zoneData.Config.sortIndex)
			{
				item.m_ShowComplete = true;
			}
		}

        m_isAllLevelCompleted = zoneData != null && zoneData.IsAllLevelCompleted();

        // On the first open of a completed zone, completion is marked as shown and a save is
        // requested. The stored item plays its completion animation, followed by the new-mission
        // animation.
        if (zoneData.m_Status == ZoneStatus.Completed && !zoneData.m_ShowComplete)
        {
            zoneData.m_ShowComplete = true;

			if (m_AnimStoryMissionItem != null)
			{
				m_AnimStoryMissionItem.PlayCompleteAni(() => {
					m_AnimMission.gameObject.SetActive(true);
		            m_AnimMission.Play();
				});
			}

            P_GameManager.instance.SaveAllDataRequest();
        }

		GlobalEvents.OnMenuSizeChanged();
	}

    //--------

    void OnLevelSelect(string levelId)
    {
		m_AnimMission.gameObject.SetActive(false);
		LevelData levelData = P_GameManager.GetLevelData(levelId);
		// A locked level with a coin cost counts as a search level, and RefreshTip hides the level
		// name for it.
		m_isSelectSearchLevel = levelData.m_Status == LevelStatus.Locked && levelData.Config().requireCoinCount > 0;

		m_TextLevelName.SetTerm(levelData.Config().descKey);

		RefreshTip();
    }

	/// <summary>
	/// Updates only the level name, without touching tips or the mission animation.
	/// </summary>
	void OnLevelAnimationSelect(string levelId)
	{
		LevelData levelData = P_GameManager.GetLevelData(levelId);

		m_TextLevelName.SetTerm(levelData.Config().descKey);
	}

	//-------------

	void OnZoneClosed()
	{
        m_isSelectSearchLevel = false;
		m_AnimMission.gameObject.SetActive(false);
		// Closing while a completion animation is pending stops it and swaps the unlocked tip for
		// the finish tip.
		if (m_AnimStoryMissionItem != null) {
			m_AnimStoryMissionItem.StopCompleteAni();
			m_AnimStoryMissionItem = null;
			m_UIGroupUnlockedTip.SetActiveState(false);
			m_UIGroupFinishTip.SetActiveStateWithDefaultFade(true);
		}

		m_UIGroupZoneInfoPanel.SetActiveStateWithDefaultFade(true);
		m_UIGroupLevelInfoPanel.SetActiveState(false);
		GlobalEvents.OnMenuSizeChanged();
	}

    //--------

    public void PlayNewMissionAni()
    {
        m_AnimMission.gameObject.SetActive(true);
    }

	//-------

	public float GetHeight()
	{
		// Example: default 156 plus a mission-info offset of 80 gives 236, which is raised to the
		// 280 floor. With no level panel the result is just 156.
		float height = m_defaultHeight;

		if (m_UIGroupLevelInfoPanel.m_GroupActive)
		{
			height += m_UIGroupLevelInfoPanel.GetOffsetHeight();
			
			if (height < 280)
			{
				height = 280;
			}
		}

		return height;
	}

	void OnMenuSizeChanged()
	{
		RefreshTip();
	}

    void RefreshTip()
    {
        if (m_isFadeIn)
        {
            m_UIGroupTipAll.SetActiveState(false);
            return;
        }

		float height = m_defaultHeight;

		bool showTip = true;
        if (m_UIGroupLevelInfoPanel.m_GroupActive)
        {
			// A pending completion animation keeps the tip visible. Otherwise the tip shows only
			// when every level is done, story missions remain and mission info is collapsed.
			if (m_AnimStoryMissionItem != null)
			{
				showTip = true;
			}
			else showTip = m_isAllLevelCompleted && !m_isStoryMissionCompleted && !m_UIGroupLevelInfoPanel.IsExpand();

			// Expanded mission info pins the tip at the default height. Collapsed, it sits at the
			// launcher height from GetHeight.
			height = m_UIGroupLevelInfoPanel.IsExpand() ? m_defaultHeight : GetHeight();
        }
        else
        {
			showTip = true;
        }

		// Fades only when the state changes, so repeated refreshes don't restart the fade. The
		// move below runs on every refresh.
		if (showTip && !m_UIGroupTipAll.m_GroupActive)
		{
			m_UIGroupTipAll.SetActiveStateWithFade(true, m_transTime);
		}
		else if (!showTip && m_UIGroupTipAll.m_GroupActive)
		{
			m_UIGroupTipAll.SetActiveStateWithFade(false, m_transTime);
		}

		m_UIGroupTipAll.transform.DOLocalMoveY(height, m_transTime, true);

		// The level name shows only when the level panel is open, mission info is collapsed and
		// the selected level is not a search level.
		bool showLevelName = m_UIGroupLevelInfoPanel.m_GroupActive && !m_UIGroupLevelInfoPanel.IsExpand() && !m_isSelectSearchLevel;
		if (showLevelName != m_UIGroupLevelName.m_GroupActive)
		{
			m_UIGroupLevelName.SetActiveStateWithFade(showLevelName, 0.2f);
		}
	}

	public void ShowTip()
	{
		m_UIGroupTipAll.SetActiveState(true);
	}
}
