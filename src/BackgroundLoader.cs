/*
 * On Awake, picks the battle background texture and switches on one scene effect emitter, both
 * chosen by the current level's zone number.
 */
using UnityEngine;

public class BackgroundLoader : MonoBehaviour
{
	// ##############################################################################################
	// ################################ Variables ###################################################
	// ##############################################################################################
	#region Variables
	#region public

	public ParticleEmitter[] scenesFXEmitters;

	#endregion

	#region private

	#endregion
	#endregion

	// ##############################################################################################
	// ################################ UnityFunctions ##############################################
	// ##############################################################################################
	#region UnityFunctions
	#region public


	#endregion

	#region private
	void Awake()
	{
		LoadBackground();
	}
	#endregion
	#endregion
	// ##############################################################################################
	// ################################ OwnFunctions ################################################
	// ##############################################################################################
	#region OwnFunctions
	#region public
	
	#endregion

	#region private

	private void LoadBackground()
	{
		// Zones 0 to 4 each map to a texture name and the emitter at the same index, so
		// scenesFXEmitters needs five entries; any other zone leaves the texture and emitters
		// unchanged.
		switch (RootStart.Instance.CurrentLevelData.ZoneNumber)
		{
				case 0: GetTexture("Battle_Env_Earth");
						scenesFXEmitters[0].emit = true;
					break;
				case 1: GetTexture("Battle_Env_Fire");
						scenesFXEmitters[1].emit = true;
					break;
				case 2: GetTexture("Battle_Env_Water");
						scenesFXEmitters[2].emit = true;
					break;
				case 3: GetTexture("Battle_Env_Air");
						scenesFXEmitters[3].emit = true;
					break;
				case 4: GetTexture("Battle_Env_Divine");
						scenesFXEmitters[4].emit = true;
					break;
				default:
					break;

		}
	}
	
	/// <summary>
	/// Loads from Resources under Textures/PC/BattleScreen and assigns the result to this object's
	/// material; for a missing file Resources.Load returns null, and that null becomes the texture.
	/// </summary>
	private void GetTexture(string textureName)
	{
		gameObject.renderer.material.mainTexture = Resources.Load("Textures/PC/BattleScreen/" + textureName) as Texture2D;
	}
	#endregion
	#endregion
}
