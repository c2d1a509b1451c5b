/*
 * Runs one word battle between the human player and an AI opponent on a grid stage. Initialize
 * must run first: it builds the BattleStage, loads the level for the chosen difficulty, resets
 * both sides' start values and builds the dictionary graph, and Stage, AiPlayerState and DicGraph
 * all read what it creates. Whose turn it is lives in one flag. NextPlayerTurn flips that flag,
 * and it decides which letter pool ExchangePlayerPoolLetters refills. PlayerWins and PlayerLoose
 * both end in GameEnds, which on a win saves level progression and any level-up before raising
 * BattleFinished. Leaving for the world map sets a flag that Update polls until the map reports it
 * has loaded.
 */
using Bellanor.WordWizards.GameLogic.GamePlay;
using System;
using System.Collections.Generic;
using UnityEngine;


public class BattleLogic : GridBasedLogic
{
    /// <summary>
    /// The skill every hero has and that does not end the turn: 1000, ExchangeLetters.
    /// </summary>
    public const int CONST_FREE_SKILL_INDEX = (int)SkillEffectEnum.ExchangeLetters;

    /// <summary>
    /// Null until Initialize builds it from the dictionary service; read through DicGraph.
    /// </summary>
    private DictionaryGraph m_DicGraph;

    /// <summary>
    /// Supplied at construction; gives LoadLevelConfig its level and gives SetStageToResolved the
    /// zone and level numbers.
    /// </summary>
    private LevelData m_currentLevelData;
    
    //whether its the player or the AI's turn
    private bool m_bPlayerTurn = true;

    private DifficultLevel m_DifficultyLevel;

    /// <summary>
    /// Set by SwitchFromBattleToWorld, and cleared either by SwitchFromBattleToCredits or by Update
    /// once the world map has loaded.
    /// </summary>
    private bool m_waitForWorldMapLoadFinished = false;

    /// <summary>
    /// Unknown after Initialize; GameEnds sets it to Player or Enemy.
    /// </summary>
    internal WinnerSide m_WinnerSide;

    /// <summary>
    /// Only stores the level and difficulty; the stage is not built until Initialize.
    /// </summary>
    internal BattleLogic(WordWizardsGameLogic gameLogic, LevelData levelData, DifficultLevel diff) : base(gameLogic)
    {
        m_DifficultyLevel = diff;
        m_currentLevelData = levelData;
    }

    /// <summary>
    /// BattleFinished is raised by GameEnds, SkillChosen by SendUiMessage and NextTurnEvent by
    /// SendUiNextTurnEvent.
    /// </summary>
    public event BattleFinishedHandler BattleFinished;
    public event SkillChosenEventHandler SkillChosen;
    public event NextTurnEventHandler NextTurnEvent;

    /// <summary>
    /// Null before Initialize, or whenever m_stage is not a BattleStage.
    /// </summary>
    public BattleStage Stage
    {
        get { return m_stage as BattleStage; }
    }

    /// <summary>
    /// Starts true, so the player moves first; NextPlayerTurn flips it, while this setter changes
    /// it without raising NextTurnEvent.
    /// </summary>
    internal bool PlayerTurn
    {
        get { return m_bPlayerTurn; }
        set
        {
            m_bPlayerTurn = value;
        }
    }

    internal DictionaryGraph DicGraph
    {
        get { return m_DicGraph; }
    }

    internal override void Initialize()
    {
        // The stage is created before the start values are reset because AiPlayerState is read
        // through Stage.
        m_stage = new BattleStage(this);
        m_stage.PlayerState = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile);
        (m_stage as BattleStage).LoadLevelConfig(m_currentLevelData, m_DifficultyLevel);

        AiPlayerState.SetStartValues();
        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).SetStartValues();

        m_DicGraph = new DictionaryGraph(DIContainer.GetDictionaryService());

        m_WinnerSide = WinnerSide.Unknown;
    }

    public Character AiPlayerState { get { return Stage.AiPlayerState; } }

    /// <summary>
    /// Replaces every grayed out letter of the current pool with a newly generated one
    /// </summary>
    public void ExchangePlayerPoolLetters(bool bEndTurn)
    {
        // The side whose turn it is owns the pool being refilled.
        List<Letter> letterPool;
        if (m_bPlayerTurn)
        {
            letterPool = PlayerState.LetterPool;
        }
        else
        {
            letterPool = AiPlayerState.LetterPool;
        }

        // Remembers the last refilled slot; it stays -1 when no letter was grayed out, which skips
        // the vowel and consonant pass below.
        int lastChangedLetter = -1;
        for (int i = 0; i < letterPool.Count; i++)
        {
            if (letterPool[i].HighlightState == HighlightState.GrayedOut)
            {
                lastChangedLetter = i;
                letterPool[i].BlockedHighlightState = false;

                char generatedChar = LetterHelper.GetRandomCharacter();
                // CheckIfCharIsInPool ignores grayed-out letters, so the slot being refilled does
                // not block its own old character, while slots already refilled in this pass do.
                // Range(0, 100) yields 0 to 99, so a draw of 76 to 99 keeps the duplicate: 24
                // chances in 100 per retry.
                while (CheckIfCharIsInPool(generatedChar, letterPool))
                {
                    Debug.Log(generatedChar + " is already avaible try to reinitalize it");
                    // in 75% of all cases try to find a new char if its already in the pool then go with the character
                    if (UnityEngine.Random.Range(0, 100) > 75)
                    {
                        Debug.Log("random check passed no reinitalize");
                        break;
                    }
                    generatedChar = LetterHelper.GetRandomCharacter();
                }
                letterPool[i].SetCharacter(generatedChar);
                LetterHelper.ReinitializeLetter(letterPool[i]);
                // Setting Active makes this letter count in CheckIfCharIsInPool for the slots
                // refilled after it.
                letterPool[i].SetHighlightState(HighlightState.Active);

                if (m_bPlayerTurn)
                {
                    // The animation plays only on the player's turn; AI refills show none.
                    letterPool[i].PlayExchangeAnimation();
                }
            }
        }

        if (lastChangedLetter >= 0)
        {
            // Only the last refilled slot is redrawn, first until the pool holds a consonant and
            // then until it holds a vowel; letters not changed in this pass are left alone.
            if (!CheckIfLetterPoolHasConsonant(letterPool))
            {
                while (!CheckIfLetterPoolHasConsonant(letterPool))
                {
                    letterPool[lastChangedLetter].SetCharacter(LetterHelper.GetRandomCharacter());
                    LetterHelper.ReinitializeLetter(letterPool[lastChangedLetter]);
                }
            }
            if (!CheckIfLetterPoolHasVocal(letterPool))
            {
                while (!CheckIfLetterPoolHasVocal(letterPool))
                {
                    letterPool[lastChangedLetter].SetCharacter(LetterHelper.GetRandomCharacter());
                    LetterHelper.ReinitializeLetter(letterPool[lastChangedLetter]);
                }
            }
        }

        // With bEndTurn false the same side keeps the turn after the refill.
        if (bEndTurn)
        {
            m_stage.NextPlayerTurn();
        }
    }

    /// <summary>
    /// Only letters that are not grayed out count as present.
    /// </summary>
    private bool CheckIfCharIsInPool(char c, List<Letter> letterPool)
    {
        foreach (Letter letter in letterPool)
        {
            if (letter.HighlightState != HighlightState.GrayedOut)
            {
                if (letter.Character == c)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true on the first A, E, I, O or U, compared as uppercase characters only; an empty
    /// pool gives false.
    /// </summary>
    private bool CheckIfLetterPoolHasVocal(List<Letter> letterPool)
    {
        foreach (Letter letter in letterPool)
        {
            if (letter.Character == 'A' || letter.Character == 'E' || letter.Character == 'I' || letter.Character == 'O' || letter.Character == 'U')
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The complement of the vowel test: any character outside uppercase A, E, I, O, U counts, and
    /// an empty pool gives false.
    /// </summary>
    private bool CheckIfLetterPoolHasConsonant(List<Letter> letterPool)
    {
        foreach (Letter letter in letterPool)
        {
            if (!(letter.Character == 'A' || letter.Character == 'E' || letter.Character == 'I' || letter.Character == 'O' || letter.Character == 'U'))
            {
                return true;
            }
        }

        return false;
    }

    public bool UsePlayerSpell(int index)
    {
        return Stage.UsePlayerSpell(index);
    }

    internal bool UsePlayerConsumable(int index)
    {
        return Stage.UsePlayerConsumableItem(index);
    }

    public void GetPlacedWordAttributes(ref int index, ref Directions direction, ref int length)
    {
        Stage.GetPlacedWordAttributes(ref index, ref direction, ref length);
    }

    /// <summary>
    /// The 5 goes into GameEnds as its turn counter, which GameEnds does not read.
    /// </summary>
    public override void PlayerWins()
    {
        GameEnds(true, 5);
    }

    public override void PlayerLoose()
    {
        GameEnds(false, 5);
    }

    /// <summary>
    /// Flips the side first, so the event carries the side that is about to move together with the
    /// given turn number.
    /// </summary>
    internal void NextPlayerTurn(int iTurnNumber)
    {
        m_bPlayerTurn = !m_bPlayerTurn ;
        Debug.Log("Next Palyer Turn : " + m_bPlayerTurn);
        NextTurnEventArgs nextTurnArgs = new NextTurnEventArgs(m_bPlayerTurn, iTurnNumber);
        SendUiNextTurnEvent(nextTurnArgs);
    }

    /// <summary>
    /// On a win, progression and any level-up are stored before BattleFinished is raised, so its
    /// handlers see the updated character; a loss stores nothing.
    /// </summary>
    internal void GameEnds(bool bPlayerWins, int iTurnCounter)
    {
        if (bPlayerWins)
        {
            SetStageToResolved(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile));
            m_WinnerSide = WinnerSide.Player;
        }
        else
        {
            m_WinnerSide = WinnerSide.Enemy;
        }

        RootStart.Instance.ScreenLog("game ended. player wins: " + bPlayerWins);

        if (BattleFinished != null)
        {
            BattleFinishedEventArgs e = new BattleFinishedEventArgs(bPlayerWins);
            BattleFinished(this, e);
        }

    }

    /// <summary>
    /// GetLevelProgression is read for this zone, level and difficulty before SetLevelProgression
    /// writes them.
    /// </summary>
    private void SetStageToResolved(HumanCharacter character)
    {
        if (character.GetLevelProgression(m_currentLevelData.ZoneNumber, m_currentLevelData.LevelNumber, m_DifficultyLevel))
        {
            // Zone and level are zero-based here and one-based in the saved name: zone 0, level 2
            // gives "Level1-3".
            PlayerPrefs.SetString("unlockedStage", "Level" + (m_currentLevelData.ZoneNumber + 1) + "-" + (m_currentLevelData.LevelNumber + 1));
        }
        character.SetLevelProgression(m_currentLevelData.ZoneNumber, m_currentLevelData.LevelNumber, m_DifficultyLevel);

        // At most one level is gained per call, and none beyond level 20.
        if (character.CharacterLevel < 20 && character.Stars >= LvlUpData.m_Instance.GetNeededStarsForLevel(character.CharacterLevel + 1))
        {
            character.CharacterLevel++;
            string[] rewards = LvlUpData.m_Instance.GetLevelRewards(character.CharacterLevel);

            foreach (string reward in rewards)
            {
                InfrastructureComponentContainer.Get<PopUpLevelUpMultiEntrys>().LevelUpRewards.Add(reward);
                // A reward such as "e5" adds 5 to MaxEnergy and "h10" adds 10 to MaxHealth of the
                // selected profile's player; other rewards only reach the popup list. A remainder
                // that is not a number makes Convert.ToInt32 throw FormatException.
                if (reward.StartsWith("e"))
                {
                    int rewardInt = Convert.ToInt32(reward.Substring(1, reward.Length - 1));
                    DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).MaxEnergy += rewardInt;
                }
                else if (reward.StartsWith("h"))
                {
                    int rewardInt = Convert.ToInt32(reward.Substring(1, reward.Length - 1));
                    DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).MaxHealth += rewardInt;
                }
            }
            // Saved only when a level was gained.
            character.SaveCurrentSelectedCharacter();
        }
    }

    public void SwitchFromBattleToWorld()
    {
        // wait for world map to show up then init it with results
        m_waitForWorldMapLoadFinished = true;
        // Detaches the stage's death handler before the battle is left, so it no longer fires.
        Stage.PlayerState.PlayerDiedChanged -= Stage.OnPlayerDied;
        RootStart.Instance.StartLoadingChainAndSwitchGameState(GameStateEnum.WorldMapFromBattle, GameStateEnum.LoadingFromBattle);

    }

    internal void SwitchFromBattleToCredits()
    {
        // Clearing the flag keeps Update from switching to the world map once the credits are
        // chosen.
        m_waitForWorldMapLoadFinished = false;
        Stage.PlayerState.PlayerDiedChanged -= Stage.OnPlayerDied;
        RootStart.Instance.StartLoadingChainAndSwitchGameState(GameStateEnum.Credits, GameStateEnum.LoadingFromBattle);

    }

    /// <summary>
    /// Row-major layout: index 17 with iSizeX 7 gives x 3, y 2. iSizeY is not read.
    /// </summary>
    public static void GetXYCoordsFromIndex(int iIndex, int iSizeX, int iSizeY, ref int iX, ref int iY)
    {
        iX = iIndex % iSizeX;
        iY = iIndex / iSizeX;
    }

    internal void SendUiMessage(SkillChosenEventArgs msg)
    {
        // Raised only when there is a subscriber, which avoids invoking a null delegate.
        if (SkillChosen != null)
        {
            SkillChosen(this, msg);
        }
    }

    internal void SendUiNextTurnEvent(NextTurnEventArgs args)
    {
        if (NextTurnEvent != null)
        {
            NextTurnEvent(this, args);
        }
    }

    /// <summary>
    /// checking a few differend things here
    /// </summary>
    public void Update()
    {
        // Has to be called every frame by its owner. The flag is cleared before the state switch,
        // so the switch to the world map happens once.
        if (m_waitForWorldMapLoadFinished)
        {
            Debug.Log("wait for load");
            if (DIContainer.GetGameComponentService().Get<WorldMapControl>() != null)
            {
                Debug.Log("loaded wait for init");
                if (DIContainer.GetGameComponentService().Get<WorldMapControl>().m_AllLoaded)
                {
                    Debug.Log("init done");
                    m_waitForWorldMapLoadFinished = false;
                    Debug.LogError("swithc to map");
                    RootStart.Instance.SwitchGameState(GameStateEnum.Battle, GameStateEnum.WorldMap);
                }
            }
        }
    }

}
