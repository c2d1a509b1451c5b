using UnityEngine;

/// <summary>
/// Plays the sound effects and the music. The menus switch music and effects on and off through
/// m_MusicEnabled and m_SFXEnabled.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public bool m_MusicEnabled = true;
    public bool m_SFXEnabled = true;
    public AudioSource m_SfxPlayer;
    public AudioSource m_MusicPlayer;

    private static SoundManager m_instance = null;

    public static SoundManager Instance
    {
        get { return m_instance; }
    }

    private void Awake()
    {
        m_instance = this;
    }

    /// <summary>
    /// Plays the clip once on the effects source, only while effects are on.
    /// </summary>
    public void PlaySound(AudioClip clip)
    {
        if (m_SFXEnabled && clip != null && m_SfxPlayer != null)
        {
            m_SfxPlayer.PlayOneShot(clip);
        }
    }

    /// <summary>
    /// Makes the clip the current music; it plays while music is on.
    /// </summary>
    public void PlayMusic(AudioClip clip)
    {
        m_MusicPlayer.clip = clip;
        m_MusicPlayer.Stop();
        if (m_MusicEnabled)
        {
            m_MusicPlayer.Play();
        }
    }

    /// <summary>
    /// Follows the music toggle: stops the music when it is switched off and resumes it when it is
    /// switched on again.
    /// </summary>
    private void Update()
    {
        if (m_MusicPlayer == null)
        {
            return;
        }
        if (!m_MusicEnabled && m_MusicPlayer.isPlaying)
        {
            m_MusicPlayer.Stop();
        }
        else if (m_MusicEnabled && !m_MusicPlayer.isPlaying && m_MusicPlayer.clip != null)
        {
            m_MusicPlayer.Play();
        }
    }
}
