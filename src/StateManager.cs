using System.Collections.Generic;
using UnityEngine;

public class StateChange
{
    public int m_StateGroupID;
    public int m_StateID;

    /// <summary>
    /// Only stores the two indices and does not check them. They are read back when the queued
    /// change is retried in Update.
    /// </summary>
    public StateChange(int StateGroupID, int StateID)
    {
        m_StateGroupID = StateGroupID;
        m_StateID = StateID;
    }
}

// the maing statemanger for creating StateGroups
public class StateManager : MonoBehaviour
{
    public List<StateGroup> m_StateGroups = new List<StateGroup>();

    private List<StateChange> m_iStateChanges = new List<StateChange>();

    //Required for the foldoutsystem in the inspector, do not touch!
    public List<StateGroupFoldoutPrefs> m_StateGroupsFoldout = new List<StateGroupFoldoutPrefs>();


    /// <summary>
    /// Initializes all StateGroups and executes available events for initialisation
    /// </summary>
    private void Awake()
    {
        //loop through all stategroups
        for (int iStateGroup = 0; iStateGroup < m_StateGroups.Count; iStateGroup++)
        {
            //active state index and last state index are initialized with the ID of the default state
            m_StateGroups[iStateGroup].m_iActiveStateID = m_StateGroups[iStateGroup].m_iLastStateID = m_StateGroups[iStateGroup].GetIDofDefaultState();
            // Assigned directly from the default ID so that m_ActiveState is set before anything
            // reads it, including IsCurrentStateActive.
            m_StateGroups[iStateGroup].m_ActiveState = m_StateGroups[iStateGroup].GetStateByID(m_StateGroups[iStateGroup].m_iActiveStateID);

            //change to the defaultstate
            m_StateGroups[iStateGroup].ChangeState(m_StateGroups[iStateGroup].GetIDofDefaultState());
        }

        //Havel to iterate again, because m_iActiveStateID must be already available!
        for (int iStateGroup = 0; iStateGroup < m_StateGroups.Count; iStateGroup++)
        {
            //get all states in cureent group
            List<State> curStates = m_StateGroups[iStateGroup].GetStates();

            //for each state loop and get all transitions
            for (int iState = 0; iState < curStates.Count; iState++)
            {
                for (int iTransition = 0; iTransition < curStates[iState].m_Transitions.Count; iTransition++)
                {
                    // Every transition's runtime action list is rebuilt from its ActionManager at
                    // startup. StartActions then works from this list.
                    curStates[iState].m_Transitions[iTransition].m_StateActions.Clear();
                    curStates[iState].m_Transitions[iTransition].m_StateActions = curStates[iState].m_Transitions[iTransition].m_ActionManager.GetActions();
                }
            }
        }
    }

    /// <summary>
    /// Get the ID of the default StateGroup
    /// </summary>
    /// <returns>returns the ID of the default stategroup.</returns>
    public int GetIDofDefaultStateGroup()
    {
        // Gives the index of the first group flagged as default. Falls back to 0 when none is
        // flagged, and also when the list is empty, where 0 is not a valid index.
        for (int iStateGroup = 0; iStateGroup < m_StateGroups.Count; iStateGroup++)
        {
            if (m_StateGroups[iStateGroup].m_bDefaultStateGroup)
            {
                return iStateGroup;
            }
        }
        return 0;
    }


    /// <summary>
    /// Sets the defaultStateGroup of StateGroup and resets the current defaultStateGroup.
    /// </summary>
    /// <param name="StateGroup">StateGroup to set as defaultStateGroup</param>
    public void SetDefaulStateGroup(StateGroup StateGroup)
    {
        //search through all stategroups
        for (int iStateGroup = 0; iStateGroup < m_StateGroups.Count; iStateGroup++)
        {
            //if stateGroup found, set as default
            if (m_StateGroups[iStateGroup] == StateGroup)
            {
                m_StateGroups[iStateGroup].m_bDefaultStateGroup = true;
            }
            else
            {
                //set the other stategroups as not default
                m_StateGroups[iStateGroup].m_bDefaultStateGroup = false;
            }
        }
    }

    /// <summary>
    /// Add a new StateGroup to this StateManager.
    /// </summary>
    public void AddStateGroup()
    {
        // The name uses the count before the add, so the third group is "StateGroup_2". After
        // removals a name can repeat, and then GetIDOfStateGroup finds only the first match.
        m_StateGroups.Add(new StateGroup("StateGroup_" + m_StateGroups.Count));

        //if it is the first stategroup, create automatically as default
        if (m_StateGroups.Count == 1)
        {
            m_StateGroups[0].m_bDefaultStateGroup = true;
        }
    }

    /// <summary>
    /// Remove a StateGroup from the StateManagers.
    /// Automatically sets the first available StateGroup as default.
    /// </summary>
    /// <param name="iIndex">StateGroup to be removed.</param>
    /// <returns></returns>
    public int RemoveStateGroup(int iIndex)
    {
        // The index is not range-checked against Count.
        if (m_StateGroups.Count > 0)
        {
            //if the removed stategroup is the default we have to replace it with another one
            if (m_StateGroups[iIndex].m_bDefaultStateGroup && m_StateGroups.Count > 1)
            {

                if (iIndex == 0)
                {
                    SetDefaulStateGroup(m_StateGroups[1]);
                }
                else
                {
                    SetDefaulStateGroup(m_StateGroups[0]);
                }
            }

            m_StateGroups.RemoveAt(iIndex);
            // Returns the index before the removed one, never below 0. Removing 3 gives 2, and
            // removing 0 gives 0.
            iIndex--;
            if (iIndex < 0)
            {
                iIndex = 0;
            }

            return iIndex;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Returns the index of stategroup specified by name.
    /// </summary>
    /// <param name="sStateGroupName">Name of the StateGroup to search for.</param>
    /// <returns>Returns the index of the StateGroup, or -1 if the StateGroup was not found</returns>
    public int GetIDOfStateGroup(string sStateGroupName)
    {
        for (int iStateGroup = 0; iStateGroup < m_StateGroups.Count; iStateGroup++)
        {
            // Name comparison is exact and case-sensitive. Returns the first match, or -1.
            if (m_StateGroups[iStateGroup].m_sName == sStateGroupName)
            {
                return iStateGroup;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns a string array containing all stategroup names.
    /// </summary>
    /// <returns></returns>
    public string[] GetStateGroupNames()
    {
        string[] strArSGs = new string[m_StateGroups.Count];

        for (int iStateGroup = 0; iStateGroup < m_StateGroups.Count; iStateGroup++)
        {
            strArSGs[iStateGroup] = m_StateGroups[iStateGroup].m_sName;
        }

        return strArSGs;
    }

    /// <summary>
    /// Returns a string array containing all names of the states of the StateGroup
    /// </summary>
    /// <param name="SG">The StateGrouop to look at.</param>
    /// <returns></returns>
    public string[] GetStateNames(StateGroup SG)
    {
        List<State> curStates = SG.GetStates();

        string[] strArStates = new string[curStates.Count];

        for (int iState = 0; iState < curStates.Count; iState++)
        {
            strArStates[iState] = curStates[iState].m_sName;
        }

        return strArStates;
    }

    /// <summary>
    /// Changes the state by the index of the state.
    /// </summary>
    /// <param name="StateGroupID"></param>
    /// <param name="stateID">Index of the state</param>
    /// <returns></returns>
    public bool ChangeState(int StateGroupID, int stateID)
    {
            // Passes on the group's result unchanged. StateGroupID is not range-checked.
            if (!m_StateGroups[StateGroupID].ChangeState(stateID))
            {
                return false;
            }
        
        return true;
    }

    /// <summary>
    /// Changes the state by name of the state.
    /// </summary>
    /// <param name="StateGroup">Name of the StateGroup the state is in.</param>
    /// <param name="StateName">Name of the state to change to.</param>
    /// <returns></returns>
    public bool ChangeState(string StateGroup, string StateName)
    {
        //retrieve the ids of the state and the stategroup
        int iStateGroup = GetIDOfStateGroup(StateGroup);

        if (iStateGroup == -1)
        {
            Debug.LogWarning("Stategroup: " + StateGroup + " does not exist!");
            return false;
        }

        // An unknown state returns false without a log entry; only a missing group is logged here.
        int iState = m_StateGroups[iStateGroup].GetStateIDByStateName(StateName);

        if (iState == -1)
        {
            return false;
        }
        else
        {
            if (!ChangeState(iStateGroup, iState))
            {
                return false;
            }
            
            return true;
        }
    }

    /// <summary>
    /// Changes the state by index of the state. Caches the state change to be executed, when the current transition is finished.
    /// </summary>
    /// <param name="StateGroupID"></param>
    /// <param name="stateID"></param>
    /// <param name="save"></param>
    public void ChangeState(int StateGroupID, int stateID, bool save)
    {
        //cache state change
        if (save)
        {
            //when state is changed, return is true and the caching of the state change will be discarded
            if (!ChangeState(StateGroupID, stateID))
            {
                m_iStateChanges.Add(new StateChange(StateGroupID, stateID));
            }
        }
        else
        {
            ChangeState(StateGroupID, stateID);
        }
    }

    /// <summary>
    /// Changes the state by name of the state. Caches the state change to be executed, when the current transition is finished.
    /// </summary>
    /// <param name="StateGroup"></param>
    /// <param name="StateName"></param>
    /// <param name="save"></param>
    public void ChangeState(string StateGroup, string StateName, bool save)
    {
        //retrieve the ids of the states
        int iStateGroup = GetIDOfStateGroup(StateGroup);

        if (iStateGroup == -1)
        {
            Debug.LogWarning("Stategroup: " + StateGroup + " does not exist!");
            return;
        }

        int iState = m_StateGroups[iStateGroup].GetStateIDByStateName(StateName);

        if (iState == -1)
        {
            // Unlike the two-argument overload, an unknown state is logged here, and nothing is
            // queued.
            Debug.LogWarning("State: " + StateName + " does not exist in Stategroup: " + StateGroup);
            return;

        }

        ChangeState(iStateGroup, iState, save);

    }

    /// <summary>
    /// Updates the current transitions and executes a queued state change.
    /// </summary>
    void Update()
    {
        if (m_StateGroups.Count == 0)
        {
            return;
        }
        //loop through all available stategroups
        for (int iStateGroup = 0; iStateGroup < m_StateGroups.Count; iStateGroup++)
        {
            if (m_StateGroups[iStateGroup].m_CurrentTransition == null)
            {
                continue;
            }
            else
            {
                //underlying state update
                m_StateGroups[iStateGroup].m_CurrentTransition.UpdateTranstion();
            }
        }

        //check, if there is a queued state change

        if (m_iStateChanges.Count > 0)
        {
            // The head is removed only after it succeeds. A change that keeps failing holds back
            // every change queued after it.
            if (ChangeState(m_iStateChanges[0].m_StateGroupID, m_iStateChanges[0].m_StateID))
            {
                m_iStateChanges.RemoveAt(0);
            }
        }


    }

    internal StateGroup GetStateGroupByName(string stateGroupName)
    {
        for (int curStateGroup = 0; curStateGroup < m_StateGroups.Count; curStateGroup++)
        {
            // Uses Equals, so a group whose name is null cannot be compared here.
            if (m_StateGroups[curStateGroup].m_sName.Equals(stateGroupName))
            {
                return m_StateGroups[curStateGroup];
            }
        }
        return null;
    }

    internal bool IsCurrentStateActive(string stateGroup, string state)
    {
        StateGroup sg = GetStateGroupByName(stateGroup);
        if (sg == null)
        {
            return false;
        }
        
        // Compares state names only, exactly and case-sensitively.
        if (!sg.m_ActiveState.m_sName.Equals(state))
        {
            return false;
        }

        return true;
    }
}
