/*
 * Drives the map screen's row of feature buttons and their alert badges. Start calls Reflush once.
 * Reflush shows or hides the shop, daily-login and gift buttons from tutorial unlock state, the
 * community button and its badge from CommunityManager, and the shop badge from the saved
 * first-shop-open date. Update then calls OnDaliyLoginCDUpdate every frame, which takes over the
 * daily badge that Reflush turns off. ButtonStore rewrites the saved date that Reflush reads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIGroupMapScreenButtons : UIGroup
{

    [SerializeField] GameObject m_ButtonCommunity;
    [SerializeField] GameObject m_ButtonShop;
    [SerializeField] GameObject m_ButtonDailyLogin;
    [SerializeField] GameObject m_ButtonGift;

    [SerializeField] GameObject m_AlertCommunity;
    [SerializeField] GameObject m_AlertShop;
    [SerializeField] GameObject m_AlertDaily;
    [SerializeField] Text m_DailyTextCD;
    [SerializeField] GameObject m_AlertGift;

    protected override void Start()
    {
        base.Start();
        Reflush();
    }

    public void Reflush()
    {
        if (TutorialManager.Instance.IsShopUnlock())
        {
            m_ButtonShop.SetActive(true);
        }
        else
        {
            m_ButtonShop.SetActive(false);
        }

        if (TutorialManager.Instance.IsDailyLoginUnlock())
        {
            m_ButtonDailyLogin.SetActive(true);
        }
        else
        {
            m_ButtonDailyLogin.SetActive(false);
        }

        if (TutorialManager.Instance.IsGiftUnlock())
        {
            m_ButtonGift.SetActive(true);
        }
        else
        {
            m_ButtonGift.SetActive(false);
        }


        m_ButtonCommunity.SetActive(CommunityManager.IsEnabled());
        m_AlertCommunity.SetActive(CommunityManager.HasMessage());

        DateTime lastTime;
        // The shop badge shows only when the saved string parses, the current time is later than
        // it, and the calendar day differs. For example, a date saved yesterday turns the badge
        // on, and a date saved today turns it off. An empty or unparseable value hides the badge.
        bool ret = DateTime.TryParse(P_GameManager.instance.m_GameData.m_FirstOpenShopEveryDay, out lastTime);
        if (ret)
        {
            if (DateTime.Compare(DateTime.Now, lastTime) > 0)
            {
                if (DateTime.Now.Date != lastTime.Date)
                {
                    m_AlertShop.SetActive(true);
                }
                else
                {
                    m_AlertShop.SetActive(false);
                }
            }
            else
            {
                m_AlertShop.SetActive(false);
            }
        }
        else
        {
            m_AlertShop.SetActive(false);
        }
        
        // Reflush clears both badges. When m_DailyTextCD is assigned, the per-frame countdown
        // update turns the daily badge back on once the timer runs out.
        m_AlertDaily.SetActive(false);
        m_AlertGift.SetActive(false);
    }

    void Update()
    {
        OnDaliyLoginCDUpdate();
    }

    public void ButtonDailyLogin()
    {
        P_AnalyticsManager.ButtonClick("behavior.contribution.Icon");
        UIRoot.ShowSubMenu<UIDailyLoginScreen>();
    }

    public void ButtonStore()
    {
        P_AnalyticsManager.ButtonClick("behavior.shop.CartButton");
        // Stamping today's date keeps the badge hidden on later Reflush calls until the calendar
        // day changes.
        m_AlertShop.SetActive(false);
        P_GameManager.instance.m_GameData.m_FirstOpenShopEveryDay = DateTime.Now.ToShortDateString();
        UIRoot.ShowSubMenu<UICollectionScreen>(CollectionTabPanelState.Package);
    }

    public void ButtonCommunity()
    {
        P_AnalyticsManager.instance.CustomEvent("ButtonKT");
        P_AnalyticsManager.ButtonClick("behavior.mainPage.KT");

        // The menu-close event is raised before the community view opens.
        GlobalEvents.OnMenuClose();
        CommunityManager.ShowCommunity();
    }

    public void ButtonSetting()
    {
        UIRoot.ShowSubMenu<UISettingsMenuScreen>();
    }

    public void ButtonGift()
    {
        P_AnalyticsManager.ButtonClick("behavior.shop.Gift");
        UIRoot.ShowSubMenu<UICollectionScreen>(CollectionTabPanelState.Gift);
    }

    //每日一發CD 倒數計時
    public void OnDaliyLoginCDUpdate()
    {
        // With no countdown text assigned, the daily badge stays as Reflush left it. A positive
        // remaining time shows the formatted countdown and hides the badge; zero or less hides the
        // countdown and shows the badge.
        if (m_DailyTextCD != null)
        {
            int time = P_TimerManager.TimerLeftTime(TimerType.DailyBonus);
            if (time > 0)
            {
                m_AlertDaily.SetActive(false);
                m_DailyTextCD.gameObject.SetActive(true);
                m_DailyTextCD.text = P_TimerManager.GetButtonFormatTimer(time, false);
            }
            else
            {
                m_AlertDaily.SetActive(true);
                m_DailyTextCD.gameObject.SetActive(false);
            }
        }
    }
}
