/*
 * Base of all actions. StartAction resets the done flag and the delay and looks up tagged objects.
 * UpdateAction then waits out the delay and calls Reason and Act on each listed and each tagged
 * object until m_Done is set; StopAction sets it and raises ActionFinished. Objects can be
 * activated on start and deactivated on end. Subclasses use AdvanceActionTime and AllObjectsDone
 * to share one clock and to finish once every object is done.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public abstract class StateAction
{
	public string m_ActionName = string.Empty;
	public bool m_Loop = false;
	public bool m_bStopable = true;
	public float m_Delay;
	protected float m_Delayed;
	
	public List<GameObject> m_GameObjects = new List<GameObject>();
	public GameObject[] m_TagGameObjects;
	public string m_sAffectedTag = "Untagged";
	
	public bool m_ActivateGameObjectOnStart = false;
	public bool m_DeactivateGameObjectOnEnd = false;
	public bool m_ActivateOrDeactivateChildrenToo = true;
	public float m_TimeToDeactivateGameObjects;
	
	/// <summary>
	/// Starts true, so an action that was never started counts as done and UpdateAction skips it.
	/// </summary>
	private bool _Done = true;
	
	/// <summary>
	/// The frame whose time was last added to the action's clock.
	/// </summary>
	private int m_iTimeFrame = -1;
	
	internal event Action<StateActionFinishedArgs> ActionFinished;
	
	public StateAction()
	{
		// The default name is the full type name.
		m_ActionName = GetType().ToString();
	}
	
	public bool m_Done
	{
		get
		{
			return _Done;
		}
		set
		{
			// Setting done deactivates the objects if asked; StopAction sets this and then
			// deactivates them a second time.
			if(value && m_DeactivateGameObjectOnEnd)
			{
				ActivateOrDeactivateGameObjects(m_GameObjects, m_TagGameObjects, false);
			}
			_Done = value;
		}
	}
	
	public abstract void Reason(GameObject goObject);
	
	public abstract void Act(GameObject goObject);
	
	public virtual void UpdateAction()
	{
		if(!ActAllowed() || m_Done)
		{
			return;
		}
		
		for(int i=0; i<m_GameObjects.Count; i++)
		{
			// A destroyed object is removed from the list, and i steps back so the next one is not
			// skipped.
			if(m_GameObjects[i] == null)
			{
				DelAffectedElement(m_GameObjects[i]);
				i--;
			}
			else
			{
				Reason(m_GameObjects[i]);
				Act(m_GameObjects[i]);
			}
		}
		
		if(m_TagGameObjects != null)
		{
			for(int i=0; i<m_TagGameObjects.Length; i++)
			{
				if(m_TagGameObjects[i] == null)
				{
					continue;
				}
				Reason(m_TagGameObjects[i]);
				Act(m_TagGameObjects[i]);
			}
		}
	}
	
	public virtual bool StartAction()
	{
		m_Done = false;
		ResetDelayCounter();
		
		// "Untagged" means no tag search; otherwise the tag array is replaced on each start.
		if(m_sAffectedTag != "Untagged")
		{
			m_TagGameObjects = GameObject.FindGameObjectsWithTag(m_sAffectedTag);
		}
		
		if(m_ActivateGameObjectOnStart)
		{
			ActivateOrDeactivateGameObjects(m_GameObjects, m_TagGameObjects, true);
		}
		return true;
	}
	
	public virtual bool StopAction()
	{
		m_Done = true;
		
		if(ActionFinished != null)
		{
			ActionFinished(new StateActionFinishedArgs(this));
		}
		
		if(m_DeactivateGameObjectOnEnd)
		{
			ActivateOrDeactivateGameObjects(m_GameObjects, m_TagGameObjects, false);
		}
		return true;
	}
	
	private void ActivateOrDeactivateGameObjects(List<GameObject> m_GameObjects, GameObject[] m_TagGameObjects, bool activate)
	{
		for(int i=0; i<m_GameObjects.Count; i++)
		{
			// A destroyed object is passed over.
			if(m_GameObjects[i] == null)
				continue;
			if(m_ActivateOrDeactivateChildrenToo)
			{
				m_GameObjects[i].SetActiveRecursively(activate);
			}
			else
			{
				m_GameObjects[i].active = activate;
			}
		}
		
		if(m_TagGameObjects == null)
		{
			return;
		}
		
		for(int i=0; i<m_TagGameObjects.Length; i++)
		{
			if(m_TagGameObjects[i] == null)
				continue;
			if(m_ActivateOrDeactivateChildrenToo)
			{
				m_TagGameObjects[i].SetActiveRecursively(activate);
			}
			else
			{
				m_TagGameObjects[i].active = activate;
			}
		}
	}
	
	private void ResetDelayCounter()
	{
		m_Delayed = m_Delay;
	}

	/// <summary>
	/// Adds the frame's time to the action's clock once per frame, however many objects the action
	/// moves.
	/// </summary>
	protected void AdvanceActionTime(ref float fTimeInAction)
	{
		// e.g. three objects acting in one frame add that frame's time once, not three times.
		if(m_iTimeFrame != Time.frameCount)
		{
			m_iTimeFrame = Time.frameCount;
			fTimeInAction += Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Whether isDone holds for every affected object that still exists, including those Reason
	/// has not reached yet.
	/// </summary>
	protected bool AllObjectsDone(Predicate<GameObject> isDone)
	{
		// Destroyed objects count as done, and empty lists give true.
		return m_GameObjects.TrueForAll(go => go == null || isDone(go))
			&& (m_TagGameObjects == null || Array.TrueForAll(m_TagGameObjects, go => go == null || isDone(go)));
	}
	
	protected bool ActAllowed()
	{
		// e.g. with a delay of 0.5 and frames of 0.2 s, the first three calls count down to -0.1
		// and return false, and the fourth returns true.
		if(m_Delayed <= 0.0f)
		{
			return true;
		}
		m_Delayed -= Time.deltaTime;
		return false;
	}
	
	public static string GetActionName(StateAction A)
	{
		// An empty name falls back to the type name.
		if(A != null && A.m_ActionName != null)
		{
			if(A.m_ActionName != string.Empty)
			{
				return A.m_ActionName;
			}
			return A.GetType().ToString();
		}
		return "Error on actionname. Action is null: " + (A == null) + " or actionname is null: " + !(A == null);
	}
	
	/// <summary>
	/// Removes the object only from the listed objects, not from the tag array.
	/// </summary>
	public virtual void DelAffectedElement(GameObject go)
	{
		m_GameObjects.Remove(go);
	}
}

public class StateActionFinishedArgs
{
	public StateAction m_FinishedAction;
	
	public StateActionFinishedArgs(StateAction finishedAction)
	{
		m_FinishedAction = finishedAction;
	}
}
