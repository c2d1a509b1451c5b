/*
 * Stores four kinds of item data. Each kind has a list that keeps the order items were added and a
 * dictionary for lookup by ID. AddItem and GetItem pick the kind by the generic argument T, not by
 * the object's runtime type, so callers must name the exact data class. AddItem fills the list and
 * the dictionary together, so an item is in both or in neither.
 */
using System.Collections.Generic;

public class ItemRepositoryServiceImpl : IItemRepositoryService
{
    /// <summary>
    /// The getters return these same list instances, so later additions show up in a list already
    /// handed out.
    /// </summary>
    private List<ShopItemData> m_ShopRepositoryItemList { get; set; }
    private List<BoostItemData> m_BoostRepositoryItemList { get; set; }
    private List<AlchemyItemData> m_AlchemyRepositoryItemList { get; set; }
    private List<LootItemData> m_LootRepositoryItemList { get; set; }

    private Dictionary<string, ShopItemData> m_shopRepositoryItems = new Dictionary<string, ShopItemData>();
    private Dictionary<string, BoostItemData> m_boostRepositoryItems = new Dictionary<string, BoostItemData>();
    private Dictionary<string, AlchemyItemData> m_alchemyRepositoryItems = new Dictionary<string, AlchemyItemData>();
    private Dictionary<string, LootItemData> m_lootRepositoryItems = new Dictionary<string, LootItemData>();

    public ItemRepositoryServiceImpl()
    {
        m_ShopRepositoryItemList = new List<ShopItemData>();
        m_BoostRepositoryItemList = new List<BoostItemData>();
        m_AlchemyRepositoryItemList = new List<AlchemyItemData>();
        m_LootRepositoryItemList = new List<LootItemData>();
    }

    public List<ShopItemData> GetShopRepositoryItemList()
    {
        return m_ShopRepositoryItemList;
    }

    public List<BoostItemData> GetBoostRepositoryItemList()
    {
        return m_BoostRepositoryItemList;
    }

    public List<AlchemyItemData> GetAlchemyRepositoryItemList()
    {
        return m_AlchemyRepositoryItemList;
    }

    public List<LootItemData> GetLootRepositoryItemList()
    {
        return m_LootRepositoryItemList;
    }

    public bool AddItem<T>(T newItem) where T : class, IItem, new()
    {

        // Only the branch whose type equals T exactly runs. A repeated ID skips the add, so the
        // first item stored under an ID is kept. A T outside the four classes stores nothing.
        if (typeof(T) == typeof(ShopItemData) && !m_shopRepositoryItems.ContainsKey(newItem.ID))
        {
            m_shopRepositoryItems.Add(newItem.ID, newItem as ShopItemData);
            m_ShopRepositoryItemList.Add(newItem as ShopItemData);
        }

        else if (typeof(T) == typeof(BoostItemData) && !m_boostRepositoryItems.ContainsKey(newItem.ID))
        {
            m_boostRepositoryItems.Add(newItem.ID, newItem as BoostItemData);
            m_BoostRepositoryItemList.Add(newItem as BoostItemData);
        }

        else if (typeof(T) == typeof(AlchemyItemData) && !m_alchemyRepositoryItems.ContainsKey(newItem.ID))
        {
            m_alchemyRepositoryItems.Add(newItem.ID, newItem as AlchemyItemData);
            m_AlchemyRepositoryItemList.Add(newItem as AlchemyItemData);
        }

        else if (typeof(T) == typeof(LootItemData) && !m_lootRepositoryItems.ContainsKey(newItem.ID))
        {
            m_lootRepositoryItems.Add(newItem.ID, newItem as LootItemData);
            m_LootRepositoryItemList.Add(newItem as LootItemData);
        }

        // Every path reaches this line, so true comes back even when nothing was stored. For
        // example, a second ShopItemData with ID "a" is dropped but still returns true.
        return true;
    }

    public T GetItem<T>(string ID) where T : class, IItem, new()
    {
        if (typeof(T) == typeof(ShopItemData))
        {
            ShopItemData item;
            // On a miss, TryGetValue leaves item null, so an unknown ID returns null.
            m_shopRepositoryItems.TryGetValue(ID, out item);
            return item as T;
        }
        else if (typeof(T) == typeof(BoostItemData))
        {
            BoostItemData item;
            m_boostRepositoryItems.TryGetValue(ID, out item);
            return item as T;
        }
        else if (typeof(T) == typeof(AlchemyItemData))
        {
            AlchemyItemData item;
            m_alchemyRepositoryItems.TryGetValue(ID, out item);
            return item as T;
        }
        else if (typeof(T) == typeof(LootItemData))
        {
            LootItemData item;
            m_lootRepositoryItems.TryGetValue(ID, out item);
            return item as T;
        }

        // Reached only when T is none of the four data classes.
        return default(T);
    }
}
