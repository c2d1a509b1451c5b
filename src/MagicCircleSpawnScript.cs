/*
 * Carries the old and new squares of a magic-circle move and plays a spawn effect: StartAnimation
 * places the sprite, swaps its texture and fires a named event through the EventManager, and
 * Destroy removes the object.
 */
using UnityEngine;
using System;

public class MagicCircleSpawnEventArgs : EventArgs
{
	internal MagicCircleSpawnEventArgs(Square oldPos, Square newPos)
	{
		this.OldPos = oldPos;
		this.NewPos = newPos;
	}

	public Square OldPos { get; set; }
	public Square NewPos { get; set; }
}

public class MagicCircleSpawnScript : MonoBehaviour
{
	public Sprite m_Sprite;
	public EventManager m_EventManager;
	private bool m_running = false;
	
	public void StartAnimation(string eventString, string texture, Vector3 pos)
	{
		transform.position = pos;
		m_Sprite.ChangeTextureAtlasTexture( texture);
		m_EventManager.TriggerEvent(eventString);
	}

	public void Destroy()
	{
		Destroy( gameObject);
	}
}
