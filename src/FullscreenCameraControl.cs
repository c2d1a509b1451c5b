/*
 * Switches the game between fullscreen and a 1024x768 window and stores the choice in PlayerPrefs.
 * It sets both cameras' orthographic size to half the screen height, so one scene unit maps to one
 * pixel. It also sets the translated label of the fullscreen button.
 */
using System.Text;
using UnityEngine;

public class FullscreenCameraControl : MonoBehaviour
{

    public Camera m_PrimaryCamera;
    public Camera m_GUICamera;
    public GameObject m_Frame;

    private TextSynchro m_FullscreenText;
    private StringBuilder m_dynamicText;

    void Awake()
    {
		// The flag is 0 for fullscreen and 1 for windowed; a missing key reads as 0, so a first
		// start goes fullscreen.
		if (PlayerPrefs.GetInt("fullscreen_flag", 0) == 0)
		{
            SetFullscreen(true);
        }
    }

    public void SetText(string locaID, string dummyText, TextSynchro textSynchro)
    {
        m_FullscreenText = textSynchro;
        m_dynamicText = new StringBuilder(LocaHelper.Tr(locaID, dummyText));
        m_FullscreenText.Text = m_dynamicText.ToString();
    }

    public void SetFullscreenFrame(bool state)
    {
        if (state)
        {
            m_Frame.active = true;
        }
        else
        {
            m_Frame.active = false;
        }
    }

    public void SetFullscreen(bool state)
    {
        // The game keeps running in the background only while windowed.
        Application.runInBackground = !state;

        if (state)
        {
            PlayerPrefs.SetInt("fullscreen_flag", 0);
            SetFullscreenFrame(true);

            // Screens up to 1920 wide keep their own resolution, so a height of 1080 gives size
            // 540; wider screens are forced to 1920x1200, which is where the size of 600 comes
            // from.
            if (Screen.currentResolution.width <= 1920)
            {
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
                m_PrimaryCamera.orthographicSize = Screen.currentResolution.height / 2.0f;
                m_GUICamera.orthographicSize = Screen.currentResolution.height / 2.0f;
            }
            else
            {
                Screen.SetResolution(1920, 1200, true);

                m_PrimaryCamera.orthographicSize = 600f;
                m_GUICamera.orthographicSize = 600f;
            }
        }
        else
        {
            PlayerPrefs.SetInt("fullscreen_flag", 1);
            Screen.SetResolution(1024, 768, false);
            SetFullscreenFrame(false);

            // 384 is half of the 768 window height.
            m_PrimaryCamera.orthographicSize = 384f;
            m_GUICamera.orthographicSize = 384f;

        }
    }

}
