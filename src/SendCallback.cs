/*
 * Sends one message through SendMessage to a chosen script, passing an object, a string or
 * nothing, and then finishes. StartAction adds the script's GameObject to the affected objects, so
 * UpdateAction has an object to call Act on.
 */
using System;
using UnityEngine;
[System.Serializable]

public class SendCallback : StateAction
{
    public string m_StateGroupNeeded = string.Empty;
    public string m_StateNeeded = string.Empty;
	public string m_EventName;
	public InputControl m_InputControl;
	
	[SerializeField]
	private MonoBehaviour m_CallbackScript;
	[SerializeField]
	private string m_CallbackFunction = string.Empty;
	[SerializeField]
	private UnityEngine.Object m_CallbackObject;
	[SerializeField]
	private string m_CallbackParameter = string.Empty;
	

	public override bool StartAction()
	{
		// Without a script the action is not started and reports false.
		if(m_CallbackScript != null && m_CallbackFunction != null)
		{
			base.StartAction();
		
			if(!m_GameObjects.Contains(m_CallbackScript.gameObject))
			{
				m_GameObjects.Add(m_CallbackScript.gameObject);
			}
			
			return true;
		}
		return false;
	}
	
	public override void Reason(GameObject goObject)
	{
		if(m_Done)
		{
			return;
		}
	}
	
	public override void Act ( GameObject goObject )
	{
		if (m_Done)
		{
			return;
		}
		
		if(m_CallbackScript != null)
		{
            // With both names set, each affected object needs a StateManager; if that state is
            // already active, the message is skipped and the action finishes.
            StateManager actStateManager = goObject.GetComponent<StateManager>();
            if (!m_StateGroupNeeded.Equals(string.Empty) && !m_StateNeeded.Equals(string.Empty) && actStateManager.IsCurrentStateActive(m_StateGroupNeeded, m_StateNeeded))
            {
                m_Done = true;
                return;
            }
			// An object argument wins over a string, and a string wins over no argument.
			if(m_CallbackObject != null)
			{
				m_CallbackScript.SendMessage(m_CallbackFunction, m_CallbackObject);
			}
			else if(!m_CallbackParameter.Equals(string.Empty))
			{
				m_CallbackScript.SendMessage(m_CallbackFunction, m_CallbackParameter);
			}
			else
			{
				m_CallbackScript.SendMessage(m_CallbackFunction);
			}
			// After the first send the action is done, so later objects in the same pass send
			// nothing.
			m_Done = true;
		}
	}
}
