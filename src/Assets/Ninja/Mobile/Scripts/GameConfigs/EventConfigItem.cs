/*
 * Describes one live event. Its switch, start, end and config string come from LiveOpsManager
 * parameters named after m_prefix. Per-player progress is a "key,value;key,value" string saved
 * through EventConfig under the same prefix and cached in m_stringData. GetDataValue loads that
 * cache lazily, SetDataValue rewrites and saves it whole, and a successful Update clears it so the
 * next read reloads it. Until Update parses both times, Start and End keep their default DateTime
 * values, so TimeAwailable and EventConfig.GetCurrentEven treat the event as inactive.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class EventConfigItem
{
    public EventConfig.EventType m_type;
    public string m_prefix;
    public string m_targetLevelId;

    [SerializeField]
    protected bool m_switch;
    [SerializeField]
    protected string m_start;
    [SerializeField]
    protected string m_end;
    [SerializeField]
    protected string m_config;
    [SerializeField]
    public Sprite[] m_icons;

    /// <summary>
    /// Null means not loaded yet; once loaded it holds this event's saved entry with the prefix
    /// removed.
    /// </summary>
    string m_stringData;

    public bool Switch
    {
        get { return m_switch; }
    }

    public DateTime Start { get; private set; }
    public DateTime End { get; private set; }

    /// <summary>
    /// The SprintFestival and SpringEvent keys use identical strings, so both events read the same
    /// config and progress keys.
    /// </summary>
    public const string SprintFestival_Ratio = "ratio";
    public const string SprintFestival_TypesRatio = "types_ratio";
    public const string SprintFestival_Coin = "coin";
    public const string SprintFestival_Item = "item";
    public const string SprintFestival_Step = "step";


    public const string SpringEvent_Ratio = "ratio";
    public const string SpringEvent_TypesRatio = "types_ratio";
    public const string SpringEvent_Coin = "coin";
    public const string SpringEvent_Item = "item";
    public const string SpringEvent_Step = "step";

    public const string SprintFestival_Collect = "collect";
    public const string SprintFestival_Reward = "reward";

    public const string SpringEvent_Collect = "collect";
    public const string SpringEvent_Reward = "reward";

    public const string Finish = "finish";

    public bool IsFinish
    {
        get
        {
            // Saved through SetDataValue as "finish,True" or "finish,False", because the bool is
            // formatted by string concatenation.
            return GetDataValue<bool>(Finish, false);
        }
        set
        {
            SetDataValue<bool>(Finish, value);
        }
    }

    public virtual bool TimeAwailable()
    {
        return DateTime.Now >= Start && DateTime.Now <= End;
    }

    public void Update()
    {
        // Each call writes straight into the field through its out parameter, replacing any value
        // set in the inspector.
        LiveOpsManager.Instance.GetParameter<bool>(m_prefix + "_switch", out m_switch);
        LiveOpsManager.Instance.GetParameter<string>(m_prefix + "_start", out m_start);
        LiveOpsManager.Instance.GetParameter<string>(m_prefix + "_end", out m_end);
        LiveOpsManager.Instance.GetParameter<string>(m_prefix + "_config", out m_config);

        if (!P_GameManager.instance.IsFullReleaseBuild())
            Debug.LogFormat("EventConfigItem\nm_switch : {0}\nm_start : {1}\nm_end : {2}\nm_config : {3}\n", m_switch, m_start, m_end, m_config);

        try
        {
            // DateTime.Parse uses the current culture. A null or unparseable time lands in the
            // catch, which switches the event off and leaves m_stringData as it was. If only End
            // fails, Start already holds the new time.
            Start = DateTime.Parse(m_start);
            End = DateTime.Parse(m_end);
            m_stringData = null;
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            m_switch = false;
        }
    }

    public T GetConfigValue<T>(string key, T defaultValue = default(T))
    {
        try
        {
            // For example, m_config "ratio,0.5;coin,100" with key "coin" hands "100" to
            // Util.ToValue. A null m_config, or a matching entry with no comma, throws into the
            // catch, and defaultValue is returned.
            string[] splittedConfigs = m_config.Split(';');
            foreach (string item in splittedConfigs)
            {
                string[] splittedConfig = item.Split(',');

                if (splittedConfig[0] == key)
                {
                    return Util.ToValue(splittedConfig[1], defaultValue);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }


        return defaultValue;
    }

    /// <summary>
    /// With size &gt; 0 the array length is fixed: extra values are dropped and missing ones stay
    /// default(T). With size 0 the first matching entry sets the length, and null comes back if
    /// nothing matches. For example, "types_ratio,1,2,3" fills three slots, or two with size 2, and
    /// a repeated key overwrites earlier slots.
    /// </summary>
    public T[] GetConfigValues<T>(string key, int size = 0)
    {
        T[] value = null;
        if (size > 0)
            value = new T[size];

        try
        {
            string[] splittedConfigs = m_config.Split(';');
            foreach (string item in splittedConfigs)
            {
                string[] splittedConfig = item.Split(',');

                if (splittedConfig[0] == key)
                {
                    if (value == null)
                        value = new T[splittedConfig.Length - 1];

                    for (int i = 1; i < splittedConfig.Length; i++)
                    {
                        if (i > value.Length)
                            break;

                        value[i - 1] = Util.ToValue(splittedConfig[i], default(T));
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        return value;
    }

    public T GetDataValue<T>(string key, T defaultValue = default(T))
    {
        // If nothing is saved, the cache stays null and is looked up again on the next call.
        if (m_stringData == null)
            m_stringData = EventConfig.GetEventData(m_prefix);

        try
        {
            if (m_stringData != null)
            {
                string[] splittedStr = m_stringData.Split(';');
                foreach (string item in splittedStr)
                {
                    // For example, the cache ";finish,True" splits into "" and "finish,True", so
                    // key "finish" yields "True". A matching piece with no comma throws and
                    // returns defaultValue.
                    if (item.StartsWith(key))
                    {
                        string[] splittedStringData = item.Split(',');
                        return Util.ToValue(splittedStringData[1], defaultValue);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.Message);
        }

        return defaultValue;
    }

    public void SetDataValue<T>(string key, T value)
    {
        if (m_stringData == null)
        {
            m_stringData = EventConfig.GetEventData(m_prefix);
            // An empty start lets the first write work when no entry is saved yet; the loop below
            // skips the empty piece.
            if (m_stringData == null)
                m_stringData = string.Empty;
        }

        try
        {
            List<string> tempList = new List<string>();
            string[] splittedStr = m_stringData.Split(';');
            foreach (string item in splittedStr)
            {
                if (item.StartsWith(key) || string.IsNullOrEmpty(item))
                    continue;

                tempList.Add(item);
            }

            // For example, ";coin,5;step,2" with ("coin", 7) becomes "step,2;coin,7".
            tempList.Add(key + "," + value);
            m_stringData = String.Join(";", tempList.ToArray());
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.Message);
        }

        // If game data is not initialised, SetEventData stores nothing, so the change exists only
        // in this cache until a successful Update clears it.
        EventConfig.SetEventData(m_prefix, m_stringData);
    }
}
