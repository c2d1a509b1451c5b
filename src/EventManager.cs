/*
 * Keeps a serialized list of named ActionEvents and drives them each frame. Awake refills every
 * event's action list from its ActionManager. TriggerEvent, by name or by index, starts an event's
 * actions and marks it active. Update then calls UpdateActions on each active event until that
 * returns false, which deactivates it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EventFoldoutPrefs
{
	public bool foldout = false;
	public List<bool> m_ActionsFoldout = new List<bool>();
}

public class EventManager : MonoBehaviour 
{    
	/// <summary>
	/// Foldout flags, each entry holding an overall flag and a list of per-action flags.
	/// </summary>
	public List<EventFoldoutPrefs> m_EventFoldOutPrefs = new List<EventFoldoutPrefs>();
	
    [SerializeField]
    private List<ActionEvent> m_Events = new List<ActionEvent>();

    void Awake()
    {
        for(int i=0; i<m_Events.Count; i++)
        {
            m_Events[i].m_StateActions.Clear();
            m_Events[i].m_StateActions = m_Events[i].m_ActionManager.GetActions();
        }
    }
	

    public List<ActionEvent> GetEvents()
    {
        return m_Events;
    }

	internal ActionEvent GetEventByName(string eventName)
	{
		for(int i=0; i<m_Events.Count; i++)
		{
			if(m_Events[i].m_Name.Equals(eventName))
			{
				return m_Events[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns the index of the first event with that name, or -1 when none matches.
	/// </summary>
	private int GetIndexOfEvent(string EventName)
	{
		for(int i=0; i<m_Events.Count;i++)
		{
			if(m_Events[i].m_Name == EventName)
			{
				return i;
			}
		}
		return -1;
	}

    public bool TriggerEvent(string EventName)
    {
        int iEventIndex = GetIndexOfEvent(EventName);

        if (iEventIndex >= 0)
        {
            return TriggerEvent(iEventIndex);
        }
        return false;
    }

    /// <summary>
    /// EventIndex must lie within the list.
    /// </summary>
    public bool TriggerEvent(int EventIndex)
    {
        m_Events[EventIndex].StartEventActions();
        m_Events[EventIndex].m_bActive = true;
        return true;
    }
	
	/// <summary>
	/// Only clears the flag, so Update stops driving the event; its actions get no stop call here.
	/// </summary>
	public void StopEvent(int EventIndex)
	{
		m_Events[EventIndex].m_bActive = false;
	}
	
	private void Update()
	{
		for(int i=0; i<m_Events.Count; i++)
		{
			if(!(m_Events[i].m_bActive))
			{
				continue;
			}
			
			if(!m_Events[i].UpdateActions())
			{
				m_Events[i].m_bActive = false;
			}
		}
	}
	
	public bool HasEvent(string eventName)
	{
		foreach(ActionEvent actEvent in m_Events)
		{
			if(actEvent.m_Name.Equals(eventName))
			{
				return true;
			}
		}
		return false;
	}
}
