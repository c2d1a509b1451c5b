/*
 * Holds treasure entries in a plain list and finds them by ID with a linear scan. AddItem refuses
 * a repeated ID and returns false. GetItem returns the first entry with a matching ID, or null.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreasureRepositoryServiceImpl : ITreasureRepositoryService
{
    private List<TreasureData> m_treasureDataList = new List<TreasureData>();

    public TreasureRepositoryServiceImpl()
    { }

    public bool AddItem(TreasureData newItem)
    {
        foreach (TreasureData treasureData in m_treasureDataList)
        {
            // A match here means the ID is already taken, so the list is left unchanged.
            if (treasureData.ID == newItem.ID)
                return false;
        }
        m_treasureDataList.Add(newItem);
        return true;
    }

    public TreasureData GetItem(int id)
    {
        foreach (TreasureData treasure in m_treasureDataList)
        {
            if (treasure.ID == id)
            {
                return treasure;
            }
        }

        return null;
    }
}
