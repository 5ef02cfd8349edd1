/*
 * Serializable description of a collection item: its type, zone, linked level ids, position,
 * description and event, plus a model prefab loaded from Resources on demand.
 */
using System;
using UnityEngine;

[Serializable]
public class CollectionConfigItem
{
    public string m_id;
    public string m_name;
    public ItemType m_type;
    public string m_zone_id;
    public string[] m_level_id;
    public int m_level_pos;
    public string m_desc;

    public string m_model_prefab_path;

    GameObject m_model_prefab;
    public GameObject ModelPrefab
    {
        get
        {
            // Resources.Load runs only while the cache is null, so a path that fails to load is
            // retried on every read.
            if (m_model_prefab == null)
            {
                m_model_prefab = Resources.Load<GameObject>(m_model_prefab_path);
            }
            return m_model_prefab;
        }
    }

    /// <summary>
    /// Only reports whether ModelPrefab has already loaded; it never triggers the load.
    /// </summary>
    public bool IsModelPrefabReady
    {
        get
        {
            return m_model_prefab != null;
        }
    }

    public bool IsLinkedToLevel
    {
        get
        {
            return m_level_id != null && m_level_id.Length > 0;
        }
    }

    public EventConfig.EventType m_event_id;
}
