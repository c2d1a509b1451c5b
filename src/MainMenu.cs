/*
 * Runs the main menu. It places itself under the loaded menu root, labels the fullscreen button
 * with the mode a click would switch to, and toggles music, sound and fullscreen through the
 * SoundManager flags and the fullscreen control. Each toggle button is a StateManager state that
 * is checked and flipped together with its flag. Enter tears down a world map that is still loaded
 * and sets the toggles to match the current flags, and a listener switches the dialogue state off
 * when a dialogue finishes.
 */
using System;
using UnityEngine;


public class MainMenu : GameComponentMonoBehaviour
{
    [SerializeField]
    Camera m_SceneCam;
	
    public StateManager MusicToggleMgr;
    public StateManager SoundToggleMgr;
    public TextSynchro m_FullscreenText;
    void Start()
    {
        transform.parent = RootStart.Instance.m_LoadedMenuRoot;

        // Turns the menu's own scene camera off.
        m_SceneCam.gameObject.active = false;
		// m_StateMgr is inherited and set here so the dialogue handler can use it.
		m_StateMgr = this.gameObject.GetComponent<StateManager>();

        if (Screen.fullScreen)
            RootStart.Instance.m_FullscreenControlScript.SetText("windowed", "Window", m_FullscreenText);
		else
            RootStart.Instance.m_FullscreenControlScript.SetText("fullscreen", "Fullscreen", m_FullscreenText);
		

        // Paired with the unsubscribe in OnDestroy; the new delegate there still removes this one
        // because delegates compare by target and method.
        CharacterDialogueMgr.DialogueFinished += new DialogueFinishedHandler(CharacterDialogueMgr_DialogueFinished);
    }

    void OnGUI()
    {
        if (RootStart.Instance.m_CheatsEnabled && RootStart.Instance.CurrentGameState == GameStateEnum.MainMenu)
        {
            if (GUI.Button(new Rect(100, 200, 100, 40), "Tut off"))
            {
                // Cheat button, shown only in the main menu with cheats enabled, that turns the
                // tutorial off.
                TutorialManager.TutorialOn = false;
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        CharacterDialogueMgr.DialogueFinished -= new DialogueFinishedHandler(CharacterDialogueMgr_DialogueFinished);
    }

    void CharacterDialogueMgr_DialogueFinished(object sender, EventArgs e)
    {
        m_StateMgr.ChangeState("DialogueStates", "Off");
    }

    private void Play()
    {
        RootStart.Instance.SwitchGameState(GameStateEnum.MainMenu, GameStateEnum.CharacterSelection);
    }

    private void Exit()
    {
        Application.Quit();
    }

    private void ToggleMusic()
    {
		// The toggle's displayed state decides the direction, not the SoundManager flag.
		if (MusicToggleMgr.IsCurrentStateActive("MusicToggleStates", "MusicOn"))
        {
            print("Set music off");
            MusicOff();
			MusicToggleMgr.ChangeState("MusicToggleStates", "MusicOff");
            return;

        }
        print("Set music on");
        MusicOn();
		MusicToggleMgr.ChangeState("MusicToggleStates", "MusicOn");
    }

    private void ToggleSound()
    {
		if (SoundToggleMgr.IsCurrentStateActive("SoundToggleStates", "SoundOn"))
        {
            print("Set sound off");
            SoundOff();
			SoundToggleMgr.ChangeState("SoundToggleStates", "SoundOff");
            return;
        }
        print("Set sound on");
        SoundOn();
		SoundToggleMgr.ChangeState("SoundToggleStates", "SoundOn");
    }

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

    private void SetFullscreen()
    {
        // The label always names the other mode, the one the next click would switch to.
        if (!Screen.fullScreen)
        {
            RootStart.Instance.m_FullscreenControlScript.SetText("windowed", "Window", m_FullscreenText);
            RootStart.Instance.m_FullscreenControlScript.SetFullscreen(true);
        }
        else
        {
            RootStart.Instance.m_FullscreenControlScript.SetText("fullscreen", "Fullscreen", m_FullscreenText);
            RootStart.Instance.m_FullscreenControlScript.SetFullscreen(false);
        }
    }

    public override void Enter()
    {
        transform.position = Vector3.zero;

        // Returning to the menu destroys a world map that is still registered.
        if (DIContainer.GetGameComponentService().Get<WorldMapControl>() != null)
        {
            RootStart.Instance.DestroyWorldMap();
        }

        //check if music state is on or off
        if (!SoundManager.Instance.m_MusicEnabled)
        {
            // Only the off states are set here; an enabled flag leaves the toggle as it is.
            MusicToggleMgr.ChangeState("MusicToggleStates", "MusicOff");
        }
        //check if sound state is on or off
        if (!SoundManager.Instance.m_SFXEnabled)
        {
            SoundToggleMgr.ChangeState("SoundToggleStates", "SoundOff");
        }
    }

    public override void Leave()
    {
        transform.position = new Vector3(2000, 0, 0);
    }

    public override void OnAwake()
    {
    }
}
