/*
 * Runs the view side of a turn-based word battle in Unity. It builds the grid and the letter bar,
 * binds itself to a new BattleLogic model and its Stage events, and each frame paces the player
 * and opponent turns through staged animations before the model may advance. Update first shows
 * pending placement errors one popup at a time. It then asks a per-owner step machine (TurnStep,
 * and inside WordEffect a chain of WordEffectStep values) whether an animation or an in-battle
 * dialogue still holds the frame; only when nothing holds it does the model update and the AI word
 * get laid letter by letter. Stage events set those step fields and supply the damage, energy and
 * square data that the step machine uses and clears. When the model reports the battle finished,
 * the characters move out, a victory or defeat animation plays, and ExitState switches to the
 * world or to the credits.
 */
using System.Collections.Generic;

using UnityEngine;
using Bellanor.WordWizards.GameLogic.GamePlay;

public class Battle : BaseGuiGrid
{
    /// <summary>
    /// Start indexes this array with levelData.ZoneNumber, so it needs an entry for every zone a
    /// level can use.
    /// </summary>
    public GameObject[] m_EnvironemntFX;
    
    // Bool which indicates that after finish battle start the dialogue mode. After dialogue leave battle mode and return back to world scene.
    private bool m_leaveAfterBattleEndDialogue;

    /// <summary>
    /// Fetched from this GameObject in Start; it switches the "DialogueStates" group on and off
    /// around in-battle dialogues.
    /// </summary>
    private StateManager m_StateMgr;

    // Let the view know about the entire battle logic
    internal BattleLogic m_CurrentBattleLogic { get; private set; }

    /// <summary>
    /// Its OnSpellCastedEventHandler is subscribed to Stage.SpellCasted, and the DamageStat step
    /// waits while this object's animation is playing.
    /// </summary>
    public SpellFX m_SpellFXPrefab;

    /// <summary>
    /// This and m_DefeatAnimation must both be assigned, otherwise StartVictoryDefeatAnimation
    /// plays neither of them.
    /// </summary>
    public EventManager m_VictoryAnimation;
    public EventManager m_DefeatAnimation;

    /// <summary>
    /// Set true in StartVictoryDefeatAnimation and set false again in WinLoseAnimationFinished.
    /// </summary>
    private bool m_winLoseAnimationPlaying = false;

    //information for steps
    public WordEffectStep m_wordEffectStep = WordEffectStep.ClearOldWord;
    /// <summary>
    /// Reset to SpellPpUp in Start and on every turn owner change.
    /// </summary>
    public SpellEffectStep m_spellEffectStep;
    /// <summary>
    /// Top-level phase of the current turn; the two step machines switch on it, and the input
    /// handlers ignore drags, button presses and the menu while it is WordEffect, Spell or
    /// TurnDisplay.
    /// </summary>
    public TurnStep m_turnStep;
    /// <summary>
    /// Selects which step machine runs, and in CheckWordEffects which character GUI acts (index 0
    /// on the player's turn, 1 on the opponent's) and which one is the target.
    /// </summary>
    public TurnOwner m_turnOwner = TurnOwner.Player;

    //word step information
    private List<float> m_wordDamage;
    /// <summary>
    /// The damage and energy values arrive with a WordEffect TurnStepChanged; each value serves as
    /// an added start delay in seconds for one letter's fly-out effect, and the effect steps clear
    /// both lists once they have spawned their effects.
    /// </summary>
    private List<float> m_wordEnergy;
    /// <summary>
    /// Screen positions that match the damage and energy values by index; filled in
    /// OnTurnStepChanged and emptied after the effects spawn and on each owner change.
    /// </summary>
    private List<Vector3> m_wordDamagePosition = new List<Vector3>();
    private List<Vector3> m_wordEnergyPosition = new List<Vector3>();

    /// <summary>
    /// The opponent word currently being revealed on the grid; while it is non-null, Update reveals
    /// one letter per delay instead of calling base.Update.
    /// </summary>
    private Word m_AIWord = null;
    /// <summary>
    /// Cursor handed by ref to Word.GetNextSquare; rewound to 0 for each new AI word.
    /// </summary>
    private int m_AIWordIndex = 0;
    /// <summary>
    /// Seconds between revealed AI letters; after the last letter the wait is halved to 0.25 s
    /// while letters are still sliding in.
    /// </summary>
    private float m_AIWordPlaceDelay = 0.5f;
    /// <summary>
    /// Countdown to the next AI letter; reloaded from m_AIWordPlaceDelay each time it runs out.
    /// </summary>
    private float m_AICurrentWordPlaceDelay = 0.5f;

    /// <summary>
    /// Captured in Start before any tutorial shift, so every MoveBattleToPosition offset is
    /// measured from the original position and offsets do not add up.
    /// </summary>
    private Vector3 gridStartPosition;

    /// <summary>
    /// Vertical offset that CheckForTutorialInBattle applies, moving the grid 50 units down from
    /// its start position.
    /// </summary>
    private const float GRID_TRANSLATION_FOR_TUTORIAL = -50.0f;

    /// <summary>
    /// Its text is set to the turn banner just before m_TurnTextAnimation plays; the TurnDisplay
    /// step waits until that animation stops.
    /// </summary>
    public TextSynchro m_TurnText = null;
    public Animation m_TurnTextAnimation = null;

    /// <summary>
    /// Index 0 is the human player's stats GUI and index 1 the AI's; Start binds both and
    /// subscribes each to its own character's PlayerStateChanged.
    /// </summary>
    public PlayerGUIScript[] m_CharacterGUI;

    /// <summary>
    /// Passed to the base CreateGrid together with the stage layout.
    /// </summary>
    public ParticleEmitter m_DestroyLetterParticleEmitter;

    /// <summary>
    /// The ClearOldWord step counts m_destroyWordTimer down from this value before any word effect
    /// starts.
    /// </summary>
    private float m_destroyWordStartTimer = 0.5f;
    private float m_destroyWordTimer;

    //counters for displaying dealth damage and added energy single letter by letter
    private float m_damageAnimationStartTimer = 1.5f;
    /// <summary>
    /// Countdowns for the fly-out phases: each one is raised by the summed per-letter delays, and
    /// its step holds the frame until it reaches zero.
    /// </summary>
    private float m_damageAnimationTimer;
    private float m_energyAnimationStartTimer = 1.5f;
    private float m_energyAnimationTimer;
    private int m_placedWordLength;
    /// <summary>
    /// One instance is spawned per energy or damage value and flies from a grid square to a
    /// character's stat delta.
    /// </summary>
    public GameObject m_LetterEffectPrefab;

    public GameObject m_CoinCollectPrefab;
                
    /// <summary>
    /// A continuous emitter toggled by SetPlayerButtonHighlight, while m_PlayerButtonUpdateEffect
    /// gives a single burst when the highlight turns on.
    /// </summary>
    public ParticleEmitter m_PlayerButtonHighlightParticleEffect;
    public ParticleEmitter m_PlayerButtonUpdateEffect;
    /// <summary>
    /// Last state applied by SetPlayerButtonHighlight; a repeated call with the same value returns
    /// early.
    /// </summary>
    private bool m_PlayerButtonHighlightActive;

    //spell effect
    public GameObject m_MagicCircleSpawnPrefab;
    /// <summary>
    /// OnTriggerSpellEffects uses entries 0, 1, 2, 3 and 6 of this table and
    /// PlayLetterExchangedAnimation uses 0, 4, 5 and 7, so it needs at least eight entries.
    /// </summary>
    public GameObject[] m_SpellSquareEffetcs;

    /// <summary>
    /// Bit set returned by Stage.PlaceAllWordsOnGrid; while any bit is set, Update spends its
    /// frames showing the matching popups one by one and does nothing else.
    /// </summary>
    private int m_ErrorCode = 0;

    //spell handling
    public float SpellDelay = 0f;
    /// <summary>
    /// Index of the spell the opponent has just applied, compared with the free-skill index to
    /// decide whether the opponent's Spell step advances; reset to -1 after each check.
    /// </summary>
    private int m_lastSpellID = -1;
    /// <summary>
    /// Spell waiting to be applied; once SpellDelay has run out, the Spell steps pass it to
    /// UseSpellEffects and then set it to null.
    /// </summary>
    public Skill m_CastedSpell = null;

    //statistic tracker values
    private ulong m_trackerValue;

    /// <summary>
    /// Flipped by the Show Log cheat button and passed on to the on-screen log.
    /// </summary>
    private bool m_logFlag;

    // Hold level data
    LevelData levelData;
    /// <summary>
    /// Copied from RootStart in Start and passed to the BattleLogic constructor; levelData also
    /// selects the environment and drives the tutorial shift and the credits check.
    /// </summary>
    DifficultLevel levelDifficulty;

    // Show, or shown Inside battle dialogue window
    private bool m_inBattleDialogueIsActive;

    /// <summary>
    /// Set once the opponent has tried to cast this turn, so EnemyCastSpell runs only once per
    /// Spell step; cleared after the opponent's turn banner finishes.
    /// </summary>
    public bool m_enemyCasted = false;
    /// <summary>
    /// Copied from the finish event's args, because ExitState needs it for the credits check.
    /// </summary>
    private bool m_isPlayerWin = false;
    
    //pseudo turn step for opponent turn functions
    private bool placed = false;
    
    /// <summary>
    /// Connects the view to a new BattleLogic in a fixed order: build and initialise the logic,
    /// attach the handlers, spawn the environment, bind the character GUIs, create grid and
    /// letters, clear cooldowns, then apply the tutorial shift. RootStart.Instance must be set,
    /// since only the parenting below checks it for null.
    /// </summary>
    public override void Start()
    {
        // Attention!! The below code very important!!! Loading 1st time in battle scene, if change this behavior leads to annoying bugs!!
        //   "Disable" input ground if it was enabled (ex. in the story screen). Input ground was visible until enters in world scene and leave
        InfrastructureComponentContainer.Get<BoostBoard>().m_CurrentGridState = GridState.Off;
        // .. set grid state to free for drag'n'drop gestures
        m_CurrentGridState = GridState.Free;

        // Arms the ClearOldWord countdown for the first turn.
        m_destroyWordTimer = m_destroyWordStartTimer;

        if (RootStart.Instance != null)
        {
            // Normally root scene should never null
            RootStart.Instance.m_Battle = this;
            // Parenting under the loaded battle root means this object follows that root's
            // transform and is destroyed along with it.
            this.transform.parent = RootStart.Instance.m_LoadedBattleRoot;
        }

        m_AICurrentWordPlaceDelay = m_AIWordPlaceDelay;

        // The player starts directly at WordPlace, so no turn banner plays until
        // OnTurnOwnerChanged resets the step to Idle.
        m_wordEffectStep = WordEffectStep.ClearOldWord;
        m_spellEffectStep = SpellEffectStep.SpellPpUp;
        m_turnStep = TurnStep.WordPlace;
        m_turnOwner = TurnOwner.Player;

        m_StateMgr = (StateManager)this.gameObject.GetComponent(typeof(StateManager));
        // int.MinValue has only bit 31 set, so the GUI camera renders only layer 31 until
        // OnDestroy adds layers back.
        RootStart.Instance.m_guiCam.cullingMask = int.MinValue; //disable all layers in effect now

        // The level data has to be read first, because the BattleLogic constructor takes it.
        levelData = RootStart.Instance.CurrentLevelData;
        levelDifficulty = RootStart.Instance.m_CurrentLevelDifficulty;

        // The base grid class works through m_currentGridBasedLogic, so it must point at this
        // logic before CreateGrid runs.
        m_CurrentBattleLogic = new BattleLogic(RootStart.Instance.m_GameLogic, this.levelData, this.levelDifficulty);
        this.m_currentGridBasedLogic = this.m_CurrentBattleLogic;

        // The handlers are attached after Initialize, so nothing Initialize raises reaches them.
        m_CurrentBattleLogic.Initialize();

        m_CurrentBattleLogic.BattleFinished += this.OnBattleFinishedHandler;
        m_CurrentBattleLogic.Stage.SpellCasted += new System.Action<SpellCastedEventArgs>(m_SpellFXPrefab.OnSpellCastedEventHandler);
        m_CurrentBattleLogic.Stage.AIPlacedWord += this.OnAIPlacedWord; 
        m_CurrentBattleLogic.Stage.MagicCircleSpawn += this.OnMagicCircleSpawn;
        m_CurrentBattleLogic.Stage.TriggerSpellEffects += this.OnTriggerSpellEffects;

        // Each character GUI follows its own character's stat changes, and energy gains feed the
        // button highlight; OnDestroy removes the same three handlers.
        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).PlayerStateChanged += new CharacterStatsChangedHandler(m_CharacterGUI[0].OnCharacterStatsChanged);
        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).PlayerEnergyChanged += new CharacterEnergyChangedHandler(OnPlayerEnergyChanged);
        m_CurrentBattleLogic.AiPlayerState.PlayerStateChanged += new CharacterStatsChangedHandler(m_CharacterGUI[1].OnCharacterStatsChanged);

        // The zone's environment becomes a child of the battle at a fixed local offset.
        GameObject loadedEnvironment = Instantiate(m_EnvironemntFX[levelData.ZoneNumber]) as GameObject;
        loadedEnvironment.transform.parent = this.transform;
        loadedEnvironment.transform.localPosition = new Vector3(0, 768, 100);

        //register animation and turn change events
        m_CurrentBattleLogic.Stage.SendSpellEffectStepChanged += this.OnSpellEffectStepChanged;
        // These Stage events write the step fields that Update reads; OnSpellEffectStepChanged has
        // an empty body, so only the other three change any state.
        m_CurrentBattleLogic.Stage.SendTurnOwnerChanged += this.OnTurnOwnerChanged;
        m_CurrentBattleLogic.Stage.SendTurnStepChanged += this.OnTurnStepChanged;
        m_CurrentBattleLogic.Stage.SendWordEffectStepChanged += this.OnWordEffectsStepChanged;

        m_CharacterGUI[0].SetCharacter(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile));
        m_CharacterGUI[1].SetCharacter(m_CurrentBattleLogic.AiPlayerState);
        
        // This must be read before CheckForTutorialInBattle shifts the grid.
        gridStartPosition = gridRoot.transform.position;

        // The grid and the letter bar both come from the logic and the player's letter pool, so
        // they have to follow the logic setup above.
        CreateGrid();
        CreateLetters();
        UpdatePlayerStatus();
        UpdateEnemyStatus();

        m_leaveAfterBattleEndDialogue = false;
        
        // Every skill in the game logic's pool begins the battle with no cooldown.
        ResetCoolDowns();

        // The dialogue-finished hook is added in LoadingCompleted rather than here.
        RootStart.LoadingCompleted += LoadingCompleted;

        CheckForTutorialInBattle();
    }

    /// <summary>
    /// Runs when RootStart reports that loading is done: it restores the battle depth order of the
    /// characters and only then subscribes to DialogueFinished, so dialogues that end before this
    /// point are not handled by this battle.
    /// </summary>
    void LoadingCompleted(GameStateEnum newGameState)
    {
        //restore ordered states once battle is loaded since all states are loaded already while world loading
        InfrastructureComponentContainer.Get<CharacterDialogueMgr>().CorrectCharactersZIndexForBattle();

        // Register dialoge finished event once the battle is fully loaded and the world no longer exist
        CharacterDialogueMgr.DialogueFinished += this.CharacterDialogueMgr_DialogueFinished;
    }

    /// <summary>
    /// Converts a flat model index into grid coordinates with x = index % SizeX and y = index /
    /// SizeX; with SizeX 8, index 17 gives x 1 and y 2, and that square is added to the requirement
    /// list.
    /// </summary>
    public void AddRequirementSquareWithIndex(int index)
    {
        int x = index % m_CurrentBattleLogic.Stage.SizeX;
        int y = index / m_CurrentBattleLogic.Stage.SizeX;
        m_RequirementSquareList.Add(m_GridSquares[x][y]);
    }

    /// <summary>
    /// Shifts the grid down by GRID_TRANSLATION_FOR_TUTORIAL when the step-3 tutorial check is
    /// true, or when it is false but this is level 2 and the step-17 check is true; in every other
    /// case the grid stays where it is.
    /// </summary>
    private void CheckForTutorialInBattle()
    {
        bool moveBattle = false;

        if (!InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile), TutorialManager.CONST_TUTORIAL_STEP3_EXCHANGE_LETTERS))
        {
            if (levelData.LevelNumber == 2 && InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile), TutorialManager.CONST_TUTORIAL_STEP17_CHANGED_BATTLE_UI))
            {
                moveBattle = true;
            }
        }
        else
        {
            moveBattle = true;
        }

        if (moveBattle)
        {
            MoveBattleToPosition(new Vector3(0.0f, GRID_TRANSLATION_FOR_TUTORIAL, 0.0f));
        }
    }

    /// <summary>
    /// The early return keeps repeated calls with the same value from firing the burst on
    /// m_PlayerButtonUpdateEffect again.
    /// </summary>
    public override void SetPlayerButtonHighlight(bool flag)
    {
        if (m_PlayerButtonHighlightActive == flag)
            return;

        m_PlayerButtonHighlightActive = flag;

        if (flag)
        {
            m_PlayerButtonHighlightParticleEffect.emit = true;
            m_PlayerButtonUpdateEffect.Emit();
        }
        else
        {
            m_PlayerButtonHighlightParticleEffect.emit = false;
        }
    }

    /// <summary>
    /// Sets ActualCooldown to zero on every skill in the game logic's pool; called at battle start
    /// and from the cheat button.
    /// </summary>
    public void ResetCoolDowns()
    {
        foreach (Skill skill in m_CurrentBattleLogic.GameLogic.SkillPool)
        {
            skill.ActualCooldown = 0;
        }
    }

    /// <summary>
    /// Lights the player button when an energy gain makes a skill newly affordable, meaning its
    /// cost was above the old energy and is at most the new energy. Going from 3 to 6 energy, a
    /// skill costing 5 triggers it and one costing 3 does not, because it was already affordable.
    /// Energy losses, the free skill and skills still on cooldown are ignored, and the first match
    /// ends the search.
    /// </summary>
    public void OnPlayerEnergyChanged(object sender, CharacterEnergyChangedEventArgs args)
    {
        if (args.NewEnergy <= args.OldEnergy)
            return;

        foreach (Skill skill in DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).SkillPool)
        {
            if (skill.Index == BattleLogic.CONST_FREE_SKILL_INDEX)
                continue;

            if (skill.ActualCooldown > 0)
                continue;

            if (skill.Cost > args.OldEnergy && skill.Cost <= args.NewEnergy)
            {
                m_PlayerHighlightActive = true;
                SetPlayerButtonHighlight(true);
                return;
            }
        }
    }

    /// <summary>
    /// When a dialogue ends, the dialogue state goes off, the characters move out if the battle is
    /// over with a battle-end dialogue, and the flag that was holding Update is cleared.
    /// </summary>
    private void CharacterDialogueMgr_DialogueFinished(object sender, System.EventArgs e)
    {
        // Change state to deactivate
        m_StateMgr.ChangeState("DialogueStates", "Off");

        // Move characters out for changing level
        if (m_leaveAfterBattleEndDialogue)
        {
            MoveCharactersOutForReturningToWorldmap();
        } // if

        m_inBattleDialogueIsActive = false;
        InfrastructureComponentContainer.Get<CharacterDialogueMgr>().CorrectCharactersZIndexForBattle();
    }

    /// <summary>
    /// Called when the left character's move-out ends; the handler removes itself first, so a later
    /// move does not start the end animation again.
    /// </summary>
    private void CharacterMoveAction_ActionFinished(StateActionFinishedArgs obj)
    {
        // Remove event handler
        InfrastructureComponentContainer.Get<CharacterDialogueMgr>().m_LeftCharacterMoveAction.ActionFinished -= this.CharacterMoveAction_ActionFinished;
        StartVictoryDefeatAnimation();
    }

    /// <summary>
    /// Picks the icon prefix from the circle's enum name: names containing "Word" and "0" get the
    /// trap icon, other "Word" names the W icon, and all others the L icon. If the circle moved,
    /// its old square plays "Spawned"; the new square always plays "Activated". Both effects spawn
    /// 300 units in front of the square on z.
    /// </summary>
    public void OnMagicCircleSpawn(object sender, MagicCircleSpawnEventArgs args)
    {
        string prefix;
        if (args.NewPos.MagicCircle.ToString().Contains("Word"))
        {
            if (args.NewPos.MagicCircle.ToString().Contains("0"))
            {
                prefix = "BB_Icon_MagicCircle_Trap";
            }
            else
            {
                prefix = "BB_Icon_MagicCircle_W";
            }
        }
        else
        {
            prefix = "BB_Icon_MagicCircle_L";
        }

        Vector3 Pos = Vector3.zero;
        MagicCircleSpawnScript mcscript = null;
        GameObject go = null;

        if (args.OldPos != null)
        {
            // Squares are looked up as m_GridSquares[RowIndex][ColumnIndex], the same order used
            // by the other Square-based lookups in this class.
            Pos = m_GridSquares[args.OldPos.RowIndex][args.OldPos.ColumnIndex].transform.position + new Vector3(0,0,-300);

            go = Instantiate(m_MagicCircleSpawnPrefab) as GameObject;
            mcscript = go.GetComponent<MagicCircleSpawnScript>();

            mcscript.StartAnimation("MagicCircle_Spawned", prefix, Pos);
        }

        Pos = m_GridSquares[args.NewPos.RowIndex][args.NewPos.ColumnIndex].transform.position + new Vector3(0, 0, -300);

        go = Instantiate(m_MagicCircleSpawnPrefab) as GameObject;
        mcscript = go.GetComponent<MagicCircleSpawnScript>();

        mcscript.StartAnimation("MagicCircle_Activated", prefix, Pos);
    }

    /// <summary>
    /// Blocks list scrolling, then plays the win or loss sound and animation according to
    /// m_WinnerSide; a win also flags the level reward for loot generation and saves any pending
    /// accumulated tutorial progress.
    /// </summary>
    private void StartVictoryDefeatAnimation()
    {
        RootStart.Instance.ListScrollAllowed = false;

        // Start victory/defeat animation
        if (m_VictoryAnimation != null && m_DefeatAnimation != null)
        {
            m_winLoseAnimationPlaying = true;
            if (m_CurrentBattleLogic.m_WinnerSide == WinnerSide.Player)
            {

                AudioClip GreatVictoryClip = Resources.Load("SFX/sfx_victory") as AudioClip;
                SoundManager.Instance.PlaySound(GreatVictoryClip);

                m_VictoryAnimation.TriggerEvent(EventAnimationEnum.BattleEnd_Victory.ToString());
                LootGenerator.m_GenerateLevelReward = true;

                // Save the specified tutorial step done after successfully end battle
                if (!InfrastructureComponentContainer.Get<TutorialManager>().IsTutorialListEmpty)
                {
                    InfrastructureComponentContainer.Get<TutorialManager>().SaveAccumulated(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile));
                }
            } // if
            else
            {
                AudioClip GreatDefeatClip = Resources.Load("SFX/sfx_defeat") as AudioClip;
                SoundManager.Instance.PlaySound(GreatDefeatClip);

                m_DefeatAnimation.TriggerEvent(EventAnimationEnum.BattleEnd_Defeat.ToString());
            } // else
        }
    }
 
    /// <summary>
    /// Starts the end-of-battle chain: the characters take their dialogue depth, the finish handler
    /// is attached before the move begins so it cannot be missed, and that handler then starts the
    /// victory or defeat animation.
    /// </summary>
    private void MoveCharactersOutForReturningToWorldmap()
    {
        // Restore order of character in Z pos
        InfrastructureComponentContainer.Get<CharacterDialogueMgr>().SetCharactersZIndexForDialogue();

        // register for notification if movement finished
        InfrastructureComponentContainer.Get<CharacterDialogueMgr>().m_LeftCharacterMoveAction.ActionFinished += this.CharacterMoveAction_ActionFinished;

        // Move character out, to be able to level changing in world screen
        InfrastructureComponentContainer.Get<CharacterDialogueMgr>().MoveCharactersOut(-1);
    }

    /// <summary>
    /// Places the grid relative to the position captured in Start, so calling this twice with the
    /// same offset does not move it further; ResetBattlePosition undoes it.
    /// </summary>
    public void MoveBattleToPosition(Vector3 newPos)
    {
        gridRoot.transform.position = gridStartPosition + newPos;
    }

    public void ResetBattlePosition()
    {
        gridRoot.transform.position = gridStartPosition;
    }

    /// <summary>
    /// Removes the handlers for player, AI, logic and loading before dropping the logic reference,
    /// since the removals go through that reference. Removing a newly created delegate works
    /// because delegates for the same method and target compare equal.
    /// </summary>
    public override void OnDestroy()
    {
        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).PlayerStateChanged -= new CharacterStatsChangedHandler(m_CharacterGUI[0].OnCharacterStatsChanged);
        m_CurrentBattleLogic.AiPlayerState.PlayerStateChanged -= new CharacterStatsChangedHandler(m_CharacterGUI[1].OnCharacterStatsChanged);

        m_CurrentBattleLogic.BattleFinished -= new Bellanor.WordWizards.GameLogic.GamePlay.BattleFinishedHandler(this.OnBattleFinishedHandler);
        m_CurrentBattleLogic.Stage.SpellCasted -= new System.Action<SpellCastedEventArgs>(m_SpellFXPrefab.OnSpellCastedEventHandler);
        m_CurrentBattleLogic.Stage.AIPlacedWord -= this.OnAIPlacedWord;
        CharacterDialogueMgr.DialogueFinished -= this.CharacterDialogueMgr_DialogueFinished;

        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).PlayerEnergyChanged -= new CharacterEnergyChangedHandler(OnPlayerEnergyChanged);

        m_CurrentBattleLogic.Stage.MagicCircleSpawn -= this.OnMagicCircleSpawn;
        m_CurrentBattleLogic.Stage.TriggerSpellEffects -= this.OnTriggerSpellEffects;

        RootStart.LoadingCompleted -= this.LoadingCompleted;

        // In battle mode, many components are hidden and this restore their visibility
        if (RootStart.Instance.m_guiCam != null)
        {
            // Starting from the single bit that Start set, these additions leave bits 31, 8 and 9
            // in the mask.
            RootStart.Instance.m_guiCam.cullingMask += 256; //Enable Battle Inside Canvas
            RootStart.Instance.m_guiCam.cullingMask += 512; //Enable Battle Inside Cam
        } // if

        m_CurrentBattleLogic = null;

        base.OnDestroy();
    }

    /// <summary>
    /// Event-shaped wrappers that refresh the status text; ExitState removes them from the
    /// characters' PlayerStateChanged.
    /// </summary>
    public void PlayerChanged(object sender, System.EventArgs args)
    {
        UpdatePlayerStatus();
    }

    public void EnemyChanged(object sender, System.EventArgs args)
    {
        UpdateEnemyStatus();
    }

    /// <summary>
    /// Begins the letter-by-letter reveal done in Update: stores the word, rewinds the cursor and
    /// makes the first letter wait a full delay.
    /// </summary>
    public void OnAIPlacedWord(object sender, AIPlacedWordEventArgs args)
    {
        m_AIWord = args.m_Word;
        m_AIWordIndex = 0;
        m_AICurrentWordPlaceDelay = m_AIWordPlaceDelay;
    }

    /// <summary>
    /// A new owner restarts both sub-step sequences, drops leftover square positions, then forces
    /// TurnStep.Idle through OnTurnStepChanged so the matching banner plays on the next frame.
    /// </summary>
    public void OnTurnOwnerChanged(TurnOwnerChanged changes)
    {
        m_turnOwner = changes.owner;

        // Begin new player move sequence, resume all steps...
        m_wordEffectStep = WordEffectStep.ClearOldWord;
        m_spellEffectStep = SpellEffectStep.SpellPpUp;

        m_wordDamagePosition.Clear();
        m_wordEnergyPosition.Clear();

        OnTurnStepChanged(new TurnStepChanged(TurnStep.Idle, null, null, null, null, 1));
    }

    /// <summary>
    /// Stores the new phase. For WordEffect it takes the damage and energy values and turns the
    /// model's square indices into screen positions; for WordPlace it resets the word effect chain
    /// and its clear timer.
    /// </summary>
    public void OnTurnStepChanged(TurnStepChanged changes)
    {
        m_turnStep = changes.step;

        if (m_turnStep == TurnStep.WordEffect)
        {
            m_wordEffectStep = WordEffectStep.ClearOldWord;
            // These fields hold the event's list references, so the Clear calls in
            // CheckWordEffects empty those same list objects.
            m_wordDamage = changes.m_damage;
            m_wordEnergy = changes.m_energy;
            List<int> damageIndex = changes.m_damagePosition;
            List<int> energyIndex = changes.m_energyPosition;
            m_placedWordLength = changes.m_wordLength;

            List<Vector3> letterPositions = GetLetterPositions();

            // Positions are appended, so they line up with the values by index only when the
            // position lists start empty.
            foreach (int damageInd in damageIndex)
            {
                m_wordDamagePosition.Add(GetSquarePosition(damageInd));
            }
            foreach (int energyInd in energyIndex)
            {
                m_wordEnergyPosition.Add(GetSquarePosition(energyInd));
            }

            
        }
        if(m_turnStep == TurnStep.WordPlace)
        {
            //just reset state for easier checks
            OnWordEffectsStepChanged(new WordEffectStepChanged(WordEffectStep.ClearOldWord,0,0,0));
        }
    }

    /// <summary>
    /// Maps a flat index to col = index % SizeX and row = index / SizeX; with SizeX 8, index 10
    /// reads m_GridSquares[2][1].
    /// </summary>
    private Vector3 GetSquarePosition(int gridIndex)
    {
        int col = gridIndex % m_CurrentBattleLogic.Stage.SizeX;
        int row = gridIndex / m_CurrentBattleLogic.Stage.SizeX;
        return m_GridSquares[col][row].transform.position;
    }

    /// <summary>
    /// Letter drags pass to the base class only on the player's turn and outside the animation
    /// phases; any other drag is dropped.
    /// </summary>
    public override void SetDragLetter(Object o)
    {
        if (m_turnOwner != TurnOwner.Player)
            return;

        //if any animation is running no dragging is allowed
        if (m_turnStep == TurnStep.WordEffect || m_turnStep == TurnStep.Spell || m_turnStep == TurnStep.TurnDisplay)
            return;

        base.SetDragLetter(o);
    }

    /// <summary>
    /// Collects the world positions of all view squares whose letter script holds a letter,
    /// scanning column by column.
    /// </summary>
    private List<Vector3> GetLetterPositions()
    {
        List<Vector3> letterPositions  = new List<Vector3>();
        for (int col = 0; col < m_GridSquares.Length; col++)
        {
            for (int row = 0; row < m_GridSquares[col].Length; row++)
            {
                if (m_GridSquares[col][row].GetLetterScript().letter != null)
                {
                    letterPositions.Add(m_GridSquares[col][row].transform.position);
                }
            }
        }
        return letterPositions;
    }

    /// <summary>
    /// Entering ClearOldWord re-arms the 0.5 s clear delay, so every word effect sequence begins
    /// with the same pause.
    /// </summary>
    public void OnWordEffectsStepChanged(WordEffectStepChanged changes)
    {
        m_wordEffectStep = changes.step;
        
        if (m_wordEffectStep == WordEffectStep.ClearOldWord)
        {
            m_destroyWordTimer = m_destroyWordStartTimer;
        }
    }

    public void OnSpellEffectStepChanged(SpellEffectStepChanged changes)
    {
    }

    /// <summary>
    /// Starts the special-square animation on each square whose magic circle name contains str and
    /// that holds a letter; the word chain calls it first with "Letter" and then with "Word".
    /// </summary>
    private void StartAnimationOnquaresWithLetterAndCircle(string str)
    {
        for (int col = 0; col < m_GridSquares.Length; col++)
        {
            for (int row = 0; row < m_GridSquares[col].Length; row++)
            {
                if (m_GridSquares[col][row].square.MagicCircle.ToString().Contains(str) &&
                    m_GridSquares[col][row].square.Letter != null)
                {
                    m_GridSquares[col][row].StartSpecialSquareAnimation();
                }
            }
        }
    }

    /// <summary>
    /// True while any view square is still running its special animation; the multiplier steps poll
    /// this each frame.
    /// </summary>
    private bool CheckIfSquareAnimRunning()
    {
        for (int col = 0; col < m_GridSquares.Length; col++)
        {
            for (int row = 0; row < m_GridSquares[col].Length; row++)
            {
                if (m_GridSquares[col][row].IsSquareAnimRunning())
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Runs one step of the word effect chain per call and returns whether Update may go on to the
    /// model update this frame. Each case either holds the frame by returning false or advances
    /// with ++, which moves to the enum member with the next value, so the order of the cases
    /// depends on the order of WordEffectStep. The acting side is GUI 0 on the player's turn and
    /// GUI 1 on the opponent's, and the other side is the target.
    /// </summary>
    private bool CheckWordEffects()
    {
        int playerIndex = 0;
        int enemeyIndex = 1;

        if (m_turnOwner == TurnOwner.Opponent)
        {
            playerIndex = 1;
            enemeyIndex = 0;
        }

        switch (m_wordEffectStep)
        {
            case WordEffectStep.ClearOldWord:
                {
                    //clear letters from last turn
                    m_destroyWordTimer -= Time.deltaTime;

                    // Once 0.5 s of frame time has passed the chain moves on; until then every
                    // frame is held.
                    if(m_destroyWordTimer <= 0)
                    {
                        m_wordEffectStep++;    
                    }
                    else
                    {
                        return false;    
                    }
                    break;
                }
            case WordEffectStep.CoinAnimation:
                {
                    // Starts the acting side's stat animations and moves on in the same call.
                    m_CharacterGUI[playerIndex].StartStatAnimations();
                    m_wordEffectStep++;
                    break;
                }
            case WordEffectStep.CoinStat:
                {
                    //wait until coin animations are done
                    if (m_CharacterGUI[playerIndex].IsAnimating())
                    {
                        return false;
                    }
                    // Only squares whose circle name contains "Letter" and that hold a letter
                    // animate here.
                    StartAnimationOnquaresWithLetterAndCircle("Letter");
                    m_wordEffectStep++;

                    return false; //wait one frame so the animations have started before checking if they are running
                }
            case WordEffectStep.LetterMultiplierAnim:
                {
                    // Word circles start only after every letter circle animation has ended.
                    if (CheckIfSquareAnimRunning())
                    {
                        return false;
                    }
                    StartAnimationOnquaresWithLetterAndCircle("Word");
                    m_wordEffectStep++;

                    break;
                }
            case WordEffectStep.WordMultiplierAnim:
                {
                    if (CheckIfSquareAnimRunning())
                    {
                        return false;
                    }
                    m_wordEffectStep++;
                    // Sets the energy countdown to its 1.5 s start value before EnergyAnim adds
                    // the per-letter delays.
                    m_energyAnimationTimer = m_energyAnimationStartTimer;
                    break;
                }
            case WordEffectStep.EnergyAnim:
                {
                    if (m_wordEnergy.Count != 0)
                    {
                        // Each value is added to a running total that becomes that letter's start
                        // delay, so the letters fly one after another. Values 0.2 and 0.3 give
                        // delays of 0.2 and 0.5 s and add 0.5 to the countdown, 2.0 s in total
                        // with the 1.5 s start.
                        float timer = 0.0f;
                        for (int i = 0; i < m_wordEnergy.Count; i++)
                        {
                            timer += m_wordEnergy[i];
                            GameObject letterEffect = (GameObject)Instantiate(m_LetterEffectPrefab);
                            LetterEffectAnimationScript letterEffectScript = letterEffect.GetComponent<LetterEffectAnimationScript>();
                            // Energy effects start 500 units in front of the square and fly to
                            // m_playerStatsDelta[1] of the acting side in 0.25 s.
                            letterEffectScript.SetAnimationDetails(m_wordEnergyPosition[i] + new Vector3(0,0,-500), m_CharacterGUI[playerIndex].m_playerStatsDelta[1].transform.position, 0.25f, "letter_add_energy", timer, playerIndex);
                        }
                        m_energyAnimationTimer += timer;
                        // With both lists empty, later frames skip the spawning and only run the
                        // countdown.
                        m_wordEnergy.Clear();
                        m_wordEnergyPosition.Clear();
                    }

                    m_energyAnimationTimer -= Time.deltaTime;
                    if(m_energyAnimationTimer > 0)
                    {
                        return false;
                    }
                    // Once the countdown is over, the acting side's stats animate and the chain
                    // moves on to the damage step.
                    m_CharacterGUI[playerIndex].StartStatAnimations();
                    m_wordEffectStep++;

                    break;
                }
            case WordEffectStep.DamageAnim:
                {
                    // Works like the energy step, but the effects start 100 units in front of the
                    // square and fly to the target side's m_playerStatsDelta[0].
                    if (m_wordDamage.Count != 0)
                    {
                        float timer = 0.0f;
                        for (int i = 0; i < m_wordDamage.Count; i++)
                        {
                            timer += m_wordDamage[i];
                            GameObject letterEffect = (GameObject)Instantiate(m_LetterEffectPrefab);
                            LetterEffectAnimationScript letterEffectScript = letterEffect.GetComponent<LetterEffectAnimationScript>();
                            letterEffectScript.SetAnimationDetails(m_wordDamagePosition[i] + new Vector3(0, 0, -100),
                                                               m_CharacterGUI[enemeyIndex].m_playerStatsDelta[0].transform.position,
                                                               0.25f,
                                                               "letter_add_damage",
                                                               timer,
                                                               enemeyIndex);
                        }
                        m_wordDamage.Clear();
                        m_wordDamagePosition.Clear();

                        m_damageAnimationTimer += timer;
                    }

                    //wait until word Add Damage animations are done
                    m_damageAnimationTimer -= Time.deltaTime;
                    // Holds the frame until the summed delays have run out; after that the target
                    // side's stats animate.
                    if (m_damageAnimationTimer > 0 )
                    {
                        return false;
                    }
                    m_CharacterGUI[enemeyIndex].StartStatAnimations();
                    m_wordEffectStep++;
                    break;
                }
            // Waits until the stat animations of both sides have ended, then arms the damage
            // countdown.
            case WordEffectStep.EnergyStat:
                {
                    //wait until energy animations are done
                    if (m_CharacterGUI[playerIndex].IsAnimating() ||
                        m_CharacterGUI[enemeyIndex].IsAnimating())
                    {
                        return false;
                    }
                    m_wordEffectStep++;
                    m_damageAnimationTimer = m_damageAnimationStartTimer;
                    break;
                }
            case WordEffectStep.DamageStat:
                {
                    // SpellDelay is a countdown shared with the Spell steps; it is used up here
                    // first, then the chain waits for both GUIs and for the spell FX animation.
                    if (SpellDelay > 0.0f)
                    {
                        SpellDelay -= Time.deltaTime;
                        return false;
                    }
                    if (m_CharacterGUI[playerIndex].IsAnimating() ||
                        m_CharacterGUI[enemeyIndex].IsAnimating())
                    {
                        return false;
                    }
                    if (m_SpellFXPrefab.animation.isPlaying)
                    {
                        return false;
                    }
                    // When obsolete letters are removed, this step waits the 0.5 second delay and
                    // then moves on to the next turn.
                    if (m_CurrentBattleLogic.Stage.RemoveObsolteLetters())
                    {
                        SpellDelay = 0.5f;
                        return false;
                    }
                    // The chain advances and asks the stage for the next turn only once no
                    // obsolete letters are left to remove.
                    m_wordEffectStep++;

                    //enable next turn before jumping back
                    m_CurrentBattleLogic.Stage.NextPlayerTurn();

                    break;
                }
            case WordEffectStep.ResetStep:
                {
                    //go back to start of the effect steps s0 that a new word can be played
                    m_destroyWordTimer = m_destroyWordStartTimer;
                    m_wordEffectStep = WordEffectStep.ClearOldWord;
                    break;
                }
            // Any other value restarts the chain the same way ResetStep does.
            default:
                {
                    m_destroyWordTimer = m_destroyWordStartTimer;
                    m_wordEffectStep = WordEffectStep.ClearOldWord;
                    break;
                }
        }
        return true;
    }

    /// <summary>
    /// Player-side phase machine, one case per frame: Idle shows the banner, TurnDisplay waits for
    /// it and checks the placement tutorial step, WordPlace waits for input, Spell applies a cast
    /// spell, and WordEffect hands over to CheckWordEffects. Returns false while the frame must be
    /// held.
    /// </summary>
    private bool CheckAnimationTurnStepPlayer()
    {
        switch (m_turnStep)
        {
            case TurnStep.Idle:
                {
                    //prepare next animation
                    m_TurnText.Text = "Player Turn";
                    m_TurnTextAnimation.Play();
                    // ++ moves to the enum member with the next value, which this switch handles
                    // as TurnDisplay.
                    m_turnStep++;
                    break;
                }
            case TurnStep.TurnDisplay:
                {
                    //wait until turn animation finished
                    if (m_TurnTextAnimation.isPlaying)
                        return false;

                    m_turnStep++;

                    // Handle first tutorial step
                    InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile), TutorialManager.CONST_TUTORIAL_STEP5_POSSIBLE_WORD_PLACEMENT);
                    break;
                }
            case TurnStep.WordPlace:
                {
                    //wait for the player to place a word
                    break;
                }
            case TurnStep.Spell:
                {
                    //delayed charcterupdate in case dmg was dealt
                    if (SpellDelay > 0.0f)
                    {

                        SpellDelay -= Time.deltaTime;
                        // When the countdown crosses zero, both GUIs animate together, covering
                        // damage taken by either side.
                        if (SpellDelay <= 0.0f)
                        {
                            m_CharacterGUI[0].StartStatAnimations();
                            m_CharacterGUI[1].StartStatAnimations();
                        }

                        return false;
                    }

                    if (m_CastedSpell != null)
                    {
                        // The first argument is true for the player's spell; the opponent's switch
                        // passes false.
                        m_CurrentBattleLogic.Stage.UseSpellEffects(true,m_CastedSpell);

                        //if free skill was used go back to setting the next placed word to word effect
                        if (m_CastedSpell.Index == BattleLogic.CONST_FREE_SKILL_INDEX)
                        {
                            // For the free skill the step stays at Spell and the frame is held; on
                            // the next pass, with m_CastedSpell cleared, the step returns to
                            // WordPlace unless a handler has changed it in between.
                            m_CastedSpell = null;
                            return false;
                        }
                        m_CastedSpell = null;
                    }
                    // Any other spell, or no spell at all, sends the player back to placing a
                    // word.
                    m_turnStep = TurnStep.WordPlace;
                    break;
                }
            case TurnStep.WordEffect:
                {
                    return CheckWordEffects();
                }

            default:
                {
                    break;
                }

        }
        return true;
    }

    /// <summary>
    /// Opponent phase machine: banner, one spell attempt with a stat delay of up to 4 s, one word
    /// placement, then the word effect chain once the AI word has been fully revealed.
    /// </summary>
    private bool CheckAnimationTurnStepOpponent()
    {
        switch (m_turnStep)
        {
            case TurnStep.Idle:
                {
                    //prepare next animation
                    m_TurnText.Text = "Opponent Turn";
                    // placed is reset just below, so the next WordPlace step calls EnemyPlaceWord
                    // once.
                    m_TurnTextAnimation.Play();
                    //reset enemy word placed
                    placed = false;
                    m_turnStep++;
                    break;
                }
            case TurnStep.TurnDisplay:
                {
                    //wait until turn animation finished
                    if (m_TurnTextAnimation.isPlaying)
                        return false;

                    //re-enable ai spell effect text after animation finishes
                    m_enemyCasted = false;

                    m_turnStep++;
                    break;
                }
            case TurnStep.Spell: 
                {
                    if (!m_enemyCasted)
                    {
                        // A successful cast holds the turn for 4 s before both GUIs animate; after
                        // a failed cast the remaining checks run on the next frame.
                        if (m_CurrentBattleLogic.Stage.EnemyCastSpell())
                        {
                            SpellDelay = 4.0f;
                        }

                        m_enemyCasted = true;

                        return false;
                    }
                    //delayed charcterupdate in case dmg was dealt
                    if (SpellDelay > 0.0f)
                    {

                        SpellDelay -= Time.deltaTime;
                        if (SpellDelay <= 0.0f)
                        {
                            m_CharacterGUI[0].StartStatAnimations();
                            m_CharacterGUI[1].StartStatAnimations();
                        }

                        return false;
                    }
                    // m_CastedSpell is set outside this method; its index is kept so the check
                    // below can hold the step only for the free skill, and resetting the index to
                    // -1 means the next pass decides again.
                    if (m_CastedSpell != null)
                    {
                        m_lastSpellID = m_CastedSpell.Index;
                        m_CurrentBattleLogic.Stage.UseSpellEffects(false,m_CastedSpell);

                        m_CastedSpell = null;
                    }

                    //if free skill was used go back to setting the next placed word to word effect
                    if (m_lastSpellID != BattleLogic.CONST_FREE_SKILL_INDEX)
                    {
                        m_turnStep++;   
                    }
                    m_lastSpellID = -1;
                    return false;
                }
            case TurnStep.WordPlace:
                {
                    // EnemyPlaceWord runs once per turn. If it returns false, the step stays at
                    // WordPlace and, with placed already true, this case keeps holding the frame
                    // until an event sets another step.
                    if(!placed)
                    {
                        placed = true;
                        if (m_CurrentBattleLogic.Stage.EnemyPlaceWord())
                        {
                            m_turnStep++;
                        }
                    }
                    return false;
                }
            case TurnStep.WordEffect:
                {
                    // While the AI word is still being revealed, returning true lets Update
                    // continue the reveal; the effect chain starts only after the word is placed.
                    if(m_AIWord != null)
                    {
                        return true;
                    }
                    return CheckWordEffects();
                }
            default:
                {
                    break;
                }
        }
        
        return true;
    }

    // Checks animations are playing and inbattle dialogue is on
    private bool CheckAnimationsOrInBattleDialogueArePlaying()
    {
        // Interrupt checking here, if inbattle dialogue is on
        if (this.m_inBattleDialogueIsActive)
        {
            return false;
        } // if

        switch (m_turnOwner)
        {
            case TurnOwner.Player:
                {
                    return CheckAnimationTurnStepPlayer();
                }
            case TurnOwner.Opponent:
                {
                    return CheckAnimationTurnStepOpponent();
                }
            default:
                {
                    return true;
                }
        }
    
    }

    // Trigger inbattle dialogues.
    internal void TriggerInbattleDialogue(int dialogueId)
    {
        HumanCharacter player = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile);

        // Dialogue couldn't started earlier, else start
        if (!player.m_StatisticsTracker.GetStatistic("dialogue_" + dialogueId + "_started", out m_trackerValue))
        {
            // Show and activate dialogue. These must be correctly in order
            InfrastructureComponentContainer.Get<CharacterDialogueMgr>().ShowCharacterDialogue(dialogueId, true);
            m_StateMgr.ChangeState("DialogueStates", "On");

            // Characters dress are not corrected in battle mode
            InfrastructureComponentContainer.Get<CharacterDialogueMgr>().SetCharactersZIndexForDialogue();

            // Track immediately, that this dialogoue was started
            player.m_StatisticsTracker.Track("dialogue_" + dialogueId + "_started", 1, true);
            
            this.m_inBattleDialogueIsActive = true;
        } // if
    }

    /// <summary>
    /// Each frame: pending placement errors come first and end the frame, then the step machine may
    /// hold the frame. Only when it does not does the model update, followed by either the AI word
    /// reveal or base.Update, never both.
    /// </summary>
    public override void Update()
    {
        // handle error messages as last step again
        if (m_ErrorCode > 0 && !InfrastructureComponentContainer.Get<BoostErrorPopUpScript>().IsOpen)
        {
            ParseErrorCodeAndShowPopUp();
            return;
        }

        // If animations or inbattle dialogue are on nothing else has to happen.
        if (!CheckAnimationsOrInBattleDialogueArePlaying())
        {
            return;
        } // if

        m_CurrentBattleLogic.Update();

        if (m_AIWord != null)
        {
            m_AICurrentWordPlaceDelay -= Time.deltaTime;
            if(m_AICurrentWordPlaceDelay > 0)
            {
                return;
            }

            m_AICurrentWordPlaceDelay = m_AIWordPlaceDelay;

            // GetNextSquare receives the cursor by ref, so it may move it; a null result means the
            // word has no squares left to reveal.
            Square wordSquare = m_AIWord.GetNextSquare(ref m_AIWordIndex);
            if (wordSquare == null)
            {
                //wait for animation to end before setting the view square as placed
                foreach (Square sq in m_AIWord.Squares)
                {
                    // If any letter is still sliding, the check runs again after half the delay,
                    // 0.25 s, before the word is committed.
                    if(m_GridSquares[sq.RowIndex][sq.ColumnIndex].GetLetterScript().IsAnimating)
                    {
                        m_AICurrentWordPlaceDelay = m_AIWordPlaceDelay/2;
                        return;
                    }
                }
                // Clearing m_AIWord hands the frame back to base.Update and lets the opponent's
                // WordEffect step start the chain.
                m_AIWord.PlaceWord();
                m_AIWord = null;
            }
            else
            {
                // The letter slides into its own square from 800 units to the right and 250 units
                // below, taking 0.25 s.
                m_GridSquares[wordSquare.RowIndex][wordSquare.ColumnIndex].GetLetterScript().SetPositionAnimation(m_GridSquares[wordSquare.RowIndex][wordSquare.ColumnIndex].GetLetterScript().transform.position + new Vector3(800f, -250f, 0.0f), m_GridSquares[wordSquare.RowIndex][wordSquare.ColumnIndex].GetLetterScript().transform.position, 0.25f);
                m_AIWordIndex++;
            }
        }
        else
        {            
            base.Update();
        }
        
    }

    /// <summary>
    /// Handles the highest set bit of m_ErrorCode on each call, clearing it by subtraction; bits 8,
    /// 2 and 1 open a popup and return, while bit 4 is cleared without a popup and the checks go
    /// on. With code 3, the first call shows the bit-2 popup and leaves 1; Update waits while the
    /// popup is open, then the next call shows the bit-1 popup and leaves 0.
    /// </summary>
    private void ParseErrorCodeAndShowPopUp()
    {

        // Super player found error popup
        if ((m_ErrorCode & 8) != 0)
        {
            m_ErrorCode -= 8;

            string errorTitle = LocaHelper.Tr("desc_boostboard_error_title", "*Error*");
            string errorDesc = LocaHelper.Tr("desc_battle_error_maintext_8", "*Error Description Code: 8*");
            InfrastructureComponentContainer.Get<BoostErrorPopUpScript>().ShowPopup(errorTitle, errorDesc, "empty");
            return;
        }
        if ((m_ErrorCode & 4) != 0)
        {
            m_ErrorCode -= 4;
            // currently there is no error description for this 
        }
        // maleusable word/letter popup
        if ((m_ErrorCode & 2) != 0)
        {
            m_ErrorCode -= 2;

            string errorTitle = LocaHelper.Tr("desc_boostboard_error_title", "*Error*");
            string errorDesc = LocaHelper.Tr("desc_battle_error_maintext_2", "*Error Description Code: 2*");
            InfrastructureComponentContainer.Get<BoostErrorPopUpScript>().ShowPopup(errorTitle, errorDesc, "empty");
            return;
        }
        // bad word popup
        if ((m_ErrorCode & 1) != 0)
        {
            m_ErrorCode -= 1;

            string errorTitle = LocaHelper.Tr("desc_boostboard_error_title", "*Error*");
            string errorDesc = LocaHelper.Tr("desc_battle_error_maintext_1", "*Error Description Code: 1*");
            InfrastructureComponentContainer.Get<BoostErrorPopUpScript>().ShowPopup(errorTitle, errorDesc, "empty");
            return;
        }
    }

    /// <summary>
    /// Ends the win or loss animation: shows the loading screen with texture index 0, then exits
    /// without aborting, so ExitState may choose the credits or the world.
    /// </summary>
    private void WinLoseAnimationFinished()
    {
        //transition between loadings
        m_winLoseAnimationPlaying = false;
        InfrastructureComponentContainer.Get<LoadingScreen>().SetLoadingScreenTexture(0);
        InfrastructureComponentContainer.Get<LoadingScreen>().Enter();
        InfrastructureComponentContainer.Get<LoadingScreen>().SetLoadingVisible();
        ExitState(false);
    }

    /// <summary>
    /// Debug buttons, drawn only when cheats are enabled: the &amp;&amp; short-circuit skips
    /// GUI.Button altogether otherwise, so no button appears. The boost buttons refill health and
    /// energy to their maximum without animation and then refresh the status text.
    /// </summary>
    public void OnGUI()
    {
        if (RootStart.Instance.m_CheatsEnabled && GUI.Button(new Rect(10, 210, 100, 50), "Win"))
        {
            m_CurrentBattleLogic.PlayerWins();
        } // if

        if (RootStart.Instance.m_CheatsEnabled && GUI.Button(new Rect(10, 270, 100, 50), "Boost Player"))
        {
            DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).SetCurrentHealthWithoutAnimation(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).MaxHealth);
            DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).SetCurrentEnergyWithoutAnimation(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).MaxEnergy);
            UpdatePlayerStatus();
        } // if

        if (RootStart.Instance.m_CheatsEnabled && GUI.Button(new Rect(10, 330, 100, 50), "Boost Enemey"))
        {
            m_CurrentBattleLogic.AiPlayerState.SetCurrentHealthWithoutAnimation(m_CurrentBattleLogic.AiPlayerState.MaxHealth);
            m_CurrentBattleLogic.AiPlayerState.SetCurrentEnergyWithoutAnimation(m_CurrentBattleLogic.AiPlayerState.MaxEnergy);
            UpdateEnemyStatus();
        }

        if (RootStart.Instance.m_CheatsEnabled && GUI.Button(new Rect(10, 390, 100, 50), "Show Log"))
        {
            m_logFlag = !m_logFlag;
            RootStart.Instance.ShowOnScreenLog(m_logFlag);
        }

        if(RootStart.Instance.m_CheatsEnabled && GUI.Button(new Rect(10, 450, 100, 50), "Reset Cooldowns"))
        {
            ResetCoolDowns();
        }
    }

    /// <summary>
    /// Spawns a square effect 200 units in front of t, using prefab entry 5 for ExchangeLetters, 4
    /// for Lionheart, 7 for Paralyze and 0 for anything else, and fires one burst from its child
    /// emitter.
    /// </summary>
    public void PlayLetterExchangedAnimation(Transform t, SkillEffectEnum skillEffect)
    {
        int index = 0;

        // Magic circle animation depending on called spell effect
        switch (skillEffect)
        {
            case SkillEffectEnum.ExchangeLetters:
            {
                index = 5;
                break;
            }
            case SkillEffectEnum.Lionheart:
            {
                index = 4;
                break;
            }
            case SkillEffectEnum.Paralyze:
            {
                index = 7;
                break;
            }
            default:
            {
                break;
            }
        }

        GameObject go = Instantiate(m_SpellSquareEffetcs[index]) as GameObject;

        go.transform.position = t.position + new Vector3(0.0f, 0.0f, -200.0f);

        ParticleEmitter component = go.GetComponentInChildren<ParticleEmitter>();
        component.Emit();

        // Paralyze - destroy letter from pool, letter bar and data model
        if (skillEffect == SkillEffectEnum.Paralyze)
        {
            // Destroy first active letter in letter bar, beacuse 'letter index' is the active letter indexer
            Letter toRemove = m_letters[0].letter;

            // Remove object from keymodel using letter string value
            for (int i = 0; i < DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).LetterPool.Count; i++)
            {
                // Letters are matched by reference against each pool entry, so only the very
                // object shown first in the bar is taken out of the pool.
                if (toRemove == DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).LetterPool[i])
                {
                    Debug.Log("foun letter remove it");
                    DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).LetterPool.Remove(toRemove);
                }
            } // for

            // Destroy letter object
            GameObject.Destroy(m_letters[0].gameObject);
            // RemoveAt(0) shifts the remaining bar letters down by one, and ReplaceLetterBar
            // re-centres them for the new count.
            m_letters.RemoveAt(0);

            // Change letter bar, if another letter movements, replace must be allowed earlier
            ReplaceLetterBar();
        } // if
        
    }

    /// <summary>
    /// Plays square effects for a triggered spell, chosen by comparing the skill's index with
    /// SkillEffectEnum values: each group of spells uses one prefab, spawned 200 units in front of
    /// each affected square; Joker plays a single event-driven effect, and the long list at the end
    /// has no square effect. Both GUIs then animate their stats.
    /// </summary>
    public void OnTriggerSpellEffects(object sender, TriggerSpellEffectsEventArgs args)
    {
        switch (args.m_Skill.Index)
        {
            case (int)SkillEffectEnum.Trickery:
            case (int)SkillEffectEnum.Riddle:
            case (int)SkillEffectEnum.Incantation:
            case (int)SkillEffectEnum.MidasPotion:
            case (int)SkillEffectEnum.Raid:
            case (int)SkillEffectEnum.Trap:
            case (int)SkillEffectEnum.MagicFountain:
            case (int)SkillEffectEnum.Trickery_1:
            case (int)SkillEffectEnum.Trickery_2:
            case (int)SkillEffectEnum.Riddle_1:
            case (int)SkillEffectEnum.Incantation_1:

                //prepare and start letter effect animation at the working squares
                foreach (Square square in args.m_SquareList)
                {
                    // Entry 0 is a chained particle effect set to destroy itself when it ends.
                    GameObject go = Instantiate(m_SpellSquareEffetcs[0]) as GameObject;
                    go.transform.position = m_GridSquares[square.RowIndex][square.ColumnIndex].transform.position + new Vector3(0, 0, -200);
                    ChainedParticleScript cps = go.GetComponent<ChainedParticleScript>();
                    cps.m_KillOnEnd = true;
                    cps.Play();
                }
                break;
            case (int)SkillEffectEnum.Shatter1:
            case (int)SkillEffectEnum.Shatter2:
                
                //prepare and start letter effect animation at the working squares
                foreach (Square square in args.m_SquareList)
                {
                    GameObject go = Instantiate(m_SpellSquareEffetcs[3]) as GameObject;
                    go.transform.position = m_GridSquares[square.RowIndex][square.ColumnIndex].transform.position + new Vector3(0, 0, -200);

                    ParticleEmitter component = go.GetComponent<ParticleEmitter>();
                    component.Emit();
                }
                break;
            case (int)SkillEffectEnum.Exorcism:
            case (int)SkillEffectEnum.Tsunami:
            case (int)SkillEffectEnum.Exorcism_1:

                //prepare and start letter effect animation at the working squares
                foreach (Square square in args.m_SquareList)
                {
                    GameObject go = Instantiate(m_SpellSquareEffetcs[2]) as GameObject;
                    go.transform.position = m_GridSquares[square.RowIndex][square.ColumnIndex].transform.position + new Vector3(0, 0, -200);
                    ParticleEmitter component = go.GetComponent<ParticleEmitter>();
                    component.Emit();
                }
                break;
            // Joker uses no squares: one instance is created and its "SpellFX" event is triggered.
            case (int)SkillEffectEnum.Joker:
                //play spell effect
                GameObject jokerGo = Instantiate(m_SpellSquareEffetcs[1]) as GameObject;
                EventManager jokerEM = jokerGo.GetComponent<EventManager>();
                jokerEM.TriggerEvent("SpellFX");
                break;
            case (int)SkillEffectEnum.Ritual:

                //prepare and start letter effect animation at the working squares
                foreach (Square square in args.m_SquareList)
                {
                    GameObject go = Instantiate(m_SpellSquareEffetcs[6]) as GameObject;
                    go.transform.position = m_GridSquares[square.RowIndex][square.ColumnIndex].transform.position + new Vector3(0, 0, -200);

                    ParticleEmitter component = go.GetComponentInChildren<ParticleEmitter>();
                    component.Emit();
                }
                break;
            // These spells fall through to default and get no square effect here, only the stat
            // animations below.
            case (int)SkillEffectEnum.Greed:
            case (int)SkillEffectEnum.Lionheart:
            case (int)SkillEffectEnum.MidasTouch:
            case (int)SkillEffectEnum.VowelWeaver:
            case (int)SkillEffectEnum.RoyalDance:
            case (int)SkillEffectEnum.CobraDance:
            case (int)SkillEffectEnum.ConsonantWeaver:
            case (int)SkillEffectEnum.SoothingSong:
            case (int)SkillEffectEnum.Lullaby:
            case (int)SkillEffectEnum.MagicZone:
            case (int)SkillEffectEnum.MagicMaelstrom:
            case (int)SkillEffectEnum.Meditate:
            case (int)SkillEffectEnum.Powerboost:
            case (int)SkillEffectEnum.PowerVortex:
            case (int)SkillEffectEnum.Devour:
            case (int)SkillEffectEnum.SplitPersonality:
            case (int)SkillEffectEnum.ExchangeLetters:
            case (int)SkillEffectEnum.DemonicFury:
            case (int)SkillEffectEnum.Bravado:
            case (int)SkillEffectEnum.Chaaarge:
            case (int)SkillEffectEnum.Regenerate:
            case (int)SkillEffectEnum.TailLash:
            case (int)SkillEffectEnum.Paralyze:
            case (int)SkillEffectEnum.FireAura:
            case (int)SkillEffectEnum.Firestorm:
            case (int)SkillEffectEnum.Meditation:
            case (int)SkillEffectEnum.Storm:
            case (int)SkillEffectEnum.Roar:
            case (int)SkillEffectEnum.Drown:
            case (int)SkillEffectEnum.HolyLight:
            case (int)SkillEffectEnum.Judgement:
            case (int)SkillEffectEnum.Bravado_1:
            case (int)SkillEffectEnum.SplitPersonality_1:
            case (int)SkillEffectEnum.SplitPersonality_2:
            case (int)SkillEffectEnum.DemonicFury_1:
            case (int)SkillEffectEnum.DemonicFury_2:
            case (int)SkillEffectEnum.Devour_1:
            case (int)SkillEffectEnum.Devour_2:
            case (int)SkillEffectEnum.Regenerate_1:
            case (int)SkillEffectEnum.Regenerate_2:
            case (int)SkillEffectEnum.TailLash_1:
            case (int)SkillEffectEnum.TailLash_2:
            case (int)SkillEffectEnum.FireAura_1:
            case (int)SkillEffectEnum.FireAura_2:
            case (int)SkillEffectEnum.Firestorm_1:
            case (int)SkillEffectEnum.Firestorm_2:
            case (int)SkillEffectEnum.Storm_1:
            case (int)SkillEffectEnum.Storm_2:
            case (int)SkillEffectEnum.HealingPotion_S:
            case (int)SkillEffectEnum.HealingPotion_M:
            case (int)SkillEffectEnum.HealingPotion_L:
            case (int)SkillEffectEnum.EnergyPotion_S:
            case (int)SkillEffectEnum.EnergyPotion_M:
            case (int)SkillEffectEnum.EnergyPotion_L:
            case (int)SkillEffectEnum.OrangeSquib:
            case (int)SkillEffectEnum.OrangeGranade:
            case (int)SkillEffectEnum.OrangeBomb:
            case (int)SkillEffectEnum.Elixir:
            case (int)SkillEffectEnum.Rattle_S:
            case (int)SkillEffectEnum.Rattle_L:
            case (int)SkillEffectEnum.FortuneCookie:
            case (int)SkillEffectEnum.SuperPotion:
            case (int)SkillEffectEnum.Strawberry:
            case (int)SkillEffectEnum.Banana:
            case (int)SkillEffectEnum.Orange:
            case (int)SkillEffectEnum.Fruitsalad:
            case (int)SkillEffectEnum.Holywater:
            case (int)SkillEffectEnum.Crystalphial:
            default:
                break;
        }

        m_CharacterGUI[0].StartStatAnimations();
        m_CharacterGUI[1].StartStatAnimations();

        //enable next turn player word effect
        if (args.m_Skill.Index == BattleLogic.CONST_FREE_SKILL_INDEX)
        {
            // After the free skill, the Battle taken from the container jumps to the DamageStat
            // step of the word chain, which waits for animations and for the removal of obsolete
            // letters, and the stage is told to move on to the next turn.
            InfrastructureComponentContainer.Get<Battle>().m_turnStep = TurnStep.WordEffect;
            InfrastructureComponentContainer.Get<Battle>().m_wordEffectStep = WordEffectStep.DamageStat;
            m_CurrentBattleLogic.Stage.NextPlayerTurn();

            return;
        }
    }

    /// <summary>
    /// Writes health and energy as current/max, for example 35/50, and the coin count into
    /// whichever player status labels exist; labels that are null are skipped.
    /// </summary>
    private void UpdatePlayerStatus()
    {
        if (playerStatusText[0] != null)
        {
            playerStatusText[0].Text = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).CurrentHealth.ToString() + "/" + DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).MaxHealth.ToString();
        }
        if (playerStatusText[1] != null)
        {
            playerStatusText[1].Text = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).CurrentEnergy.ToString() + "/" + DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).MaxEnergy.ToString();
        }
        if (playerStatusText[2] != null)
        {
            playerStatusText[2].Text = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).Coins.ToString();
        }
    }

    /// <summary>
    /// Uses the same current/max format for the AI's health and energy.
    /// </summary>
    private void UpdateEnemyStatus()
    {
        //future enemeyinformation
        enemyStatusText[0].Text = m_CurrentBattleLogic.AiPlayerState.CurrentHealth.ToString() + "/" + m_CurrentBattleLogic.AiPlayerState.MaxHealth.ToString(); 
        enemyStatusText[1].Text = m_CurrentBattleLogic.AiPlayerState.CurrentEnergy.ToString() + "/" + m_CurrentBattleLogic.AiPlayerState.MaxEnergy.ToString();
    }

    /// <summary>
    /// Player-side button, active only on the player's turn outside the animation phases: from Free
    /// it opens the player spellbook and clears the button highlight, from SpellbookPlayer it
    /// closes the spellbook again, and during Placement it cancels the placed letters.
    /// </summary>
    public void LeftButtonPressed(string param)
    {
        if (m_turnOwner != TurnOwner.Player)
            return;

        //if any animation is running no dragging is allowed
        if (m_turnStep == TurnStep.WordEffect || m_turnStep == TurnStep.Spell || m_turnStep == TurnStep.TurnDisplay)
            return;

        if (m_CurrentGridState == GridState.Free)
        {
            SetPlayerButtonHighlight(false);
            m_PlayerHighlightActive = false;
            SetGridState(GridState.SpellbookPlayer);
            RootStart.Instance.m_Spellbook.ShowSpellList();
            RootStart.Instance.m_Spellbook.MoveSpellbook(true, true);
        }
        else if (m_CurrentGridState == GridState.SpellbookPlayer)
        {
            RootStart.Instance.m_Spellbook.MoveSpellbook(false, true);
            SetGridState(GridState.Free);
        }
        else if (m_CurrentGridState == GridState.Placement)
        {
            CancelPlacement();
        }
    }

    /// <summary>
    /// Enemy-side button with the same guard: it opens or closes the enemy spellbook, or confirms
    /// the pending placement.
    /// </summary>
    public void RightButtonPressed(string param)
    {
        if (m_turnOwner != TurnOwner.Player)
            return;

        //if any animation is running no dragging is allowed
        if (m_turnStep == TurnStep.WordEffect || m_turnStep == TurnStep.Spell || m_turnStep == TurnStep.TurnDisplay)
            return;

        if (m_CurrentGridState == GridState.Free)
        {
            SetGridState(GridState.SpellbookEnemy);
            RootStart.Instance.m_Spellbook.ShowSpellList();
            RootStart.Instance.m_Spellbook.MoveSpellbook(true, false);
        }
        else if (m_CurrentGridState == GridState.SpellbookEnemy)
        {
            RootStart.Instance.m_Spellbook.MoveSpellbook(false, false);
            SetGridState(GridState.Free);
        }
        else if (m_CurrentGridState == GridState.Placement)
        {
            ConfirmPlacement();
        }
    }

    /// <summary>
    /// Builds the view grid from the logic's stage width and height and its flat square array,
    /// passing the destroy-letter emitter along.
    /// </summary>
    protected override void CreateGrid()
    {
        CreateGrid(m_CurrentBattleLogic.HorizontalStageSize, m_CurrentBattleLogic.VerticalStageSize, 76f, Vector3.zero, m_CurrentBattleLogic.Squares, m_DestroyLetterParticleEmitter);
    }

    /// <summary>
    /// Submits the placed letters: logs each word and lets the stage place them all. On a non-zero
    /// error code it flags a false placement and leaves the letters where they are, for Update to
    /// report. On success the unused bar letters are marked for exchange, the pool letters are
    /// exchanged, the spare letter scripts return to the bar, and the grid goes back to Free.
    /// </summary>
    private void ConfirmPlacement()
    {
        Word[] words = m_CurrentBattleLogic.Stage.GetAllWords();

        foreach (Word word in words)
        {
            RootStart.Instance.ScreenLog("Player plays " + word.WordString);
        }

        m_ErrorCode = m_CurrentBattleLogic.Stage.PlaceAllWordsOnGrid(words);
        if(m_ErrorCode != 0)
        {
            m_falsePlacement = true;
            return;
        }
        foreach (LetterScript ls in m_unusedLetters)
        {
            ls.GetLetter().SelectLetterForExchange();
        }
        m_CurrentBattleLogic.ExchangePlayerPoolLetters(false);
        // The loop body runs before the count is checked, so this path expects at least one spare
        // letter script in m_unusedLetters.
        do
        {
            m_unusedLetters[0].active = true;
            m_letters.Add(m_unusedLetters[0]);
            m_unusedLetters.RemoveAt(0);
        } while (m_unusedLetters.Count > 0);
        ReplaceLetterBar();
        SetGridState(GridState.Free);

        // Confirming a placement finishes whichever of the three tutorial steps is current; only
        // step 17 passes true.
        if (TutorialManager.IsTutorialActive)
        {
            if (TutorialManager.TutorialStep == TutorialManager.CONST_TUTORIAL_STEP4_BUY_LETTERS)
            {
                InfrastructureComponentContainer.Get<TutorialManager>().CheckToSetTutorialStepDone(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile), TutorialManager.CONST_TUTORIAL_STEP4_BUY_LETTERS, false);
            } // if
            else
            if (TutorialManager.TutorialStep == TutorialManager.CONST_TUTORIAL_STEP5_POSSIBLE_WORD_PLACEMENT)
            {
                InfrastructureComponentContainer.Get<TutorialManager>().CheckToSetTutorialStepDone(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile), TutorialManager.CONST_TUTORIAL_STEP5_POSSIBLE_WORD_PLACEMENT, false);
            } // if
            else
            if (TutorialManager.TutorialStep == TutorialManager.CONST_TUTORIAL_STEP17_CHANGED_BATTLE_UI)
            {
                InfrastructureComponentContainer.Get<TutorialManager>().CheckToSetTutorialStepDone(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile), TutorialManager.CONST_TUTORIAL_STEP17_CHANGED_BATTLE_UI, true);
            } // if
        }
    }

    /// <summary>
    /// Leaves the battle: removes the finish and status handlers, then shows the credits after a
    /// won, non-aborted battle in zone 4, level 9, while the credits_shown statistic is still
    /// unset. Every other exit goes to the world, and an aborted battle moves the characters out
    /// first.
    /// </summary>
    public override void ExitState(bool abortBattle)
    {
        m_CurrentBattleLogic.BattleFinished -= new Bellanor.WordWizards.GameLogic.GamePlay.BattleFinishedHandler(this.OnBattleFinishedHandler);
        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).PlayerStateChanged -= new CharacterStatsChangedHandler(this.PlayerChanged);
        m_CurrentBattleLogic.AiPlayerState.PlayerStateChanged -= new CharacterStatsChangedHandler(this.EnemyChanged);

        ulong creditFlag;
        if(!abortBattle && levelData.ZoneNumber == 4 && levelData.LevelNumber == 9 && m_isPlayerWin && !DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_StatisticsTracker.GetStatistic("credits_shown", out creditFlag))
        {
            m_CurrentBattleLogic.SwitchFromBattleToCredits();
        }
        else
        {
            if(abortBattle)
            {
                //exit btton pressed while dialogue is running
                MoveCharactersOutForReturningToWorldmap();
            }
            // Tell the logik that the model has to switch to the world
            m_CurrentBattleLogic.SwitchFromBattleToWorld();
        }
        
    }

    // Used to remove new elements from screen
    private void RemoveAllPopUps()
    {
        // Ingame menu might, or might not active when a battle ended
        this.ExitIngameMenu();
        // Closes the spellbook with the same call the enemy-side button uses to close it.
        RootStart.Instance.m_Spellbook.MoveSpellbook(false, false);
    }

    /// <summary>
    /// Records the result and clears menus. On a win it sets the loading screen's zero texture,
    /// then either moves the characters out at once or first shows the level's battle-end dialogue,
    /// leaving the move to CharacterDialogueMgr_DialogueFinished; a loss always moves them out.
    /// </summary>
    public override void OnBattleFinishedHandler(object sender, Bellanor.WordWizards.GameLogic.GamePlay.BattleFinishedEventArgs args)
    {
        RemoveAllPopUps();

        m_isPlayerWin = args.playerWins;

        // Player won the battle
        if (m_CurrentBattleLogic.m_WinnerSide == WinnerSide.Player)
        {
            // Use empty backgroud for the time of loading animation
            InfrastructureComponentContainer.Get<LoadingScreen>().SetZeroTexture();

            CharacterDialogueMgr charDialogMgr = InfrastructureComponentContainer.Get<CharacterDialogueMgr>();

            // Are there any other dialogue, which triggered after finish this battle?
            m_leaveAfterBattleEndDialogue = charDialogMgr.LeaveAfterBattleEndDialogue(RootStart.Instance.CurrentLevelData);
            // No more dialogue, finish battle mode
            if (!m_leaveAfterBattleEndDialogue)
            {
                // Don't remain in battle, no more dialogue, return with characters to world
                MoveCharactersOutForReturningToWorldmap();
            }  // if
            else
            {
                // Show other, remaining dialogue
                InfrastructureComponentContainer.Get<CharacterDialogueMgr>().SetCharactersZIndexForDialogue();
                charDialogMgr.ShowCharacterDialogue(RootStart.Instance.CurrentLevelData.m_BattleEndDialogueId, true);
            } // if
        } // if
        else
        {
            MoveCharactersOutForReturningToWorldmap();
        }
    }

    // Handle battle animation finished events: 1. Battle animation 2. Win/loose animation
    private void BattleAnimationFinished()
    {
        MoveCharactersOutForReturningToWorldmap();
    }

    /// <summary>
    /// The in-game menu opens only on the player's turn outside the animation phases, the same
    /// guard that drag handling uses.
    /// </summary>
    public void OpenIngameMenu()
    {
        if (m_turnOwner != TurnOwner.Player)
            return;

        //if word effect is playing no menu
        if (m_turnStep == TurnStep.WordEffect || m_turnStep == TurnStep.Spell || m_turnStep == TurnStep.TurnDisplay)
            return;

        RootStart.Instance.m_IngameMenu.Enter();
    }

    public void ExitIngameMenu()
    {
        RootStart.Instance.m_IngameMenu.Leave();
    }

    /// <summary>
    /// Creates letter scripts only for pool entries beyond those already in m_letters and lays them
    /// out centred on x 0, each at -offset + i * m_letterSize with offset = (count - 1) / 2 *
    /// m_letterSize. With 7 letters the offset is 3 sizes, so x runs from -3 to +3 sizes. The
    /// prefab is deactivated afterwards so the template itself stays hidden.
    /// </summary>
    public override void CreateLetters()
    {
        for (int i = m_letters.Count; i < DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).LetterPool.Count; i++)
        {
            GameObject letter = (GameObject)Instantiate(letterPrefab);
            letter.transform.parent = letterRoot.transform;
            float offset = (DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).LetterPool.Count - 1) / 2f * m_letterSize;
            letter.transform.position = new Vector3(-offset + i * m_letterSize, letterPrefab.transform.position.y, -100);
            LetterScript lSript = (LetterScript)letter.GetComponent(typeof(LetterScript));
            // Each pool letter is reinitialised before it is bound to its script.
            LetterHelper.ReinitializeLetter(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).LetterPool[i]);
            lSript.SetLetter(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).LetterPool[i], true);
            lSript.SetStartPosition(lSript.Root.transform.localPosition);
            m_letters.Add(lSript);
        }
        letterPrefab.SetActiveRecursively(false);
    }

    /// <summary>
    /// Re-centres the bar with the same formula as CreateLetters; with 4 letters the offset is 1.5
    /// sizes, which gives -1.5, -0.5, 0.5 and 1.5 sizes.
    /// </summary>
    public override void ReplaceLetterBar()
    {
        for (int i = 0; i < m_letters.Count; i++)
        {
            float offset = (m_letters.Count - 1) / 2f * m_letterSize;
            m_letters[i].Root.transform.position = new Vector3(-offset + i * m_letterSize, letterPrefab.transform.position.y, -100);
        }
    }

    /// <summary>
    /// Takes back every letter placed this round: each active grid letter that is not Blocked has
    /// its data copied into the next spare letter script, its square is emptied, and that script
    /// rejoins the bar; then the bar is re-centred and the grid returns to Free.
    /// </summary>
    protected override void CancelPlacement()
    {
        for (int i = 0; i < m_GridSquares.Length; i++)
        {
            for (int j = 0; j < m_GridSquares[i].Length; j++)
            {
                if (m_GridSquares[i][j].GetLetterScript().active && m_GridSquares[i][j].square.Letter.HighlightState != HighlightState.Blocked)
                {
                    SetLetterAttributesInLetterScript(m_GridSquares[i][j].square.Letter, m_unusedLetters[0], true);
                    m_GridSquares[i][j].GetLetterScript().active = false;
                    m_GridSquares[i][j].square.SetLetter(null);
                    m_letters.Add(m_unusedLetters[0]);
                    m_unusedLetters.RemoveAt(0);
                }
            }
        }
        ReplaceLetterBar();
        SetGridState(GridState.Free);
    }

    // Used for debugging to make sure handling the grid via one dimensional array works.
    private void DebugGrid()
    {
        // Builds one row string per height from the view's letter texts, then again from the
        // model's flat array at w + h * width; with width 8, w 2 and h 1 read index 10. Empty
        // model squares add a space.
        for (int h = 0; h < m_CurrentBattleLogic.VerticalStageSize; h++)
        {
            string spaces = string.Empty;
            for (int w = 0; w < m_CurrentBattleLogic.HorizontalStageSize; w++)
            {
                spaces += m_GridSquares[w][h].GetLetterScript().letterText.Text;
            }
        }

        for (int h = 0; h < m_CurrentBattleLogic.VerticalStageSize; h++)
        {
            string spaces = string.Empty;
            for (int w = 0; w < m_CurrentBattleLogic.HorizontalStageSize; w++)
            {
                if (m_CurrentBattleLogic.Squares[w + h * m_CurrentBattleLogic.HorizontalStageSize].Letter == null)
                    spaces += " ";
                else
                    spaces += m_CurrentBattleLogic.Squares[w + h * m_CurrentBattleLogic.HorizontalStageSize].Letter.Character;
            }
        }
    }
}
