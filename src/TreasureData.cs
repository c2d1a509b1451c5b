using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The contents of one treasure chest on the world map: gold and items with their counts.
/// </summary>
public class TreasureData
{
    private const string GOLD_ICON = "WM_Loot_Gold_M";

    private int m_id;
    private int m_gold;
    private List<Loot> m_items;

    public TreasureData(int id, int gold, List<Loot> items)
    {
        m_id = id;
        m_gold = gold;
        m_items = items;
    }

    public int ID
    {
        get { return m_id; }
    }

    /// <summary>
    /// Lays the chest's contents out as loot on the map around the chest and marks the chest
    /// looted on the selected hero, who is then saved.
    /// </summary>
    public void LootChest(Transform chest)
    {
        WorldMapControl worldMap = DIContainer.GetGameComponentService().Get<WorldMapControl>();
        IItemRepositoryService repository = DIContainer.GetItemRepositoryService();
        LootPositionScript lootPositionScript = chest.GetComponent<LootPositionScript>();

        if (m_gold > 0)
        {
            worldMap.CreateWorldMapVisualLoot(repository.GetItem<LootItemData>("-1"), m_gold, '\0', GOLD_ICON, chest.position, lootPositionScript);
        }
        foreach (Loot loot in m_items)
        {
            LootItemData itemData = repository.GetItem<LootItemData>(loot.ID.ToString());
            worldMap.CreateWorldMapVisualLoot(itemData, loot.Count, '\0', itemData.GetItemTexture(), chest.position, lootPositionScript);
        }

        HumanCharacter player = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile);
        player.SetTreasureChestLooted(m_id);
        player.SaveCurrentSelectedCharacter();
    }
}
