using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the daily login bonus is made of: every survivor rescued in an unlocked zone brings its coins each day
/// (RewardConfig Pick_Common, Pick_VIP for a VIP). Zones in map order, survivors grouped by their group id.
/// </summary>
public class DailyLoginVO
{
    public int m_totalRewards;

    private List<DailyLoginZoneVO> m_unlockZones = new List<DailyLoginZoneVO>();
    private ZoneConfigItem m_unlockedPeak;

    public Sprite UnlockedPeakTitleImage
    {
        get { return m_unlockedPeak != null ? m_unlockedPeak.TitleImage : null; }
    }

    public string UnlockedPeakName
    {
        get { return m_unlockedPeak != null ? m_unlockedPeak.name : string.Empty; }
    }

    public List<DailyLoginZoneVO> GetUnlockZones()
    {
        return m_unlockZones;
    }

    public static DailyLoginVO Build(GameData gameData)
    {
        DailyLoginVO vo = new DailyLoginVO();

        List<ZoneConfigItem> zoneConfigs = new List<ZoneConfigItem>(Global.ZoneConfig.zones);
        zoneConfigs.Sort(Global.ZoneConfig.CompareZone);

        foreach (ZoneConfigItem zoneConfig in zoneConfigs)
        {
            ZoneData zoneData = gameData.GetZoneData(zoneConfig.id);
            if (zoneData == null || (zoneData.m_Status != ZoneStatus.Playable && zoneData.m_Status != ZoneStatus.Completed))
            {
                continue;
            }

            DailyLoginZoneVO zoneVO = new DailyLoginZoneVO(zoneConfig);
            foreach (MemberConfigItem member in Global.MemberConfig.members)
            {
                if (member.m_zone_id == zoneConfig.id)
                {
                    zoneVO.GetGroup(member.m_group_id).AddMember(member, P_CollectionManager.IsMemberCollected(member, gameData));
                }
            }

            vo.m_unlockZones.Add(zoneVO);
            vo.m_totalRewards += zoneVO.Rewards;
            vo.m_unlockedPeak = zoneConfig;
        }

        return vo;
    }
}
