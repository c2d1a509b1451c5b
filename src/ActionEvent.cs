using System.Collections.Generic;

/// <summary>
/// A named list of actions that EventManager runs when the event is triggered, like the actions
/// of a Transition.
/// </summary>
[System.Serializable]
public class ActionEvent
{
    public string m_Name = string.Empty;
    public bool m_bActive = false;

    public ActionManager m_ActionManager = new ActionManager();
    public List<StateAction> m_StateActions = new List<StateAction>();

    private List<StateAction> _stateActions = new List<StateAction>();

    public void StartEventActions()
    {
        if (m_StateActions.Count == 0)
        {
            m_StateActions = m_ActionManager.GetActions();
        }

        // Runs a copy, so finished actions can be dropped while m_StateActions stays whole.
        _stateActions = new List<StateAction>(m_StateActions);

        for (int iAction = 0; iAction < _stateActions.Count; iAction++)
        {
            _stateActions[iAction].StartAction();
        }
    }

    /// <summary>
    /// Updates the running actions; returns false once every action is done.
    /// </summary>
    public bool UpdateActions()
    {
        for (int i = _stateActions.Count - 1; i >= 0; i--)
        {
            if (_stateActions[i].m_Done)
            {
                _stateActions.RemoveAt(i);
            }
            else
            {
                _stateActions[i].UpdateAction();
            }
        }
        return _stateActions.Count > 0;
    }

    public StateAction GetActionByName(string name)
    {
        foreach (StateAction action in m_StateActions)
        {
            if (action.m_ActionName == name)
            {
                return action;
            }
        }
        return null;
    }

    public void StopEvent()
    {
        for (int i = 0; i < _stateActions.Count; i++)
        {
            _stateActions[i].StopAction();
        }
        _stateActions.Clear();
        m_bActive = false;
    }
}
