using UnityEngine;

[System.Serializable]
public class GameObjectActiveSwitch : StateAction
{
	public bool		m_bSwitch		= false;	// switch
	public bool		m_bSet			= true;		// set active or inactive
	public bool		m_bChildren		= false;	// children
	
	public GameObjectActiveSwitch() 
	{
	}
	
	public override bool StartAction()
	{
		return base.StartAction ();
	}
	
	public override void UpdateAction()
	{
		// The objects are processed in a single frame, and m_Done is then set so later updates do
		// nothing.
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
		// Set after both lists are processed. Setting it inside the loop would make Act skip the
		// rest of the objects.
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
		
		// 1. Switch
		if(m_bSwitch)
		{	
			// Toggle object including all children
			if(m_bChildren)
				goObject.SetActiveRecursively(!goObject.active);
			// Toggle single object
			else
				goObject.active = !goObject.active;
		}
		// 2. Set
		else
		{
			// Set object including all children
			if(m_bChildren)
				goObject.SetActiveRecursively(m_bSet);
			// Set single game 
			else
				goObject.active = m_bSet;
		}
	}
}
