/*
 * Switches the state of each affected object's StateManager when UpdateAction runs, then marks the
 * action done. Every listed object and every tagged object goes through Reason, which does
 * nothing, and Act, which may first require another state group to be in a given state.
 */
using UnityEngine;

[System.Serializable]
public class ChangeState : StateAction
{
	public string m_sChangeStateTo = string.Empty;
	public string m_sStateGroup = string.Empty;
	public string m_StateGroupNeeded = string.Empty;
	public string m_StateNeeded = string.Empty;
	

	public override bool StartAction()
	{
        base.StartAction();
		return true;
	}
	
	public override void UpdateAction()
	{
		if( !this.ActAllowed() && !m_Done)
		{
			return;
		}
		for( int i = 0 ; i < m_GameObjects.Count ; i++ )
		{
			if( m_GameObjects[i] == null )
			{
				this.DelAffectedElement(this.m_GameObjects[i]);
				// Re-checks the same index after DelAffectedElement, so the loop does not step
				// past an entry.
				i--;
				continue;
			}
			
			this.Reason(m_GameObjects[i]);
			this.Act(m_GameObjects[i]);
		}
		if(m_TagGameObjects != null)
		{
			for( int i = 0 ; i < m_TagGameObjects.Length ; i++ )
			{
				this.Reason(this.m_TagGameObjects[i]);
				this.Act(this.m_TagGameObjects[i]);
			}
		}
		this.m_Done = true;
	}

	public override void Reason( GameObject goObject )
	{
		if(m_Done)return;
	}
	
	public override void Act( GameObject goObject )
	{
		StateManager SC = goObject.GetComponent<StateManager>();
		if(SC != null)
		{
			// This requirement applies only when both the needed group and the needed state are
			// set.
			if(!m_StateGroupNeeded.Equals(string.Empty) && !m_StateNeeded.Equals(string.Empty) && !SC.IsCurrentStateActive(m_StateGroupNeeded, m_StateNeeded))
			{
				m_Done = true;
				return;
			}
			
			if(!SC.ChangeState( this.m_sStateGroup, this.m_sChangeStateTo ))
			{
				m_Done = true;
			}
			else
			{
				m_Done = true;
			}
		}
	}
}
