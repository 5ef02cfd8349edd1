using System.Collections.Generic;

/// <summary>
/// One group of survivors of a zone on the daily login screen: its members in config order, which of them are
/// rescued, and the coins the rescued ones bring each day (RewardConfig Pick_Common / Pick_VIP each).
/// </summary>
public class DailyLoginGroupVO
{
    public string m_groupId;
    public List<MemberConfigItem> m_members = new List<MemberConfigItem>();
    public List<bool> m_rescued = new List<bool>();
    public int m_rewards;

    public void AddMember(MemberConfigItem member, bool rescued)
    {
        m_members.Add(member);
        m_rescued.Add(rescued);
        if (rescued)
        {
            m_rewards += Global.RewardConfig.GetRewardNumberByMemberType(member.IsVip);
        }
    }
}
