/*
 * Plays a sprite sheet by moving a Sprite's UV rectangle frame by frame at m_iFPS, looping
 * forever. The Sprite is taken from the first object Reason sees and is kept.
 */
using UnityEngine;

[System.Serializable]

public class SpriteAnimation : StateAction 
{
	public Rect m_rSpriteSize = new Rect(0,0,100,100);
	public int m_iFrames = 1;
	public int m_iPicturesInOneRow = 1;
	public int m_iFPS = 30;
	
	private float m_fActualFrame; 
	
	private int m_iActualFrame;
	
	private Sprite m_Sprite;
	
	public override bool StartAction()
	{
		base.StartAction();
		m_Loop = true;
		m_fActualFrame = 0;
		// -1 matches no frame, so the first Act always writes the UV.
		m_iActualFrame = -1;
		
		return true;
	}
	
	public override void Reason(GameObject goObject)
	{
		if(m_Done)
		{
			return;
		}
		if(m_Sprite == null)
		{
			m_Sprite = goObject.GetComponent<Sprite>();
		}
	}
	
	public override void Act ( GameObject goObject )
	{
		if (m_Done)
		{
			return;
		}	
		// Advances on every Act call, which is once per affected object each frame.
		m_fActualFrame += Time.deltaTime * m_iFPS;
		
		// Wraps to frame zero once the frame count is reached.
		if(m_fActualFrame>=m_iFrames)
		{
			m_fActualFrame = 0;
		}
		
		if(m_iActualFrame != Mathf.FloorToInt(m_fActualFrame))
		{
			m_iActualFrame = Mathf.FloorToInt(m_fActualFrame);
			
			// e.g. 4 pictures per row and frame 6 give column 2, row 1.
			int iFramePosX = m_iActualFrame%m_iPicturesInOneRow;
			int iFramePosY = Mathf.FloorToInt(m_iActualFrame/m_iPicturesInOneRow);
			
			m_Sprite.m_rUV.x = m_rSpriteSize.x+(iFramePosX*m_rSpriteSize.width);
			m_Sprite.m_rUV.y = m_rSpriteSize.y+(iFramePosY*m_rSpriteSize.height);
			
			m_Sprite.UpdateUv();
		}	
	}
}
