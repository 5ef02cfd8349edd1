/*
 * Holds the player's challenge and story mission lists, the last completed action types and the
 * tutorial index as serializable save data. GetDefaultValue builds an instance with empty lists.
 * Paired methods turn the mission lists into a '|'-joined string and back through
 * UserMissionItem's ToString and FromString, and turn the action types into a ','-joined string of
 * integer values and back. The remaining methods look up challenges by id and swap two challenge
 * positions in place.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

/**
 * 挑战数据 从配置文件读取后存盘 
 */
[System.Serializable]
public class MissionData
{
    //当前可进行的挑战内容
    public List<UserMissionItem> m_ChallengeMission;
    //存档中的当前剧情任务
    public List<UserMissionItem> m_StoryMission;
    //上次完成的行为
    public List<ActionType> m_LastCompleteActionTypes;
    //新手引导任务的id
    public int m_TutorialMissionIndex;

    /// <summary>
    /// True only when the list exists and holds at least one item; a null list counts as empty.
    /// </summary>
    public bool HasActiveChallengeMission => m_ChallengeMission != null && m_ChallengeMission.Count > 0;

    public bool HasActiveStoryMission => m_StoryMission != null && m_StoryMission.Count > 0;

    public static MissionData GetDefaultValue()
    {
        //这是进入游戏时会调用的，要清空之前记录的挑战
        return new MissionData
        {
            m_ChallengeMission = new List<UserMissionItem>(),
            m_StoryMission = new List<UserMissionItem>(),
            m_LastCompleteActionTypes = new List<ActionType>(),
            m_TutorialMissionIndex = 0,
        };
    }

    //序列化list m_ChallengeMission
    public string MissionItemListToString(List<UserMissionItem> list)
    {

        string rst = string.Empty;
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                rst += list[i].ToString();
                // The separator goes only between items, so three items give "a|b|c" with no
                // trailing bar, and a null or empty list gives an empty string.
                if (i < list.Count - 1)
                {
                    rst += "|";
                }
            }
        }
        return rst;
    }

    //字符串转为list m_ChallengeMission
    public List<UserMissionItem> MissionItemListFromString(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            // Empty input returns null rather than an empty list, so callers must handle null.
            return null;
        }

        List<UserMissionItem> list = new List<UserMissionItem>();
        var itemStrs = str.Split('|');
        for (int i = 0; i < itemStrs.Length; i++)
        {
            // Empty segments are skipped, so "a||b" splits into three parts but only two are
            // parsed.
            if (string.IsNullOrEmpty(itemStrs[i]))
            {
                continue;
            }
            var item = UserMissionItem.FromString(itemStrs[i]);
            // Any segment for which FromString returns null is dropped without notice.
            if (item != null) list.Add(item);
        }
        return list;
    }

    //将上次达成挑战的行为字符串转为数组
    public List<ActionType> LastCompleteMissionActionTypesFromString(string str)
    {
        List<ActionType> rst = new List<ActionType>();
        var typeStrs = str.Split(',');
        foreach (var item in typeStrs)
        {
            int value = 0;
            // Non-numeric entries are skipped, so "3,x,5" yields two action types with values 3
            // and 5.
            if (int.TryParse(item, out value))
            {
                rst.Add((ActionType)value);
            }
        }
        return rst;
    }

    //将上次达成挑战的行为转为字符串
    public string LastCompleteMissionActionTypesToString()
    {
        if (this.m_LastCompleteActionTypes == null)
        {
            return string.Empty;
        }

        string rst = string.Empty;
        for (int i = 0; i < m_LastCompleteActionTypes.Count; i++)
        {
            // Each type is written as its enum integer value, so types with values 2 and 7 become
            // "2,7", the form the parser above reads back.
            rst += (int)m_LastCompleteActionTypes[i];
            if (i < m_LastCompleteActionTypes.Count -1)
            {
                rst += ",";
            }
        }
        return rst;
    }

    //判断一个挑战是否已经被选中
    public bool IsChallengeExisted(string id)
    {
        if (this.m_ChallengeMission != null)
        {
            foreach (var item in m_ChallengeMission)
            {
                // Uses an exact, case-sensitive string comparison and returns at the first match.
                if (item.id.Equals(id))
                {
                    return true;
                }
            }
        }
        return false;
    }

    //根据id获取挑战的index
    public int GetChallengeIndex(string id)
    {
        for (int i = 0; i < m_ChallengeMission.Count; i++)
        {
            if (m_ChallengeMission[i].id.Equals(id))
            {
                return i;
            }
        }
        // -1 means no challenge has that id.
        return -1;
    }

    //更换2个挑战的位置
    public bool ExchangeMissionsOrder(int indexA, int idnexB)
    {
        // Both indices must be below the count; otherwise the list is left unchanged.
        if (indexA < m_ChallengeMission.Count && idnexB < m_ChallengeMission.Count)
        {
            var tempItem = m_ChallengeMission[indexA];
            m_ChallengeMission[indexA] = m_ChallengeMission[idnexB];
            m_ChallengeMission[idnexB] = tempItem;
        }
        return false;
    }

}
