/*
 * Drives the world map menu. Awake registers the menu with the WorldMapControl component, parents
 * it under the loaded world root, and fills in the coin text. The button handlers switch the map
 * state. Cancel also raises the static StageCanceled event before it returns to the world map.
 */
using System;
using UnityEngine;

public class WorldMapMenu : ComponentElement
{
    public StateManager m_ButtonStateMgr;

    public TextSynchro m_Coins;

    public static event Action StageCanceled;

    public override void Awake()
    {
        // The registration key is the full type name from GetType().ToString(). Lookups must use
        // that same string.
        DIContainer.GetGameComponentService().Get<WorldMapControl>().AddComponentElement<WorldMapMenu>(
                this.GetType().ToString(),
                this);
        this.transform.parent = RootStart.Instance.m_LoadedWorldRoot;

        UpdateCoins();
    }

    private void CancelStage()
    {
        // The null check stops the invoke from throwing when there are no subscribers.
        if (StageCanceled != null)
            StageCanceled.Invoke();
    }

    public void HeroButtonPressed(string param)
    {
        DIContainer.GetGameComponentService().Get<WorldMapControl>().SwitchMapState(WorldMapState.HeroDetail);
        // The hero menu is told about a selection with an empty string after the state switch.
        DIContainer.GetGameComponentService().Get<WorldMapControl>().GetComponentElement<MenuHero>("MenuHero").HeroSeletected(string.Empty);
    }

    public void ShopButtonPressed(string param)
    {
        DIContainer.GetGameComponentService().Get<WorldMapControl>().SwitchMapState(WorldMapState.ShopBoosts);
        RootStart.Instance.ListScrollAllowed = true;
    }

    public void CancelButtonPressed(string param)
    {
        CancelStage();
        DIContainer.GetGameComponentService().Get<WorldMapControl>().SwitchMapState(WorldMapState.WorldMap);
    }

    public void UpdateCoins()
    {
        // GetPlayer builds and caches the HumanCharacter for the selected profile if it is
        // missing, so this first call may create the player.
        m_Coins.Text = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).Coins.ToString();
    }
}
