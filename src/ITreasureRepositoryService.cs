/*
 * Adds TreasureData entries and retrieves them by integer id.
 */
using UnityEngine;

public interface ITreasureRepositoryService
{
    bool AddItem(TreasureData newItem);
    TreasureData GetItem(int id);
}
