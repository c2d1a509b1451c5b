/*
 * Runs the in-game map menu. It registers itself with the world map control, and its private
 * actions continue, abort the battle, go back to the main menu, or flip the music and sound flags
 * on the shared sound manager. Enter sets both toggle widgets from those flags and moves the panel
 * into view. Leave moves the panel out of view, and each navigation action calls Leave before it
 * changes the map or game state.
 */
using UnityEngine;


public class IngameMapMenu : ComponentElement
{
    [SerializeField]
    private Camera m_SceneCam;

    public StateManager MusicToggleMgr;
    public StateManager SoundToggleMgr;


    public override void Awake()
    {
        // Registered under the class's type name, so lookups through GetComponentElement must use
        // "IngameMapMenu".
        DIContainer.GetGameComponentService().Get<WorldMapControl>().AddComponentElement<IngameMapMenu>(GetType().ToString(), this);
        transform.parent = RootStart.Instance.m_LoadedWorldRoot;
    }


    #region SubMenuButtonActions

   
    private void Continue()
    {
        Leave();
        DIContainer.GetGameComponentService().Get<WorldMapControl>().SwitchMapState(WorldMapState.WorldMap);
    }

    private void AbortGame()
    {
        Leave();
        RootStart.Instance.m_Battle.ExitState(true);
        InfrastructureComponentContainer.Get<TutorialManager>().EndAllUncompletedTutorials();
    }

    private void ToggleMusic()
    {
        // The toggle's current state decides the direction, not the sound manager flag. Enter
        // keeps the two in step by setting the toggle from the flag each time the menu opens.
        if (MusicToggleMgr.IsCurrentStateActive("MusicToggleStates", "MusicOn"))
        {
            print("Set music off");
            MusicOff();
            MusicToggleMgr.ChangeState("MusicToggleStates", "MusicOff");
        }
        else
        {
            print("Set music on");
            MusicOn();
            MusicToggleMgr.ChangeState("MusicToggleStates", "MusicOn");
        }
    }

    private void ToggleSound()
    {
        // Same pattern as ToggleMusic, but for the SFX flag and the SoundToggleStates group.
        if (SoundToggleMgr.IsCurrentStateActive("SoundToggleStates", "SoundOn"))
        {
            print("Set sound off");
            SoundOff();
            SoundToggleMgr.ChangeState("SoundToggleStates", "SoundOff");
        }
        else
        {
            print("Set sound on");
            SoundOn();
            SoundToggleMgr.ChangeState("SoundToggleStates", "SoundOn");
        }
    }
    #endregion

    private void MusicOn()
    {
        SoundManager.Instance.m_MusicEnabled = true;
    }
    private void MusicOff()
    {
        SoundManager.Instance.m_MusicEnabled = false;
    }

    private void SoundOn()
    {
        SoundManager.Instance.m_SFXEnabled = true;
    }

    private void SoundOff()
    {
        SoundManager.Instance.m_SFXEnabled = false;
    }

    private void BackToMain()
    {
        Leave();
        // Hides the world map menu and all its children before the map goes off focus and the main
        // menu loading chain starts.
        DIContainer.GetGameComponentService().Get<WorldMapControl>().GetComponentElement<WorldMapMenu>("WorldMapMenu").gameObject.SetActiveRecursively(false);
        DIContainer.GetGameComponentService().Get<WorldMapControl>().SwitchMapState(WorldMapState.OffFocus);
        RootStart.Instance.StartLoadingChainAndSwitchGameState(GameStateEnum.MainMenuFromWorldMap, GameStateEnum.Loading);
        InfrastructureComponentContainer.Get<TutorialManager>().EndAllUncompletedTutorials();
    }

    #region ComponentElementFuncs
    /// <summary>
    /// The toggles show the current settings.
    /// </summary>
    public void Enter()
    {
        if (!SoundManager.Instance.m_MusicEnabled)
        {
            MusicToggleMgr.ChangeState("MusicToggleStates", "MusicOff");
        }
        else
        {
            MusicToggleMgr.ChangeState("MusicToggleStates", "MusicOn");
        }
        if (!SoundManager.Instance.m_SFXEnabled)
        {
            SoundToggleMgr.ChangeState("SoundToggleStates", "SoundOff");
        }
        else
        {
            SoundToggleMgr.ChangeState("SoundToggleStates", "SoundOn");
        }
        AudioClip sound = Resources.Load(@"SFX/sfx_ui_open_ui_main_element") as AudioClip;
        SoundManager.Instance.PlaySound(sound);
        // The panel is shown and hidden only by its position. z stays at -450, while x switches
        // between 0 here and 2000 in Leave, so the object stays active throughout.
        transform.position = new Vector3(0, 0, -450);
    }

    public void Leave()
    {
        AudioClip sound = Resources.Load(@"SFX/sfx_ui_close_ui_main_element") as AudioClip;
        SoundManager.Instance.PlaySound(sound);
        transform.position = new Vector3(2000, 0, -450);
    }
    #endregion
}
