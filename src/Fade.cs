using UnityEngine;
using System.Collections.Generic;

// Fade animates some fade parameters
[System.Serializable]
public class Fade : StateAction
{	
	// Properties
	public bool		m_bFrom = false;	// do fade from
	public float 	m_fFrom; 			// fade value
	public bool		m_bTo = false;		// do fade to
	public float 	m_fTo; 				// fade value
	public bool		m_bInstantiateMaterial = false;
	// Animation properties
	public float 	m_fSpeed = 1.0f; 	// Speed
	public bool		m_bSpeed = false;
	public float 	m_fActionTime = 1.0f;
	public bool		m_bActionTime = false;
	private float	m_fTimeInAction = 0f;
	
	// Members
	// Infos for every FadeObject, to animate
	[SerializeField]
	private List<FadeObject>	m_FadeObjects = new List<FadeObject>();
	// Helper class for all objects to fade
	// Will be stored in the m_FadeObjects list
	private class FadeObject
	{
		// HelperClass THE Object
		public GameObject	m_goObject;
		// Direction to fade
		public float	m_fDir;
		// Infos about fading values
		public float	m_fValue;
		/// <summary>
		/// This is set once in Reason, so the start alpha and direction are captured only on the
		/// first frame after StartAction.
		/// </summary>
		public bool		m_bActionStarted;
		// Set in speed mode once this object has reached its end
		public bool		m_bDone;
		
		// Constructor
		public FadeObject(GameObject go)
		{
			m_goObject = go;
		}
	}
	
	// Constructor
	public Fade() 
	{
	}
	
	// StartAction, setting up all parameters from
	// start to end and recordings
	public override bool StartAction()
	{
		// Reset
		m_fTimeInAction = 0f;
		// Clearing here drops the captured start values, so the next Reason reads the alpha again.
		m_FadeObjects.Clear();
		
		// Return
		return base.StartAction();
	}
	
	// Reason, setting up all parameters
	public override void Reason(GameObject goObject)
	{
		// Receive or create actual object fading infos
		FadeObject cFadeObject = GetFadeObject(goObject);
		
		// Determine only needed if state has not started yet
		if(cFadeObject.m_bActionStarted == false)
		{
			// Store actual state
			cFadeObject.m_bActionStarted = true;
			
			// Store from color + set current color to from color
			if(m_bFrom)
			{
				Color cOldColor;
				if(m_bInstantiateMaterial)
					cOldColor = goObject.renderer.material.color;
				else
					cOldColor = goObject.renderer.sharedMaterial.color;
				cFadeObject.m_fValue = cOldColor.a;
				// Sign of the difference from the current alpha to the start value. For example
				// current 1.0 and m_fFrom 0.25 give 0.75, so the alpha fades upward back to 1.0.
				cFadeObject.m_fDir = (cFadeObject.m_fValue - m_fFrom);
				cOldColor.a = m_fFrom;
				// The start alpha is always written to the shared material, even when
				// m_bInstantiateMaterial is set, so it reaches every renderer sharing that
				// material.
				cFadeObject.m_goObject.renderer.sharedMaterial.color = cOldColor;
			}
			// Get from color + store to color
			else if(m_bTo)
			{
				cFadeObject.m_fValue = cFadeObject.m_goObject.renderer.sharedMaterial.color.a;
				// Signed distance from the current alpha to the target. For example 0.5 to m_fTo
				// 0.0 gives -0.5.
				cFadeObject.m_fDir = (m_fTo - cFadeObject.m_fValue);
			}
		}
	}
	
	// Act, fading all parameters
	public override void Act(GameObject goObject)
	{
		// Nothing to do when action has finished; with action time all objects share one clock,
		// so the objects after the one that finished the action still get their end value.
		if(m_Done == true && m_bActionTime == false)
			return;
		
		// Receive object infos
		FadeObject cFadeObject = GetFadeObject(goObject);
		
		// In speed mode an object that reached its end waits there for the others; the action is
		// done once they have reached theirs or are destroyed.
		if(cFadeObject.m_bDone)
		{
			m_Done = AllObjectsDone(go => GetFadeObject(go).m_bDone);
			return;
		}
		
		// calculate from fade value
		if(m_bFrom == true)
		{
			FadeAct(goObject, m_fFrom, cFadeObject.m_fValue, cFadeObject.m_fDir);
		}
		// calculate to fade value
		if(m_bTo == true)
		{
			FadeAct(goObject, cFadeObject.m_fValue, m_fTo, cFadeObject.m_fDir);
		}
	}
	
	/// <summary>
	/// The speed mode wins over the action time mode. With neither flag set, the whole step fDir is
	/// applied in one frame.
	/// </summary>
	private void FadeAct(GameObject goObject, float fStart, float fEnd, float fDir)
	{
		// Assign old alpha value
		Color cColor;
		if(m_bInstantiateMaterial)
			cColor = goObject.renderer.material.color;
		else
			cColor = goObject.renderer.sharedMaterial.color;
		
		// Calculate alpha value over speed
		// Fade animates until it reaches its destiny
		if(m_bSpeed)
		{
			// Receive value to fade
			// Change color
			cColor.a += Time.deltaTime * (System.Math.Sign(fDir) * m_fSpeed);
			// Finishes once the alpha is within one frame's step of the target, and snaps it to
			// fEnd so it does not overshoot. The action is done once every object has.
			if(Mathf.Abs(Mathf.Abs(cColor.a) - Mathf.Abs(fEnd)) < (m_fSpeed * Time.deltaTime))
			{
				cColor.a = fEnd;
				GetFadeObject(goObject).m_bDone = true;
				m_Done = AllObjectsDone(go => GetFadeObject(go).m_bDone);
			}
			// Written to the material the alpha was read from.
			if(m_bInstantiateMaterial)
				goObject.renderer.material.color = cColor;
			else
				goObject.renderer.sharedMaterial.color = cColor;
		}
		// Calculate alpha value over action time from start 
		// to end seconds
		else if(m_bActionTime)
		{
			// Calculate alpha value over action time from start 
			// to end seconds
			AdvanceActionTime(ref m_fTimeInAction);
			// For example 0.5 s into a 2 s action gives a factor of 0.25. If m_fActionTime is 0
			// the factor becomes infinity, which clamps to 1 and finishes.
			float fFactor = m_fTimeInAction  / m_fActionTime;
			if(fFactor > 1.0f)
			{
				fFactor = 1.0f;
				if(m_Done == false)
				{
					StopAction();
				}
				
				int nCounter = 0;
				for(int i = 0; i < m_GameObjects.Count; i++)
				{
					if(goObject == m_GameObjects[i])
					{
						nCounter = i;
						break;
					}
				}
			}
			else
			{
				for(int i = 0; i < m_GameObjects.Count; i++)
				{
					if(goObject == m_GameObjects[i])
					{
						break;
					}
				}
			}
			// Linear interpolation from fStart by the signed distance. With start 0.5, fDir -0.5
			// and factor 0.25, the alpha is 0.375.
			cColor.a = fStart + fDir * fFactor;
			goObject.renderer.sharedMaterial.color = cColor;
		}
		// Directly set alpha value
		else
		{
			cColor.a = fStart + fDir;
			// Unlike the other modes, this one writes to the instanced material, not the shared
			// one.
			goObject.renderer.material.color = cColor;
			
			// Find multiple number or Counter
			int nCounter = 0;
			for(int i = 0; i < m_GameObjects.Count; i++)
			{
				if(goObject == m_GameObjects[i])
				{
					nCounter = i;
					break;
				}
			}
			// Done is reached only when the last object in m_GameObjects is processed. An object
			// not in the list leaves the counter at 0.
			if(nCounter >= m_GameObjects.Count - 1)
				m_Done = true;
		}
	}
	
	// Searches and returns FadeObject for object
	private FadeObject GetFadeObject(GameObject goObject)
	{
		// Search for fade object
		for(int i = 0; i < m_FadeObjects.Count; i++)
		{
			if(goObject == m_FadeObjects[i].m_goObject)
			{
				// return FadeObject
				return m_FadeObjects[i];
			}
		}
		// Create new FadeObject with GameObject infos
		FadeObject cFadeObject = new FadeObject(goObject);
		// Entries are created lazily, one per object, when first seen in Reason or Act.
		m_FadeObjects.Add(cFadeObject);
		return cFadeObject;
	}
}
