/*
 * Swaps the material on one shared GUI button to suit both the interaction (hover, normal or
 * pressed) and the button role that is active in the state manager's ButtonStates group. Each of
 * the three public methods checks the roles in the same order (Spellbook, Cancel, Accept, Back),
 * assigns the matching material and then refreshes the button's UVs.
 */
using UnityEngine;

public class SpellbookHover : MonoBehaviour {

	public Material m_SpellbookHoverMaterial;
	public Material m_CancelHoverMaterial;
	public Material m_AcceptHoverMaterial;

	public Material m_SpellbookNormalMaterial;
	public Material m_CancelNormalMaterial;
	public Material m_AcceptNormalMaterial;

	public Material m_SpellbookPressedMaterial;
	public Material m_CancelPressedMaterial;
	public Material m_AcceptPressedMaterial;

	public StateManager m_StateMgr;
	public SpriteGridCreator m_GUIButton;

	public void SetCurrentHover()
	{
		// The checks run in a fixed order, so if more than one role were active, the first match
		// would win.
		if(m_StateMgr.IsCurrentStateActive("ButtonStates","Spellbook")){
			m_GUIButton.m_Mat = m_SpellbookHoverMaterial;
		}else if(m_StateMgr.IsCurrentStateActive("ButtonStates","Cancel")){
			m_GUIButton.m_Mat = m_CancelHoverMaterial;
		}else if(m_StateMgr.IsCurrentStateActive("ButtonStates","Accept")){
			m_GUIButton.m_Mat = m_AcceptHoverMaterial;
		}else if(m_StateMgr.IsCurrentStateActive("ButtonStates","Back")){
			m_GUIButton.m_Mat = m_CancelHoverMaterial;
		}else{
			// When no role matches, the button keeps its previous material, but UpdateUVS still
			// runs below.
			Debug.LogWarning("No needed states found!");
		}
		m_GUIButton.UpdateUVS();
	}

	public void SetCurrentNormal()
	{
		if(m_StateMgr.IsCurrentStateActive("ButtonStates","Spellbook")){
			m_GUIButton.m_Mat = m_SpellbookNormalMaterial;
		}else if(m_StateMgr.IsCurrentStateActive("ButtonStates","Cancel")){
			m_GUIButton.m_Mat = m_CancelNormalMaterial;
		}else if(m_StateMgr.IsCurrentStateActive("ButtonStates","Accept")){
			m_GUIButton.m_Mat = m_AcceptNormalMaterial;
		}else if(m_StateMgr.IsCurrentStateActive("ButtonStates","Back")){
			m_GUIButton.m_Mat = m_CancelNormalMaterial;
		}else{
			Debug.LogWarning("No needed states found!");
		}
		m_GUIButton.UpdateUVS();
	}

	public void SetCurrentPressed()
	{
		if(m_StateMgr.IsCurrentStateActive("ButtonStates","Spellbook")){
			m_GUIButton.m_Mat = m_SpellbookPressedMaterial;
		}else if(m_StateMgr.IsCurrentStateActive("ButtonStates","Cancel")){
			m_GUIButton.m_Mat = m_CancelPressedMaterial;
		}else if(m_StateMgr.IsCurrentStateActive("ButtonStates","Accept")){
			m_GUIButton.m_Mat = m_AcceptPressedMaterial;
		}else if(m_StateMgr.IsCurrentStateActive("ButtonStates","Back")){
			m_GUIButton.m_Mat = m_CancelPressedMaterial;
		}else{
			Debug.LogWarning("No needed states found!");
		}
		m_GUIButton.UpdateUVS();
	}
}
