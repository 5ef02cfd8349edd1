/*
 * Builds the pre-level gadget picker and its rewarded-ad free-gadget offer. InitSubMenu resolves
 * the level id, fills in the failure count and level name, and picks one recommended gadget. It
 * then instantiates a UIGadgetItem for each gadget config entry into a fixed anchor slot,
 * disabling or hiding it by tutorial unlocks and level rules. It then decides which ad panel
 * (watch-ad, cooldown, select, got) to show, or hides them all under certain tutorial conditions
 * or without rewarded ads. Update runs the cooldown countdown while m_cd is set, and OnAdComplete,
 * OnSelectGadget and ButtonPlay step through the grant using the ReadyToGetFreeGadget flag that
 * UIGadgetItem also reads.
 */
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIChooseGadgetsScreen : UIGroupSubMenu
{
    [SerializeField] private Text m_TextPlayedTimes;
    [SerializeField] private Localize m_TextLevelName;

    [SerializeField] private Transform[] m_Anchors;
    [SerializeField] private UIGadgetItem m_PrefabGadgetItem;

    [SerializeField] private GameObject m_WatchAD;
    [SerializeField] private GameObject m_SelectGadget;
    [SerializeField] private Transform m_finger;

    [SerializeField] private GameObject m_GotGadget;
    [SerializeField] private GameObject m_GotGadgetCD;
    [SerializeField] private Text m_cdText;

    private string m_levelId;

    /// <summary>
    /// Maps each gadget type to the index of its anchor in m_Anchors. Every type in the gadget
    /// config needs an entry, because the dictionary indexer throws for a missing key.
    /// </summary>
    private Dictionary<GadgetType, int> m_GadgetIndexMap = new Dictionary<GadgetType, int>
    {
        { GadgetType.Radar, 0},
        { GadgetType.ThrusterPack, 4},
        { GadgetType.HazardRepulsorUnit, 2 },
        { GadgetType.InflatingZorbBall, 1 },
        { GadgetType.ExtraGripHook, 3 }

    };
    /// <summary>
    /// Set while the cooldown panel is showing, so that Update refreshes the countdown text each
    /// frame.
    /// </summary>
    private bool m_cd = false;
    private List<UIGadgetItem> m_GadgetList;
    

    protected override void InitSubMenu(object param)
    {
        // With no parameter the current scene id is used; otherwise the parameter's string form
        // becomes the level id.
        if (param == null)
        {
            m_levelId = Util.GetCurrentSceneId();
        }
        else
        {
            m_levelId = param.ToString();
        }

        LevelData levelData = P_GameManager.instance.m_GameData.GetLevelData(m_levelId);

        // These defaults apply when no level data exists: every gadget counts as useful, Radar
        // becomes the recommendation, and no gadget is disabled by level rules.
        bool hasGrenade = true;
        bool hasTouchHook = true;
        bool hasPickupToCollect = true;
        bool isLocked = false;
        List<GadgetType> disableGadgets = null;
        if (levelData != null)
        {
            disableGadgets = levelData.Config().UnavailableGadgets();

            if (levelData.m_NumTimesFailed <= 0)
            {
                m_TextPlayedTimes.gameObject.SetActive(false);
            }
            else
            {
                m_TextPlayedTimes.gameObject.SetActive(true);
                m_TextPlayedTimes.text = string.Format(ScriptLocalization.Get("Level_Dead"), levelData.m_NumTimesFailed);
            }
            m_TextLevelName.SetTerm(levelData.Config().descKey);

            List<LevelElementType> elementtypes = levelData.Config().ExistedElements;

            // Grenade-type hazards are goats, mountain cats or dynamite. The touch-hook flag adds
            // waterfalls on top of those.
            hasGrenade = elementtypes.Contains(LevelElementType.Goat)
                    || elementtypes.Contains(LevelElementType.Mountaincat)
                    || elementtypes.Contains(LevelElementType.Dynamite);

            hasTouchHook = hasGrenade || elementtypes.Contains(LevelElementType.Waterfall);

            hasPickupToCollect = !levelData.IsAllPickupCollected();
        }

        GadgetType RecommendGadget = GadgetType.Unknown;
        // Radar is recommended whenever pickups remain. Otherwise one gadget is drawn uniformly
        // from a list of two to four. For example, with no grenade hazards but a waterfall, the
        // list is ZorbBall, ThrusterPack, ExtraGripHook, and Random.Range(0, 3) picks index 0, 1
        // or 2.
        if (hasPickupToCollect)
        {
            RecommendGadget = GadgetType.Radar;
        }
        else
        {
            List<GadgetType> randomGadgets = new List<GadgetType>();
            randomGadgets.Add(GadgetType.InflatingZorbBall);
            randomGadgets.Add(GadgetType.ThrusterPack);
            if (hasGrenade) randomGadgets.Add(GadgetType.HazardRepulsorUnit);
            if (hasTouchHook) randomGadgets.Add(GadgetType.ExtraGripHook);

            RecommendGadget = randomGadgets[UnityEngine.Random.Range(0, randomGadgets.Count)];
        }

        m_GadgetList = new List<UIGadgetItem>();
        for (int i = 0; i < Global.GadgetConfig.gadgets.Count; ++i)
        {
            GadgetConfigItem config = Global.GadgetConfig.gadgets[i];
            int index = m_GadgetIndexMap[config.type];

            // An anchor index past the end of the array stops the whole loop, so later config
            // entries get no item.
            if (index >= m_Anchors.Length)
            {
                Debug.LogWarning("Too much gadget config items?");
                break;
            }

            // Remove old gadget item inside the anchor
            m_Anchors[index].RemoveChildren();

            UIGadgetItem item = Instantiate(m_PrefabGadgetItem);
            item.transform.SetParent(m_Anchors[index], false);

            bool unlocked = TutorialManager.Instance == null || TutorialManager.Instance.IsGadgetSlotUnlock(config.type);

            UserGadget gadget = P_GadgetManager.GetGadgetByType(config.type);
            // Without a user gadget for the type, the loop moves on before Init, and that item is
            // not added to m_GadgetList.
            if (gadget == null) continue;

            // Equipped state is reset each time the screen is built; Init then re-equips the
            // gadget only when it has extra count.
            gadget.Equiped = false;

            item.Init(gadget);


            // Gadgets listed as unavailable in the level config are disabled regardless of unlock
            // state.
            isLocked = (disableGadgets != null && disableGadgets.Contains(config.type));

            // Each known type registers a tutorial target on its background under its own name.
            // Besides the lock and level rules, HazardRepulsorUnit is also disabled without
            // grenade hazards, and Radar is disabled once all pickups are collected. The
            // touch-hook flag affects only the recommendation.
            switch (config.type)
            {
                case GadgetType.ExtraGripHook:
                    {
                        TutorialObject to = item.m_Background.gameObject.AddComponent<TutorialObject>();
                        to.m_TutorialIndexs = new string[] { "ExtraGripHook" };
                        to.RegistObject();
                        item.SetDisable((!unlocked || isLocked));
                        break;
                    }
                case GadgetType.HazardRepulsorUnit:
                    {
                        TutorialObject to = item.m_Background.gameObject.AddComponent<TutorialObject>();
                        to.m_TutorialIndexs = new string[] { "HazardRepulsorUnit" };
                        to.RegistObject();
                        item.SetDisable((!unlocked || !hasGrenade || isLocked));
                        break;
                    }
                case GadgetType.Radar:
                    {
                        TutorialObject to = item.m_Background.gameObject.AddComponent<TutorialObject>();
                        to.m_TutorialIndexs = new string[] { "Radar" };
                        to.RegistObject();
                        item.SetDisable((!unlocked || !hasPickupToCollect || isLocked));
                        break;
                    }
                case GadgetType.InflatingZorbBall:
                    {
                        TutorialObject to = item.m_Background.gameObject.AddComponent<TutorialObject>();
                        to.m_TutorialIndexs = new string[] { "InflatingZorbBall" };
                        to.RegistObject();
                        item.SetDisable((!unlocked || isLocked));
                        break;
                    }
                case GadgetType.ThrusterPack:
                    {
                        TutorialObject to = item.m_Background.gameObject.AddComponent<TutorialObject>();
                        to.m_TutorialIndexs = new string[] { "ThrusterPack" };
                        to.RegistObject();
                        item.SetDisable((!unlocked || isLocked));
                        break;
                    }
                default:
                    {
                        item.SetDisable(!unlocked);
                        break;
                    }
            }
            

            // Slots the tutorial has not unlocked are hidden entirely, not just greyed.
            item.gameObject.SetActive(unlocked);

            item.SetRecommended(config.type == RecommendGadget);

            m_GadgetList.Add(item);
        }

        // Each early return below hides every ad panel but keeps the gadget items already built.
        // The offer is withheld until the forced guide ends and a given level is completed, and
        // also for certain pairs of tutorial step and current level.
        if (!TutorialManager.Instance.IsForceGuideEnd())
        {
            HideGadgetFreeOnTutorial();
            return;
        }
        LevelData curData = P_GameManager.instance.m_GameData.GetLevelData("100201");
        if (curData == null || curData.m_Status != LevelStatus.Completed)
        {
            HideGadgetFreeOnTutorial();
            return;
        }

        if (TutorialManager.Instance.CurrentStepId == 22)
        {
            if (LevelManager.CurrentLevelId == "100204" || LevelManager.CurrentLevelId == "100207")
            {
                HideGadgetFreeOnTutorial();
                return;
            }
        }

        if (TutorialManager.Instance.CurrentStepId == 24 && LevelManager.CurrentLevelId == "100303")
        {
            HideGadgetFreeOnTutorial();
            return;
        }

        if (TutorialManager.Instance.CurrentStepId == 26 && LevelManager.CurrentLevelId == "100308")
        {
            HideGadgetFreeOnTutorial();
            return;
        }
        // All four panels start hidden, so only the branches below decide which one appears.
        m_WatchAD.SetActive(false);
        m_GotGadget.SetActive(false);
        m_GotGadgetCD.SetActive(false);
        m_SelectGadget.SetActive(false);


        DateTime lastTime;
        // If the current time falls on a later calendar day than the last free-gadget time, the ad
        // count resets to zero and the timer is refreshed before availability is checked. An
        // unparseable value skips the reset.
        bool ret = DateTime.TryParse(P_GameManager.instance.m_GameData.m_LastGadgetFreeTimeData, out lastTime);
        if (ret)
        {
            if (DateTime.Compare(DateTime.Now, lastTime) > 0)
            {
                if (DateTime.Now.Date != lastTime.Date)
                {
                    P_GadgetManager.Instance.GadgetByAdCount = 0;
                    LiveOpsManager.Instance.UpdateTimer(TimerType.GadgetByAD);
                }
            }
        }

        // The watch-ad button pulses by scaling to 1.2 over 0.8 seconds, looping back and forth
        // without end. When the timer is not available, the cooldown panel shows instead and m_cd
        // lets Update count it down.
        if (P_TimerManager.IsTimerAvailabled(TimerType.GadgetByAD) && P_AdManager.AreRewardedAdsAvailable)
        {
            P_AnalyticsManager.VideoADShow(AnalyticeVideoType.GadgetFree);
            m_WatchAD.SetActive(true);
            m_GotGadgetCD.SetActive(false);
            var tweenscale = m_WatchAD.transform.DOScale(1.2f, 0.8f);
            tweenscale.SetAutoKill(true);
            tweenscale.SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            m_GotGadgetCD.SetActive(true);
            m_WatchAD.SetActive(false);
            m_cd = true;
        }
        // No rewarded ads overrides both branches above: every panel is hidden and the countdown
        // is stopped.
        if (!P_AdManager.AreRewardedAdsAvailable)
        {
            m_cd = false;
            m_WatchAD.SetActive(false);
            m_GotGadget.SetActive(false);
            m_GotGadgetCD.SetActive(false);
            m_SelectGadget.SetActive(false);
        }
        

    }
    void Update()
    {
        // Once the remaining time reaches zero or less, the cooldown panel is swapped for the
        // watch-ad button and m_cd is cleared, so the swap happens once.
        if (m_cd)
        {
            int time = P_TimerManager.TimerLeftTime(TimerType.GadgetByAD);
            m_cdText.text = P_TimerManager.GetButtonFormatTimer(time, true);
            if (time <= 0)
            {
                m_cd = false;
                m_GotGadgetCD.SetActive(false);
                m_WatchAD.SetActive(true);
            }
        }
    }


    public void ButtonWatchAD()
    {
        P_AnalyticsManager.instance.CustomEvent("AdsForGadgetFree");
        P_AnalyticsManager.VideoADClick(AnalyticeVideoType.GadgetFree);
        // OnAdComplete receives the ad result.
        P_AdManager.instance.AttemptToPlayAd(OnAdComplete, AdType.GadgetFree);

    }

    private void OnAdComplete(AdResult result)
    {
        // Only a finished ad grants anything; other results leave the screen unchanged. The grant
        // sets the flag that UIGadgetItem.ButtonSelect checks and hides the count and add controls
        // on every item. It also moves the finger to local y 15 and back in a 0.3-second loop,
        // then increments the ad count and restarts the GadgetByAD timer.
        if (result == AdResult.Finished)
        {
            P_AnalyticsManager.instance.CustomEvent("AdsForGadgetFreeSuccess");
            P_GadgetManager.Instance.ReadyToGetFreeGadget = true;
            m_WatchAD.SetActive(false);
            m_GotGadget.SetActive(false);
            m_GotGadgetCD.SetActive(false);
            m_SelectGadget.SetActive(true);
            foreach (UIGadgetItem gadget in m_GadgetList)
            {
                gadget.SetFreeCountActive(true);
            }
            var tweenposy = m_finger.DOLocalMoveY(15, 0.3f);
            tweenposy.SetAutoKill(false);
            tweenposy.SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            P_GadgetManager.Instance.GadgetByAdCount++;
            LiveOpsManager.Instance.UpdateTimer(TimerType.GadgetByAD);
            P_TimerManager.StartTimer(TimerType.GadgetByAD);
        }
    }

    public void OnSelectGadget()
    {
        // A full refresh of each item brings back the count or add control that
        // SetFreeCountActive(true) hid.
        m_WatchAD.SetActive(false);
        m_GotGadgetCD.SetActive(false);
        m_GotGadget.SetActive(true);
        m_SelectGadget.SetActive(false);
        foreach (var gadget in m_GadgetList)
        {
            gadget.RefreshDisplay(true);
        }
    }

    public void ButtonPlay()
    {
        // A grant not yet spent on a gadget is dropped when leaving for the game start screen.
        if (P_GadgetManager.Instance.ReadyToGetFreeGadget)
        {
            P_GadgetManager.Instance.ReadyToGetFreeGadget = false;
        }

        ButtonClose();
        UIRoot.ShowSubMenu<UIGameStart>();
    }

    public void HideGadgetFreeOnTutorial()
    {
        m_WatchAD.SetActive(false);
        m_GotGadgetCD.SetActive(false);
        m_GotGadget.SetActive(false);
        m_SelectGadget.SetActive(false);
    }
}
