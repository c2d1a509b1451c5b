using UnityEngine;

/// <summary>
/// Turns the pointer calls that InputManager forwards into state changes of the StateManager on
/// the same object: each call changes m_StateGroup to the state named for it. An empty name
/// changes nothing.
/// </summary>
public class InputControl : MonoBehaviour
{
    public string m_StateGroup = string.Empty;
    public string m_MouseDownState = string.Empty;
    public string m_MouseUpAsButtonState = string.Empty;
    public string m_MouseEnterState = string.Empty;
    public string m_MouseExitState = string.Empty;

    public void OnMouseDown()
    {
        ChangeState(m_MouseDownState);
    }

    public void OnMouseUpAsButton()
    {
        ChangeState(m_MouseUpAsButtonState);
    }

    public void OnMouseEnter()
    {
        ChangeState(m_MouseEnterState);
    }

    public void OnMouseExit()
    {
        ChangeState(m_MouseExitState);
    }

    private void ChangeState(string state)
    {
        StateManager stateManager = GetComponent<StateManager>();
        if (stateManager != null && state != string.Empty)
        {
            stateManager.ChangeState(m_StateGroup, state);
        }
    }
}
