/*
 * Sets up one stage marker on a level map and, through m_NextStages, the markers chained after it.
 * The saved difficulty bitmask for its zone and level becomes a state on its StateManager. Its
 * dots and treasure chest are then updated, and each follow-up stage is set up the same way. After
 * a first clear in battle, flags make LateUpdate start GainStageStar and then UnlockStage, which
 * light the star and the next dots before cascading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageFollowUpUnlockScript : MonoBehaviour
{
	/// <summary>
	/// Matched as a substring, so any child whose name contains it is treated as the chest and
	/// skipped for dot states and normal dimming.
	/// </summary>
	private const string TREASURE_CHEST_GAMEOBJECT_NAME = "Prefab_TreasureChest";
	private const string TREASURE_CHEST_PARENT = "Anchor_TreasureChest";

	public StageFollowUpUnlockScript[] m_NextStages;

	private StateManager m_stageStateManager;
	
	/// <summary>
	/// Both indices are 1-based; every lookup subtracts one before querying progression or
	/// comparing with RootStart's current level data.
	/// </summary>
	public int m_ZoneIndex;
	public int m_LevelIndex;

	/// <summary>
	/// Requests polled by LateUpdate; each coroutine clears its flag in its first step, before any
	/// yield, so a request starts it once.
	/// </summary>
	private bool m_DotsToUnlock;
	private bool m_StageToGetStar;
	
	public Animation m_GainStarEasy;
	public Animation m_GainStarNormal;
	public Animation m_GainStarHard;
	private GameObject unlockedStar;

	[SerializeField]
	internal EventManager m_TreasureChestEventMgr;
	private StateManager m_treasureChestStateMgr;

	public void Awake()
	{
		m_stageStateManager = base.gameObject.GetComponent<StateManager>();

		if (m_TreasureChestEventMgr != null)
		{
			m_treasureChestStateMgr = m_TreasureChestEventMgr.gameObject.GetComponent<StateManager>();
		}

		// Starts dimmed; SetStageAfterMainMenu and SetStageAfterBattle raise it to 1.
		// m_stageStateManager must be assigned first because chest children read its state here.
		SetStateAlpha(0.25f);
	}

	/// <summary>
	/// Walks this object and all descendants, touching only renderers with one of the two named
	/// shaders. Chests ignore alpha: 0.4 while the stage is Locked or Unlocked, otherwise 1.
	/// </summary>
	private void SetStateAlpha(float alpha)
	{
		Transform[] childTransforms = base.gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform childTransform in childTransforms)
		{
			if (childTransform.renderer != null)
			{
				//only transparent or GUI shader
				if (childTransform.renderer.material.shader.name.Equals("Unlit/Transparent Colored") || childTransform.renderer.material.shader.name.Equals("Awesome/GUI"))
				{
					if (!childTransform.name.Contains(TREASURE_CHEST_GAMEOBJECT_NAME))
					{
						Color newColor = childTransform.renderer.material.GetColor("_Color");
						newColor.a = alpha;
					
						childTransform.renderer.material.SetColor("_Color", newColor);
					}
					else
					{
						bool isLocked = m_stageStateManager.IsCurrentStateActive("LevelStageStates", "Locked");
						bool isUnlocked = m_stageStateManager.IsCurrentStateActive("LevelStageStates", "Unlocked");

						if (childTransform.name.Contains(TREASURE_CHEST_GAMEOBJECT_NAME))
						{
							if (isLocked || isUnlocked)
							{
								Color newColor = childTransform.renderer.material.GetColor("_Color");
								newColor.a = 0.4f;

								childTransform.renderer.material.SetColor("_Color", newColor);
							}
							else
							{
								Color newColor = childTransform.renderer.material.GetColor("_Color");
								newColor.a = 1.0f;

								childTransform.renderer.material.SetColor("_Color", newColor);
							}
							
						}
					}

				}
			}
		}
	}

	internal void SetStageAfterMainMenu()
	{
		string currentState = GetCurrentStageState(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).GetLevelProgressionSummary(m_ZoneIndex - 1, m_LevelIndex - 1));
		SetCurrentStageState(currentState, false);
		SetStateAlpha(1);
	}

	internal void SetStageAfterBattle()
	{
		// First clear: the battle was this stage, RootStart's current stage state is None, and the
		// saved summary already has a bit set.
		if (RootStart.Instance.CurrentLevelData.LevelNumber == (m_LevelIndex -1) && RootStart.Instance.CurrentLevelData.ZoneNumber == (m_ZoneIndex - 1)
		    && RootStart.Instance.CurrentStageState == (int)eDifficultyState.None
		    && DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).GetLevelProgressionSummary(m_ZoneIndex - 1, m_LevelIndex - 1) != 0)
		{
			//first play: gain Star
			SetCurrentStageState(GetCurrentStageState(RootStart.Instance.CurrentStageState), true);//not unlock next stages yet, first gain star animation will be played
			m_StageToGetStar = true;
		}
		else
		{
			//not first play: unlock next stages
			SetCurrentStageState(GetCurrentStageState(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).GetLevelProgressionSummary(m_ZoneIndex - 1, m_LevelIndex - 1)), true);
		}

		
		SetStateAlpha(1);
	}

	/// <summary>
	/// Only the number of cleared difficulties matters, not which: Easy|Hard gives count 2 and so
	/// PlayedNormal; no bits gives Unlocked.
	/// </summary>
	private string GetCurrentStageState(int difficultySummary)
	{
		string state = string.Empty;
		int count = 0;
		if ((difficultySummary & (int)eDifficultyState.Easy) != 0)
		{
			count++;
		}
		if ((difficultySummary & (int)eDifficultyState.Normal) != 0)
		{
			count++;
		}
		if ((difficultySummary & (int)eDifficultyState.Hard) != 0)
		{
			count++;
		}

		// A name is chosen only when a root instance and a player for the selected profile exist;
		// otherwise the empty string is returned.
		if (RootStart.Instance != null)
		{
			if (DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile) != null)
			{
				switch (count)
				{
					case 0:
						state = "Unlocked";
						break;
					case 1:
						state = "PlayedEasy";
						break;
					case 2:
						state = "PlayedNormal";
						break;
					case 3:
						state = "PlayedHard";
						break;
					default:
						break;
				}
			}
		}
		return state;
	}
	
	private void SetCurrentStageState(string state, bool isFromBattle)
	{
		m_stageStateManager.ChangeState("LevelStageStates", state);

		SetDotColor();
		
		// Substring test: every played state cascades to chest and next stages; Unlocked does so
		// only with the cheat, and then as from the main menu.
		if (!state.Contains("Unlocked"))
		{
			if (m_treasureChestStateMgr != null && m_TreasureChestEventMgr != null)
			{
				TryUnlockTreasureChest(m_treasureChestStateMgr, m_TreasureChestEventMgr);
			}		
			
			InitFollowUpStages(isFromBattle);
		}
		else
		{
			if (RootStart.Instance.UnlockStageCheat)
			{
				if (m_treasureChestStateMgr != null && m_TreasureChestEventMgr != null)
				{
					TryUnlockTreasureChest(m_treasureChestStateMgr, m_TreasureChestEventMgr);
				}				
				InitFollowUpStages(false);
			}
		}
	}
	
	/// <summary>
	/// Returning while a pop-up is open defers both requests to a later frame, since the flags stay
	/// set.
	/// </summary>
	private void LateUpdate()
	{
		if (m_DotsToUnlock)
		{
			if (RootStart.Instance.IsAnyPopUpOpen())
			{
				return;
			}
			StartCoroutine(UnlockStage(0.25f));
		}
		
		if (m_StageToGetStar)
		{
			if (RootStart.Instance.IsAnyPopUpOpen())
			{
				return;
			}
			StartCoroutine(GainStageStar(GetCurrentStageState(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).GetLevelProgressionSummary(m_ZoneIndex - 1, m_LevelIndex - 1))));
		}
	}
	
	/// <summary>
	/// Waits one second, plays Enter on the matching star, emits particles 0.25 seconds later, then
	/// applies the state. A state without a matching star skips the animation but continues.
	/// </summary>
	private IEnumerator GainStageStar(string state)
	{
		m_StageToGetStar = false;

		yield return new WaitForSeconds(1.0f);

		switch (state)
		{
			case "PlayedEasy":
				m_GainStarEasy.Play("Enter");
				unlockedStar = m_GainStarEasy.gameObject;
				break;
			case "PlayedNormal":
				m_GainStarNormal.Play("Enter");
				unlockedStar = m_GainStarNormal.gameObject;

				break;
			case "PlayedHard":
				m_GainStarHard.Play("Enter");
				unlockedStar = m_GainStarHard.gameObject;
				break;
		}
		
		yield return new WaitForSeconds(0.25f);
		PlayGainParticles(base.gameObject);

		m_stageStateManager.ChangeState("LevelStageStates", state);

		if (m_treasureChestStateMgr != null && m_TreasureChestEventMgr != null)
		{
			TryUnlockTreasureChest(m_treasureChestStateMgr, m_TreasureChestEventMgr);
		}
		
		// On the first-clear path this is None, so the next dots animate in through UnlockStage;
		// otherwise follow-up stages are set up at once.
		if (RootStart.Instance.CurrentStageState == (int)eDifficultyState.None)
		{
			m_DotsToUnlock = true;
		}
		else
		{
			InitFollowUpStages(true);
		}
	}

	void PlayGainParticles(GameObject go)
	{
		ParticleEmitter emitter = go.GetComponentInChildren<ParticleEmitter>();
		emitter.Emit();
	}
	
	/// <summary>
	/// For each next stage, every direct child whose name contains StageDot is unlocked, then
	/// timeToUnlock passes: six dots at 0.25 take 1.5 seconds before the cascade.
	/// </summary>
	private IEnumerator UnlockStage(float timeToUnlock)
	{
		m_DotsToUnlock = false;

		foreach (StageFollowUpUnlockScript stageFollowUnlock in m_NextStages)
		{
			foreach(Transform child in stageFollowUnlock.transform)
			{
				if(child.name.Contains("StageDot"))
				{
					StateManager[] smDot = child.GetComponentsInChildren<StateManager>();
					foreach(StateManager stateManagerInDot in smDot)
					{
						if(stateManagerInDot != null && !stateManagerInDot.name.Contains(TREASURE_CHEST_GAMEOBJECT_NAME) && stateManagerInDot.name != "LevelButton")
						{
							stateManagerInDot.ChangeState("StageDotStates", "Unlocked");
						}
					}
					
					yield return new WaitForSeconds(timeToUnlock);
				}
			}
			
		}
		InitFollowUpStages(true);
	}

	/// <summary>
	/// Each follow-up stage runs its own setup and may cascade further, so a stage listed by two
	/// predecessors is set up once per path.
	/// </summary>
	private void InitFollowUpStages(bool afterBattle)
	{
		foreach (StageFollowUpUnlockScript followupStage in m_NextStages)
		{
			if(!afterBattle)
			{
				followupStage.SetStageAfterMainMenu();
			}
			else
			{
				followupStage.SetStageAfterBattle();
			}
		}
	}

	private void SetDotColor()
	{
		foreach (Transform child in transform)
		{
			StateManager[] smDot = child.GetComponentsInChildren<StateManager>();
			foreach(StateManager statemanager in smDot)
			{
				if(statemanager != null && !statemanager.name.Contains("Prefab_TreasureChest") && statemanager.name != "LevelButton")
				{
					statemanager.ChangeState("StageDotStates", "Unlocked");
				}
			}
		}
	}
	
	private void TryUnlockTreasureChest(StateManager chestStateManager, EventManager chestEventManager)
	{
		char[] delimiterChars = { '_' };
		string[] words = chestEventManager.name.Split(delimiterChars);
		// The index is the third '_' part of the event manager's name, so A_B_7 gives 7; fewer
		// parts throw IndexOutOfRangeException and a non-number throws FormatException.
		int chestIndex = int.Parse(words[2]);
		
		
		if(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).IsTreasureChestLooted(chestIndex))
		{
			chestStateManager.ChangeState("TreasureChestStates", "Looted");
		}
		else
		{
			if(!chestStateManager.IsCurrentStateActive("TreasureChestStates", "Looted"))//falls bereits Looted, nicht mehr punching effect abspielen
			{
				// Restores full alpha, undoing the 0.4 that SetStateAlpha gives a chest on a
				// locked or unlocked stage.
				Color newColor = chestEventManager.renderer.material.GetColor("_Color");
				newColor.a = 1.0f;
				
				chestEventManager.renderer.material.SetColor("_Color", newColor);
				
				chestStateManager.ChangeState("TreasureChestStates", "Closed");
				// The second tween's 0.2 second delay matches the first's duration, so the chest
				// pops to 1.4 and then returns to 1.
				iTween.ScaleTo(chestStateManager.gameObject, iTween.Hash("x", 1.4f, "y", 1.4f, "time",0.2f, "easetype", "spring"));
				iTween.ScaleTo(chestStateManager.gameObject, iTween.Hash("x", 1f, "y", 1.0f, "time", 0.2f, "delay",0.2f));

				if (m_TreasureChestEventMgr != null)
				{
					chestEventManager.TriggerEvent("ChestLootable");
				}
			}
			else
			{
				chestStateManager.ChangeState("TreasureChestStates", "Looted");
			}
		}	
	}
}
