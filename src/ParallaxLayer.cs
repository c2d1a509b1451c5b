/*
 * Serializable settings for one layer: name, height, two speeds, transforms.
 */
using UnityEngine;

[System.Serializable]
public class ParallaxLayer 
{
	public string m_Name;
	public float m_PosY;

	public float m_ParallaxSpeed;
	public float m_TextureScrollSpeed;

	public Transform[] LayerObjects;
	
}
