using System;

public class LootItemData : AbstractItem
{
    public int Price { get; set; }
    public int LootCommoness { get; set; }
    public ItemType Type { get; set; }

    public override bool UseItem()
    {
        // Loot data is a description only, so it cannot be used as an item.
        throw new NotSupportedException();
    }
}
