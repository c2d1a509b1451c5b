using System.Collections.Generic;

/// <summary>
/// The shop on the world map: lists the items and boost-board entries the selected hero's level
/// allows, and sells them through their buy button.
/// </summary>
public class ItemShopLogic : ComponentElement
{
    internal List<ShopItemData> m_ShopItems = new List<ShopItemData>();
    internal List<BoostItemData> m_BoostItems = new List<BoostItemData>();

    public override void Awake()
    {
        base.Awake();
        DIContainer.GetGameComponentService().Get<WorldMapControl>().AddComponentElement<ItemShopLogic>(this.GetType().ToString(), this);

        // Reparented under the loaded world root, so it lives and is destroyed with the world map.
        transform.parent = RootStart.Instance.m_LoadedWorldRoot;
    }

    public void UpdateItemShopList()
    {
        int level = SelectedPlayer.CharacterLevel;
        m_ShopItems = DIContainer.GetItemRepositoryService().GetShopRepositoryItemList().FindAll(item => item.MinLevel <= level);
    }

    public void UpdateBoostShopList()
    {
        int level = SelectedPlayer.CharacterLevel;
        m_BoostItems = DIContainer.GetItemRepositoryService().GetBoostRepositoryItemList().FindAll(item => item.MinLevel <= level);
    }

    /// <summary>
    /// The buy button of a listed entry; param is the entry's ID. A purchase shows the shop popup
    /// and refreshes the lists and the coins; a refused one changes nothing.
    /// </summary>
    public void BuyButtonPressed(string param)
    {
        ShopItemData shopItem = m_ShopItems.Find(item => item.ID == param);
        BoostItemData boostItem = m_BoostItems.Find(item => item.ID == param);
        PopUpShopScript popup = InfrastructureComponentContainer.Get<PopUpShopScript>();
        string header = LocaHelper.Tr("shop_bought_header", "Bought");

        if (shopItem != null && shopItem.UseItem())
        {
            popup.ShowPopup(header, shopItem.Name, new List<char>());
        }
        else if (boostItem != null && boostItem.UseItem())
        {
            if (boostItem.IsLetterPack)
            {
                popup.ShowPopup(header, LocaHelper.Tr("shop_bought_letters", "New letters"), new List<char>(boostItem.Name.ToCharArray()));
            }
            else
            {
                popup.ShowBoostBoardUnlockPopup(header, LocaHelper.Tr("shop_bought_unlock", "The boost board grows"));
            }
        }
        else
        {
            return;
        }

        UpdateItemShopList();
        UpdateBoostShopList();
        DIContainer.GetGameComponentService().Get<WorldMapControl>().GetComponentElement<WorldMapMenu>("WorldMapMenu").UpdateCoins();
    }

    private HumanCharacter SelectedPlayer
    {
        get { return DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile); }
    }
}
