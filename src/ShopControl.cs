using UnityEngine;

/// <summary>
/// The tab buttons of the shop.
/// </summary>
public class ShopControl : ComponentElement
{
    public StateManager m_BoostButtonStateManager;
    public StateManager m_ItemButtonStateManager;

    public override void Awake()
    {
        base.Awake();
        DIContainer.GetGameComponentService().Get<WorldMapControl>().AddComponentElement<ShopControl>(this.GetType().ToString(), this);

        // Reparented under the loaded world root, so it lives and is destroyed with the world map.
        transform.parent = RootStart.Instance.m_LoadedWorldRoot;
    }

    /// <summary>
    /// The boost tab: switches the map to the boost shop unless it shows it already.
    /// </summary>
    public void BoostBoardSelected(string param)
    {
        WorldMapControl worldMap = DIContainer.GetGameComponentService().Get<WorldMapControl>();
        if (worldMap.m_worldMapState != WorldMapState.ShopBoosts)
        {
            worldMap.SwitchMapState(WorldMapState.ShopBoosts);
        }
    }
}
