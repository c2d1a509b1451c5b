using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Keeps one public list per action type so each type serializes in its own list; a new action type
/// needs a list here plus a case in Add, GetActions and RemoveAction.
/// </summary>
[System.Serializable]
public class ActionManager 
{	
	// Variables
	static private Dictionary<string,int> dbugFuncTime ;	// Debug var to see which element has which cost
	
	// Lists for all action types
	public List<Translate> 						m_Translate 				= new List<Translate>();
	public List<Scale> 							m_Scale 					= new List<Scale>();
	public List<Rotate> 						m_Rotate 					= new List<Rotate>();
	public List<ChangeState> 					m_ChangeState 				= new List<ChangeState>();
	public List<SpriteAnimation> 				m_SpriteAnimation 			= new List<SpriteAnimation>();
	public List<ChangeTextureCoordinates> 		m_ChangeTextureCoordinates 	= new List<ChangeTextureCoordinates>();
	public List<PlaySoundEffect> 				m_PlaySoundEffect 			= new List<PlaySoundEffect>();
	public List<PlayParticleEffect>			 	m_PlayParticleEffect 		= new List<PlayParticleEffect>();
	public List<PlayAnimationEffect> 			m_PlayAnimationEffect 		= new List<PlayAnimationEffect>();
	public List<SendCallback> 					m_SendCallback 				= new List<SendCallback>();
	public List<Fade> 							m_Fade 						= new List<Fade>();
	public List<LayoutChange> 					m_LayoutChange 				= new List<LayoutChange>();
	public List<GameObjectActiveSwitch> 		m_GameObjectActiveSwitch 	= new List<GameObjectActiveSwitch>();
	public List<ChangeMaterial> 				m_ChangeMaterial 			= new List<ChangeMaterial>();

	// Add an action to the corresponding list
	public void Add(StateAction SA)
	{		
		// Dispatch uses the runtime type name, so the field names and the switch strings must
		// match each class name exactly; a subclass of a listed type has a different name and
		// falls to the error case.
		string ActionType = SA.GetType().ToString();
		
		// depend on the type of the actions add it to the list
		switch( ActionType )
		{
		case "Translate":								m_Translate.Add((Translate)SA);										break;
		case "Scale": 									m_Scale.Add((Scale)SA);												break;
		case "Rotate":									m_Rotate.Add((Rotate)SA);											break;
		case "ChangeState":								m_ChangeState.Add((ChangeState)SA);									break;
		case "SpriteAnimation":							m_SpriteAnimation.Add((SpriteAnimation)SA);							break;
		case "ChangeTextureCoordinates" : 				m_ChangeTextureCoordinates.Add((ChangeTextureCoordinates)SA);		break;
		case "PlaySoundEffect" :						m_PlaySoundEffect.Add((PlaySoundEffect)SA);							break;
		case "PlayParticleEffect" :						m_PlayParticleEffect.Add((PlayParticleEffect)SA);					break;
		case "PlayAnimationEffect" :					m_PlayAnimationEffect.Add((PlayAnimationEffect)SA);					break;
		case "SendCallback" :							m_SendCallback.Add((SendCallback)SA);								break;
		case "Fade" : 									m_Fade.Add((Fade)SA);												break;
		case "LayoutChange" :							m_LayoutChange.Add( (LayoutChange)SA);								break;
		case "GameObjectActiveSwitch" :					m_GameObjectActiveSwitch.Add( (GameObjectActiveSwitch)SA);			break;
		case "ChangeMaterial" :							m_ChangeMaterial.Add( (ChangeMaterial)SA);							break;
		// An unknown type is only logged and the action is dropped, so callers get no failure
		// signal.
		default :								Debug.LogError("Cant Add Action cause case is not defined in Add()");			break;
		}
	}
	
	// Get actions back in one single list
	public List<StateAction> GetActions()
	{
		System.Reflection.FieldInfo GetList;
		List<StateAction> AllActions = new List<StateAction>();
		
		// The order of the combined list follows ListOfActions.ActionList, not the order actions
		// were added, so indexes handed out by this method depend on that array.
		for( int j = 0; j < ListOfActions.ActionList.Length; j++ )
		{
			// Builds the field name as "m_" plus the entry, so every ActionList entry must name a
			// list field here; a missing field gives null and the GetValue call below throws.
			GetList = this.GetType().GetField("m_" + ListOfActions.ActionList[j]);
			
			// if list type Translate add all actions to general list
			if( m_Translate.GetType() == GetList.GetValue(this).GetType() )
			{
				List<Translate> TranslateActionList = (List<Translate>)GetList.GetValue(this);
				
				foreach( StateAction SA in TranslateActionList )
				{
					AllActions.Add(SA);
				}
			}
			
			// if list type Scale add all actions to general list
			else if( m_Scale.GetType() == GetList.GetValue(this).GetType() )
			{
				List<Scale> ScaleActionList = (List<Scale>)GetList.GetValue(this);
				
				foreach( StateAction SA in ScaleActionList )
				{
					AllActions.Add(SA);
				}
				
			}
			// if list type Rotate add all actions to general list
			else if( m_Rotate.GetType() == GetList.GetValue(this).GetType() )
			{
				List<Rotate> RotateActionList = (List<Rotate>)GetList.GetValue(this);
				
				foreach( StateAction SA in RotateActionList )
				{
					AllActions.Add(SA);
				}
				
			}
			// if list type ChangeState add all actions to general list
			else if( m_ChangeState.GetType() == GetList.GetValue(this).GetType() )
			{
				List<ChangeState> ChangeStateActionList = (List<ChangeState>)GetList.GetValue(this);
				
				foreach( StateAction SA in ChangeStateActionList )
				{
					AllActions.Add(SA);
				}
			}
			// if list type SpriteAnimation add all actions to general list
			else if( m_SpriteAnimation.GetType() == GetList.GetValue(this).GetType() )
			{
				List<SpriteAnimation> SpriteAnimationList = (List<SpriteAnimation>)GetList.GetValue(this);
				
				foreach( StateAction SA in SpriteAnimationList )
				{
					AllActions.Add(SA);
				}
				
			}
			// if list type ChangeTextureCoordinates add all actions to general list
			else if( m_ChangeTextureCoordinates.GetType() == GetList.GetValue(this).GetType() )
			{
				List<ChangeTextureCoordinates> ChangeTextureCoordinatesList = (List<ChangeTextureCoordinates>)GetList.GetValue(this);
				
				foreach( StateAction SA in ChangeTextureCoordinatesList )
				{
					AllActions.Add(SA);
				}
				
			}
			// if list type PlaySoundEffect add all actions to general list
			else if( m_PlaySoundEffect.GetType() == GetList.GetValue(this).GetType() )
			{
				List<PlaySoundEffect> PlaySoundEffectList = (List<PlaySoundEffect>)GetList.GetValue(this);
				
				foreach( StateAction SA in PlaySoundEffectList )
				{
					AllActions.Add(SA);
				}
				
			}
			// if list type PlayParticleEffect add all actions to general list
			else if( m_PlayParticleEffect.GetType() == GetList.GetValue(this).GetType() )
			{
				List<PlayParticleEffect> PlayParticleEffectList = (List<PlayParticleEffect>)GetList.GetValue(this);
				
				foreach( StateAction SA in PlayParticleEffectList )
				{
					AllActions.Add(SA);
				}
				
			}
			// if list type PlayAnimationEffect add all actions to general list
			else if( m_PlayAnimationEffect.GetType() == GetList.GetValue(this).GetType() )
			{
				List<PlayAnimationEffect> PlayAnimationEffectList = (List<PlayAnimationEffect>)GetList.GetValue(this);
				
				foreach( StateAction SA in PlayAnimationEffectList )
				{
					AllActions.Add(SA);
				}
				
			}
			// if list SendCallback add all actions to general list
			else if( m_SendCallback.GetType() == GetList.GetValue(this).GetType() )
			{
				List<SendCallback> SendCallbackList = (List<SendCallback>)GetList.GetValue(this);
				
				foreach( StateAction SA in SendCallbackList )
				{
					AllActions.Add(SA);
				}
			}
			// if list type Fade add all actions to general list
			else if( m_Fade.GetType() == GetList.GetValue(this).GetType() )
			{
				List<Fade> FadeList = (List<Fade>)GetList.GetValue(this);
				
				foreach( StateAction SA in FadeList )
				{
					AllActions.Add(SA);
				}
			}
			// if list type LayoutChange add all actions to general list
			else if( m_LayoutChange.GetType() == GetList.GetValue(this).GetType() )
			{
				List<LayoutChange> LayoutChangeList = (List<LayoutChange>)GetList.GetValue(this);
				
				foreach( StateAction SA in LayoutChangeList )
				{
					AllActions.Add(SA);
				}
			}
			// if list type GameObjectActiveSwitch add all actions to general list
			else if( m_GameObjectActiveSwitch.GetType() == GetList.GetValue(this).GetType() )
			{
				List<GameObjectActiveSwitch> GameObjectActiveSwitchList = (List<GameObjectActiveSwitch>)GetList.GetValue(this);
				
				foreach( StateAction SA in GameObjectActiveSwitchList )
				{
					AllActions.Add(SA);
				}
			}
			// if list type ChangeMaterial add all actions to general list
			else if( m_ChangeMaterial.GetType() == GetList.GetValue(this).GetType() )
			{
				List<ChangeMaterial> ChangeMaterialList = (List<ChangeMaterial>)GetList.GetValue(this);
				
				foreach( StateAction SA in ChangeMaterialList )
				{
					AllActions.Add(SA);
				}
			}
			else
			{
				Debug.LogError("Cant fetch Action cause case is not defined in GetActions()");
			}
		}
		// Returns a new list each call; adding to or removing from it leaves the member lists
		// unchanged.
		return AllActions;
	}
	
	// Remove an action and delete it from its defined list
	public void RemoveAction(int iIndex)
	{
		// The index refers to the combined order from GetActions, so it must be in range for that
		// list or the indexing throws.
		List<StateAction> AllActions = GetActions();
		// Finds the owning list from the action's type name, the same naming rule that Add relies
		// on.
		System.Reflection.FieldInfo GetList = this.GetType().GetField("m_" + AllActions[iIndex].GetType().ToString());
		
		// if list type Translate delete action from member list
		if( m_Translate.GetType() == GetList.GetValue(this).GetType() )
		{
			// List.Remove drops only the first matching entry, so if the same action was added
			// twice one copy stays.
			m_Translate.Remove((Translate)AllActions[iIndex]);
		}
		
		// if list type Scale delete action from member list
		else if( m_Scale.GetType() == GetList.GetValue(this).GetType() )
		{
			m_Scale.Remove((Scale)AllActions[iIndex]);
		}
		// if list type Rotate delete action from member list
		else if( m_Rotate.GetType() == GetList.GetValue(this).GetType() )
		{
			m_Rotate.Remove((Rotate)AllActions[iIndex]);
		}
		// if list type ChangeState delete action from member list
		else if( m_ChangeState.GetType() == GetList.GetValue(this).GetType() )
		{
			m_ChangeState.Remove((ChangeState)AllActions[iIndex]);
		}
		// if list type SpriteAnimation delete action from member list
		else if( m_SpriteAnimation.GetType() == GetList.GetValue(this).GetType() )
		{
			m_SpriteAnimation.Remove((SpriteAnimation)AllActions[iIndex]);
		}
		// if list type ChangeTextureCoordinates delete action from member list
		else if( m_ChangeTextureCoordinates.GetType() == GetList.GetValue(this).GetType() )
		{
			m_ChangeTextureCoordinates.Remove((ChangeTextureCoordinates)AllActions[iIndex]);
		}
		// if list type PlaySoundEffect delete action from member list
		else if( m_PlaySoundEffect.GetType() == GetList.GetValue(this).GetType() )
		{
			m_PlaySoundEffect.Remove((PlaySoundEffect)AllActions[iIndex]);
		}
		// if list type PlayParticleEffect delete action from member list
		else if( m_PlayParticleEffect.GetType() == GetList.GetValue(this).GetType() )
		{
			m_PlayParticleEffect.Remove((PlayParticleEffect)AllActions[iIndex]);
		}
		// if list type PlayAnimationEffect delete action from member list
		else if( m_PlayAnimationEffect.GetType() == GetList.GetValue(this).GetType() )
		{
			m_PlayAnimationEffect.Remove((PlayAnimationEffect)AllActions[iIndex]);
		}
		// if SendCallback delete action from member list
		else if( m_SendCallback.GetType() == GetList.GetValue(this).GetType() )
		{
			m_SendCallback.Remove((SendCallback)AllActions[iIndex]);
		}
		// if list type Fade delete action from member list
		else if( m_Fade.GetType() == GetList.GetValue(this).GetType() )
		{
			m_Fade.Remove((Fade)AllActions[iIndex]);
		}
		// if list type LayoutChange delete action from member list
		else if( m_LayoutChange.GetType() == GetList.GetValue(this).GetType() )
		{
			m_LayoutChange.Remove((LayoutChange)AllActions[iIndex]);
		}
		// if list type GameObjectActiveSwitch delete action from member list
		else if( m_GameObjectActiveSwitch.GetType() == GetList.GetValue(this).GetType() )
		{
			m_GameObjectActiveSwitch.Remove((GameObjectActiveSwitch)AllActions[iIndex]);
		}
		// if list type ChangeMaterial delete action from member list
		else if( m_ChangeMaterial.GetType() == GetList.GetValue(this).GetType() )
		{
			m_ChangeMaterial.Remove((ChangeMaterial)AllActions[iIndex]);
		}
		else
		{
			Debug.LogError("Cant delete Action cause case is not defined in RemoveAction()");
		}
	}
}
