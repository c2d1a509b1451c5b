/*
 * Rotates each affected object's euler angles in one of three modes. From starts at m_v3From and
 * turns back to the object's own angles, To turns from the current angles to m_v3To, and By turns
 * by m_v3By. Reason records each object's start and direction once, in a record kept per
 * GameObject, and Act moves it at a fixed speed, over m_fActionTime, or straight to the end.
 * StartAction clears the records and the clock, so a restart reads the angles afresh.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]

public class Rotate:StateAction
{
	[SerializeField]
	private List<RotateObject> m_RotateObjects = new List<RotateObject>();
	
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
		
		m_RotateObjects.Clear();
		
		return true;
	}
	
	public override void Reason(GameObject goObject)
	{
		RotateObject actObject = GetRotateObject(goObject);
		
		if(!actObject.m_bActionStarted)
		{
			actObject.m_bActionStarted = true;
			
			if(m_bFrom)
			{
				actObject.m_v3Rotate = actObject.m_goObject.transform.rotation.eulerAngles;
				actObject.m_v3Dir = actObject.m_v3Rotate-m_v3From;
				// The rotation is built Z, then X, then Y, and the direction points from m_v3From
				// back to the object's angles before the jump.
				actObject.m_goObject.transform.rotation = Quaternion.AngleAxis(m_v3From.z,Vector3.forward) * Quaternion.AngleAxis(m_v3From.x,Vector3.right) * Quaternion.AngleAxis(m_v3From.y,Vector3.up);
			}
			else if(m_bTo)
			{
				actObject.m_v3Rotate = actObject.m_goObject.transform.rotation.eulerAngles;
				// The direction is the plain difference per axis, e.g. a current y of 350 and a
				// target of 10 give -340.
				actObject.m_v3Dir = m_v3To - actObject.m_v3Rotate;
			}
			else if(m_bBy) 
			{
				actObject.m_v3Rotate = actObject.m_goObject.transform.rotation.eulerAngles;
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
		
		RotateObject actObject = GetRotateObject(goObject);
		
		// In speed mode an object that reached its end waits there for the others; the action is
		// done once they have reached theirs or are destroyed.
		if (actObject.m_bDone)
		{
			m_Done = AllObjectsDone(go => GetRotateObject(go).m_bDone);
			return;
		}
		
		if(m_bFrom)
		{
			TransformAct(goObject,m_v3From,actObject.m_v3Rotate,actObject.m_v3Dir);
		}
		if(m_bTo)
		{
			TransformAct(goObject,actObject.m_v3Rotate,m_v3To,actObject.m_v3Dir);
		}
		if(m_bBy)
		{
			TransformAct(goObject,actObject.m_v3Rotate,actObject.m_v3Rotate+m_v3By,actObject.m_v3Dir);
		}
	}
	
	private void TransformAct(GameObject goObject, Vector3 v3Start, Vector3 v3End, Vector3 v3Dir)
	{
		if ( m_bSpeed )
		{
			AdvanceActionTime(ref m_fTimeInAction);
			
			// The angle grows from the start with the shared clock, e.g. speed 90 after 0.5 s adds
			// 45 degrees along the direction.
			Vector3 actPos = v3Start+v3Dir.normalized*m_fTimeInAction*m_fSpeed;
			
			goObject.transform.eulerAngles = actPos;
			
			// Snaps to the end once the angles are closer than one frame's step.
			if(Vector3.Distance(goObject.transform.eulerAngles,v3End)<m_fSpeed*Time.deltaTime)
			{
				goObject.transform.eulerAngles = v3End;
				GetRotateObject(goObject).m_bDone = true;
				// The action is done once every object has reached its end.
				m_Done = AllObjectsDone(go => GetRotateObject(go).m_bDone);
			}
		}
		else if ( m_bActionTime )
		{
			AdvanceActionTime(ref m_fTimeInAction);
			
			// e.g. an m_fActionTime of 2 with 1 s elapsed gives 0.5, so half the direction is
			// added to the start.
			float fFactor = m_fTimeInAction / m_fActionTime;
			
			if(fFactor > 1.0f) 
			{	
				fFactor = 1.0f;
				if(!m_Done)
				{
					StopAction();
				}
			}	
			
			
			goObject.transform.eulerAngles = v3Start + v3Dir*fFactor;
		}
		else
		{
			// Neither speed nor action time is set: jump to the end and finish at once.
			goObject.transform.eulerAngles = v3End;
			m_Done = true;
		}
	}
	
	/// <summary>
	/// Linear search by GameObject; an object seen for the first time gets a fresh record.
	/// </summary>
	private RotateObject GetRotateObject(GameObject goObject)
	{
		for(int i=0;i<m_RotateObjects.Count;i++)
		{
			if(goObject == m_RotateObjects[i].m_goObject)
			{
				return m_RotateObjects[i];
			}
		}
		RotateObject actObject = new RotateObject(goObject);
		m_RotateObjects.Add(actObject);
		return actObject;
	}
	
	private class RotateObject
	{
		public RotateObject(GameObject go)
		{
			m_goObject = go;
		}
		
		public GameObject m_goObject;
		public Vector3 m_v3Dir;
		public Vector3 m_v3Rotate;
		public bool m_bActionStarted;
		public bool m_bDone;
	}
}
