using UnityEngine;

public static class ListOfActions
{
	/// <summary>
	/// Indices into this array identify actions, so reordering or inserting entries changes what
	/// stored indices refer to.
	/// </summary>
	public static string[] ActionList =
	{
		"Translate",
		"Scale",
		"Rotate",
		"Fade",
		"ChangeState",
		"SpriteAnimation",
		"ChangeTextureCoordinates",
		"PlaySoundEffect",
		"PlayParticleEffect",
		"PlayAnimationEffect",
		"SendCallback",
		"LayoutChange",
		"GameObjectActiveSwitch",
		"ChangeMaterial"
	};
	
	// Returns an index for an action inside the
	// string array above. This string array may not be changed
	// manually.
	public static int GetActionListIndexByName(string sName)
	{
		for(int i = 0; i < ActionList.Length; i++)
		{
			if(ActionList[i] == sName)
				return i;
		}
		// An unknown name returns 0, which is the same as "Translate".
		return 0;
	}
}
