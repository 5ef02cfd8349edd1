/// <summary>
/// What an in-game pickup id stands for: a survivor (member config) or a collection item (collection config),
/// with the level(s) and pickup position it is linked to. InGamePickupType.None when the id is in neither config.
/// </summary>
public class InGamePickupVO
{
    public string id;
    public InGamePickupType type = InGamePickupType.None;
    public ItemType itemType;
    public string[] linkedLevelIds;
    public int linkedLevelPosIndex = -1;     // index in the level's pickup list (config positions start at 1)

    private bool m_isVip;

    public bool IsMember
    {
        get { return type == InGamePickupType.Member; }
    }

    public bool IsVIPMember
    {
        get { return IsMember && m_isVip; }
    }

    public static InGamePickupVO Create(string id)
    {
        InGamePickupVO vo = new InGamePickupVO();
        vo.id = id;

        MemberConfigItem member = Global.GetMemberInfo(id);
        if (member != null)
        {
            vo.type = InGamePickupType.Member;
            vo.m_isVip = member.IsVip;
            vo.linkedLevelIds = new string[] { member.m_level_id };
            vo.linkedLevelPosIndex = member.m_level_pos - 1;
            return vo;
        }

        CollectionConfigItem collection = Global.GetCollectionItem(id);
        if (collection != null)
        {
            vo.type = InGamePickupType.Collection;
            vo.itemType = collection.m_type;
            vo.linkedLevelIds = collection.m_level_id;
            vo.linkedLevelPosIndex = collection.m_level_pos - 1;
            return vo;
        }

        return vo;
    }
}
