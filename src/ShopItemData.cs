/// <summary>
/// An item of the item shop, made from the Formulas file.
/// </summary>
public class ShopItemData : AbstractItem
{
    public int Price { get; set; }
    public ItemType Type { get; set; }

    /// <summary>
    /// Buys one of the item for the selected hero: the price is taken from the hero's coins and
    /// the item added to the inventory, then the hero is saved. Returns false, and takes nothing,
    /// when the hero has too few coins.
    /// </summary>
    public override bool UseItem()
    {
        HumanCharacter player = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile);
        if (!player.SetCurrentGoldWithoutAnimation(-Price))
        {
            return false;
        }
        player.m_Inventory.AddItem(Name, 1, Type, System.Convert.ToInt32(ID));
        player.SaveCurrentSelectedCharacter();
        PlayingSound();
        return true;
    }
}
