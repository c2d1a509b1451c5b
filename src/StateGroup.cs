/*
 * A named group of states kept in two lists, m_StateIDs and m_States, that share indices. AddState
 * takes the lowest unused ID and makes the first state the default. ChangeState asks the active
 * state for a transition to the target and waits until the current transition's blocking actions
 * are done. It then records the last and active IDs, takes the transition from the state being
 * left, switches m_ActiveState and starts that transition's actions. m_ActiveState must be set
 * before the first ChangeState.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StateGroup
{
	public string m_sName = "new StateGroup";
    public State m_ActiveState;
    public Transition m_CurrentTransition;
	[SerializeField]
	private List<int> m_StateIDs = new List<int>();
	[SerializeField]
	private List<State> m_States = new List<State>();
	public bool m_bDefaultStateGroup = false;
	
	public int m_iLastStateID = -1;
	public int m_iActiveStateID = -1;
	
	public StateGroup(string sName)
	{
		m_sName = sName;
	}

	public void AddState()
	{
        m_StateIDs.Add(GetFreeID());
        // The state is named after its new ID, e.g. "State2".
        m_States.Add(new State("State" + m_StateIDs[m_StateIDs.Count - 1]));
        if (m_States.Count == 1)
        {
            m_States[0].m_bDefaultState = true;
        }
	}
	
	public int RemoveStateByID(int iID)
	{
		if(m_States.Count>0)
		{
            // Removing the default hands that role to the first remaining state; iID must exist,
            // since GetStateByID returns null otherwise.
            if (GetStateByID(iID).m_bDefaultState && m_States.Count > 1)
            {
                if (GetStateIndexbyID(iID) == 0)
                {
                    SetDefaultState(m_States[1]);
                }
                else
                {
                    SetDefaultState(m_States[0]);
                }
            }
			int iDelete = GetStateIndexbyID(iID);
			m_StateIDs.RemoveAt(iDelete);
			m_States.RemoveAt(iDelete);
		}
		return 0;
	}
	
	public State GetStateByID(int iID)
	{
		for(int i=0;i<m_StateIDs.Count;i++)
		{
			if(m_StateIDs[i] == iID)
			{
				return m_States[i];
			}
		}
		return null;
	}
	
	public int GetStateIDByIndex(int iIndex)
	{
		if(m_StateIDs.Count>iIndex)
		{
			return m_StateIDs[iIndex];
		}
		return -1;
	}
	
	public int GetStateIDByState(State State)
	{
		for(int i=0; i<m_States.Count; i++)
		{
			if(m_States[i]==State)
			{
				return m_StateIDs[i];
			}
		}
		return -1;
	}
	
	public int GetStateIDByStateName(string StateName)
	{
		for(int i=0; i<m_States.Count; i++)
		{
			if(m_States[i].m_sName==StateName)
			{
				return m_StateIDs[i];
			}
		}
		return -1;
	}
	
	public int GetStateIndexbyID(int iID)
	{
		for(int i=0;i<m_StateIDs.Count;i++)
		{
			if(m_StateIDs[i] == iID)
			{
				return i;
			}
		}
		// Returns 0 rather than -1 when the ID is absent.
		return 0;
	}

	private int GetFreeID()
	{
		// e.g. IDs 0, 1 and 3 in use give 2.
		int iFreeID = 0;
		while(GetStateByID(iFreeID) != null)
		{
			iFreeID++;
		}
		return iFreeID;
	}

	private int GetOccupiedID()
	{
		// Scans down from 1000 and returns the highest ID in use, or 0 when no ID from 1 to 1000
		// is used.
		int iFreeID = 1000;
		while(GetStateByID(iFreeID) == null && iFreeID>0)
		{
			iFreeID--;
		}
		return iFreeID;
	}
	
	public List<State> GetStates()
	{
		return m_States;
	}

	public List<int> GetStateIDs()
	{
		return m_StateIDs;
	}
	
	public string GetStateName(int iStateID)
	{
		State actState = GetStateByID(iStateID);
        if(actState != null)
        {
		    return actState.m_sName;
        }
        else
        {
            return "noState";
        }
	}
	
    /// <summary>
    /// Sets the flag on the matching state and clears it on all others; a state not in the group
    /// leaves none as default.
    /// </summary>
    public void SetDefaultState(State State)
    {
        for(int i=0; i<m_States.Count; i++)
        {
            if(m_States[i] == State)
            {
                m_States[i].m_bDefaultState = true;
            }
            else
            {
                m_States[i].m_bDefaultState = false;
            }
        }
    }

    public int GetIDofDefaultState()
    {
        for(int i=0; i<m_States.Count; i++)
        {
            if(m_States[i].m_bDefaultState)
            {
                return m_StateIDs[i];
            }
        }
        // Returns 0 when no state is the default.
        return 0;
    }

    public bool IsTransitionAllowed(int stateIdFrom, int stateIdTo)
    {
        return m_ActiveState.IsTransitionAllowed(stateIdFrom, stateIdTo);
    }

    public bool AreAllTransitionActionsDone()
    {
        Transition currentTrans = m_CurrentTransition;
        if (currentTrans != null)
        {
            for (int i = 0; i < currentTrans.m_StateActions.Count; i++)
            {
                // Only an action that is not done, not looping and not stoppable blocks the
                // change.
                if (currentTrans.m_StateActions[i].m_Done == false && currentTrans.m_StateActions[i].m_Loop == false && currentTrans.m_StateActions[i].m_bStopable==false)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public bool ChangeState(int iToStateID)
    {
        if (IsTransitionAllowed(m_iActiveStateID, iToStateID))
        {
            if (AreAllTransitionActionsDone())
            {
                m_iLastStateID = m_iActiveStateID;
                m_iActiveStateID = iToStateID;
                // Looked up on the state being left, before m_ActiveState is replaced.
                m_CurrentTransition = m_ActiveState.GetTransition(m_iLastStateID, m_iActiveStateID);
                // An unknown target ID leaves m_ActiveState null.
                m_ActiveState = GetStateByID(m_iActiveStateID);
                if (m_CurrentTransition != null)
                {
                    m_CurrentTransition.StartActions();
                }
                return true;
            }
            Debug.Log("actions not done");
        }
        return false;
    }

    public bool ChangeState(string sStateName)
    {
        for (int i = 0; i < m_States.Count; i++)
        {
            if (m_States[i].m_sName == sStateName)
            {
                // The first state with that name is used.
                return ChangeState(m_StateIDs[i]);
            }
        }
        Debug.LogWarning("State With name:" + sStateName + " Not found!!!!");
        return false;
    }
}
