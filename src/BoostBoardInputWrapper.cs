/*
 * Forwards a mouse-up on this object to BoostBoard's ReleaseDragLetter with an empty string.
 */
using UnityEngine;

public class BoostBoardInputWrapper : MonoBehaviour 
{
	public BoostBoard m_BoostBoardScript;
	
	public void OnMouseUp()
	{
		Debug.Log("mouse up in wrapper");
		m_BoostBoardScript.ReleaseDragLetter(string.Empty);
	}
}
