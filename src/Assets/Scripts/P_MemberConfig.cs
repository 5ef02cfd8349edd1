/*
 * Holds member entries from serialized config and finds them by id or group with linear scans. It
 * also caches animator controllers loaded from Resources by path. Each MemberConfigItem loads its
 * model prefab on first access and turns its string zone and group ids into ints.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class MemberConfig {
	public List<MemberConfigItem> members;
    private Dictionary<string ,RuntimeAnimatorController>m_acDict;
    public MemberConfigItem FindItemById(string id)
	{
        // Returns the first item whose m_id equals id, or null when none does.
        foreach (MemberConfigItem item in members)
        {
            if(item.m_id.Equals(id))
            {
                return item;
            }
        }
        return null;
    }

    public List<MemberConfigItem> FindItemsByGroupId(string groupId)
    {

        List<MemberConfigItem> items = new List<MemberConfigItem>();

        foreach (MemberConfigItem item in members)
        {
            // Uses ==, so every item with a matching group id is collected in list order; an empty
            // list comes back when none match.
            if (item.m_group_id == groupId)
            {
                items.Add(item);
            }
        }
        return items;
    }

	public RuntimeAnimatorController GetMemberController(string path)
    {
        if (m_acDict == null)
        {
            m_acDict = new Dictionary<string, RuntimeAnimatorController>();
        }

        // A cached null is treated as a miss, so a path with no asset is reloaded and warned about
        // on every call.
        if(!m_acDict.ContainsKey(path) || null == m_acDict[path])
        {
			m_acDict[path] = Resources.Load<RuntimeAnimatorController>(path);

			 if(m_acDict[path] == null)
            {
                Debug.LogWarning("Could not find RuntimeAnimatorController at " + path);
            }
        }

        return m_acDict[path];
    }
}

[System.Serializable]
public class MemberConfigItem {

	public string m_id;
	public int m_type; //0:common 1:vip
	public string m_group_id;
	public string m_zone_id;
	public string m_level_id;
	public int m_level_pos;
	public string m_name_key;
	public string m_desc_key;
	public int m_gender;//0:male 1:female
	public string m_modelPrefabPath;


	private GameObject m_modelPrefab;

	public MemberGender Gender {
		get {
			return (MemberGender)m_gender;
		}
	}
		
	/// <summary>
	/// The prefab loads on first read and is cached. A failed load leaves it null, so the next read
	/// tries again.
	/// </summary>
	public GameObject ModelPrefab {
		get {
            
            if (null == m_modelPrefab)
            {
                m_modelPrefab = Resources.Load<GameObject>(m_modelPrefabPath);
            }

            return m_modelPrefab;
        }
	}
		

	/// <summary>
	/// Reports only whether ModelPrefab has already loaded successfully; reading this does not
	/// trigger a load.
	/// </summary>
	public bool IsModelPrefabReady {
		get {
			return (null != m_modelPrefab);
		}
	}
		

	public bool IsVip {
		get {
			// Any positive m_type counts as VIP, not only 1.
			return m_type > 0;
		}
	}

	public int GroupId {
		get {
			return IDConvert(m_group_id);
		}
	}

	public int ZoneId {
		get {
			return IDConvert(m_zone_id);
		}
	}

	/// <summary>
	/// A null or non-numeric id yields 0, because TryParse leaves value at 0 when it fails.
	/// </summary>
	public int IDConvert(string sid) {
		int value = 0;
		int.TryParse(sid, out value);
		return value;
	}
}
