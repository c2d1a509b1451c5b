/*
 * Applies each affected object's stored texture setting to its Sprite, by atlas texture name or by
 * UV rect, then rebuilds the mesh. Reason caches the Sprite that Act then uses, so for each object
 * they run in that order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ChangeTextureCoordinates : StateAction
{
	/// <summary>
	/// Set by Reason and read by the Act that follows, so it holds the last object's Sprite.
	/// </summary>
	private Sprite m_Sprite;
	public Rect m_rSprite = new Rect(0,0,100,100);
	[SerializeField]
	public List<ChangeTextureObject> m_ChangeTextureObject = new List<ChangeTextureObject>();
	
	[Serializable]
	public class ChangeTextureObject {
	public GameObject m_goObject;
	public Rect m_rSprite;
	public string m_sTextureName;
		public bool m_bDone;
		
		public ChangeTextureObject (GameObject go) {
			m_goObject = go;
		}
	}
	
	public override bool StartAction()
	{
		// Clears entry flags so a restart applies every entry again.
		for(int i = 0; i < m_ChangeTextureObject.Count; i++){
			m_ChangeTextureObject[i].m_bDone = false;
		}
		return base.StartAction();
	}
	
	public override void Reason( GameObject goObject )
	{
		if(m_Done)return;
		
		m_Sprite = goObject.GetComponent<Sprite>();
	}
	
	public override void Act (GameObject goObject)
	{
		if(m_Done)return;
		
		ChangeTextureObject CTO = this.GetChangeTextureObject(goObject, false);
		if(CTO != null){
			if(m_Sprite.m_bReadTexturAtlas){
				m_Sprite.ChangeTextureAtlasTexture(CTO.m_sTextureName);
			}else{
				m_Sprite.m_rUV = CTO.m_rSprite;
			}
			
			m_Sprite.UpdateMesh();
			// The first application flags the entry and the second ends the action; with objects A
			// and B, frame one flags both and frame two reapplies A, then skips B.
			if(CTO.m_bDone){
				m_Done = true;
			}else{
				CTO.m_bDone = true;
			}
		}
	}
	
	private ChangeTextureObject GetChangeTextureObject(GameObject goObject, bool CreateNew){
		for(int i = 0; i < m_ChangeTextureObject.Count; i++){
			if(goObject == m_ChangeTextureObject[i].m_goObject)
				return m_ChangeTextureObject[i];
		}
		
		if(CreateNew){
			ChangeTextureObject New = new ChangeTextureObject(goObject);
			m_ChangeTextureObject.Add(New);
			return New;
		}else{
			return null;
		}

	}
	
	/// <summary>
	/// Adds a new entry when the object has none.
	/// </summary>
	private ChangeTextureObject GetChangeTextureObject(GameObject goObject){
		return GetChangeTextureObject(goObject, true);
	}
}
