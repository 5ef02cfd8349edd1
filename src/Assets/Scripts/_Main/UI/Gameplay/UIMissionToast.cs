/*
 * Shows one short on-screen toast per mission progress update. Each update from GlobalEvents is
 * looked up among the challenge and story missions and queued as a text snapshot. A single
 * coroutine then fades the UIGroup in and out for each queued entry in turn. The queue and any
 * toast in progress are dropped when a level starts.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMissionToast : MonoBehaviour
{
    /// <summary>
    /// Set in Start. It is cleared on destroy only if it still points to this object, so a newer
    /// toast is not unset.
    /// </summary>
    private static UIMissionToast _isntance;
    private UIGroup m_grouop;
    private float m_displayDration;

    private List<MissioinInfoData> m_infoBuffer;
    private bool m_isOnInfoDisplay;

    [SerializeField] private Text m_infoText;
    [SerializeField] private Image m_checkMarkIcon;

    public static UIMissionToast Instance { get { return _isntance; } }

    void Start()
    {
        _isntance = this;

        m_grouop = gameObject.GetComponent<UIGroup>();
        m_displayDration = 1.5f;
        m_isOnInfoDisplay = false;

        m_infoBuffer = new List<MissioinInfoData>();

        m_checkMarkIcon.gameObject.SetActive(false);

        GlobalEvents.OnMissionUpdate += OnMissinoUpdate;
        GlobalEvents.OnPlayerStartingLevel += OnPlayerStartingLevel;
    }

    void OnDestroy()
    {
        if (_isntance == this)
        {
            _isntance = null;
        }

        GlobalEvents.OnMissionUpdate -= OnMissinoUpdate;
        GlobalEvents.OnPlayerStartingLevel -= OnPlayerStartingLevel;
    }

    private void OnMissinoUpdate(string missionId, float value)
    {
        Debug.LogFormat("----------Toast: OnMissinoUpdate----------");

        if (m_infoBuffer == null)
        {
            m_infoBuffer = new List<MissioinInfoData>();
        }

        // Challenge missions are searched first, then story missions. An unknown id queues nothing
        // but can still start the display loop.
        var item = P_MissionManager.GetCurrentChallengeMissions()?.Find(m => m.id == missionId) ?? P_MissionManager.GetAllStoryMissions()?.Find(m => m.id == missionId);
        if (item != null)
        {
            m_infoBuffer.Add(MissioinInfoData.GetInfoData(item));
        }

        // The flag keeps a second coroutine from starting. Updates that arrive during display are
        // picked up by the running loop.
        if (!m_isOnInfoDisplay)
        {
            StartDisplayInfo();
        }
    }

    private void OnPlayerStartingLevel()
    {
        StopDisplayInfo();

        if(m_infoBuffer != null)
        {
            m_infoBuffer.Clear();
        }
    }

    public void StartDisplayInfo()
    {
        m_isOnInfoDisplay = true;
        // Started by name so that StopCoroutine with the same name can stop it.
        StartCoroutine("OnDisplayingInfo");
    }

    public void StopDisplayInfo()
    {
        m_isOnInfoDisplay = false;
        StopCoroutine("OnDisplayingInfo");
    }

    private IEnumerator OnDisplayingInfo()
    {
        if (m_infoBuffer == null)
        {
            m_infoBuffer = new List<MissioinInfoData>();
        }

        while (m_infoBuffer.Count > 0)
        {
            var t = m_displayDration;

            // Shortens each toast while more are waiting, from 1.5 seconds to 0.75.
            if(m_infoBuffer.Count > 1)
            {
                t *= 0.5f;
            }

            var data = m_infoBuffer[0];

            if (m_infoText != null)
            {
                m_infoText.text = data.m_info;
            }

            if (m_checkMarkIcon != null)
            {
                m_checkMarkIcon.gameObject.SetActive(data.m_isComplete);
            }

            // Removed before the first wait, so entries added during display are queued behind it.
            m_infoBuffer.RemoveAt(0);

            if (m_grouop != null)
            {
                m_grouop.SetActiveStateWithDefaultFade(true);
            }

            yield return new WaitForSeconds(t);

            if (m_grouop != null)
            {
                m_grouop.SetActiveStateWithDefaultFade(false);
            }

            yield return new WaitForSeconds(0.5f);
        }

        // Clears the flag, so the next update starts a new loop.
        StopDisplayInfo();
    }

    private class MissioinInfoData
    {
        public string m_id;
        public string m_info;
        public bool m_isComplete;

        /// <summary>
        /// Captures the text and completion state now, so later changes to the mission do not alter
        /// a queued toast. Only Completed shows the check mark, not Balanced or Failed.
        /// </summary>
        public static MissioinInfoData GetInfoData(UserMissionItem item)
        {
            return new MissioinInfoData()
            {
                m_id = item.id,
                m_info = item.GetRuntimeInfo(),
                m_isComplete = item.Status == MissionStatus.Completed
            };
        }
    }
}
