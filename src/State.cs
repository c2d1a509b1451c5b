/*
 * A named state with its outgoing transitions. When m_AllowAlwaysTransitions is set,
 * IsTransitionAllowed accepts any transition that leads to the target; otherwise it needs one with
 * the exact from and to IDs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class State
{
	public string m_sName = "State";
    public bool m_bDefaultState = false;
    public bool m_AllowAlwaysTransitions = false;
    [SerializeField]
	public List<Transition> m_Transitions = new List<Transition>();

	public State(string sName)
	{
		m_sName = sName;
	}

	/// <summary>
	/// The new transition gets StateID as its from ID; its to ID stays -1.
	/// </summary>
	public void AddTransition(int StateID)
	{
		m_Transitions.Add(new Transition(StateID));
	}

	/// <summary>
	/// Negative or too large indices are ignored.
	/// </summary>
	public void RemoveTransition(int iIndex)
	{
		if(iIndex >= 0)
		{
			if(m_Transitions.Count > iIndex)
			{
				m_Transitions.RemoveAt(iIndex);
			}
		}
	}

	public Transition GetTransitionByIndex(int iIndex)
	{
		return m_Transitions[iIndex];
	}

	/// <summary>
	/// Returns the first transition matching both IDs, or null.
	/// </summary>
	public Transition GetTransition(int iFromStateID, int iToStateID)
	{
		for(int i=0;i<m_Transitions.Count;i++)
		{
			if(m_Transitions[i].m_iFromStateID == iFromStateID && m_Transitions[i].m_iToStateID == iToStateID) 
			{
				return m_Transitions[i];
			}
		}
		return null;
	}
	
	public List<Transition> GetTransitions()
	{
		return m_Transitions;
	}
	
	public bool DoesTransitionExist(Transition transition)
	{
		for(int i=0; i<m_Transitions.Count; i++)
		{
			// The same instance is excluded, so this finds only a second transition with the same
			// ID pair.
			if(m_Transitions[i].m_iFromStateID == transition.m_iFromStateID && m_Transitions[i].m_iToStateID == transition.m_iToStateID && transition != m_Transitions[i])
			{
				return true;
			}
		}
		return false;
	}

    internal bool IsTransitionAllowed(int stateIdFrom, int stateIdTo)
    {
        if (m_AllowAlwaysTransitions)
        {
            // The from ID is not checked in this branch.
            for (int i = 0; i < m_Transitions.Count; i++)
            {
                if (m_Transitions[i].m_iToStateID == stateIdTo)
                {
                    return true;
                }
            }
        }
        else
        {
            for (int i = 0; i < m_Transitions.Count; i++)
            {
                if (m_Transitions[i].m_iFromStateID == stateIdFrom && m_Transitions[i].m_iToStateID == stateIdTo)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
