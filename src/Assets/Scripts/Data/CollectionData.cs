/*
 * Holds one collection item's saved pick status next to the config id it belongs to, with a
 * default of NotPicked and a copy used at level start.
 */
using UnityEngine;

[System.Serializable]
public class CollectionData 
{
    public string m_id;//config
    public CollectionStatus m_Status;

    public CollectionData()
    {
    }
    public void SetStaticData(string collectionId)
    {
        m_id = collectionId;
    }

    public void SetDefaultSaveData()
    {
        m_Status = CollectionStatus.NotPicked;
    }

    /// <summary>
    /// 用在关卡开始时，拷贝一份当前状态到level下的data中。
    /// </summary>
    /// <param name="collectionData"></param>
    public void CopyData(out CollectionData collectionData)
    {
        collectionData = new CollectionData();
        // Only the status is copied; the new instance's m_id stays null.
        collectionData.m_Status = this.m_Status;
    }
}
