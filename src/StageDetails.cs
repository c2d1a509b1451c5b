/*
 * Shows the details panel for one stage and starts the battle for it. Init loads the stage config
 * text from the QA or Live folder and stores the parsed level data on RootStart. It fills in the
 * preview, enemy, name and special rule, and sets the difficulty buttons and stars from the
 * player's progression and level. SetDifficulty reruns Init with the chosen difficulty, and
 * LoadStage maps it to DifficultLevel, closes the panel and begins the battle intro. The battle
 * start then waits on one of two callbacks, DialogueFinished or the left character's move action,
 * and both end in SwitchToBattle.
 */
using System.Linq;
using UnityEngine;
using Mono.Data.Sqlite;
using System;

public class StageDetails : ComponentElement
{
    private string m_levelFile = string.Empty;

    [SerializeField]
    private TextSynchro m_stageName = null;

    [SerializeField]
    private Sprite m_stagePreview = null;

    [SerializeField]
    private StateManager m_easyButton = null, m_normalButton = null, m_hardButton = null;

    [SerializeField]
    private StateManager m_easyStar, m_normalStar, m_hardStar;

    [SerializeField]
    private GameObject m_PreviewTextureGameObject = null;

    [SerializeField]
    private Sprite m_PreviewTextureSpriteScript = null;

    [SerializeField]
    private GameObject m_enemyPreview = null;

    public TextSynchro m_SpecialRuleDescription;

    /// <summary>
    /// Taken from RootStart in Awake. SwitchToBattle on it is what finally starts the battle.
    /// </summary>
    WorldMapLogic m_stageDetailsLogic = null;

    /// <summary>
    /// Holds "easy", "normal" or "hard". It is null until Init runs, and LoadStage treats any other
    /// value as easy.
    /// </summary>
    private string m_levelDifficulty = null;
    /// <summary>
    /// Set only by the cheat button in OnGUI. When true, Init skips both level locks, and nothing
    /// in this class sets it back to false.
    /// </summary>
    bool unlockDifficulty = false;

	private WorldMapControl m_worldMapControl;

    private ulong m_trackerValue = 0;
    private void Awake()
    {
        base.Awake();
        m_stageDetailsLogic = RootStart.Instance.WorldMapLogic;
		m_worldMapControl = DIContainer.GetGameComponentService().Get<WorldMapControl>();
        // The world map control may be missing. Both the registration here and the check in the
        // dialogue handler tolerate null.
        if(m_worldMapControl != null)
        {
		    m_worldMapControl.AddComponentElement<StageDetails>(this.GetType().ToString(), this);
        }
        // DialogueFinished is static and subscribed per instance, so OnDestroy removes the handler
        // again.
        CharacterDialogueMgr.DialogueFinished += CharacterDialogueMgr_DialogueFinished;
    }

    void OnDestroy()
    {
        CharacterDialogueMgr.DialogueFinished -= CharacterDialogueMgr_DialogueFinished;
    }

    void SetSpecialRule(string difficulty)
    {
        // Looks up a key built from the difficulty, for example "desc_specialrule_hard", with a
        // fallback text when the key is missing.
        m_SpecialRuleDescription.Text = LocaHelper.Tr("desc_specialrule_" + difficulty, "No special rules");
    }

    void CharacterDialogueMgr_DialogueFinished(object sender, EventArgs e)
    {
        // Dialogues that finish in other map states are ignored. In the Stage state, the character
        // is saved and the battle is loaded with the difficulty that LoadStage stored.
        if (m_worldMapControl != null && m_worldMapControl.m_worldMapState == WorldMapState.Stage)
        {
            // save level start stats and serialize the character
            DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).SaveCurrentSelectedCharacter();

            // start the loading chain
            InfrastructureComponentContainer.Get<LoadingScreen>().Enter();
            InfrastructureComponentContainer.Get<LoadingScreen>().SetLoadingVisible();
            m_stageDetailsLogic.SwitchToBattle(RootStart.Instance.m_CurrentLevelDifficulty);
        }
    }

	public void Init( string levelName , string selectedDiff = "easy")
	{
        string filepath = string.Empty;
        // QA_DataEnabled picks the config folder and the level name is appended to it. levelName
        // must match a TextAsset under that Resources path, otherwise stageInfoTextAsset is null
        // and the .text access below throws.
        if (RootStart.Instance.QA_DataEnabled)
        {
            filepath = "StageConfig/QA/";
        }
        else
        {
            filepath = "StageConfig/Live/";
        }
        
        TextAsset stageInfoTextAsset = Resources.Load(filepath + levelName) as TextAsset;
		
        m_levelFile = levelName;
        m_levelDifficulty = selectedDiff;
		// The parsed data is stored on RootStart, where LoadStage and the battle start read it
		// later.
		RootStart.Instance.CurrentLevelData = m_stageDetailsLogic.LoadLevelData(stageInfoTextAsset.text, 0);
        // One is added to the zone number: ZoneNumber 0 loads "StagePreview_1", and ZoneNumber 2
        // loads "StagePreview_3".
        string previewTextureName = "StagePreview_" + (RootStart.Instance.CurrentLevelData.ZoneNumber + 1).ToString();

        m_PreviewTextureGameObject.renderer.material.mainTexture = Resources.Load("Textures/PC/WorldMap/Levelpreviews/" + previewTextureName) as Texture2D;
        m_PreviewTextureSpriteScript.ReadTextureAtlasXML();
        m_PreviewTextureSpriteScript.ChangeTextureAtlasTexture(levelName + "_background");
        LoadEnemyPreview(RootStart.Instance.CurrentLevelData.EnemyTextureName);
        m_stageName.Text = LocaHelper.Tr(RootStart.Instance.CurrentLevelData.EnemyName, "Current enemy name not found in loca");

        // Exactly one button gets Selected for "easy", "normal" or "hard". Any other string leaves
        // all three Normal.
        if (selectedDiff == "easy")
        {
			m_easyButton.ChangeState ("ButtonDifficultyStates", "Selected");
		}
		else
		{
			m_easyButton.ChangeState ("ButtonDifficultyStates", "Normal");
        }

        if (selectedDiff == "normal")
        {
			m_normalButton.ChangeState ("ButtonDifficultyStates", "Selected");
		}
		else
		{
			m_normalButton.ChangeState ("ButtonDifficultyStates", "Normal");
        }

        if (selectedDiff == "hard")
        {
			m_hardButton.ChangeState ("ButtonDifficultyStates", "Selected");
		}
		else
		{
			m_hardButton.ChangeState ("ButtonDifficultyStates", "Normal");
        }

		// Each star shows the selected profile's progression for this zone and level at one
		// difficulty.
		bool levelPlayed = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).GetLevelProgression(RootStart.Instance.CurrentLevelData.ZoneNumber, RootStart.Instance.CurrentLevelData.LevelNumber, DifficultLevel.EASY);
		if (!levelPlayed)
		{
			m_easyStar.ChangeState("StageIconStates", "Undone");
		}
		else
		{
			m_easyStar.ChangeState("StageIconStates", "Done");
        }

		levelPlayed = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).GetLevelProgression(RootStart.Instance.CurrentLevelData.ZoneNumber, RootStart.Instance.CurrentLevelData.LevelNumber, DifficultLevel.MEDIUM);
		if (levelPlayed)
		{
			m_normalStar.ChangeState("StageIconStates", "Done");
		}
		else
		{
			m_normalStar.ChangeState("StageIconStates", "Undone");
        }

        // Normal needs character level 7 and hard needs 15; locks are applied after the selected
        // and played states, so a locked button overrides Selected and a locked star Done/Undone.
        if (!unlockDifficulty && DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).CharacterLevel < 7)
        {
			m_normalStar.ChangeState("StageIconStates", "Locked");
			m_normalButton.ChangeState("ButtonDifficultyStates", "Locked");
		}

		levelPlayed = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).GetLevelProgression(RootStart.Instance.CurrentLevelData.ZoneNumber, RootStart.Instance.CurrentLevelData.LevelNumber, DifficultLevel.HARD);
		if (levelPlayed)
		{
			m_hardStar.ChangeState("StageIconStates", "Done");
		}
		else
		{
			m_hardStar.ChangeState("StageIconStates", "Undone");
        }

        if (!unlockDifficulty && DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).CharacterLevel < 15)
        {
			m_hardStar.ChangeState("StageIconStates", "Locked");
			m_hardButton.ChangeState("ButtonDifficultyStates", "Locked");
		}
        SetSpecialRule(selectedDiff);
	}

    public void HideDifficultyRequirementPopup( string param )
    {
        Debug.Log("Hide popup " + param);
		if (InfrastructureComponentContainer.Get<DifficultyRequirementsPopupScript>().IsCurrentPopupOpen(param))
        {
			InfrastructureComponentContainer.Get<DifficultyRequirementsPopupScript>().Leave();
        }
    }

    public void ShowDifficultyRequirementPopup( string param )
    {
        Debug.Log("Show popup " + param);
        string requirement = string.Empty;
        // Any param other than "normal" is handled as hard. For example, "easy" shows the hard
        // popup if the hard button is locked. Unlocked buttons show nothing.
        if (param == "normal")
        {
            if (m_normalButton.IsCurrentStateActive("ButtonDifficultyStates", "Locked"))
            {
                Debug.Log("Normal");
                requirement = LocaHelper.Tr("desc_difficulty_popup_normal", "Unlock normal mode with level 7");
                InfrastructureComponentContainer.Get<DifficultyRequirementsPopupScript>().ShowPopup(requirement, param);
            }
        }
        else if (m_hardButton.IsCurrentStateActive("ButtonDifficultyStates", "Locked"))
        {
            Debug.Log("Hard");
            requirement = LocaHelper.Tr("desc_difficulty_popup_hard", "Unlock hard mode with level 15");
            InfrastructureComponentContainer.Get<DifficultyRequirementsPopupScript>().ShowPopup(requirement, param);
        }
    }

    private void SetDifficulty(UnityEngine.Object obj)
    {
        GameObject go = (GameObject)obj;
        StateManager mgr = go.GetComponent<StateManager>();

        // Locked buttons and objects without a StateManager are ignored. The difficulty comes from
        // the object's name, so a name containing "_Normal" selects normal.
        if (mgr != null && !mgr.IsCurrentStateActive("ButtonDifficultyStates", "Locked"))
        {
            if (go.name.Contains("_Easy"))
            {
                m_levelDifficulty = "easy";
            }
            else if (go.name.Contains("_Normal"))
            {
                m_levelDifficulty = "normal";
                Debug.Log("Normal mode selected");
            }
            else if (go.name.Contains("_Hard"))
            {
                m_levelDifficulty = "hard";
            }

            // When no name matches, m_levelDifficulty keeps its previous value, so Init then
            // reruns with the last difficulty.
            if (m_levelDifficulty != string.Empty)
            {
                // Init reloads the whole panel, so switching difficulty also rereads the stage
                // config and refreshes every button and star.
                Init(m_levelFile, m_levelDifficulty);
            }
            else
            {
                Debug.LogError("difficultiy selection returns null");
            }
        }
    }

    private void LoadStage()
    {
        // Defaults to EASY, so any value other than "normal" or "hard" starts the easy difficulty.
        RootStart.Instance.m_CurrentLevelDifficulty = DifficultLevel.EASY;
        if (m_levelDifficulty == "normal")
        {
            RootStart.Instance.m_CurrentLevelDifficulty = DifficultLevel.MEDIUM;
        }
        else if (m_levelDifficulty == "hard")
        {
            RootStart.Instance.m_CurrentLevelDifficulty = DifficultLevel.HARD;
        }
        // leave stage details
        StateManager mgr = this.GetComponent<StateManager>();
        mgr.ChangeState("StageDetailsStates", "Inactive");
        InfrastructureComponentContainer.Get<TutorialManager>().CheckToSetTutorialStepDone(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile), TutorialStep.mixing_full_screen_desc);

        // Without a CharacterDialogueMgr, the panel is closed but no battle start begins.
        if (InfrastructureComponentContainer.Get<CharacterDialogueMgr>() != null)
        {
            CheckForBattleStartDialogueAndStartBattle(RootStart.Instance.CurrentLevelData);
        }
    }

    private void CheckForBattleStartDialogueAndStartBattle(LevelData levelData)
    {
        InfrastructureComponentContainer.Get<LoadingScreen>().SetLoadingScreenTexture((int)DIContainer.GetGameComponentService().Get<WorldMapControl>().m_CurrentFloorId);
        // begin the battle intro
        InfrastructureComponentContainer.Get<LoadingScreen>().Enter();

        // check here if we start a new dialogue for this level
        HumanCharacter player = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile);
        // The first visit to a dialogue id plays the full dialogue and tracks
        // "dialogue_<id>_started". Later visits only show the battle dialogue for this position
        // and start the battle when the left character's move finishes.
        if (!player.m_StatisticsTracker.GetStatistic("dialogue_" + levelData.m_DialogueId + "_started", out m_trackerValue))
        {
            // load the dialogue for this level and move in the characters
            InfrastructureComponentContainer.Get<CharacterDialogueMgr>().SetBattleCharactersAndMoveInAndCheckForDialogue(levelData);
            DIContainer.GetGameComponentService().Get<WorldMapControl>().m_StateMgr.ChangeState("DialogueState", "On");
            player.m_StatisticsTracker.Track("dialogue_" + levelData.m_DialogueId +"_started", 1);
        }
        else
        {
            // no we trigger a specific battle dialogue for this position
            InfrastructureComponentContainer.Get<CharacterDialogueMgr>().ShowCharacterDialogue(levelData.m_BattleDialogueIdForPosition);
            // subscribe to finish action to call the battlestart action then
            InfrastructureComponentContainer.Get<CharacterDialogueMgr>().m_LeftCharacterMoveAction.ActionFinished += CharacterMoveAction_ActionFinished;
            InfrastructureComponentContainer.Get<LoadingScreen>().SetLoadingVisible();
        }
        // Both world map loading flags are cleared in either branch, before the battle has
        // started.
        DIContainer.GetGameComponentService().Get<WorldMapControl>().m_AllLoaded = false;
        DIContainer.GetGameComponentService().Get<WorldMapControl>().m_PreloadingChainWorldMapDone = false;
    }

    private void CharacterMoveAction_ActionFinished(StateActionFinishedArgs obj)
    {
        // unsubscribe and remove the event handler
        InfrastructureComponentContainer.Get<CharacterDialogueMgr>().m_LeftCharacterMoveAction.ActionFinished -= CharacterMoveAction_ActionFinished;
        m_stageDetailsLogic.SwitchToBattle(RootStart.Instance.m_CurrentLevelDifficulty);
    }

    public void LoadEnemyPreview( string enemy)
    {
        m_enemyPreview.renderer.material.mainTexture = Resources.Load("Textures/PC/CharactersStage/" + enemy) as Texture2D;
    }

    public void OnGUI()
    {
        if (RootStart.Instance.m_CheatsEnabled && RootStart.Instance.CurrentGameState == GameStateEnum.WorldMap)
        {
            // The button is drawn only when cheats are enabled and the game is on the world map.
            // The unlock takes effect on the next Init.
            if (GUI.Button(new Rect(Screen.width - 110, 200, 100, 50), "Unlock Difficulty"))
            {
                unlockDifficulty = true;
            }
        }
    }
}
