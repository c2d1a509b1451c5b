/*
 * Reason swaps an object's material, trying a SpriteGridCreator, then a Sprite's renderer, then
 * the plain renderer, and marks the action done; Act only checks the done flag.
 */
using UnityEngine;


[System.Serializable]
public class ChangeMaterial : StateAction
{
	public Material newMaterial;
	
	public override void Reason( GameObject goObject )
	{
		SpriteGridCreator SC = goObject.GetComponent<SpriteGridCreator>();
		Sprite goBG = goObject.GetComponent<Sprite>();
		if(SC != null){
			if(SC.m_Mat != newMaterial){
				SC.m_Mat = newMaterial;
			}
			// Cells and UVs are rebuilt even when the material was unchanged.
			SC.UpdateCells();
			SC.UpdateUVS();
		}else if(goBG != null){
			goBG.renderer.material = newMaterial;
		}else{
			Renderer goRend = goObject.renderer;
			if(goRend != null){
				goRend.material = newMaterial;
			}
		}
		this.m_Done = true;
	}
	
	public override void Act( GameObject goObject )
	{
		if(m_Done)return;
	}
}
