/*
 * Holds an array of audio clips set up on the component.
 */
using UnityEngine;

public class MusicContainer : MonoBehaviour
{

    public AudioClip[] m_MusicClips;
	
}
