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
    /// The boost tab: switches the map to the boost shop unless the boost tab is shown already,
    /// as it is when the map's own switch to the boost shop calls this after setting the tabs.
    /// </summary>
    public void BoostBoardSelected(string param)
    {
        if (!m_BoostButtonStateManager.IsCurrentStateActive("DisabledState", "Enabled"))
        {
            DIContainer.GetGameComponentService().Get<WorldMapControl>().SwitchMapState(WorldMapState.ShopBoosts);
        }
    }
}
