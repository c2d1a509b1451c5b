using UnityEngine;

public class IngameMenu : MonoBehaviour
{
	/// <summary>
	/// The battle aborts its state after the menu has closed, so the close sound and move run
	/// first.
	/// </summary>
	[SerializeField]
	Camera m_SceneCam;



	// is the ingame menu lifted at the moment
	public bool m_IsOpen; 


	// fullfilled functions of the ingame menu

	private void Continue()
	{
		// if the player presses continue just leave the menu
		Leave();
	}

	private void AbortGame()
	{
		// if the player wants to abort the game he has to leave the menu
		// and actually propose to the battle an earlier exit
		Leave();
		RootStart.Instance.m_Battle.ExitState(true);
		
		// in case of tuts we need to finish/end the tutorial
		InfrastructureComponentContainer.Get<TutorialManager>().EndAllUncompletedTutorials();
	}

	public StateManager MusicToggleMgr;
	public StateManager SoundToggleMgr;

	internal StateManager m_StateMgr;
	
	private void ToggleMusic()
	{
		// The toggle's current state, not the SoundManager flag, decides the direction, so Enter
		// syncs the two first.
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

	/// <summary>
	/// When RootStart exists the menu attaches under the battle and registers itself as the in-game
	/// menu.
	/// </summary>
	void Start()
	{
		if (RootStart.Instance != null)
		{
			transform.parent = RootStart.Instance.m_Battle.transform;
			RootStart.Instance.m_IngameMenu = this;
		}
		
		m_StateMgr = this.GetComponent<StateManager>();
	}

	private void ToggleSound()
	{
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

	// basic functions to leave and enter the menu

	public void Enter()
	{
		m_IsOpen = true;

		// Only off states are pushed; a toggle already showing off stays off even if the sound is
		// enabled again.
		if (!SoundManager.Instance.m_MusicEnabled)
		{
			MusicToggleMgr.ChangeState("MusicToggleStates", "MusicOff");
		}

		if (!SoundManager.Instance.m_SFXEnabled)
		{
			SoundToggleMgr.ChangeState("SoundToggleStates", "SoundOff");
		}

		AudioClip a = Resources.Load(@"SFX/sfx_ui_open_ui_main_element") as AudioClip;
		SoundManager.Instance.PlaySound(a);
		// The menu is never deactivated; it is shown at x 0 and parked off screen at x 2000.
		transform.position = new Vector3(0, 0, -650);
	}

	public void Leave()
	{
		m_IsOpen = false;

		AudioClip a = Resources.Load(@"SFX/sfx_ui_close_ui_main_element") as AudioClip;
		SoundManager.Instance.PlaySound(a);
		transform.position = new Vector3(2000, 0, -650);
	}
}
