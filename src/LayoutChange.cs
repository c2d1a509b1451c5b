using UnityEngine;

// LayoutChange changes the LayoutSet used
// of a definitive LayoutControl
[System.Serializable]
public class LayoutChange : StateAction
{
	// Properties
	public string	m_sChangeToLayoutSet	= string.Empty; // Switch to which layoutset?
	
	private bool	m_bReadOutOfObjects = true;
	
	// Constructor
	public LayoutChange() 
	{
	}
	
	public override bool StartAction()
	{
		return base.StartAction ();
	}
	
	public override void UpdateAction()
	{
		// A single pass covers both the direct objects and the tagged objects, after which the
		// action is done.
		if(ActAllowed() == false && m_Done == false)
			return;
		
		for(int i = 0; i < m_GameObjects.Count; i++)
		{
			Reason(m_GameObjects[i]);
			Act(m_GameObjects[i]);
		}
		// Process tagged game objects
		if(m_TagGameObjects != null) 
		{
			for(int i = 0; i < m_TagGameObjects.Length; i++)
			{	
				Reason(m_TagGameObjects[i]);
				Act(m_TagGameObjects[i]);
			}
		}
		// Set after the loops, because Act returns early once m_Done is true.
		m_Done = true;
	}
	
	public override void Reason(GameObject goObject) 
	{
		if(m_Done == true)
			return;
	}
	public override void Act(GameObject goObject) 
	{
		if(m_Done == true)
			return;
		
		// Receive LayoutControl for update
		LayoutControl cInfo;
		// Objects without a LayoutControl are silently skipped.
		if((cInfo = goObject.GetComponent<LayoutControl>()))
		{
			// Change layoutset
			cInfo.ChangeLayoutSet(m_sChangeToLayoutSet);
		}
	}
}
