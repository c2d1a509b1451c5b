using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The world map: loot, stage details, unlocking, level-up rewards, dialogues, hero details,
/// credits.
/// </summary>
public class WorldMapTests
{
    private readonly HumanCharacter m_Hero;
    private readonly WorldMapControl m_Map;
    private readonly Transform m_Loot;

    public WorldMapTests()
    {
        m_Hero = World.Hero();
        m_Map = World.Map();
        m_Loot = (Transform)Scene.Get(m_Map, "m_lootContainer");
    }

    private List<CollectLootItem> GenerateLoot(string level)
    {
        TextAsset file = (TextAsset)Resources.Load("StageConfig/Live/" + level);
        RootStart.Instance.CurrentLevelData = new WorldMapLogic(RootStart.Instance.m_GameLogic).LoadLevelData(file.text, 0);
        RootStart.Instance.m_CurrentLevelDifficulty = DifficultLevel.EASY;
        LootGenerator.m_GenerateLevelReward = true;
        m_Map.SendMessage("GenerateLoot");
        return m_Loot.Cast<Transform>().Select(loot => loot.GetComponentInChildren<CollectLootItem>()).ToList();
    }

    [Fact]
    public void LootOfAWinIsTheLevelsCoinsSplitIntoItemsAndGoldAndCollectingCreditsIt()
    {
        // The first loot ever is the fixed items, one each.
        List<CollectLootItem> first = GenerateLoot("Level1-3");
        Assert.Equal(new[] { "2016", "2502", "2503" }, first.Select(item => item.ItemData.ID).ToArray());
        Assert.All(first, item => Assert.Equal(1, item.LootCount));
        m_Map.DestroyAllLoot();
        Assert.Equal(1, m_Hero.m_Inventory.GetItemCount(2016));

        // Later loot pays the level's coins exactly: gold stacks plus the price of the items.
        List<CollectLootItem> loot = null;
        for (int i = 0; i < 6; i++)
        {
            m_Map.DestroyAllLoot();
            Scene.Frames(1);
            loot = GenerateLoot("Level1-3");
            int gold = loot.Where(item => item.IsCoinLoot).Sum(item => item.LootCount);
            int items = loot.Where(item => !item.IsCoinLoot).Sum(item => item.LootCount * item.ItemData.Price);
            Assert.All(loot.Where(item => !item.IsCoinLoot), item => Assert.Equal(1, item.LootCount));
            Assert.Equal(50, gold + items);
        }

        int coins = m_Hero.Coins;
        CollectLootItem stack = loot.First(item => item.IsCoinLoot);
        stack.ItemArrived();
        Assert.Equal(coins + stack.LootCount, m_Hero.Coins);
        Assert.Contains("PlayerCoins;" + m_Hero.Coins + ";", PlayerPrefs.GetString("Profile_2_profile"));
    }
}
