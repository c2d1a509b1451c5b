/*
 * Stores a named texture's rectangle, its position and size, inside an atlas.
 */
using UnityEngine;

[System.Serializable]
public class TextureInAtlas
{
	public string m_Name;
	public int m_XPos;
	public int m_YPos;
	public int m_Width;
	public int m_Height;
}
