/*
 * Binds a set of actions to a change between two state IDs. The actions live in an ActionManager.
 * StartActions copies them into a working list and starts each one, and UpdateTranstion then, each
 * frame, drops actions that are done and updates the rest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds infromation about transitions and handles these transitions.
/// </summary>
[System.Serializable]
public class Transition
{
    public int m_iFromStateID = -1;
    public int m_iToStateID = -1;

    public ActionManager m_ActionManager = new ActionManager();
    public List<StateAction> m_StateActions = new List<StateAction>();


    private List<StateAction> _stateActions = new List<StateAction>();

    public Transition(int iFromState)
    {
        this.m_iFromStateID = iFromState;
    }

    public void AddAction(int iFromStateID)
    {
        // Always adds a new instance of the first type in ListOfActions.ActionList.
        m_ActionManager.Add((StateAction)Activator.CreateInstance(Type.GetType(ListOfActions.ActionList[0])));
    
        
    }

    /// <summary>
    /// Replaces the action at iIndex with a new one of type iAction and returns where the new one
    /// sits in the manager's list, or 0 if it is not found.
    /// </summary>
    public int ChangeAction(int iIndex, int iAction)
    {
        RemoveActionByIndex(iIndex);
        StateAction a = (StateAction)Activator.CreateInstance(Type.GetType(ListOfActions.ActionList[iAction]));

        m_ActionManager.Add(a);
        List<StateAction> l = m_ActionManager.GetActions();
        for (int i = 0; i < l.Count; i++)
        {
            if (l[i] == a)
            {
                return i;
            }
        }
        return 0;
    }

    public void RemoveActionByIndex(int iIndex)
    {
        m_ActionManager.RemoveAction(iIndex);
    }

    public void StartActions()
    {
        // Filled from the manager only while empty, so later changes to the manager are not picked
        // up here.
        if (m_StateActions.Count == 0)
        {
            m_StateActions = m_ActionManager.GetActions();
        }

        // A copy, so removals during updates leave m_StateActions whole for the next start.
        _stateActions = new List<StateAction>(m_StateActions);

        for (int iAction = 0; iAction < _stateActions.Count; iAction++)
        {
            _stateActions[iAction].StartAction();
        }
    }


    internal void UpdateTranstion()
    {
        if (_stateActions == null)
        {
            _stateActions = new List<StateAction>();
        }
        // Walks backwards so removing an entry does not skip the next one.
        for (int i = _stateActions.Count - 1; i >= 0; i--)
        {
            if (_stateActions[i].m_Done)
            {
                _stateActions.Remove(_stateActions[i]);
            }
            else
            {
                _stateActions[i].UpdateAction();
            }
        }
    }
}
