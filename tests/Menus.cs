using UnityEngine;

/// <summary>
/// The menu scenes' objects: the main menu, the profile selection with its three slot buttons and
/// the delete confirmation.
/// </summary>
internal static class Menus
{
    internal static void ClearProfiles()
    {
        for (int i = 0; i < 3; i++)
        {
            PlayerPrefs.DeleteKey("Profile_" + i + "_profile");
            PlayerPrefs.DeleteKey("Profile_" + i + "_inventory");
            PlayerPrefs.DeleteKey("Profile_" + i + "_Statistics");
        }
        DIContainer.GetPlayerService().ResetPlayerPool();
    }

    internal static void ClearScreens()
    {
        foreach (GameObject go in new[] { Screen<CharacterSelection>(), Screen<CharacterSelectionGender>(), Screen<CharacterSelectionName>(), Screen<WorldMapControl>() })
        {
            if (go != null)
            {
                Object.DestroyImmediate(go);
            }
        }
    }

    private static GameObject Screen<T>() where T : MonoBehaviour, IGameComponent, new()
    {
        T screen = DIContainer.GetGameComponentService().Get<T>();
        return screen == null ? null : screen.gameObject;
    }

    /// <summary>
    /// The main menu scene's menu; the world map chain destroys it, and a way back loads it again.
    /// </summary>
    internal static MainMenu Main()
    {
        MainMenu main = DIContainer.GetGameComponentService().Get<MainMenu>();
        if (main != null)
        {
            return main;
        }
        return Scene.Make<MainMenu>(menu =>
        {
            menu.gameObject.AddComponent<StateManager>().m_StateGroups.AddRange(Scene.States("DialogueStates:Off,On").m_StateGroups);
            menu.MusicToggleMgr = Scene.States("MusicToggleStates:MusicOn,MusicOff");
            menu.SoundToggleMgr = Scene.States("SoundToggleStates:SoundOn,SoundOff");
            menu.m_FullscreenText = Scene.Text();
            Scene.Set(menu, "m_SceneCam", Scene.Make<Camera>());
        });
    }

    /// <summary>
    /// A fresh selection screen, entered by the main menu's Play.
    /// </summary>
    internal static CharacterSelection Selection()
    {
        CharacterSelection selection = SelectionScreen();
        Scene.Set(RootStart.Instance, "m_currentGameState", GameStateEnum.MainMenu);
        Main().SendMessage("Play");
        return selection;
    }

    /// <summary>
    /// The selection scene's screen with its slot buttons and the delete confirmation.
    /// </summary>
    internal static CharacterSelection SelectionScreen()
    {
        // A loading chain left running by an earlier test would clear the screens it finds, and
        // objects it destroyed unregister their type at the end of the frame.
        RootStart.Instance.StopAllCoroutines();
        Scene.Frames(1);
        ClearScreens();
        if (InfrastructureComponentContainer.Get<DeleteValidationScript>() == null)
        {
            Scene.Make<DeleteValidationScript>(popup =>
            {
                popup.headerText = Scene.Text();
                popup.mainText = Scene.Text();
            });
        }
        CharacterSelection selection = Scene.Make<CharacterSelection>(s =>
        {
            s.m_ProfileButtons = new ProfileButton[3];
            for (int i = 0; i < 3; i++)
            {
                s.m_ProfileButtons[i] = Scene.Make<ProfileButton>(b =>
                {
                    b.m_StateMgr = Scene.States("ProfileButtonStates:NewProfile,ExistingProfile");
                    b.m_DeleteProfileMgr = Scene.States("CancelButtonStates:Disabled,Normal");
                    b.m_PlayerName = Scene.Text();
                    b.m_PlayerLevel = Scene.Text();
                    b.m_Stars = Scene.Text();
                    b.m_BoostboardLevel = Scene.Text();
                    b.m_CharacterPicture = Scene.Make<Sprite>();
                });
            }
        });
        return selection;
    }
}
