/*
 * Drives the shop and a treasure chest against the hero and world map that World returns. Shop
 * builds the shop's two scenes and opens them through the map menu. The tests then buy items and
 * boosts, or loot a chest, and check coins, inventory counts, the strings saved to PlayerPrefs and
 * the loot that appears in the map's container.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop and the treasure chests.
/// </summary>
public class ItemTests
{
    private readonly HumanCharacter m_Hero;
    private readonly WorldMapControl m_Map;

    /// <summary>
    /// xUnit creates a new instance for each test, so the hero and map are fetched again before
    /// every test.
    /// </summary>
    public ItemTests()
    {
        m_Hero = World.Hero();
        m_Map = World.Map();
    }

    /// <summary>
    /// The shop's scenes (the tabs and the lists), opened by the map menu's shop button.
    /// </summary>
    private ItemShopLogic Shop()
    {
        // The tabs scene gets its own state manager and two button state managers; it is not kept,
        // and the shop is opened through the map menu below.
        Scene.Make<ShopControl>(tabs =>
        {
            tabs.gameObject.AddComponent<StateManager>().m_StateGroups.AddRange(Scene.States("MenuShopControlStates:Inactive,Active").m_StateGroups);
            tabs.m_BoostButtonStateManager = Scene.States("DisabledState:Disabled,Enabled");
            tabs.m_ItemButtonStateManager = Scene.States("DisabledState:Disabled,Enabled");
        });
        ItemShopLogic shop = Scene.Make<ItemShopLogic>(lists =>
            lists.gameObject.AddComponent<StateManager>().m_StateGroups.AddRange(Scene.States("MenuShopStates:Inactive,Active").m_StateGroups));
        // Pressing the map menu's shop button must put the map in ShopBoosts and the lists' group
        // in Active; both are asserted here, so a broken opening fails before any purchase.
        m_Map.GetComponentElement<WorldMapMenu>("WorldMapMenu").ShopButtonPressed(string.Empty);
        Assert.Equal(WorldMapState.ShopBoosts, m_Map.m_worldMapState);
        Assert.True(shop.m_StateMgr.IsCurrentStateActive("MenuShopStates", "Active"));
        return shop;
    }

    [Fact]
    public void BuyingAnItemCostsCoinsAddsItAndIsRefusedWhenShort()
    {
        ItemShopLogic shop = Shop();
        // Level 1 lists only what level 1 may buy.
        Assert.Contains(shop.m_ShopItems, item => item.ID == "2001");
        Assert.DoesNotContain(shop.m_ShopItems, item => item.ID == "2003");
        Assert.Contains(shop.m_BoostItems, item => item.ID == "3001");

        // The popup's button is pressed before buying, so the IsOpen check below depends on the
        // purchase.
        PopUpShopScript popup = InfrastructureComponentContainer.Get<PopUpShopScript>();
        popup.ButtonPressed(string.Empty);
        // 30 coins minus the price leaves 10, so item 2001 costs 20; the purchase also updates the
        // menu's coin text and saves the inventory under the Profile_2 key.
        m_Hero.SetCurrentGoldWithoutAnimation(30);
        shop.BuyButtonPressed("2001");
        Assert.Equal(10, m_Hero.Coins);
        Assert.Equal(1, m_Hero.m_Inventory.GetItemCount(2001));
        Assert.True(popup.IsOpen);
        Assert.Equal("10", m_Map.GetComponentElement<WorldMapMenu>("WorldMapMenu").m_Coins.Text);
        Assert.Contains("smallhealingpotion|1|consumable|2001|", PlayerPrefs.GetString("Profile_2_inventory"));

        // With 10 coins left, a second 20-coin purchase is refused and both the coins and the
        // count stay unchanged.
        shop.BuyButtonPressed("2001");
        Assert.Equal(10, m_Hero.Coins);
        Assert.Equal(1, m_Hero.m_Inventory.GetItemCount(2001));
    }

    [Fact]
    public void BoostShopSellsLettersAndUnlocksTheBoardUpToFive()
    {
        ItemShopLogic shop = Shop();
        m_Hero.SetCurrentGoldWithoutAnimation(1000);

        shop.BuyButtonPressed("3001");
        Assert.Equal(1, m_Hero.GetLetterCount('A'));
        Assert.Equal(1, m_Hero.GetLetterCount('I'));
        // The popup shows every letter of the pack.
        Assert.Equal(new[] { 'A', 'E', 'I' }, InfrastructureComponentContainer.Get<PopUpShopScript>().m_Letter.Select(l => l.letter.Character).ToArray());
        Assert.Equal(940, m_Hero.Coins);

        // Raising the level and refreshing the list makes 3003 buyable; only four of the five
        // presses are charged 150 each, and the board stops at level 5.
        m_Hero.CharacterLevel = 3;
        shop.UpdateBoostShopList();
        for (int i = 0; i < 5; i++)
        {
            shop.BuyButtonPressed("3003");
        }
        Assert.Equal(5, m_Hero.BoostLevel);
        Assert.Equal(940 - 4 * 150, m_Hero.Coins);
    }

    [Fact]
    public void TreasureChestIsLootedOnce()
    {
        // The chest's lootable event runs until the chest is opened.
        Rotate wobble = new Rotate { m_bBy = true, m_v3By = new Vector3(0, 0, 10), m_bActionTime = true, m_fActionTime = 100f };
        ActionEvent lootable = new ActionEvent { m_Name = "ChestLootable" };
        lootable.m_ActionManager.Add(wobble);
        // The event manager holds only the lootable event, and the wobble targets the manager's
        // own object, which then serves as the chest; one frame lets the triggered event start.
        EventManager chestEvents = Scene.Make<EventManager>(events =>
            Scene.Set(events, "m_Events", new List<ActionEvent> { lootable }));
        GameObject chest = chestEvents.gameObject;
        wobble.m_GameObjects.Add(chest);
        chest.name = "Prefab_TreasureChest_01";
        chestEvents.TriggerEvent("ChestLootable");
        Scene.Frames(1);

        // The container is read through the private field before looting, so its children can be
        // counted afterwards.
        Transform lootContainer = (Transform)Scene.Get(m_Map, "m_lootContainer");

        // Looting must end the lootable event and its wobble, mark chest 1 as looted and save that
        // in the Profile_2 statistics.
        m_Map.LootTreasureMap(chest);
        Assert.False(lootable.m_bActive);
        Assert.True(wobble.m_Done);
        Assert.True(m_Hero.IsTreasureChestLooted(1));
        Assert.Contains("lootedchest1|", PlayerPrefs.GetString("Profile_2_Statistics"));
        // The table's gold and items, each with its count.
        Dictionary<string, int> counts = new Dictionary<string, int>();
        // Several loot objects may share an ID, so counts are summed per ID, and coin loot is
        // counted under gold.
        foreach (CollectLootItem item in lootContainer.GetComponentsInChildren<CollectLootItem>())
        {
            string id = item.IsCoinLoot ? "gold" : item.ItemData.ID;
            int count;
            counts.TryGetValue(id, out count);
            counts[id] = count + item.LootCount;
        }
        Assert.Equal(new Dictionary<string, int> { { "gold", 30 }, { "2016", 2 }, { "2502", 1 }, { "2503", 1 } }, counts);

        // A second loot of the same chest must spawn nothing, leaving the container at four
        // children.
        m_Map.LootTreasureMap(chest);
        Assert.Equal(4, lootContainer.childCount);
    }
}
