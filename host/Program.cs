// The start of the game outside the engine: builds the objects of the first scene (the RootStart
// object and what its inspector fields point at), runs frames until the game quits or the frame
// limit passes, then lets the game save as the engine does on quitting.
using System.Reflection;
using UnityEngine;

public static class Program
{
    private const float FRAME_TIME = 1f / 30f;

    /// <summary>
    /// Argument: the most frames to run (default 300).
    /// </summary>
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
        RootStart root = CreateFirstScene();
        int run = Application.RunFrames(frames, FRAME_TIME);
        Debug.Log("Frames run: " + run);
        root.OnApplicationQuit();
        PlayerPrefs.Save();
        return 0;
    }

    /// <summary>
    /// Creates the first scene's objects with their inspector values set before they wake, as the
    /// engine loads a scene. RootStart wakes last, when everything it points at is there.
    /// </summary>
    public static RootStart CreateFirstScene()
    {
        SoundManager soundManager = new GameObject("SoundManager").AddComponent<SoundManager>();
        soundManager.m_SfxPlayer = soundManager.gameObject.AddComponent<AudioSource>();
        soundManager.m_MusicPlayer = soundManager.gameObject.AddComponent<AudioSource>();

        MusicContainer musicContainer = new GameObject("MusicContainer").AddComponent<MusicContainer>();
        musicContainer.m_MusicClips = new AudioClip[] { new AudioClip(), new AudioClip(), new AudioClip() };

        VersionNumberDisplay versionNumberDisplay = new GameObject("VersionNumber").AddComponent<VersionNumberDisplay>();

        Camera guiCamera = new GameObject("GUICamera").AddComponent<Camera>();
        Camera primaryCamera = new GameObject("MainCamera").AddComponent<Camera>();

        GameObject fullscreenObject = new GameObject("FullscreenControl");
        fullscreenObject.active = false;
        FullscreenCameraControl fullscreenControl = fullscreenObject.AddComponent<FullscreenCameraControl>();
        fullscreenControl.m_PrimaryCamera = primaryCamera;
        fullscreenControl.m_GUICamera = guiCamera;
        fullscreenControl.m_Frame = new GameObject("FullscreenFrame");
        fullscreenObject.active = true;

        GameObject rootObject = new GameObject("RootStart");
        rootObject.active = false;
        RootStart root = rootObject.AddComponent<RootStart>();
        root.m_LoadedMenuRoot = new GameObject("Root_Menu").transform;
        root.m_LoadedWorldRoot = new GameObject("Root_World").transform;
        root.m_LoadedBattleRoot = new GameObject("Root_Battle").transform;
        root.m_SoundManager = soundManager;
        root.m_MusicContainer = musicContainer;
        root.m_versionScript = versionNumberDisplay;
        root.m_FullscreenControlScript = fullscreenControl;
        SetField(root, "m_DebugDisplayGameObject", new GameObject("DebugDisplay"));
        SetField(root, "m_guiCam", guiCamera);
        rootObject.active = true;
        return root;
    }

    /// <summary>
    /// Sets an inspector field that the game keeps private, as the engine's scene loading does.
    /// </summary>
    private static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
