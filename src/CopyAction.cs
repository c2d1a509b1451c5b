/*
 * Holds a StateAction reference and destroys its own GameObject on Awake.
 */
using UnityEngine;

public class CopyAction : MonoBehaviour 
{
	public StateAction m_StateAction;
	
	[ExecuteInEditMode]
	private void Awake()
	{
		Destroy(this.gameObject);
	}
	
}
