/*
 * Shows the map screen's seasonal event badge: a counter group with the collected count, and a
 * side group with the date range and decorative animations. Awake hides both groups and subscribes
 * to global menu events, and OnDestroy removes those subscriptions. Start loads the event config
 * and deactivates the group when the config is missing or switched off; otherwise it shows both
 * groups and calls Refresh. Sub-menu and menu-close events then toggle the groups, and clearing
 * sub-menus runs Refresh again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEvent : UIGroup
{
    [SerializeField]
    GameObject m_UIGroupCounter;
    [SerializeField]
    GameObject m_UIGroupSide;
    [SerializeField]
    Text m_TextCounter;
    [SerializeField]
    Image m_ImageActivity;
    [SerializeField]
    Text m_TextDate;

    EventConfigItem m_eventConfig;

    protected override void Awake()
    {
        base.Awake();

        m_UIGroupCounter.SetActive(false);
        m_UIGroupSide.SetActive(false);

        // Each handler subscribed here is removed in OnDestroy, so the static events keep no
        // reference to a destroyed object.
        GlobalEvents.OnSubMenuShown += OnSubMenuShown;
        GlobalEvents.OnMenuClose += OnMenuClose;
        GlobalEvents.OnSubMenuCleard += OnSubMenuCleard;
    }

    protected override void Start()
    {
        base.Start();

        m_eventConfig = Global.EventConfig.GetCurrentEven();
        m_eventConfig = Global.EventConfig.GetEvent(EventConfig.EventType.SpringEvent);

        if (m_eventConfig == null || !m_eventConfig.Switch)
        {
            SetActiveState(false);
            return;
        }
        
        m_UIGroupCounter.SetActive(true);
        m_UIGroupSide.SetActive(true);

        this.Refresh();
        
    }

    void OnDestroy()
    {
        GlobalEvents.OnSubMenuShown -= OnSubMenuShown;
        GlobalEvents.OnMenuClose -= OnMenuClose;
        GlobalEvents.OnSubMenuCleard -= OnSubMenuCleard;
    }

    public void Refresh()
    {
        if (m_eventConfig == null)
            return;

        // Both festival types read the "collect" data value; any other type shows 0.
        int count = 0;
        switch (m_eventConfig.m_type)
        {
            case EventConfig.EventType.None:
                break;
            case EventConfig.EventType.SprintFestival:
                count = m_eventConfig.GetDataValue<int>("collect");
                break;
            case EventConfig.EventType.SpringEvent:
                count = m_eventConfig.GetDataValue<int>("collect");
                break;
            default:
                break;
        }
        m_TextCounter.text = string.Empty + count;

        // Month and day are zero-padded to two digits. For example, a start of 5 March and an end
        // of 20 April gives "03.05 - 04.20".
        m_TextDate.text = string.Format("{0:00}.{1:00} - {2:00}.{3:00}", m_eventConfig.Start.Month, m_eventConfig.Start.Day, m_eventConfig.End.Month, m_eventConfig.End.Day);

        if (m_eventConfig != null)
        {
            // For a finished or expired event, each Animation, including those on inactive
            // children, is rewound to time 0 of its clip, sampled so that pose is applied, and
            // stopped; every particle object is hidden. Only a running SprintFestival replays the
            // animations and shows the particles.
            if (m_eventConfig.IsFinish || !m_eventConfig.TimeAwailable())
            {
                foreach (Animation ani in m_UIGroupSide.GetComponentsInChildren<Animation>(true))
                {
                    ani[ani.clip.name].time = 0;
                    ani.Sample();
                    ani.Stop();
                }

                foreach (ParticleSystem particle in m_UIGroupSide.GetComponentsInChildren<ParticleSystem>(true))
                {
                    particle.gameObject.SetActive(false);
                }
            }
            else
            {
                switch (m_eventConfig.m_type)
                {
                    case EventConfig.EventType.None:
                        break;
                    case EventConfig.EventType.SprintFestival:
                        foreach (Animation ani in m_UIGroupSide.GetComponentsInChildren<Animation>(true))
                        {
                            ani.Play();
                        }

                        foreach (ParticleSystem particle in m_UIGroupSide.GetComponentsInChildren<ParticleSystem>(true))
                        {
                            particle.gameObject.SetActive(true);
                        }
                        break;
                    case EventConfig.EventType.SpringEvent:
                        break;
                    default:
                        break;
                }
            }
        }
    }

    public void ButtonOpenEvent()
    {
        m_eventConfig = Global.EventConfig.GetCurrentEven();
        m_eventConfig = Global.EventConfig.GetEvent(EventConfig.EventType.SpringEvent);
        switch (m_eventConfig.m_type)
        {
            case EventConfig.EventType.SprintFestival:
                UIRoot.ShowSubMenu<UISprintFestival>();
                P_AnalyticsManager.instance.CustomEvent("ButtonOpenEvent");
                P_AnalyticsManager.instance.FestivalRewardEvent("clickEventIcon");
                break;
            case EventConfig.EventType.SpringEvent:
                P_AnalyticsManager.SpringEventClick();
                UIRoot.ShowSubMenu<UISpringEvent>();
                break;
            default:
                break;
        }
        
    }

    void OnSubMenuShown(UIGroupSubMenu obj)
    {
        // Any sub-menu hides the side group. The share panel also hides the counter, which
        // reappears only on the menu-close event.
        m_UIGroupSide.SetActive(false);
        if (obj is UIMapScreenSharePanel)
        {
            m_UIGroupCounter.SetActive(false);
        }
    }

    void OnMenuClose()
    {
        m_UIGroupCounter.SetActive(true);
    }

    void OnSubMenuCleard()
    {
        // The side group comes back when sub-menus are cleared, and Refresh resets its animations
        // for the current event state.
        m_UIGroupSide.SetActive(true);
        Refresh();
    }

    public static void DebugAddEventItem()
    {
        // Adds 10 to the current event's collected count, then refreshes the first UIEvent found
        // under the current scene menu, inactive ones included.
        EventConfigItem eventConfig = Global.EventConfig.GetCurrentEven();
        if (eventConfig != null && eventConfig.Switch)
        {
            int count = eventConfig.GetDataValue<int>("collect");
            eventConfig.SetDataValue("collect", count + 10);

            UIEvent uiEvent = UIRoot.CurrentSceneMenu.transform.GetComponentInChildren<UIEvent>(true);
            if (uiEvent != null)
            {
                uiEvent.Refresh();
            }
        }
    }
}
