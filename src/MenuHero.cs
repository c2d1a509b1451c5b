/*
 * Drives the three bottom-bar buttons that open the hero details, boost board and alchemy panels
 * on the world map. Each selection callback checks the shared WorldMapControl state and calls
 * ResolveCurrentState to close the panel that state names. It then marks one button Selected and
 * Enabled, sets the other two to Normal and Disabled, and opens its own panel. ExitSubmenu closes
 * the open panel and returns the map to the WorldMap state. The map state must change only after
 * ResolveCurrentState, because that method reads it to find the panel to close.
 */
using UnityEngine;

/// <summary>
/// This class handles the hero button in the downbar of the menu map
/// </summary>
public class MenuHero : ComponentElement
{
    public StateManager m_HeroStateManager;
    public StateManager m_BoostStateManager;
    public StateManager m_AlchemyStateManager;

    public override void Awake()
    {
        base.Awake();
        // Registered under the literal key "MenuHero", which ExitSubmenu uses to look this element
        // up again.
        DIContainer.GetGameComponentService().Get<WorldMapControl>().AddComponentElement<MenuHero>("MenuHero", this);
        transform.parent = RootStart.Instance.m_LoadedWorldRoot;
    }

    #region OnClickCallBacks
    /// <summary>
    /// Unlike the boost and alchemy callbacks, this one sets the button states before the early
    /// return, so clicking hero while already in HeroDetail still refreshes them.
    /// </summary>
    public void HeroSeletected(string param)
    {
        m_HeroStateManager.ChangeState("NormalButtonStates", "Selected");
        m_BoostStateManager.ChangeState("NormalButtonStates", "Normal");
        m_AlchemyStateManager.ChangeState("NormalButtonStates", "Normal");
        m_HeroStateManager.ChangeState("DisabledState", "Enabled");
        m_BoostStateManager.ChangeState("DisabledState", "Disabled");
        m_AlchemyStateManager.ChangeState("DisabledState", "Disabled");
        if (DIContainer.GetGameComponentService().Get<WorldMapControl>().m_worldMapState == WorldMapState.HeroDetail)
        {
            return;
        }
        ResolveCurrentState();
        DIContainer.GetGameComponentService().Get<WorldMapControl>().GetComponentElement<HeroDetails>("HeroDetails").m_StateMgr.ChangeState("HeroDetailsStates", "Active");
        // The state field is assigned directly here, while the boost and alchemy callbacks go
        // through SwitchMapState.
        DIContainer.GetGameComponentService().Get<WorldMapControl>().m_worldMapState = WorldMapState.HeroDetail; 
        Debug.Log("Set Hero Selected");
    }

    public void BoostBoardSelected(string param)
    {
        if (DIContainer.GetGameComponentService().Get<WorldMapControl>().m_worldMapState == WorldMapState.BoostBoard)
        {
            return;
        }
        ResolveCurrentState();
        m_HeroStateManager.ChangeState("NormalButtonStates", "Normal");
        m_BoostStateManager.ChangeState("NormalButtonStates", "Selected");
        m_AlchemyStateManager.ChangeState("NormalButtonStates", "Normal");
        m_HeroStateManager.ChangeState("DisabledState", "Disabled");
        m_BoostStateManager.ChangeState("DisabledState", "Enabled");
        m_AlchemyStateManager.ChangeState("DisabledState", "Disabled");
        // The BoostBoard Active flag is set here and cleared by ResolveCurrentState or ExitSubmenu
        // when the board is left.
        InfrastructureComponentContainer.Get<BoostBoard>().Active = true;
        DIContainer.GetGameComponentService().Get<WorldMapControl>().SwitchMapState( WorldMapState.BoostBoard);
        InfrastructureComponentContainer.Get<BoostBoard>().m_StateMgr.ChangeState("MenuBoostStates", "Active");
    }

    public void ItemsSelected(string param)
    {
        if (DIContainer.GetGameComponentService().Get<WorldMapControl>().m_worldMapState == WorldMapState.Alchemy)
        {
            return;
        }
        ResolveCurrentState();
        m_HeroStateManager.ChangeState("NormalButtonStates", "Normal");
        m_BoostStateManager.ChangeState("NormalButtonStates", "Normal");
        m_AlchemyStateManager.ChangeState("NormalButtonStates", "Selected");
        m_HeroStateManager.ChangeState("DisabledState", "Disabled");
        m_BoostStateManager.ChangeState("DisabledState", "Disabled");
        m_AlchemyStateManager.ChangeState("DisabledState", "Enabled");
        // List scrolling is enabled only for alchemy and turned off again when alchemy is left.
        RootStart.Instance.ListScrollAllowed = true;
        DIContainer.GetGameComponentService().Get<WorldMapControl>().SwitchMapState(WorldMapState.Alchemy);
        DIContainer.GetGameComponentService().Get<WorldMapControl>().GetComponentElement<Alchemy>("Alchemy").m_StateMgr.ChangeState("MenuAlchemyStates", "Active");
        // Ingredients and formulas are refreshed from the selected profile's character each time
        // alchemy opens, after its state manager goes Active.
        DIContainer.GetGameComponentService().Get<WorldMapControl>().GetComponentElement<Alchemy>("Alchemy").UpdateIngredients(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile));
        DIContainer.GetGameComponentService().Get<WorldMapControl>().GetComponentElement<Alchemy>("Alchemy").UpdateFormulas(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile));
    }

    public void ExitSubmenu( string param)
    {
        // ResolveCurrentState closes only the panel of the current state. The flags below are then
        // cleared no matter which panel was open.
        ResolveCurrentState();
        RootStart.Instance.ListScrollAllowed = false;
        InfrastructureComponentContainer.Get<BoostBoard>().Active = false;
        // Sets this element's own MenuHeroStates group to Inactive, looked up through the registry
        // rather than through this.
        DIContainer.GetGameComponentService().Get<WorldMapControl>().GetComponentElement<MenuHero>("MenuHero").m_StateMgr.ChangeState("MenuHeroStates", "Inactive");
        DIContainer.GetGameComponentService().Get<WorldMapControl>().SwitchMapState(WorldMapState.WorldMap);
    }

    #endregion OnClickCallBacks
    /// <summary>
    /// Resolves the current state.
    /// </summary>
    public void ResolveCurrentState()
    {
        // Example: if the state is Alchemy, the alchemy panel goes Inactive and list scrolling is
        // turned off. Any state other than the three panel states changes nothing.
        switch (DIContainer.GetGameComponentService().Get<WorldMapControl>().m_worldMapState)
        {
            case WorldMapState.HeroDetail:
                DIContainer.GetGameComponentService().Get<WorldMapControl>().GetComponentElement<HeroDetails>("HeroDetails").m_StateMgr.ChangeState("HeroDetailsStates", "Inactive");
                break;
            case WorldMapState.BoostBoard:
                InfrastructureComponentContainer.Get<BoostBoard>().m_StateMgr.ChangeState("MenuBoostStates", "Inactive");
                InfrastructureComponentContainer.Get<BoostBoard>().Active = false;
                break;
            case WorldMapState.Alchemy:
                DIContainer.GetGameComponentService().Get<WorldMapControl>().GetComponentElement<Alchemy>("Alchemy").m_StateMgr.ChangeState("MenuAlchemyStates", "Inactive");
                RootStart.Instance.ListScrollAllowed = false;
                break;
            default:
                break;
        }
    }
}
