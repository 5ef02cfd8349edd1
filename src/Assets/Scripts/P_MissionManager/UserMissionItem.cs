/*
 * Tracks one player's progress on a single mission: it copies its goal from a config item, listens
 * to static game events, and turns matching action events into progress. Progress lives in two
 * parts. currentValue is committed, and tempValue is gained in the current run but not yet kept.
 * Status moves from Running to Completed or Failed, and BalanceValue commits a completed mission
 * as Balanced. CleanUncompletedValue decides what survives a run. ToString and FromString save and
 * restore the state as a comma-separated record. Init subscribes to static events, so each
 * initialized instance stays attached until Dispose is called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

[Serializable]
public class UserMissionItem : IDisposable
{
    public string id;

    public MissionStatus Status { get; private set; }

    private MissionConfigItem m_config;
    public MissionConfigItem Config { get { return m_config; } }

    private MissionDifficultyLevel m_difficultyLevel;
    public MissionDifficultyLevel DifficultyLevel
    {
        get { return m_difficultyLevel; }
        set { SetDifficultyLevel(value); }
    }

    private bool m_requireEndless;

    public int rewardCoins { get; private set; }

    /// <summary>
    /// Committed progress. lastValue holds what currentValue was before the most recent non-zero
    /// merge in CombineTempValue.
    /// </summary>
    public float currentValue;
    public float lastValue;

    /// <summary>
    /// Progress shown to the player, committed plus pending. For example, currentValue 3 and
    /// tempValue 2 display as 5.
    /// </summary>
    public float DisplayValue { get { return currentValue + tempValue; } }

    /// <summary>
    /// Progress not yet committed. It is zeroed on level start, on a grapple reset in
    /// CheckUpdatable, and by SetDifficultyLevel.
    /// </summary>
    private float tempValue;
    public float targetValue;

    private ActionType m_actionType;
    public ActionType ActionType { get { return m_actionType; } }

    private MissionCatalog m_catalog;
    public MissionCatalog catalog { get { return m_catalog; } }

    private string m_requireZoneName;
    private string m_currentZoneId;
    /// <summary>
    /// Used only by GrabCollapsingSnowSequent missions. CheckUpdatable raises it on each grapple
    /// shot, and OnActionEvent lowers it after each counted action.
    /// </summary>
    private int m_shootCount;

    /// <summary>
    /// Whether the current level allows progress on this mission. It is recomputed on each level
    /// start and cleared by Dispose.
    /// </summary>
    private bool m_available = true;

    /// <summary>
    /// Leaves the item without config or listeners. FromString uses it and then calls Init itself.
    /// </summary>
    public UserMissionItem() { }

    /// <summary>
    /// An unknown id leaves the item uninitialized, with a null Config and no event subscriptions.
    /// </summary>
    public UserMissionItem(string id)
    {
        MissionConfigItem cfg = Global.GetMissionConfig(id);
        if (cfg != null)
        {
            Init(cfg);
        }
    }

    public UserMissionItem(MissionConfigItem cfg)
    {
        Init(cfg);
    }

    /// <summary>
    /// Init does not set a target or reward. Those come from assigning DifficultyLevel afterwards.
    /// The zone name is resolved here for the {m} placeholder in GetFormatedDesc.
    /// </summary>
    void Init(MissionConfigItem cfg)
    {
        if (cfg == null)
        {
            Debug.LogFormat("<color=red>==========  Mission Config Item is NULL !!! ==========</color>");
            return;
        }

        m_config = cfg;
        this.id = cfg.id;
        this.m_actionType = cfg.actionType;
        this.m_catalog = cfg.catalog;

        Status = MissionStatus.Running;
        var zoneItem = Global.ZoneConfig.GetZoneById(m_config.matchZoneId);
        if (zoneItem != null)
        {
            m_requireZoneName = zoneItem.name;
        }
        else
        {
            m_requireZoneName = null;
        }
        m_requireEndless = cfg.IsRequireEndless();
        m_shootCount = 0;

        AddListener();
    }

    /// <summary>
    /// Changing difficulty discards all progress. A level outside the three handled cases leaves
    /// targetValue and rewardCoins unchanged.
    /// </summary>
    void SetDifficultyLevel(MissionDifficultyLevel level)
    {
        m_difficultyLevel = level;

        currentValue = 0f;
        tempValue = 0f;

        switch (m_difficultyLevel)
        {
            case MissionDifficultyLevel.Easy:
                targetValue = Config.easyValue;
                rewardCoins = Config.easyReward;
                break;
            case MissionDifficultyLevel.Medium:
                targetValue = Config.mediumValue;
                rewardCoins = Config.mediumReward;
                break;
            case MissionDifficultyLevel.Hard:
                targetValue = Config.hardValue;
                rewardCoins = Config.hardReward;
                break;
        }
    }

    public void Dispose()
    {
        tempValue = 0f;
        currentValue = 0f;

        m_available = false;

        RemoveListener();
    }

    void AddListener()
    {
        LevelEnd.OnReachedEndOfLevelScreen += OnReachedEndOfLevelScreen;
        GlobalEvents.OnActionEvent += OnActionEvent;
        GlobalEvents.OnPlayerStartingLevel += OnPlayerStartingLevel;
        GlobalEvents.OnEnteringMainMenu += OnEnteringMainMenu;
    }

    void RemoveListener()
    {
        LevelEnd.OnReachedEndOfLevelScreen -= OnReachedEndOfLevelScreen;
        GlobalEvents.OnActionEvent -= OnActionEvent;
        GlobalEvents.OnEnteringMainMenu -= OnEnteringMainMenu;
        GlobalEvents.OnPlayerStartingLevel -= OnPlayerStartingLevel;
    }

    /// <summary>
    /// For limit_value missions, reaching the target fails them (see UpdateValue). Getting to the
    /// end-of-level screen while still Running is therefore what completes them.
    /// </summary>
    void OnReachedEndOfLevelScreen()
    {
        if (m_config.limit_value && Status == MissionStatus.Running)
        {
            Status = MissionStatus.Completed;
            GlobalEvents.OnMissionStatusChange(this.id, Status);
        }
    }

    /// <summary>
    /// Any uncommitted progress from the previous attempt is dropped here, and the UI is told the
    /// lower value.
    /// </summary>
    void OnPlayerStartingLevel()
    {
        // Check for current level if this mission can be completed
        m_available = true;

        LevelConfigItem currentLevelCfg = Util.GetCurrentLevelConfigItem();
        if (currentLevelCfg == null)
        {
            m_available = false;
        }
        else
        {
            m_currentZoneId = currentLevelCfg.zoneId;

            m_available = m_config.CanComplete(currentLevelCfg.id);
        }

        if (this.tempValue != 0)
        {
            tempValue = 0;
            GlobalEvents.OnMissionUpdate(id, DisplayValue);
        }
    }

    void OnEnteringMainMenu()
    {
        // With no current zone, GetFormatedDesc may omit the progress suffix for limit_value
        // missions.
        m_currentZoneId = null;
    }

    void OnActionEvent(ActionType action, float deltaValue)
    {
        if (CheckUpdatable(action))
        {
            UpdateValue(deltaValue);
            // For GrabCollapsingSnowSequent, a shot makes the count 1 and a counted grab brings it
            // back to 0. Take shot, grab, shot, shot: the fourth event sees count 1, resets
            // progress, then counts itself again.
            m_shootCount--;
        }
    }

    /// <summary>
    /// Returns true only when the action matches this mission's type, the mission is available and
    /// it is Running. Before that check it may reset progress as a side effect, even though the
    /// grapple action itself then returns false.
    /// </summary>
    private bool CheckUpdatable(ActionType action)
    {
        if (Status == MissionStatus.Running)
        {
            //Shoot Grapple refresh common failed mission
            var grappleFailedCond = false;
            // These mission types require an unbroken sequence, so firing the grapple breaks the
            // streak and wipes both committed and pending progress.
            switch (m_actionType)
            {
                case ActionType.FallingSpin:
                case ActionType.FallingCollision:
                case ActionType.FlyUpwards:
                case ActionType.FallingDown:
                case ActionType.HookWithGoat:
                case ActionType.BlewUpwards:
                    if (action == ActionType.ShootGrapple)
                    {
                        grappleFailedCond = true;
                    }
                    break;
                case ActionType.GrabCollapsingSnowSequent:
                    if (action == ActionType.ShootGrapple)
                    {
                        if (m_shootCount > 0)
                        {
                            grappleFailedCond = true;

                            m_shootCount = 0;
                        }

                        m_shootCount++;
                    }
                    break;
            }
            if (grappleFailedCond)
            {
                // The update event is raised only when there was progress to lose.
                if (currentValue != 0f || tempValue != 0f)
                {
                    currentValue = 0f;
                    tempValue = 0f;
                    GlobalEvents.OnMissionUpdate(id, DisplayValue);
                }
            }
        }

        if (m_actionType != action || !m_available || Status != MissionStatus.Running)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Adds the delta to pending progress. When DisplayValue reaches targetValue, a limit_value
    /// mission becomes Failed and others become Completed, and tempValue is trimmed so the display
    /// equals the target exactly. Example: current 3, temp 1, target 5, delta 2 gives temp 3 and
    /// display 6, which is then trimmed to temp 2 and display 5.
    /// </summary>
    private void UpdateValue(float deltaValue = 1)
    {
        this.tempValue += deltaValue;

        var isComplete = false;

        if (m_config.limit_value)
        {
            if (Status == MissionStatus.Running && DisplayValue >= targetValue)
            {
                isComplete = true;
                Status = MissionStatus.Failed;

                this.tempValue = targetValue - currentValue;
            }
        }
        else
        {
            if (Status == MissionStatus.Running && DisplayValue >= targetValue)
            {
                isComplete = true;
                Status = MissionStatus.Completed;

                this.tempValue = targetValue - currentValue;
            }
        }

        // Raised on every call, including FromString's zero-delta call.
        GlobalEvents.OnMissionUpdate(id, DisplayValue);

        if (isComplete)
        {
            GlobalEvents.OnMissionStatusChange(id, Status);
        }
    }

    /// <summary>
    /// Only a Completed mission can be balanced. It commits pending progress, marks the mission
    /// Balanced, records story completion on the zone or reports a completed challenge, then
    /// requests a save.
    /// </summary>
    public void BalanceValue()
    {
        if (Status != MissionStatus.Completed) { return; }

        // Add completed challenge to TD analytics
        if (this.m_config.type == MissionType.Challenge)
        {
            P_AnalyticsManager.instance.CustomEvent("CompleteMissionChallenge_" + m_config.id);
            P_AnalyticsManager.TDMissionCompleted(m_config.id);
        }

        CombineTempValue();

        Status = MissionStatus.Balanced;

        GlobalEvents.OnMissionStatusChange(id, Status);


        if (m_config.type == MissionType.Story)
        {
            var zoneData = P_GameManager.instance.m_GameData.GetZoneData(m_config.matchZoneId);

            if (zoneData != null)
            {
                zoneData.m_LastCompleteMissionId = m_config.id;
            }
        }
        else
        {
            // Raised after Status is Balanced, so this mission cannot count its own completion.
            // Running challenge-counting missions can.
            GlobalEvents.OnActionEvent(ActionType.CompleteChallenge, 1f);
        }

        P_GameManager.instance.SaveAllDataRequest();
    }

    /// <summary>
    /// Settles progress when a run ends. Balanced missions are pinned to their target. Completed
    /// missions either commit pending progress, or with clearTemp go back to Running if that
    /// completion relied on pending progress. All other states return to Running. Accumulative
    /// non-limit missions keep committed progress, and only commit pending progress when clearTemp
    /// is false. Other missions restart from zero. Pending progress is always cleared.
    /// </summary>
    public void CleanUncompletedValue(bool clearTemp)
    {
        switch (Status)
        {
            case MissionStatus.Balanced:
                currentValue = targetValue;
                break;
            case MissionStatus.Completed:
                if (!clearTemp)
                {
                    CombineTempValue();
                }
                else
                {
                    if (this.tempValue != 0)
                    {
                        Status = MissionStatus.Running;
                    }
                }
                break;
            default:
                Status = MissionStatus.Running;
                if (m_config.catalog == MissionCatalog.Accumulative && !m_config.limit_value)
                {
                    if (!clearTemp)
                    {
                        CombineTempValue();
                    }
                }
                else
                {
                    currentValue = 0;
                }
                break;
        }
        tempValue = 0;
    }

    void CombineTempValue()
    {
        // lastValue moves only when something is actually added, so it keeps the value from before
        // the last real change.
        if (this.tempValue != 0)
        {
            lastValue = currentValue;
        }
        currentValue += tempValue;
        tempValue = 0f;
    }

    /// <summary>
    /// Also used as the toast text in UIMissionToast.
    /// </summary>
    public string GetRuntimeInfo()
    {
        var info = string.Empty;

        info += "Mission[" + id + "] ";
        info += "Lv[" + m_difficultyLevel + "] ";
        info += "Catalog[" + m_config.catalog + "] ";
        info += "Count[" + DisplayValue + "/" + targetValue + "]";

        return info;
    }

    /// <summary>
    /// A negative override means use DisplayValue. Limit missions show what remains, so target 10
    /// with 3 done shows 7. The value is clamped to the range 0 to target and then formatted
    /// according to the catalog.
    /// </summary>
    public string GetFormatedValue(float overrideValue = -1f)
    {
        float value = overrideValue < 0 ? DisplayValue : overrideValue;

        if (m_config.limit_value)
        {
            value = targetValue - value;
        }

        if (value > targetValue)
        {
            value = targetValue;
        }
        else if (value < 0)
        {
            value = 0;
        }

        switch (Config.catalog)
        {
            case MissionCatalog.Time:
                return P_TimerManager.GetFormatTimer(value, false);
            case MissionCatalog.Operation:
                // Rounded up so that a partial metre still shows.
                return Mathf.CeilToInt(value).ToString() + Global.Translate("Hud_Metres");
            default:
                return string.Format("{0}/{1}", Mathf.RoundToInt(value), Mathf.RoundToInt(targetValue));

        }
    }

    public string GetFormatedDesc(float overrideValue = -1f)
    {
        if (m_config == null) { return "Unknown"; }

        // The description is looked up by mission id. A failed lookup gets the action type
        // appended so it can be identified.
        var desc = I2.Loc.ScriptLocalization.Get("Mission_Desc_" + m_config.id);
        if (desc == null || desc.Contains("Unknown"))
        {
            desc += "  [" + m_actionType + "]";
        }

        // time info with target value
        desc = desc.Replace("{v}", ((int)targetValue).ToString());

        if (m_requireZoneName != null)
        {
            // zone info with match zone name
            desc = desc.Replace("{m}", I2.Loc.ScriptLocalization.Get(m_requireZoneName));
        }

        // The progress suffix is left out only for a non-accumulative limit_value mission that has
        // no progress and is shown outside a level.
        if (this.DisplayValue > 0 || !m_config.limit_value || m_config.catalog == MissionCatalog.Accumulative || m_currentZoneId != null)
        {
            // (current/target)
            desc += " (" + GetFormatedValue(overrideValue) + ")";
        }

        return desc;
    }

    /// <summary>
    /// just for tutorial usage
    /// </summary>
    public void SetValueCompleted()
    {
        // This leaves the mission Completed rather than Balanced, so BalanceValue is still needed
        // to commit it.
        this.currentValue = targetValue;
        this.tempValue = 0;
        this.Status = MissionStatus.Completed;
    }

    /// <summary>
    /// Only Story missions
    /// Validate value by collected data
    /// </summary>
    public void Validate()
    {
        // Rebuilds a story mission's progress from saved level data in its zone instead of
        // trusting the stored value. A Completed mission is simply balanced.
        if (m_config.type != MissionType.Story)
        {
            return;
        }

        if (this.Status == MissionStatus.Completed)
        {
            BalanceValue();
            return;
        }

        // only story missions, running missions
        var validateCondition = false;
        switch (this.m_actionType)
        {
            //only these action types should be validated
            case global::ActionType.CollectItem:
            case global::ActionType.RescueSurvivor:
            case global::ActionType.RescueVIP:
            case global::ActionType.CompleteNewLevel:
            case global::ActionType.RescueSurvivorGroup:
                validateCondition = m_config.type == MissionType.Story && this.Status == MissionStatus.Running;
                break;
        }
        if (!validateCondition) { return; }

        var zone = P_GameManager.instance.m_GameData.GetZoneData(m_config.matchZoneId);
        if (zone == null) { return; }

        var validLevelList = new List<LevelData>();
        var hasEndless = false;
        var bonusProgress = 0;
        var normalProgress = 0;
        var completedLevel = 0;
        // Walks every saved level in the mission's zone, summing pickups by level type and
        // counting completed levels.
        foreach (var item in P_GameManager.instance.m_GameData.m_LevelDataDict.Values)
        {
            if (item != null && item.m_ZoneId == zone.m_ZoneId)
            {
                validLevelList.Add(item);
                switch (item.Config().leveltype)
                {
                    case LevelType.Normal:
                        normalProgress += item.GetNumPickupsCollected();
                        break;
                    case LevelType.Bonus:
                        bonusProgress += item.GetNumPickupsCollected();
                        break;
                    case LevelType.Endless:
                        hasEndless = true;
                        break;
                }

                if (item.m_Status == LevelStatus.Completed)
                {
                    completedLevel++;
                }
            }
        }

        switch (this.m_actionType)
        {
            case global::ActionType.CollectItem:
                // Only bonus-level pickups count. In a zone with an endless level the value can
                // only rise, so bonus 4 against current 6 keeps 6.
                if (!hasEndless || bonusProgress > currentValue)
                {
                    currentValue = bonusProgress;
                }
                break;
            case global::ActionType.RescueSurvivor:
                currentValue = normalProgress;
                break;
            case global::ActionType.RescueVIP:
                currentValue = 0;
                foreach (var data in validLevelList)
                {
                    foreach (var member in data.GetCollectedMembers())
                    {
                        if (member.IsVip)
                        {
                            currentValue++;
                        }
                    }
                }
                break;
            case global::ActionType.RescueSurvivorGroup:
                currentValue = 0;
                // Each group id is checked once, so several collected members of one group add at
                // most 1. The group counts only when P_CollectionManager reports it collected.
                var tempGroupdIdDic = new List<string>();
                foreach (var data in validLevelList)
                {
                    foreach (var member in data.GetCollectedMembers())
                    {
                        var groupId = member.m_group_id;
                        if (!tempGroupdIdDic.Contains(groupId))
                        {
                            if (P_CollectionManager.IsMemberGroupCollected(groupId))
                            {
                                currentValue++;
                            }
                            tempGroupdIdDic.Add(groupId);
                        }
                    }
                }
                break;
            case global::ActionType.CompleteNewLevel:
                currentValue = completedLevel;
                break;
        }
        tempValue = 0;

        // Reaching the target here completes and immediately balances the mission, which also
        // requests a save.
        if (currentValue >= targetValue)
        {
            Status = MissionStatus.Completed;
            BalanceValue();
        }
    }

    #region Model Data

    /// <summary>
    /// Fields are read by position in the order ToString writes them. Only "1" restores Balanced,
    /// and anything else becomes Running. Missing trailing fields keep their defaults. The method
    /// returns null when the id has no config.
    /// </summary>
    public static UserMissionItem FromString(string str)
    {
        //id / completed / level / current / target / lastValue
        var infos = str.Split(new char[] { ',' });
        var item = new UserMissionItem();
        for (int i = 0; i < infos.Length; i++)
        {
            switch (i)
            {
                case 0: //update id
                    item.id = infos[i];
                    // Init runs before the other fields are read. Once it succeeds, the item holds
                    // event subscriptions and needs Dispose.
                    item.Init(Global.MissionConfig.FindItemById(item.id));
                    if (item.Config == null) return null;
                    break;
                case 1:
                    item.Status = infos[i].Equals("1") ? MissionStatus.Balanced : MissionStatus.Running;
                    break;
                case 2:
                    int diff = 0;
                    if (!int.TryParse(infos[i], out diff))
                    {
                        // The setter zeroes currentValue and sets targetValue, so field 2 must
                        // come before fields 3 and 4, or it would overwrite them.
                        item.DifficultyLevel = MissionDifficultyLevel.Easy;
                    }
                    else
                    {
                        item.DifficultyLevel = (MissionDifficultyLevel)diff;
                    }
                    break;
                case 3:
                    if (!float.TryParse(infos[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out item.currentValue))
                    {
                        item.currentValue = 0;
                    }
                    break;
                case 4:
                    // A zero or unreadable target falls back to the config value for the restored
                    // difficulty.
                    if (!float.TryParse(infos[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out item.targetValue) || item.targetValue == 0)
                    {
                        switch (item.m_difficultyLevel)
                        {
                            case MissionDifficultyLevel.Easy:
                                item.targetValue = item.Config.easyValue;
                                break;
                            case MissionDifficultyLevel.Medium:
                                item.targetValue = item.Config.mediumValue;
                                break;
                            case MissionDifficultyLevel.Hard:
                                item.targetValue = item.Config.hardValue;
                                break;
                        }
                    }
                    break;
                case 5:
                    if (!float.TryParse(infos[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out item.lastValue))
                    {
                        item.lastValue = 0;
                    }
                    break;
            }
        }
        // Re-checks completion on the loaded numbers. A Running item already at its target becomes
        // Completed, or Failed for limit_value missions. The update event fires in every case.
        item.UpdateValue(0);

        return item;
    }

    /// <summary>
    /// Invariant culture keeps the decimal point readable by FromString in any locale. Completed
    /// and Failed are both saved as 0, so they reload as Running.
    /// </summary>
    public override string ToString()
    {
        string info = string.Empty;
        info += id + ",";

        info += (Status == MissionStatus.Balanced ? 1 : 0) + ",";

        info += (int)m_difficultyLevel + ",";

        info += currentValue.ToString(CultureInfo.InvariantCulture) + ",";

        info += targetValue.ToString(CultureInfo.InvariantCulture) + ",";

        info += lastValue.ToString(CultureInfo.InvariantCulture);

        return info;
    }

    #endregion
}
