/*
 * Scales each affected object's localScale in one of three modes. From sets the scale to m_v3From
 * and grows it back to the original, To goes from the current scale to m_v3To, and By adds m_v3By.
 * Reason records the start and direction once per object, and Act moves the scale at a fixed
 * speed, over m_fActionTime with a clock shared by all objects, or straight to the end.
 * StartAction clears the per-object records and the clock.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]

public class Scale:StateAction
{
	[SerializeField]
	private List<ScaleObject> m_ScaleObjects = new List<ScaleObject>();
	
	public float m_fSpeed=1.0f;
	
	public bool m_bFrom = false;
	public Vector3 m_v3From;
	
	public bool m_bTo = false;
	public Vector3 m_v3To;
	public bool m_bBy = false;
	public Vector3 m_v3By;
	
	public bool m_bSpeed = false;
	public bool m_bActionTime = false;
	
	public float m_fActionTime = 1.0f;
	
	private float m_fTimeInAction;
	
	public override bool StartAction()
	{
		base.StartAction();
		
		m_fTimeInAction = 0.0f;
		
		m_ScaleObjects.Clear();
		
		return true;
	}
	
	public override void Reason(GameObject goObject)
	{
		ScaleObject actObject = GetScaleObject(goObject);
		
		if(!actObject.m_bActionStarted)
		{
			actObject.m_bActionStarted = true;
			if(m_bFrom)
			{
				actObject.m_v3Scale = actObject.m_goObject.transform.localScale;
				actObject.m_v3Dir = actObject.m_v3Scale-m_v3From;
				// The direction points from m_v3From to the scale the object had before being
				// reset.
				actObject.m_goObject.transform.localScale = m_v3From;
			}
			else if(m_bTo)
			{
				actObject.m_v3Scale = actObject.m_goObject.transform.localScale;
				actObject.m_v3Dir = m_v3To - actObject.m_v3Scale;
			}
			else if(m_bBy) 
			{
				actObject.m_v3Scale = actObject.m_goObject.transform.localScale;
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
		
		ScaleObject actObject = GetScaleObject(goObject);
		
		// In speed mode an object that reached its end waits there for the others; the action is
		// done once they have reached theirs or are destroyed.
		if (actObject.m_bDone)
		{
			m_Done = AllObjectsDone(go => GetScaleObject(go).m_bDone);
			return;
		}
		
		if(m_bFrom)
		{
			TransformAct(goObject,m_v3From,actObject.m_v3Scale,actObject.m_v3Dir);
		}
		if(m_bTo)
		{
			TransformAct(goObject,actObject.m_v3Scale,m_v3To,actObject.m_v3Dir);
		}
		if(m_bBy)
		{
			TransformAct(goObject,actObject.m_v3Scale,actObject.m_v3Scale+m_v3By,actObject.m_v3Dir);
		}
	}
	
	private void TransformAct(GameObject goObject, Vector3 v3Start, Vector3 v3End, Vector3 v3Dir)
	{
		if ( m_bSpeed )
		{
			// Each call adds one frame's step along the normalized direction, e.g. speed 1,
			// direction (1,1,0) and 0.1 s add about 0.07 to x and y.
			goObject.transform.localScale += Time.deltaTime*v3Dir.normalized*m_fSpeed;
			// Snaps to the end once the scale is closer than one step.
			if(Vector3.Distance(goObject.transform.localScale,v3End)<m_fSpeed*Time.deltaTime)
			{
				goObject.transform.localScale = v3End;
				GetScaleObject(goObject).m_bDone = true;
				// The action is done once every object has reached its end.
				m_Done = AllObjectsDone(go => GetScaleObject(go).m_bDone);
			}
		}
		else if ( m_bActionTime )
		{
			AdvanceActionTime(ref m_fTimeInAction);
			
			float fFactor = m_fTimeInAction / m_fActionTime;
			
			if(fFactor > 1.0f) 
			{	
				fFactor = 1.0f;
				if(!m_Done)
				{
					StopAction();
				}
			}	
			
			
			// e.g. start (1,1,1), direction (1,1,1) and factor 0.5 give (1.5,1.5,1.5); past
			// m_fActionTime the factor stays at 1.
			goObject.transform.localScale = v3Start + v3Dir*fFactor;
		}
		else
		{
			// No timing mode is chosen: set the end scale and finish.
			goObject.transform.localScale = v3End;
			m_Done = true;
		}
	}
	
	/// <summary>
	/// Returns the record for the object, adding one on first sight.
	/// </summary>
	private ScaleObject GetScaleObject(GameObject goObject)
	{
		for(int i=0;i<m_ScaleObjects.Count;i++)
		{
			if(goObject == m_ScaleObjects[i].m_goObject)
			{
				return m_ScaleObjects[i];
			}
		}
		ScaleObject actObject = new ScaleObject(goObject);
		m_ScaleObjects.Add(actObject);
		return actObject;
	}
	
	private class ScaleObject
	{
		public ScaleObject(GameObject go)
		{
			m_goObject = go;
		}
		
		public GameObject m_goObject;
		public Vector3 m_v3Dir;
		public Vector3 m_v3Scale;
		public bool m_bActionStarted;
		public bool m_bDone;
	}
}
