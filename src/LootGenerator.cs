/*
 * Turns a coin budget into a random list of loot. Random percentages of the coins are spent on
 * ingredients and on consumables drawn from weighted pools, and whatever is not spent is returned
 * as a coin entry. The pools are static and are filled from the item repository when first needed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LootGenerator 
{
    internal static bool m_GenerateLevelReward = false;

    static private System.Random rand = new System.Random();
    /// <summary>
    /// Weighted pools: an item with LootCommoness 3 appears three times, so random picks favour it;
    /// 0 or less leaves it out.
    /// </summary>
    static List<LootItemData> m_ingredientList = new List<LootItemData>();
    static List<LootItemData> m_consumableList = new List<LootItemData>();

    public static List<Loot> GenerateLoot(int coins, int minIngredients, int maxIngedients, int minConsumables, int maxConsumables)
    {    
        List<Loot> lootList = new List<Loot>();

        // InitializeItemLists appends to both pools, so it runs while either one is still empty.
        if (m_ingredientList.Count == 0 || m_consumableList.Count == 0) 
        {
            InitializeItemLists();
        }

        int reminder = coins;
        // Integer math truncates. For example, 200 coins with a roll of 15 (from Next(10, 21) for
        // a 10 to 20 range) gives 200 * 15 / 100 = 30.
        int ingredientsLoot = (coins * rand.Next(minIngredients, maxIngedients + 1) / 100);
        int consumablesLoot = (coins * rand.Next(minConsumables, maxConsumables + 1) / 100);

        reminder -= ingredientsLoot + consumablesLoot;

        // Each call returns the part of its budget it could not spend, which goes back into the
        // coin remainder. For example, 200 coins with budgets 30 and 40 leaves 130; if ingredients
        // spend 25 and consumables spend 40, the result is 135 coins.
        reminder += CalculateLoot(ref lootList, m_ingredientList, ingredientsLoot);
        reminder += CalculateLoot(ref lootList, m_consumableList, consumablesLoot);

        if(reminder > 0)
        {
            // ID -1 marks a coin entry, with Count holding the coins.
            lootList.Add(new Loot(-1, reminder));
        }

        return lootList;
    }

    /// <summary>
    /// Picks random pool entries until 100 picks in a row fail. A pick fails when its price exceeds
    /// the budget left or its MinLevel is above the player's level, and each success resets the
    /// count. Even a budget of 0 makes 100 picks before returning.
    /// </summary>
    private static int CalculateLoot(ref List<Loot> lootList, List<LootItemData> itemList, int gold)
    {
        int originalGold = gold;
        int unluckyness = 0;

        do
        {
            int index = rand.Next(0, itemList.Count);

            if (originalGold >= itemList[index].Price && DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).CharacterLevel >= itemList[index].MinLevel)
            {
                AddLoot(ref lootList, itemList[index].ID, 1);
                originalGold -= itemList[index].Price;
                unluckyness = 0;
            }
            else
            {
                unluckyness++;
            }

        } while (unluckyness < 100);

        return originalGold;
    }

    /// <summary>
    /// A string ID that does not parse becomes 0. Matching IDs are merged by adding to Count, so
    /// each ID appears at most once in the list.
    /// </summary>
    private static void AddLoot(ref List<Loot> lootList, string idString, int count)
    {
        int id = 0;
        int.TryParse(idString, out  id);

        foreach (var indexedLoot in lootList)
        {
            if (indexedLoot.ID == id)
            {
                indexedLoot.Count += count;
                return;
            }
        }

        lootList.Add(new Loot(id, count));
    }

    private static void InitializeItemLists()
    {
        IEnumerable<LootItemData> items = DIContainer.GetItemRepositoryService().GetLootRepositoryItemList();

        foreach (var item in items)
        {
            if (item.Type == ItemType.Ingredient || item.Type == ItemType.NonMixingIngredient)
            {
                for (int i = 0; i < item.LootCommoness; i++)
                	m_ingredientList.Add(item);
                
            }
            else if (item.Type == ItemType.Consumable)
            {
                for (int i = 0; i < item.LootCommoness; i++)
			        m_consumableList.Add(item);
            }
            else
            {
                Debug.Log("undefined formular type: " + item.Type);
            }
        }
    }
}
