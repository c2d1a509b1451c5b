using UnityEngine;
using System.Collections.Generic;

// PlaySoundEffect animates a sound effect
[System.Serializable]
public class PlaySoundEffect : StateAction
{
	// Members
	private AudioClip			m_CurrentAudioClip		= null;
	
	// Properties
	public AudioSource			m_AudioSourcePlayer		= null;
	public bool					m_StopAudioSourceBeforePlaying	= false;
	public List<AudioClip>		m_AudioClipsList		= new List<AudioClip>();
	
	public string				m_StateGroupNeeded;
	public string				m_StateNeeded;
	
	public float				m_LoopTime				= 0f;	// Every LoopTime or if 0, every sound length sec new sound is played 
	/// <summary>
	/// This starts at 0, so the first looped Act plays straight away.
	/// </summary>
	private float				m_PlayTimer;					// When to play next sound
	public PlaySoundEffect() 
	{
	}
	
	// Play audio source
	public override bool StartAction()
	{
		// Do not start play on sound turned off
		if(SoundManager.Instance != null && SoundManager.Instance.m_SFXEnabled == false)
	    	return false;
		
		// If no AudioSource is given player must use default audioplayer from SoundManager
		if(m_AudioSourcePlayer == null)
		{
			// Is default SFX Player there?
			if(SoundManager.Instance != null && SoundManager.Instance.m_SfxPlayer != null)
			{
				// Keeps the default player for later starts, so the fallback is assigned only
				// once.
				m_AudioSourcePlayer = SoundManager.Instance.m_SfxPlayer;
			}
			// debug no player
			else
			{
				Debug.LogError("no audiosource available!");
				return false;
			}
		}
		
		// Add to gameobjectlist
		m_GameObjects.Add(m_AudioSourcePlayer.gameObject);
		
		// An empty clip list fails the start, because PlayRandomSound needs at least one clip.
		if(m_AudioClipsList != null && m_AudioClipsList.Count > 0)
		{
			if(m_StopAudioSourceBeforePlaying)
				m_AudioSourcePlayer.Stop();
			
			base.StartAction ();
	        return true;
		}
		
		return false;
	}
	
	// Manages what to do
	public override void Reason(GameObject goObject)
	{
		if(m_Done == true)
			return;
	}
	
	// Plays a sound once or in a loop
	public override void Act(GameObject goObject)
	{
		if(m_Done == true)
			return;
		
		// Sound Loop?
		if(m_Loop)
		{
			// Timer performs transition
			m_PlayTimer -= Time.deltaTime;
			if(m_PlayTimer < 0)
			{
				// Load random sound
				PlayRandomSound();
				
				if(m_LoopTime > 0)
					m_PlayTimer = m_LoopTime;
				else
					m_PlayTimer = m_CurrentAudioClip.length;
			}
		}
		else
		{
			PlayRandomSound();
			
			// Send flag
			m_Done = true;
		}
	}
	
	// Random sound
	private void PlayRandomSound()
	{
		// The int overload of Random.Range excludes the upper bound, so the index is always a
		// valid one.
		m_CurrentAudioClip = m_AudioClipsList[Random.Range(0, m_AudioClipsList.Count)];
		// Played on the given audio source, or on the sound manager's one when none was given;
		// sound turned off mutes it, as the sound manager does.
		if(SoundManager.Instance == null || SoundManager.Instance.m_SFXEnabled)
			m_AudioSourcePlayer.PlayOneShot(m_CurrentAudioClip);
	}
}
