/*
 * Shows a text popup about difficulty requirements and remembers the name of the request that
 * opened it, so callers can ask whether a given one is current. It has no button handler of its
 * own; closing goes through the internal Leave.
 */
using System;
using UnityEngine;

public class DifficultyRequirementsPopupScript : InfrastructureComponentMonoBehaviour
{

    public TextSynchro mainText;

    public  bool visible { get; set; }
    
    private bool m_isOpen = false;
    public bool IsOpen
    {
        get
        {
            return m_isOpen;
        }
    }

    private string m_currentPopupName = String.Empty;


    public override void OnAwake()
    {
        if (RootStart.Instance != null)
        {
            transform.parent = RootStart.Instance.transform;
        }

        Leave();
    }

    /// <summary>
    /// Compares only the stored name, not m_isOpen, so it stays true after Leave until another
    /// ShowPopup replaces the name.
    /// </summary>
    public bool IsCurrentPopupOpen(string name)
    {
        if (m_currentPopupName.Equals(name))
        {
            return true;
        }
        return false;
    }

    public void ShowPopup(string main, string param)
    {
        mainText.Text = main;
        m_currentPopupName = param;
        Enter();
    }

    internal void Enter()
    {
        m_isOpen = true;
        visible = true;

        transform.position = new Vector3(0, 0, -700f);
    }

    internal void Leave()
    {
        m_isOpen = false;
        visible = false;

        transform.position = new Vector3(2000f, 0, 0);
    }
}
