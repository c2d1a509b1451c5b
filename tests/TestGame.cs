using System;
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
            Application.RunFrames(2, 1f / 30f);
            // The tutorial scene's manager and the on-screen log, which the game asks for.
            Scene.Make<TutorialManager>();
            Scene.Make<OnScreenLog>(log => log.guiText = log.gameObject.AddComponent<GUIText>());
        }
        return s_Root;
    }
}
