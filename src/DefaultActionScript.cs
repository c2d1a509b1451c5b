using UnityEngine;

[System.Serializable]
public class DefaultActionScript : StateAction
{
	/// <summary>
	/// Runs once before the action's first frame.
	/// </summary>
	public override bool StartAction ()
	{
		//the below code execute only once before the first frame of the effect
		return base.StartAction ();
	}

	public override void Reason (GameObject goObject)
	{
		if(m_Done)return;
	}

	/// <summary>
	/// Called every frame, once per affected object, until the action is done.
	/// </summary>
	public override void Act (GameObject goObject)
	{
		//this function get execute every frame once per affected element
		if(m_Done)return;
		
	}
}
