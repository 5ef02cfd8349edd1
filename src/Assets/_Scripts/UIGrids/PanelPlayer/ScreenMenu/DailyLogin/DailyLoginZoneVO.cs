/*
 * Wraps one zone's config for the daily login screen and gathers its survivors into groups, which
 * DailyLoginVO.Build fills through GetGroup. Rewards is summed anew on every read, so it counts
 * members added after any earlier read.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One unlocked zone on the daily login screen with its groups of survivors.
/// </summary>
public class DailyLoginZoneVO
{
    public int ID;
    public string Name;
    public List<DailyLoginGroupVO> m_groups = new List<DailyLoginGroupVO>();

    private ZoneConfigItem m_config;

    public DailyLoginZoneVO(ZoneConfigItem config)
    {
        m_config = config;
        ID = Util.ToValue<int>(config.id, 0);
        Name = config.name;
    }

    public Sprite TitleImage
    {
        get { return m_config.TitleImage; }
    }

    public int Rewards
    {
        get
        {
            int rewards = 0;
            foreach (DailyLoginGroupVO group in m_groups)
            {
                rewards += group.m_rewards;
            }
            return rewards;
        }
    }

    public DailyLoginGroupVO GetGroup(string groupId)
    {
        // Linear search by id; a new id appends a group, so groups keep the order in which their
        // first member was met.
        DailyLoginGroupVO group = m_groups.Find(g => g.m_groupId == groupId);
        if (group == null)
        {
            group = new DailyLoginGroupVO();
            group.m_groupId = groupId;
            m_groups.Add(group);
        }
        return group;
    }
}
