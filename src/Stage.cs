/*
 * Backs one stage on the world map. When its level button is used, GetStage checks that the stage
 * can open, switches the map to the Stage state, records the stage's played state, and opens the
 * StageDetails panel with this stage's level asset name. It also listens to the static
 * WorldMapMenu.StageCanceled event to reset its button.
 */
using UnityEngine;

public class Stage : MonoBehaviour
{
    public TextAsset level;

    private void Awake()
    {
        // The event is static, so each instance subscribes here and must unsubscribe in OnDestroy.
        // Without that, the event would keep referencing and calling handlers of destroyed stages.
        WorldMapMenu.StageCanceled += OnCancelStage;
    }

    private void OnDestroy()
    {
        WorldMapMenu.StageCanceled -= OnCancelStage;
    }

    // Sets the level button back to normal, unless it is locked
    private void OnCancelStage()
    {
        GameObject stageButton = transform.Find("LevelButton").gameObject;
        StateManager stateManager = (StateManager)stageButton.GetComponent(typeof(StateManager));
        
        if (!stateManager.IsCurrentStateActive("LevelButtonStates", "Locked"))
        {
            stateManager.ChangeState("LevelButtonStates", "Normal");
        }
    }

	public void GetStage()
	{
        GameObject stageButton = transform.Find("LevelButton").gameObject;
        StateManager stateManager = (StateManager)stageButton.GetComponent(typeof(StateManager));
        if (stateManager.IsCurrentStateActive("LevelButtonStates", "Locked"))
        {
            return;
        }
        // Check if choose level is allowed
        WorldMapControl worldMapControl = DIContainer.GetGameComponentService().Get<WorldMapControl>();
        // Only the plain WorldMap state may open a stage, so a stage can't be chosen while another
        // panel, such as the boost board, is open.
        if (worldMapControl.m_worldMapState != WorldMapState.WorldMap)
        {
            return;
        }
        // Check if dialog or tutorial is running
        if (CharacterDialogueMgr.IsDialogueActive
            || (TutorialManager.IsTutorialActive && (TutorialManager.TutorialStep == TutorialStep.loottutorial_one_coins || TutorialManager.TutorialStep == TutorialStep.second_loot_stage_treasure_desc || TutorialManager.TutorialStep == TutorialStep.loottutorial_chest_pressed))
            )
        {
            // Resets the button to Normal when a dialogue or one of the listed tutorial steps
            // refuses the opening.
            if (!stateManager.IsCurrentStateActive("LevelButtonStates", "Locked"))
            {
                stateManager.ChangeState("LevelButtonStates", "Normal");
            }
            return;
        }

        worldMapControl.SwitchMapState(WorldMapState.Stage);
		SaveLastStageState ();
		// The map state and stage state are set even when the game state is not WorldMap. Only the
		// details panel and the menu buttons depend on this check.
		if (RootStart.Instance.CurrentGameState == GameStateEnum.WorldMap)
		{
            StageDetails stageDetails = DIContainer.GetGameComponentService().Get<WorldMapControl>().GetComponentElement<StageDetails>("StageDetails");
			if(stageDetails != null)
			{
				stageDetails.Init(level.name);
                stageDetails.m_StateMgr.ChangeState("StageDetailsStates", "Active");
			}
			else
			{
				Debug.LogError("Object with 'StageDetails' tag not found!");
			}

            DIContainer.GetGameComponentService().Get<WorldMapControl>().GetComponentElement<WorldMapMenu>("WorldMapMenu").m_ButtonStateMgr.ChangeState("MapMenuButtonsStaes", "Inactive");
        }
	}

	void SaveLastStageState()
	{
		StateManager mgr = this.gameObject.GetComponent<StateManager>();
		// Checked in this order. The first matching state sets the value, and if none matches,
		// CurrentStageState keeps its previous value.
		if(mgr.IsCurrentStateActive("LevelStageStates", "Unlocked"))
		{
			RootStart.Instance.CurrentStageState = 0;
		}
		else if (mgr.IsCurrentStateActive("LevelStageStates", "PlayedEasy"))
		{
			RootStart.Instance.CurrentStageState = 1;
		}
		else if (mgr.IsCurrentStateActive("LevelStageStates", "PlayedNormal"))
		{
			RootStart.Instance.CurrentStageState = 2;
		}
		else if (mgr.IsCurrentStateActive("LevelStageStates", "PlayedHard"))
		{
            RootStart.Instance.CurrentStageState = 4;
		}
	}
}
