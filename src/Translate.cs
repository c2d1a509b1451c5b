/*
 * Moves each affected object's position, local or world, in four modes: From alone, To alone, From
 * and To together, or By. Reason records each object's start and direction once, and Act moves it
 * at a fixed speed, over m_fActionTime with a clock shared by all objects, or straight to the end.
 * Unlike Rotate and Scale, finishing goes through StopAction, so ActionFinished is raised and the
 * end deactivation runs.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]

public class Translate:StateAction
{
	[SerializeField]
	private List<TranslateObject> m_TranslateObjects = new List<TranslateObject>();
	
	public float m_fSpeed=1.0f;
	
	public bool m_bFrom = false;
	public Vector3 m_v3From;
	
	public bool m_bTo = false;
	public Vector3 m_v3To;
	public bool m_bBy = false;
	public Vector3 m_v3By;
	
	public bool m_UseWorldCoordinates = false;
	
	public bool m_bSpeed = false;
	public bool m_bActionTime = false;
	
	public float m_fActionTime = 1.0f;
	
	private float m_fTimeInAction;
	
	public override bool StartAction()
	{
		base.StartAction();
		
		m_fTimeInAction = 0.0f;
		
		m_TranslateObjects.Clear();
		
		return true;
	}
	
	public override void Reason(GameObject goObject)
	{
		TranslateObject actObject = GetTranslateObject(goObject);
		if(!actObject.m_bActionStarted)
		{
			actObject.m_bActionStarted = true;
			if(m_bFrom && !m_bTo)
			{
				actObject.m_v3Position = actObject.m_goObject.transform.localPosition;
				actObject.m_v3Dir = actObject.m_v3Position-m_v3From;
				// The direction points from m_v3From to the position the object had before being
				// placed there.
				actObject.m_goObject.transform.localPosition = m_v3From;
			}
			else if(m_bTo && !m_bFrom)
			{
				
				// World coordinates are read only in this mode; From and By use local positions.
				if(m_UseWorldCoordinates) 
				{
					actObject.m_v3Position = actObject.m_goObject.transform.position;
					actObject.m_v3Dir = m_v3To - actObject.m_v3Position;
				}
				else
				{
					actObject.m_v3Position = actObject.m_goObject.transform.localPosition;
					actObject.m_v3Dir = m_v3To - actObject.m_v3Position;
				}
			}
			else if(m_bFrom && m_bFrom) 
			{
				actObject.m_v3Position = m_v3From;
				actObject.m_goObject.transform.localPosition = m_v3From;
				actObject.m_v3Dir = m_v3To - actObject.m_v3Position;
			}
			else if(m_bBy) 
			{
				actObject.m_v3Position = actObject.m_goObject.transform.localPosition;
				actObject.m_v3Dir = m_v3By;
			}
		}
	}
	
	public override void Act ( GameObject goObject )
	{
		// With action time all objects share one clock, so the objects after the one that
		// finished the action are still placed on their end in that frame.
		if (m_Done && !m_bActionTime)
		{
			return;
		}
		
		TranslateObject actObject = GetTranslateObject(goObject);
		
		// In speed mode an object that reached its end waits there for the others; the action is
		// done once they have reached theirs or are destroyed.
		if (actObject.m_bDone)
		{
			if(AllObjectsDone(go => GetTranslateObject(go).m_bDone))
			{
				StopAction();
			}
			return;
		}
		
		if(m_bFrom && !m_bTo)
		{
			TransformAct(goObject,m_v3From,actObject.m_v3Position,actObject.m_v3Dir);
		}
		// Also covers From with To, starting from the recorded m_v3From.
		if(m_bTo)
		{
			TransformAct(goObject,actObject.m_v3Position,m_v3To,actObject.m_v3Dir);
		}
		if(m_bBy)
		{
			TransformAct(goObject,actObject.m_v3Position,actObject.m_v3Position+m_v3By,actObject.m_v3Dir);
		}
	}
	
	private void TransformAct(GameObject goObject, Vector3 v3Start, Vector3 v3End, Vector3 v3Dir)
	{
		if ( m_bSpeed )
		{
			if(m_UseWorldCoordinates)
			{
				// Each call adds one frame's step, e.g. speed 2 and 0.1 s move 0.2 along the
				// normalized direction.
				goObject.transform.position += Time.deltaTime*v3Dir.normalized*m_fSpeed;
			}
			else
			{
				goObject.transform.localPosition += Time.deltaTime*v3Dir.normalized*m_fSpeed;
			}
			Vector3 actPos;
			if(!m_UseWorldCoordinates)
			{
				actPos = goObject.transform.localPosition;
			}
			else 
			{
				actPos = goObject.transform.position;
			}
			// Snaps to the end once closer than one step and marks this object done.
			if(Vector3.Distance(actPos,v3End)<m_fSpeed*Time.deltaTime)
			{
				if(m_UseWorldCoordinates)
				{
					goObject.transform.position = v3End;
				}
				else
				{
					goObject.transform.localPosition = v3End;
				}
				GetTranslateObject(goObject).m_bDone = true;
				// The action is done once every object has reached its end.
				if(AllObjectsDone(go => GetTranslateObject(go).m_bDone))
				{
					StopAction();
				}
			}
		}
		else if ( m_bActionTime )
		{
			AdvanceActionTime(ref m_fTimeInAction);
			
			// e.g. an m_fActionTime of 2 with 0.5 s elapsed gives 0.25 of the direction.
			float fFactor = m_fTimeInAction / m_fActionTime;
			
			if(fFactor > 1.0f) 
			{	
				fFactor = 1.0f;
				// m_Done guards StopAction so ActionFinished is raised once.
				if(!m_Done)
				{
					StopAction();
				}
			}	
			
			if(m_UseWorldCoordinates)
			{
				goObject.transform.position = v3Start + v3Dir*fFactor;
				// Also stops on reaching the end within 0.001 units; StopAction runs once.
				if(Vector3.Distance(goObject.transform.position,v3End)<=0.001f && !m_Done)
				{
					StopAction();
				}
			}
			else
			{
				goObject.transform.localPosition = v3Start + v3Dir*fFactor;
				if(Vector3.Distance(goObject.transform.localPosition,v3End)<=0.001f && !m_Done)
				{
					StopAction();
				}
			}
		}
		else
		{
			if(m_UseWorldCoordinates)
			{
				goObject.transform.position = v3End;
			}
			else
			{
				goObject.transform.localPosition = v3End;
			}
			
			// No timing mode is set: place the object at the end and stop at once.
			StopAction();
		}
	}
	
	/// <summary>
	/// Linear search by GameObject, adding a record on first sight.
	/// </summary>
	private TranslateObject GetTranslateObject(GameObject goObject)
	{
		for(int i=0;i<m_TranslateObjects.Count;i++)
		{
			if(goObject == m_TranslateObjects[i].m_goObject)
			{
				return m_TranslateObjects[i];
			}
		}
		TranslateObject actObject = new TranslateObject(goObject);
		m_TranslateObjects.Add(actObject);
		return actObject;
	}
	
	private class TranslateObject
	{
		public TranslateObject(GameObject go)
		{
			m_goObject = go;
		}
		
		public GameObject m_goObject;
		public Vector3 m_v3Dir;
		public Vector3 m_v3Position;
		public bool m_bActionStarted;
		public bool m_bDone;
	}
}
