using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game once for the whole test run, as the start does, with its own preferences file.
/// </summary>
internal static class TestGame
{
    private static RootStart s_Root;

    internal static RootStart Boot()
    {
        if (s_Root == null)
        {
            string prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".txt");
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
            s_Root = Program.CreateFirstScene();
            // The scenes the menu chain asks for: the splash with its own splash texture, the
            // tutorial scene's manager, the on-screen log and the main menu.
            Scene.Make<SplashScreenScript>(splash =>
            {
                Scene.Set(splash, "m_ownSplashTextures", new List<Texture2D> { new Texture2D(64, 64) });
                Scene.Set(splash, "m_screenObject", new List<Renderer> { Scene.Make<MeshRenderer>() });
                splash.timeToShow = 3f;
            });
            Scene.Make<TutorialManager>();
            Scene.Make<OnScreenLog>(log => log.guiText = log.gameObject.AddComponent<GUIText>());
            Menus.Main();
            for (int frame = 0; frame < 300 && s_Root.CurrentGameState != GameStateEnum.MainMenu; frame++)
            {
                Application.RunFrames(1, 1f / 30f);
            }
            StateAfterBoot = s_Root.CurrentGameState;
        }
        return s_Root;
    }

    /// <summary>
    /// The state the menu chain ended the boot in.
    /// </summary>
    internal static GameStateEnum StateAfterBoot;
}
