/*
 * Inventory contract: generic add and lookup by string ID for IItem types that have a
 * parameterless constructor, plus separate lists of shop, boost, alchemy and loot item data.
 */
using System.Collections.Generic;

/// <summary>
/// Manages the game's inventory.
/// </summary>
public interface IItemRepositoryService
{
    bool AddItem<T>( T newItem ) where T : class, IItem, new ();
    T GetItem<T> ( string ID ) where T : class, IItem, new ();
    List<ShopItemData> GetShopRepositoryItemList ();
    List<BoostItemData> GetBoostRepositoryItemList();
    List<AlchemyItemData> GetAlchemyRepositoryItemList();
    List<LootItemData> GetLootRepositoryItemList();
}
