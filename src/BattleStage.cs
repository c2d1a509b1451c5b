/*
 * Runs one word battle between the human profile's character and an AI opponent on a grid of
 * squares. LoadLevelConfig and Reinitialize build the grid from level lines, load the opponent and
 * place a random starting word. After that the flow alternates: NextPlayerTurn clears per-turn
 * effects and hands the turn over through BattleLogic, and CheckWordEffect scores the placed
 * words, collects coins and moves magic circles. UseSpell checks a spell and raises SpellCasted,
 * and UseSpellEffects then pays for it and changes health, energy, letters or circles. Several
 * fields link these steps: spells set COIN_DAMAGE, COIN_HEAL and decreaseMagicCircles, and word
 * scoring and the next turn change read them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Bellanor.WordWizards.GameLogic.Collections;

/// <summary>
/// Works on grid state it inherits from BaseStage (squares, sizeX, sizeY, squarePool,
/// m_PlayerState, m_CurrentWord). Squares are addressed by the flat index column + row * sizeX.
/// </summary>
public class BattleStage : BaseStage
{
    /// <summary>
    /// Coin size keys passed to GetCoinValue: S gives 10 coins, M gives 25 and L gives 100.
    /// </summary>
    private const int COIN_SIZE_S = 1;
    private const int COIN_SIZE_M = 2;
    private const int COIN_SIZE_L = 3;

    /// <summary>
    /// The opponent. It is declared as Character, but LoadAIPlayer always stores a new AICharacter
    /// here, which EnemyCastSpell and Reinitialize rely on when they cast it.
    /// </summary>
    private Character m_AiPlayerState;


    /// <summary>
    /// Set only by the one-argument constructor. NextPlayerTurn, CheckWordEffect, Reinitialize and
    /// LoadAIPlayer all dereference it, so a stage built with the parameterless constructor cannot
    /// run a battle.
    /// </summary>
    private BattleLogic m_GameState;

    /// <summary>
    /// Set to 1 by Reinitialize and passed to BattleLogic.NextPlayerTurn and GameEnds. Only
    /// EnemyPlaceWord increases it, when it is called outside an active AI turn.
    /// </summary>
    private int m_iRoundCounter;
    /// <summary>
    /// Health each Dmg coin takes from the turn owner's opponent when it is collected. It starts at
    /// 0 and is set by MidasTouch (from skill 104's Value1) and by Trickery (from the spell's
    /// Value2). Reinitialize does not reset it.
    /// </summary>
    private int COIN_DAMAGE = 0;
    /// <summary>
    /// Health the player loses for each scored word of three letters or fewer under
    /// SpecialRule.Puzzle1.
    /// </summary>
    private int SPECIALRULE1_DMG = 2;
    /// <summary>
    /// Health each Heal coin gives the turn owner. It is set by Greed from skill 101's Value1 and,
    /// like COIN_DAMAGE, is not reset by Reinitialize.
    /// </summary>
    private int COIN_HEAL = 0;

    /// <summary>
    /// Set by Ritual after it raises every Magic circle one enum step. The next NextPlayerTurn that
    /// gets past the story-trigger check lowers them one step and clears the flag.
    /// </summary>
    private bool decreaseMagicCircles;

    /// <summary>
    /// Cleared by CheckPlayerStats when either side's health reaches zero. While it is false,
    /// NextPlayerTurn does nothing and EnemyPlaceWord no longer asks the AI for a move.
    /// Reinitialize sets it true again.
    /// </summary>
    private bool m_bFightActive = true;

    /// <summary>
    /// Defaults to HARD and is overwritten by LoadLevelConfig. It selects the AI settings in
    /// LoadAIPlayer and the letter floor in NextPlayerTurn. The special rule, by contrast, comes
    /// from RootStart's m_CurrentLevelDifficulty.
    /// </summary>
    private DifficultLevel m_Difficulty = DifficultLevel.HARD;

    /// <summary>
    /// Chosen in Reinitialize: None, Puzzle1 or Puzzle2. Puzzle1 adds the short-word penalty in
    /// CheckWordEffect, and Puzzle2 lowers the starting hand size to 5.
    /// </summary>
    private SpecialRule m_specialRule;
    /// <summary>
    /// Only receives the out value of GetStatistic in CheckStoryTriggers; the found/not-found
    /// result is what decides.
    /// </summary>
    private ulong m_TrackerValue;
    /// <summary>
    /// The human profile's character, fetched at the end of Reinitialize when RootStart.Instance
    /// exists. CheckStoryTriggers skips dialogues while it is null.
    /// </summary>
    private HumanCharacter m_PlayerCharacter;

    /// <summary>
    /// Leaves m_GameState null; see the field note.
    /// </summary>
    internal BattleStage()
    { }

    internal BattleStage(BattleLogic gameState)
    {
        this.m_GameState = gameState;
    }

    /// <summary>
    /// Raised by UseSpell once a cast passes its checks. Energy cost, cooldown and effects are
    /// applied separately by UseSpellEffects.
    /// </summary>
    public event Action<SpellCastedEventArgs> SpellCasted;

    /// <summary>
    /// Raised by SendAIWordPlaced with the word the AI placed.
    /// </summary>
    public event AIPlacedWordHandler AIPlacedWord;

    public event Action<WordEffectStepChanged> SendWordEffectStepChanged;

    public event Action<TurnStepChanged> SendTurnStepChanged;

    public event Action<SpellEffectStepChanged> SendSpellEffectStepChanged;

    /// <summary>
    /// Invoked by NextPlayerTurn after the board reset, with Player or Opponent as the new owner.
    /// </summary>
    public event Action<TurnOwnerChanged> SendTurnOwnerChanged;

    /// <summary>
    /// Raised through OnMagicCircleSpawn, either with the target and source squares when a circle
    /// moves, or with a null target when a Trap circle is consumed.
    /// </summary>
    public event MagicCircleSpawnHandler MagicCircleSpawn;

    /// <summary>
    /// Raised at the end of every UseSpellEffects call, with the squares that spell changed.
    /// </summary>
    public event TriggerSpellEffectsEventHandler TriggerSpellEffects;

    #region Accessors

    /// <summary>
    /// Null until LoadAIPlayer has run once.
    /// </summary>
    internal Character AiPlayerState
    {
        get
        {
            return this.m_AiPlayerState;
        }
    }

    internal BattleLogic GameState
    {
        get
        {
            return this.m_GameState;
        }
    }

    internal DifficultLevel DifficultLevel
    {
        get
        {
            return this.m_Difficulty;
        }
    }

    #endregion

    /// <summary>
    /// Reports the letter run that starts at the first occupied square in column-major order: the
    /// leftmost column first, then top to bottom within it. Any other letters on the board are
    /// ignored. Example on a 5-wide grid with CAT at indices 11–13: the scan finds 11, sees 16
    /// empty and 12 occupied, and walks 12 and 13 until 14 is empty, giving index 11, Right, length
    /// 3. With an empty board, index and length keep the caller's values.
    /// </summary>
    internal void GetPlacedWordAttributes(ref int index, ref Directions direction, ref int length)
    {
        // Set before the scan, so an empty board still returns Right.
        direction = Directions.Right;

        for (int i = 0; i < this.sizeX; i++)
        {
            for (int j = 0; j < this.sizeY; j++)
            {
                // i is the column and j the row, so the scan runs down each column before moving
                // right.
                int tmpIdx = i + j * this.sizeX;
                if (this.squares[tmpIdx].Letter != null)
                {
                    index = tmpIdx;
                    length = 1;
                    // The bounds check stops the bottom row from indexing past the array. When
                    // both the square below and the square to the right are occupied, Down wins.
                    if ((tmpIdx + this.sizeX < this.squares.Length) && this.squares[tmpIdx + this.sizeX].Letter != null)
                    {
                        direction = Directions.Down;
                        tmpIdx += this.sizeX;
                    }
                    else if (((tmpIdx + 1) % this.sizeX != 0) && this.squares[tmpIdx + 1].Letter != null)
                    {
                        tmpIdx += 1;
                    }

                    // length already counts the first square, so this loop adds one for each
                    // further occupied square along the chosen direction.
                    while (this.squares[tmpIdx].Letter != null)
                    {
                        length++;
                        // The modulo test stops a Right walk at the last column, so it never wraps
                        // onto the next row. The bounds test stops a Down walk at the last row.
                        if (((tmpIdx + 1) % this.sizeX != 0) && direction == Directions.Right)
                        {
                            tmpIdx += 1;
                        }
                        else if ((tmpIdx + this.sizeX < this.squares.Length) && direction == Directions.Down)
                        {
                            tmpIdx += this.sizeX;
                        }
                        else
                        {
                            break;
                        }
                    }

                    // Only the first run found is measured.
                    return;
                }
            }
        }
    }



    /// <summary>
    /// PlayerTurn is read before and after BattleLogic.NextPlayerTurn. Before the call it decides
    /// whether story triggers are checked; after it, it decides who gets the turn. Before handing
    /// over, the method strips one turn's worth of effects: letter magic, Dmg and Heal coin
    /// variants, and any pending Ritual raise.
    /// </summary>
    public override void NextPlayerTurn()
    {
        // After CheckPlayerStats has ended the fight, turn changes and their events stop
        // completely.
        if(!m_bFightActive)
        {
            return;
        }

        RootStart.Instance.ScreenLog("Next Player Turn");
        //Only at the beginning of the player turn.
        if (!this.m_GameState.PlayerTurn)
        {
            // A started dialogue returns before any reset, so coins, letter magic, the Ritual flag
            // and BattleLogic's turn all stay as they are until the next call. That call runs the
            // checks again, and a dialogue already tracked is skipped.
            if (CheckStoryTriggers())
            {
                return;
            }
        }
        // Resets magic on board letters and turns coin variants back into plain coins of the same
        // size. Example: DmgHealCoinMedium becomes CoinMedium. So conversions from Greed,
        // MidasTouch and Trickery last only until the next turn change, while COIN_DAMAGE and
        // COIN_HEAL keep their values.
        foreach (Square sqr in this.squares)
        {
            if (sqr.Letter != null)
            {
                sqr.Letter.ResetMagicAttributes();
            }

            // Matches on the enum name text. A name that contains Dmg or Heal but is none of the
            // nine listed values stays as it is.
            if (sqr.MagicCircle.ToString().Contains("Dmg") || sqr.MagicCircle.ToString().Contains("Heal"))
            {
                if (sqr.MagicCircle == SquareAttribute.DmgCoinLarge || sqr.MagicCircle == SquareAttribute.DmgHealCoinLarge || sqr.MagicCircle == SquareAttribute.HealCoinLarge)
                {
                    sqr.SetMagicCircle(SquareAttribute.CoinLarge);
                }
                else if (sqr.MagicCircle == SquareAttribute.DmgCoinMedium || sqr.MagicCircle == SquareAttribute.DmgHealCoinMedium || sqr.MagicCircle == SquareAttribute.HealCoinMedium)
                {
                    sqr.SetMagicCircle(SquareAttribute.CoinMedium);
                }
                else if (sqr.MagicCircle == SquareAttribute.DmgCoinSmall || sqr.MagicCircle == SquareAttribute.DmgHealCoinSmall || sqr.MagicCircle == SquareAttribute.HealCoinSmall)
                {
                    sqr.SetMagicCircle(SquareAttribute.CoinSmall);
                }
            }
        }


        // Steps every attribute whose name contains Magic, TempMagic ones included, down one enum
        // value. This undoes the +1 that Ritual applied.
        if (this.decreaseMagicCircles)
        {
            this.decreaseMagicCircles = false;
            foreach (Square sqr in this.Squares)
            {
                if (sqr.MagicCircle.ToString().Contains("Magic"))
                {
                    sqr.SetMagicCircle((SquareAttribute)((int)sqr.MagicCircle - 1));
                }
            }
        }

        // Lionheart, RoyalDance and Meditate mark letters in the hand rather than on the board, so
        // the hand is reset too.
        foreach (Letter letter in this.PlayerState.LetterPool)
        {
            letter.ResetMagicAttributes();
        }

        this.m_GameState.NextPlayerTurn(this.m_iRoundCounter);

        //If it's the player turn...
        if (this.m_GameState.PlayerTurn)
        {
            // Clears the spellbook's m_itemUsed flag at the start of each player turn, if a
            // spellbook exists.
            if (RootStart.Instance.m_Spellbook != null)
            {
                RootStart.Instance.m_Spellbook.m_itemUsed = false;
            }

            this.SendTurnOwnerChanged.Invoke(new TurnOwnerChanged(TurnOwner.Player));

            // Each side's skill cooldowns drop only when its own turn begins: the player's here,
            // the AI's in the else branch.
            foreach (Skill skill in this.m_GameState.GameLogic.SkillPool)
            {
                skill.DecreaseCooldown();
            }
        }
        //...or the AI's turn
        else
        {
            // At the start of each AI turn the human's hand is topped up: to 7 letters, or 5 when
            // m_Difficulty is HARD. Example: HARD with 3 letters left adds 2 random letters, then
            // rebuilds the letter bar. A hand already at or above the floor is left alone.
            int minLetterCount = 7;
            if (m_Difficulty == DifficultLevel.HARD)
            {
                minLetterCount = 5;
            }
            // The profile is fetched from the player service on every check, so the letters are
            // added to that character's pool.
            if (DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).LetterPool.Count < minLetterCount)
            {
                do
                {
                    DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).LetterPool.Add(LetterHelper.GetLetter());
                } while (DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).LetterPool.Count < minLetterCount);


                // Letter objects and the bar are rebuilt only when letters were actually added.
                InfrastructureComponentContainer.Get<Battle>().CreateLetters();
                InfrastructureComponentContainer.Get<Battle>().ReplaceLetterBar();
            }
            this.SendTurnOwnerChanged.Invoke(new TurnOwnerChanged(TurnOwner.Opponent));
            foreach (Skill skill in this.m_AiPlayerState.SkillPool)
            {
                skill.DecreaseCooldown();
            }
        }

    }

    /// <summary>
    /// During an active AI turn it returns the result of AICharacter.DecideMove. Otherwise, on the
    /// player's turn or after the fight ended, it adds one to the round counter and returns true. A
    /// non-AI opponent also yields true without a move.
    /// </summary>
    public bool EnemyPlaceWord()
    {
        if (!this.m_GameState.PlayerTurn && this.m_bFightActive)
        {
            if (this.m_AiPlayerState is AICharacter)
            {
                return ((AICharacter)this.m_AiPlayerState).DecideMove(this);
            }
        }
        else
        {
            this.m_iRoundCounter++;
        }
        return true;
    }

    /// <summary>
    /// The cast needs an AICharacter; LoadAIPlayer always provides one.
    /// </summary>
    public bool EnemyCastSpell()
    {
        return ((AICharacter)this.m_AiPlayerState).TryCastSpell(this);
    }

    /// <summary>
    /// Player defeat is checked first. The two checks are independent, so when both healths are at
    /// or below zero, GameEnds is called with false and then with true.
    /// </summary>
    internal override void CheckPlayerStats()
    {
        if (m_PlayerState.CurrentHealth <= 0)
        {
            this.m_GameState.GameEnds(false, m_iRoundCounter);
            m_bFightActive = false;
        }

        if (m_AiPlayerState.CurrentHealth <= 0)
        {
            this.m_GameState.GameEnds(true, m_iRoundCounter);
            m_bFightActive = false;
        }
    }

    /// <summary>
    /// Each StoryTriggerList pair maps an opponent health threshold (key) to a dialogue id (value).
    /// The first pair in enumeration order whose threshold is reached and whose
    /// dialogue_&lt;id&gt;_started statistic is absent starts that dialogue, records it and returns
    /// true, so one call starts at most one dialogue. Example: pair (50, 3) with the opponent at 40
    /// health starts dialogue 3 once.
    /// </summary>
    private bool CheckStoryTriggers()
    {
        foreach (KeyValuePair<int, int> pair in RootStart.Instance.CurrentLevelData.StoryTriggerList)
        {
            if (this.m_AiPlayerState.CurrentHealth <= pair.Key)
            {
                // A false result from GetStatistic means the dialogue has not been started yet.
                if (this.m_PlayerCharacter != null && !this.m_PlayerCharacter.m_StatisticsTracker.GetStatistic("dialogue_" + pair.Value + "_started", out m_TrackerValue))
                {
                    RootStart.Instance.m_Battle.TriggerInbattleDialogue(pair.Value);
                    m_PlayerCharacter.m_StatisticsTracker.Track("dialogue_" + pair.Value + "_started", 1, false);

                    return true;
                }
            }
        }

        return false;
    }
    /// <summary>
    /// Order matters here. The hand is rebuilt first, the opponent is created before start values
    /// and death handlers are set on it, the grid is built before the starting word is placed, and
    /// fight state and statistics are reset last. An oversized grid throws only after the opponent
    /// and handlers are already in place.
    /// </summary>
    internal void Reinitialize(LevelData levelData)
    {
        this.decreaseMagicCircles = false;
        // Maps the global level difficulty to a rule: EASY gives None, MEDIUM gives Puzzle1, HARD
        // gives Puzzle2, and anything else gives None.
        if (RootStart.Instance.m_CurrentLevelDifficulty == DifficultLevel.EASY)
        {
            this.m_specialRule = SpecialRule.None;
        }
        else if (RootStart.Instance.m_CurrentLevelDifficulty == DifficultLevel.MEDIUM)
        {
            this.m_specialRule = SpecialRule.Puzzle1;
        }
        else if (RootStart.Instance.m_CurrentLevelDifficulty == DifficultLevel.HARD)
        {
            this.m_specialRule = SpecialRule.Puzzle2;
        }
        else
        {
            this.m_specialRule = SpecialRule.None;
        }

        int minLetterCount = 7;
        if (m_specialRule == SpecialRule.Puzzle2)
        {
            minLetterCount = 5;
        }
        // Resets the hand to 5 letters under Puzzle2 and 7 otherwise. The loop then marks every
        // letter for exchange, so the whole hand is replaced.
        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).ResetPlayerLetterCount(minLetterCount);

        foreach (Letter letter in DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).LetterPool)
        {
            letter.SelectLetterForExchange();
        }
        this.m_GameState.ExchangePlayerPoolLetters(false);

        // The size must be set before the grid array is sized and filled below.
        this.sizeX = levelData.m_iSizeX;
        this.sizeY = levelData.m_iSizeY;

        // Must run before the calls below, which use the new opponent, and before the AICharacter
        // cast at the starting-word lookup.
        this.LoadAIPlayer(levelData);

        // Runs after LoadAIPlayer has set the opponent's MaxHealth and MaxEnergy.
        this.m_PlayerState.SetStartValues();
        this.m_AiPlayerState.SetStartValues();

        // The hero outlives the battle; BattleLogic removes this handler when the battle is left.
        m_PlayerState.PlayerDiedChanged += new PlayerDied(this.OnPlayerDied);
        // Either character dying leads to CheckPlayerStats through OnPlayerDied.
        m_AiPlayerState.PlayerDiedChanged += new PlayerDied(this.OnPlayerDied);

        // Example: a 12 × 10 level needs 120 squares, which is compared against MaxSquareNum.
        if (this.sizeX * this.sizeY > MaxSquareNum)
        {
            throw (new ArgumentException("The given stage size requires has too many squares."));
        }
        else
        {
            // A fresh array each time. Its squares come from squarePool and are reinitialised
            // below.
            this.squares = new Square[this.sizeX * this.sizeY];

            // One level line is one row, and each entry is one column at index j + i * sizeX.
            // Levels are expected to cover all sizeX * sizeY entries; any index not reached stays
            // null.
            for (int i = 0; i < levelData.m_LevelLines.Length; i++)
            {
                string[] tmpArr = levelData.m_LevelLines[i];
                // Declared per row and reset only by the default case. So in the same row, a
                // recognised code after an R_ entry keeps that entry's requirement letter.
                string requirementText = string.Empty;

                for (int j = 0; j < tmpArr.Length; j++)
                {
                    SquareAttribute tmpAttr = SquareAttribute.None;
                    // An entry containing R_ carries its required letter as the last character.
                    // Example: R_e gives requirementText e, later upper-cased to E. The entry is
                    // then rewritten to R_ so the switch can match it.
                    if (tmpArr[j].Contains("R_"))
                    {
                        requirementText = tmpArr[j].Substring(tmpArr[j].Length - 1, 1);
                        tmpArr[j] = "R_";
                    }

                    switch (tmpArr[j])
                    {
                        case "MW0":
                            tmpAttr = SquareAttribute.MagicWord0;
                            break;
                        case "MW1":
                            tmpAttr = SquareAttribute.MagicWord1;
                            break;
                        case "MW2":
                            tmpAttr = SquareAttribute.MagicWord2;
                            break;
                        case "MW3":
                            tmpAttr = SquareAttribute.MagicWord3;
                            break;
                        case "MW4":
                            tmpAttr = SquareAttribute.MagicWord4;
                            break;
                        case "MW5":
                            tmpAttr = SquareAttribute.MagicWord5;
                            break;
                        case "MW6":
                            tmpAttr = SquareAttribute.MagicWord6;
                            break;
                        case "MW7":
                            tmpAttr = SquareAttribute.MagicWord7;
                            break;
                        case "MW8":
                            tmpAttr = SquareAttribute.MagicWord8;
                            break;
                        case "MW9":
                            tmpAttr = SquareAttribute.MagicWord9;
                            break;

                        case "ML0":
                            tmpAttr = SquareAttribute.MagicLetter0;
                            break;
                        case "ML1":
                            tmpAttr = SquareAttribute.MagicLetter1;
                            break;
                        case "ML2":
                            tmpAttr = SquareAttribute.MagicLetter2;
                            break;
                        case "ML3":
                            tmpAttr = SquareAttribute.MagicLetter3;
                            break;
                        case "ML4":
                            tmpAttr = SquareAttribute.MagicLetter4;
                            break;
                        case "ML5":
                            tmpAttr = SquareAttribute.MagicLetter5;
                            break;
                        case "ML6":
                            tmpAttr = SquareAttribute.MagicLetter6;
                            break;
                        case "ML7":
                            tmpAttr = SquareAttribute.MagicLetter7;
                            break;
                        case "ML8":
                            tmpAttr = SquareAttribute.MagicLetter8;
                            break;
                        case "ML9":
                            tmpAttr = SquareAttribute.MagicLetter9;
                            break;

                        case "C1":
                            tmpAttr = SquareAttribute.CoinSmall;
                            break;
                        case "C2":
                            tmpAttr = SquareAttribute.CoinMedium;
                            break;
                        case "C3":
                            tmpAttr = SquareAttribute.CoinLarge;
                            break;


                        case "B":
                            tmpAttr = SquareAttribute.Blocked;
                            break;
                        case "I":
                            tmpAttr = SquareAttribute.Invisible;
                            break;
                        case "R_":
                            tmpAttr = SquareAttribute.Requirement;
                            break;
                        default:
                            requirementText = string.Empty;
                            tmpAttr = SquareAttribute.None;
                            break;
                    }

                    // Squares are reused from the end of the pool, and a new one is created only
                    // when the pool is empty.
                    if (squarePool.Count == 0)
                    {
                        squarePool.Add(new Square());
                    }

                    int tmpIdx = j + (i * this.sizeX);

                    squares[tmpIdx] = squarePool[squarePool.Count - 1];
                    squarePool.RemoveAt(squarePool.Count - 1);

                    if (tmpAttr == SquareAttribute.Requirement)
                    {
                        UnityEngine.Debug.Log("set Regletter at letter " + tmpIdx + " to regletter: " + requirementText);
                    }
                    // Every square is assigned a RegLetter, which is the empty string unless a
                    // requirement letter is in force.
                    squares[tmpIdx].RegLetter = requirementText.ToUpper();
                    squares[tmpIdx].Reinitialize(tmpAttr, j, i, tmpIdx);
                }
            }

            Word tmpWord;

            // Picks a random word of exactly m_iStartingWordLength letters from the opponent's
            // commonness range and overwrites levelData.m_strStartingWord with it. An empty range
            // makes the index below throw ArgumentOutOfRangeException.
            List<string> tmpRange = DIContainer.GetDictionaryService().GetWordRange(levelData.m_iStartingWordLength, levelData.m_iStartingWordLength, ((AICharacter)this.m_AiPlayerState).GetCommoness());
            levelData.m_strStartingWord = tmpRange[UnityEngine.Random.Range(0, tmpRange.Count)];


            // Direction 0 gives Right, and any other value gives Down. The start index is X + Y *
            // SizeX; for example X 2, Y 3, SizeX 8 gives 26.
            if (levelData.m_iStartingWordDirection == 0)
            {
                tmpWord = new Word((levelData.m_iStartingWordX + (levelData.m_iStartingWordY * levelData.m_iSizeX)), Directions.Right, levelData.m_strStartingWord, this);

            }
            else
            {
                tmpWord = new Word((levelData.m_iStartingWordX + (levelData.m_iStartingWordY * levelData.m_iSizeX)), Directions.Down, levelData.m_strStartingWord, this);
            }

            // Marks each letter of the starting word as Blocked.
            foreach (Square sqr in tmpWord.Squares)
            {
                sqr.Letter.SetHighlightState(HighlightState.Blocked);
            }

            // WrongWordPlaced keeps the letters on these squares and clears every other square.
            this.m_CurrentWord = tmpWord;

            this.m_bFightActive = true;

            this.m_iRoundCounter = 1;

            if (RootStart.Instance != null)
            {
                this.m_PlayerCharacter = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile);
                m_PlayerCharacter.m_StatisticsTracker.ResetVolatileStatistics();
            }
        }

    }

    /// <summary>
    /// Subscribed to both characters' death events in Reinitialize.
    /// </summary>
    public void OnPlayerDied(object sender, EventArgs args)
    {
        this.CheckPlayerStats();
    }

    /// <summary>
    /// Selects the level's AI settings by m_Difficulty. An unrecognised difficulty logs an error
    /// and returns before a new opponent is created, so m_AiPlayerState keeps its previous value,
    /// which is null on the first load.
    /// </summary>
    private void LoadAIPlayer(LevelData levelData)
    {
        AISettings AiConfig = null;
        if (this.m_Difficulty == DifficultLevel.EASY)
        {
            AiConfig = levelData.EasyAI;
        }
        else if (this.m_Difficulty == DifficultLevel.MEDIUM)
        {
            AiConfig = levelData.MediumAI;
        }
        else if (this.m_Difficulty == DifficultLevel.HARD)
        {
            AiConfig = levelData.HardAI;
        }
        else
        {
            UnityEngine.Debug.LogError("difficulty not set correctly! aborting!");
            return;
        }
        RootStart.Instance.ScreenLog("Init Enemy with " + levelData.Health + " Health and " + levelData.Energy + " Energy");
        // Each load replaces the opponent object, so skills from a previous level are not carried
        // over.
        m_AiPlayerState = new AICharacter(levelData.EnemyName);
        List<int> tmpDifficulty = new List<int>();
        // Builds two parallel lists: a generated copy of each known skill goes into SkillPool, and
        // its difficulty points go into tmpDifficulty. Unknown ids are skipped in both, so index k
        // in one list matches index k in the other. TryGetValue on a key just enumerated finds it.
        foreach (int skillId in levelData.SkillList.Keys)
        {
            int difficultyPoints = 0;
            if (levelData.SkillList.TryGetValue(skillId, out difficultyPoints))
            {
                Skill checkSkill = this.m_GameState.GameLogic.GetSkill(skillId);
                if (checkSkill != null)
                {
                    this.m_AiPlayerState.SkillPool.Add(checkSkill.GenerateSkill());
                    tmpDifficulty.Add(difficultyPoints);
                }
                else
                {
                    UnityEngine.Debug.LogWarning("tried to get skill with id " + skillId + " that doent exist");
                }
            }
        }
        ((AICharacter)this.AiPlayerState).LoadAIConfig(AiConfig, tmpDifficulty, levelData.LetterChangeChance);
        // Only the maxima come from the level here; Reinitialize then calls SetStartValues.
        this.AiPlayerState.MaxHealth = levelData.Health;
        this.AiPlayerState.MaxEnergy = levelData.Energy;
    }


    /// <summary>
    /// Sets the difficulty before Reinitialize so that LoadAIPlayer picks the matching AI settings.
    /// </summary>
    internal void LoadLevelConfig(LevelData levelData, DifficultLevel difficultLevel)
    {
        this.m_Difficulty = difficultLevel;

        this.Reinitialize(levelData);
    }

    /// <summary>
    /// Scores every checked word for whoever owns the turn. Per letter, points are (Damage +
    /// MagicDamage) × letter multiplier, and the word sum is then multiplied by the word
    /// multiplier. Example: a letter with 2 damage on ML3 gives 6, and MW2 elsewhere in the word
    /// doubles the word to 12. Coins and Puzzle1 penalties change health at once, but word damage
    /// and energy are only logged and sent as timing lists.
    /// </summary>
    internal override void CheckWordEffect(WordCollection checkedWords)
    {
        Character turnOwner;
        Character turnOpponent;

        if (this.m_GameState.PlayerTurn)
        {
            turnOwner = this.m_PlayerState;
            turnOpponent = this.m_AiPlayerState;
        }
        else
        {
            turnOwner = this.m_AiPlayerState;
            turnOpponent = this.m_PlayerState;
        }

        // Totals across all words; they are only logged below.
        int damageInflicted = 0;
        int energyGained = 0;

        List<float> damageTimes = new List<float>();
        List<float> energyTimes = new List<float>();
        List<int> damageAnimationAreas = new List<int>();
        List<int> energyAnimationAreas = new List<int>();

        Debug.Log(checkedWords.Count + " Words to calculate");
        foreach (Word currentWord in checkedWords)
        {
            Debug.Log(currentWord.WordString);
        }

        foreach (Word currentWord in checkedWords)
        {
            // Under Puzzle1, on the player's turn, each word of three letters or fewer costs the
            // player 2 health right away. turnOwner is the player in this branch.
            if (m_specialRule == SpecialRule.Puzzle1)
            {
                if (currentWord.Length <= 3 && this.m_GameState.PlayerTurn)
                {
                    turnOwner.CurrentHealth -= SPECIALRULE1_DMG;
                }
            }

            int wordDmg = 0;
            int wordEnergy = 0;

            List<float> wordDamageTimes = new List<float>();
            List<float> wordEnergyTimes = new List<float>();



            List<int> wordDamageAnimationAreas = new List<int>();
            List<int> wordEnergyAnimationAreas = new List<int>();


            // wordScore starts at 1, and 0 is final: once a MagicWord0 or TempMagicWord0 sets it,
            // the multiplier checks below skip every later word circle.
            int wordScore = 1;
            int affectedSquaresCount = 0;
            foreach (Square sqr in currentWord.Squares)
            {
                // Reads the board's own square at the word square's GridIndex, so circles consumed
                // or moved here are gone before later words that cross this square are scored.
                var worldSqr = this.squares[sqr.GridIndex];
                int letterScore = 1;

                if (worldSqr.MagicCircle != SquareAttribute.None)
                {
                    switch (worldSqr.MagicCircle)
                    {
                        case SquareAttribute.None:
                            break;

                        // Letter circles set this letter's multiplier and then move to a random
                        // free square, so a circle counts for only one word.
                        case SquareAttribute.MagicLetter0:
                            letterScore = 0;
                            this.MoveMagicCircleToRandomPosition(worldSqr);
                            break;
                        case SquareAttribute.MagicLetter1:
                            letterScore = 1;
                            this.MoveMagicCircleToRandomPosition(worldSqr);
                            break;
                        case SquareAttribute.MagicLetter2:
                            letterScore = 2;
                            this.MoveMagicCircleToRandomPosition(worldSqr);
                            break;
                        case SquareAttribute.MagicLetter3:
                            letterScore = 3;
                            this.MoveMagicCircleToRandomPosition(worldSqr);
                            break;
                        case SquareAttribute.MagicLetter4:
                            letterScore = 4;
                            this.MoveMagicCircleToRandomPosition(worldSqr);
                            break;
                        case SquareAttribute.MagicLetter5:
                            letterScore = 5;
                            this.MoveMagicCircleToRandomPosition(worldSqr);
                            break;
                        case SquareAttribute.MagicLetter6:
                            letterScore = 6;
                            this.MoveMagicCircleToRandomPosition(worldSqr);
                            break;
                        case SquareAttribute.MagicLetter7:
                            letterScore = 7;
                            this.MoveMagicCircleToRandomPosition(worldSqr);
                            break;
                        case SquareAttribute.MagicLetter8:
                            letterScore = 8;
                            this.MoveMagicCircleToRandomPosition(worldSqr);
                            break;
                        case SquareAttribute.MagicLetter9:
                            letterScore = 9;
                            this.MoveMagicCircleToRandomPosition(worldSqr);
                            break;

                        // A zero word circle cancels all damage and energy of the word, including
                        // multipliers already applied.
                        case SquareAttribute.MagicWord0:
                            wordScore = 0;
                            this.MoveMagicCircleToRandomPosition(worldSqr);
                            break;
                        // A ×1 word circle changes nothing but still moves.
                        case SquareAttribute.MagicWord1:
                            this.MoveMagicCircleToRandomPosition(worldSqr);
                            break;
                        // Word multipliers add up rather than multiply. The first sets the value
                        // from 1 to n, and each later one adds n. Example: MW2 then MW3 gives 2,
                        // then 5.
                        case SquareAttribute.MagicWord2:
                            if (wordScore != 0)
                            {
                                if (wordScore == 1)
                                {
                                    wordScore = 2;
                                }
                                else
                                {
                                    wordScore += 2;
                                }
                            }
                            this.MoveMagicCircleToRandomPosition(worldSqr);
                            break;
                        case SquareAttribute.MagicWord3:
                            if (wordScore != 0)
                            {
                                if (wordScore == 1)
                                {
                                    wordScore = 3;
                                }
                                else
                                {
                                    wordScore += 3;
                                }
                            }
                            this.MoveMagicCircleToRandomPosition(worldSqr);
                            break;
                        case SquareAttribute.MagicWord4:
                            if (wordScore != 0)
                            {
                                if (wordScore == 1)
                                {
                                    wordScore = 4;
                                }
                                else
                                {
                                    wordScore += 4;
                                }
                            }
                            this.MoveMagicCircleToRandomPosition(worldSqr);
                            break;
                        case SquareAttribute.MagicWord5:
                            if (wordScore != 0)
                            {
                                if (wordScore == 1)
                                {
                                    wordScore = 5;
                                }
                                else
                                {
                                    wordScore += 5;
                                }
                            }
                            this.MoveMagicCircleToRandomPosition(worldSqr);
                            break;
                        case SquareAttribute.MagicWord6:
                            if (wordScore != 0)
                            {
                                if (wordScore == 1)
                                {
                                    wordScore = 6;
                                }
                                else
                                {
                                    wordScore += 6;
                                }
                            }
                            this.MoveMagicCircleToRandomPosition(worldSqr);
                            break;
                        case SquareAttribute.MagicWord7:
                            if (wordScore != 0)
                            {
                                if (wordScore == 1)
                                {
                                    wordScore = 7;
                                }
                                else
                                {
                                    wordScore += 7;
                                }
                            }
                            this.MoveMagicCircleToRandomPosition(worldSqr);
                            break;
                        case SquareAttribute.MagicWord8:
                            if (wordScore != 0)
                            {
                                if (wordScore == 1)
                                {
                                    wordScore = 8;
                                }
                                else
                                {
                                    wordScore += 8;
                                }
                            }
                            this.MoveMagicCircleToRandomPosition(worldSqr);
                            break;
                        case SquareAttribute.MagicWord9:
                            if (wordScore != 0)
                            {
                                if (wordScore == 1)
                                {
                                    wordScore = 9;
                                }
                                else
                                {
                                    wordScore += 9;
                                }
                            }
                            this.MoveMagicCircleToRandomPosition(worldSqr);
                            break;

                        // Coins always go to the turn owner, and the circle is removed once
                        // collected.
                        case SquareAttribute.CoinSmall:
                            turnOwner.AddCoins(GetCoinValue(COIN_SIZE_S));


                            worldSqr.SetMagicCircle(SquareAttribute.None);
                            worldSqr.PlayCollectAnim();

                            break;
                        case SquareAttribute.CoinMedium:
                            turnOwner.AddCoins(GetCoinValue(COIN_SIZE_M));


                            worldSqr.SetMagicCircle(SquareAttribute.None);
                            worldSqr.PlayCollectAnim();

                            break;
                        case SquareAttribute.CoinLarge:
                            turnOwner.AddCoins(GetCoinValue(COIN_SIZE_L));


                            worldSqr.SetMagicCircle(SquareAttribute.None);
                            worldSqr.PlayCollectAnim();

                            break;
                        // Dmg coins hit the opponent immediately for COIN_DAMAGE, outside the
                        // word's damage total.
                        case SquareAttribute.DmgCoinSmall:
                            turnOwner.AddCoins(GetCoinValue(COIN_SIZE_S));

                            worldSqr.SetMagicCircle(SquareAttribute.None);
                            worldSqr.PlayCollectAnim();
                            turnOpponent.CurrentHealth -= COIN_DAMAGE;

                            break;
                        case SquareAttribute.DmgCoinMedium:
                            turnOwner.AddCoins(GetCoinValue(COIN_SIZE_M));

                            worldSqr.SetMagicCircle(SquareAttribute.None);
                            worldSqr.PlayCollectAnim();
                            turnOpponent.CurrentHealth -= COIN_DAMAGE;

                            break;
                        case SquareAttribute.DmgCoinLarge:
                            turnOwner.AddCoins(GetCoinValue(COIN_SIZE_L));

                            worldSqr.SetMagicCircle(SquareAttribute.None);
                            worldSqr.PlayCollectAnim();
                            turnOpponent.CurrentHealth -= COIN_DAMAGE;


                            break;
                        // Heal coins heal the turn owner immediately for COIN_HEAL.
                        case SquareAttribute.HealCoinSmall:
                            turnOwner.AddCoins(GetCoinValue(COIN_SIZE_S));

                            worldSqr.SetMagicCircle(SquareAttribute.None);
                            worldSqr.PlayCollectAnim();
                            turnOwner.CurrentHealth += COIN_HEAL;

                            break;
                        case SquareAttribute.HealCoinMedium:
                            turnOwner.AddCoins(GetCoinValue(COIN_SIZE_M));

                            worldSqr.SetMagicCircle(SquareAttribute.None);
                            worldSqr.PlayCollectAnim();
                            turnOwner.CurrentHealth += COIN_HEAL;

                            break;
                        case SquareAttribute.HealCoinLarge:
                            turnOwner.AddCoins(GetCoinValue(COIN_SIZE_L));

                            worldSqr.SetMagicCircle(SquareAttribute.None);
                            worldSqr.PlayCollectAnim();
                            turnOwner.CurrentHealth += COIN_HEAL;

                            break;
                        case SquareAttribute.DmgHealCoinSmall:
                            turnOwner.AddCoins(GetCoinValue(COIN_SIZE_S));

                            worldSqr.SetMagicCircle(SquareAttribute.None);
                            worldSqr.PlayCollectAnim();
                            turnOpponent.CurrentHealth -= COIN_DAMAGE;
                            turnOwner.CurrentHealth += COIN_HEAL;

                            break;
                        case SquareAttribute.DmgHealCoinMedium:
                            turnOwner.AddCoins(GetCoinValue(COIN_SIZE_M));

                            worldSqr.SetMagicCircle(SquareAttribute.None);
                            worldSqr.PlayCollectAnim();
                            turnOpponent.CurrentHealth -= COIN_DAMAGE;
                            turnOwner.CurrentHealth += COIN_HEAL;

                            break;
                        case SquareAttribute.DmgHealCoinLarge:
                            turnOwner.AddCoins(GetCoinValue(COIN_SIZE_L));

                            worldSqr.SetMagicCircle(SquareAttribute.None);
                            worldSqr.PlayCollectAnim();
                            turnOpponent.CurrentHealth -= COIN_DAMAGE;
                            turnOwner.CurrentHealth += COIN_HEAL;

                            break;

                        case SquareAttribute.Blocked:
                            break;
                        case SquareAttribute.Invisible:
                            break;

                        // Temporary letter circles set the multiplier but, unlike the word ones,
                        // stay on their square.
                        case SquareAttribute.TempMagicLetter0:
                            letterScore = 0;
                            break;
                        case SquareAttribute.TempMagicLetter1:
                            letterScore = 1;
                            break;
                        case SquareAttribute.TempMagicLetter2:
                            letterScore = 2;
                            break;
                        case SquareAttribute.TempMagicLetter3:
                            letterScore = 3;
                            break;
                        case SquareAttribute.TempMagicLetter4:
                            letterScore = 4;
                            break;
                        case SquareAttribute.TempMagicLetter5:
                            letterScore = 5;
                            break;
                        case SquareAttribute.TempMagicLetter6:
                            letterScore = 6;
                            break;
                        case SquareAttribute.TempMagicLetter7:
                            letterScore = 7;
                            break;
                        case SquareAttribute.TempMagicLetter8:
                            letterScore = 8;
                            break;
                        case SquareAttribute.TempMagicLetter9:
                            letterScore = 9;
                            break;

                        // This is the zero circle that Trap places. Its removal is announced with
                        // a null target position, and then it is cleared.
                        case SquareAttribute.TempMagicWord0:
                            wordScore = 0;

                            this.OnMagicCircleSpawn(null, worldSqr);
                            worldSqr.SetMagicCircle(SquareAttribute.None);
                            break;
                        // Temporary word circles are cleared after one use rather than moved.
                        case SquareAttribute.TempMagicWord1:
                            worldSqr.SetMagicCircle(SquareAttribute.None);
                            break;
                        case SquareAttribute.TempMagicWord2:
                            if (wordScore != 0)
                            {
                                if (wordScore == 1)
                                {
                                    wordScore = 2;
                                }
                                else
                                {
                                    wordScore += 2;
                                }
                            }
                            worldSqr.SetMagicCircle(SquareAttribute.None);
                            break;
                        case SquareAttribute.TempMagicWord3:
                            if (wordScore != 0)
                            {
                                if (wordScore == 1)
                                {
                                    wordScore = 3;
                                }
                                else
                                {
                                    wordScore += 3;
                                }
                            }
                            worldSqr.SetMagicCircle(SquareAttribute.None);
                            break;
                        case SquareAttribute.TempMagicWord4:
                            if (wordScore != 0)
                            {
                                if (wordScore == 1)
                                {
                                    wordScore = 4;
                                }
                                else
                                {
                                    wordScore += 4;
                                }
                            }
                            worldSqr.SetMagicCircle(SquareAttribute.None);
                            break;
                        case SquareAttribute.TempMagicWord5:
                            if (wordScore != 0)
                            {
                                if (wordScore == 1)
                                {
                                    wordScore = 5;
                                }
                                else
                                {
                                    wordScore += 5;
                                }
                            }
                            worldSqr.SetMagicCircle(SquareAttribute.None);
                            break;
                        case SquareAttribute.TempMagicWord6:
                            if (wordScore != 0)
                            {
                                if (wordScore == 1)
                                {
                                    wordScore = 6;
                                }
                                else
                                {
                                    wordScore += 6;
                                }
                            }
                            worldSqr.SetMagicCircle(SquareAttribute.None);
                            break;
                        case SquareAttribute.TempMagicWord7:
                            if (wordScore != 0)
                            {
                                if (wordScore == 1)
                                {
                                    wordScore = 7;
                                }
                                else
                                {
                                    wordScore += 7;
                                }
                            }
                            worldSqr.SetMagicCircle(SquareAttribute.None);
                            break;
                        case SquareAttribute.TempMagicWord8:
                            if (wordScore != 0)
                            {
                                if (wordScore == 1)
                                {
                                    wordScore = 8;
                                }
                                else
                                {
                                    wordScore += 8;
                                }
                            }
                            worldSqr.SetMagicCircle(SquareAttribute.None);
                            break;
                        case SquareAttribute.TempMagicWord9:
                            if (wordScore != 0)
                            {
                                if (wordScore == 1)
                                {
                                    wordScore = 9;
                                }
                                else
                                {
                                    wordScore += 9;
                                }
                            }
                            worldSqr.SetMagicCircle(SquareAttribute.None);
                            break;

                        default:
                            break;
                    }
                }
                // Every square of a checked word must hold a letter, because Letter is
                // dereferenced here.
                wordDmg += (worldSqr.Letter.Damage + worldSqr.Letter.MagicDamage) * letterScore;
                wordEnergy += (worldSqr.Letter.Energy + worldSqr.Letter.MagicEnergy) * letterScore;


                // Each point of damage or energy adds one 0.25 entry and then letterScore − 1
                // entries of 0.1. So a letter adds points × letterScore entries, matching its
                // share of wordDmg. A multiplier of 0 adds nothing.
                if (letterScore > 0)
                {
                    for (int i = 0; i < worldSqr.Letter.Damage + worldSqr.Letter.MagicDamage; i++)
                    {
                        wordDamageTimes.Add(0.25f);
                        wordDamageAnimationAreas.Add(worldSqr.GridIndex);

                        for (int j = 1; j < letterScore; j++)
                        {
                            wordDamageTimes.Add(0.1f);
                            wordDamageAnimationAreas.Add(worldSqr.GridIndex);
                        }
                    }
                    for (int i = 0; i < worldSqr.Letter.Energy + worldSqr.Letter.MagicEnergy; i++)
                    {
                        wordEnergyTimes.Add(0.25f);
                        wordEnergyAnimationAreas.Add(worldSqr.GridIndex);
                        for (int j = 1; j < letterScore; j++)
                        {
                            wordEnergyTimes.Add(0.1f);
                            wordEnergyAnimationAreas.Add(worldSqr.GridIndex);
                        }
                    }
                }
                affectedSquaresCount++;
            }
            // The word multiplier is applied after the letter sum.
            wordEnergy *= wordScore;
            wordDmg *= wordScore;
            // Clearing keeps the timing lists consistent with a zero-scored word.
            if (wordScore == 0)
            {
                wordEnergyTimes.Clear();
                wordDamageTimes.Clear();
                wordEnergyAnimationAreas.Clear();
                wordDamageAnimationAreas.Clear();
            }
            else if (wordScore > 1)
            {
                // The count is captured before the loop because the loop appends to the list it
                // reads. Each entry gains wordScore − 1 copies at the end. Example: [a, b] with ×3
                // becomes [a, b, a, a, b, b]. After this, each list's length equals wordEnergy or
                // wordDmg.
                int energyTimeCount = wordEnergyTimes.Count;
                for (int i = 0; i < energyTimeCount; i++)
                {
                    for (int j = 1; j < wordScore; j++)
                    {
                        wordEnergyTimes.Add(wordEnergyTimes[i]);
                        wordEnergyAnimationAreas.Add(wordEnergyAnimationAreas[i]);
                    }
                }
                // The same variable is reused for the damage list.
                energyTimeCount = wordDamageTimes.Count;
                for (int i = 0; i < energyTimeCount; i++)
                {
                    for (int j = 1; j < wordScore; j++)
                    {
                        wordDamageTimes.Add(wordDamageTimes[i]);
                        wordDamageAnimationAreas.Add(wordDamageAnimationAreas[i]);
                    }
                }
            }
            damageInflicted += wordDmg;
            energyGained += wordEnergy;

            damageTimes.AddRange(wordDamageTimes);
            energyTimes.AddRange(wordEnergyTimes);

            damageAnimationAreas.AddRange(wordDamageAnimationAreas);
            energyAnimationAreas.AddRange(wordEnergyAnimationAreas);
            
        }




        // The totals are not subtracted from or added to anyone's stats here. Listeners receive
        // them as the lengths of damageTimes and energyTimes.
        RootStart.Instance.ScreenLog("deal damage:   " + damageInflicted);
        RootStart.Instance.ScreenLog("gain energy:   " + energyGained);

        if (this.SendTurnStepChanged != null)
            this.SendTurnStepChanged(new TurnStepChanged(TurnStep.WordEffect, damageTimes, energyTimes, damageAnimationAreas, energyAnimationAreas,0));
    }

    /// <summary>
    /// Maps a coin size key to coins: 1 gives 10, 2 gives 25 and 3 gives 100. Any other key gives
    /// 0.
    /// </summary>
    private int GetCoinValue(int value)
    {
        int returnValue = 0;

        switch (value)
        {
            case COIN_SIZE_S:
                returnValue = 10;
                break;
            case COIN_SIZE_M:
                returnValue = 25;
                break;
            case COIN_SIZE_L:
                returnValue = 100;
                break;
            default:
                break;
        }

        return returnValue;
    }

    /// <summary>
    /// Tries up to 1000 random squares for one with no circle and no letter. Blocked and Invisible
    /// squares are excluded because their attribute is not None. If the search gives up, an error
    /// is logged and the circle stays where it was.
    /// </summary>
    private void MoveMagicCircleToRandomPosition(Square sqr)
    {
        Debug.Log("move circle random with " + sqr.MagicCircle);
        int counter = 0;
        Square randomSqr = null;

        do
        {
            randomSqr = this.squares[UnityEngine.Random.Range(0, this.squares.Length)];
            counter++;
        }
        while (counter < 1000 && (randomSqr.MagicCircle != SquareAttribute.None || randomSqr.Letter != null));


        if (counter >= 1000)
        {
            Debug.LogError("sec counter < 1000");
            return;
        }
        else
        {
            Debug.Log("Set MAgic circle " + sqr.MagicCircle + "  to square " + randomSqr.RowIndex + "/" + randomSqr.ColumnIndex + " with old circle : " + randomSqr.MagicCircle);
            // The event is raised before either square changes, so handlers that run during the
            // call still see the circle on the old square.
            this.OnMagicCircleSpawn(randomSqr, sqr);


            randomSqr.SetMagicCircle(sqr.MagicCircle);

            sqr.SetMagicCircle(SquareAttribute.None);
        }

    }


    /// <summary>
    /// Clears the letter of every square that does not belong to m_CurrentWord, which Reinitialize
    /// sets to the starting word.
    /// </summary>
    internal override void WrongWordPlaced()
    {
        foreach (Square sqr in this.squares)
        {
            if (!this.m_CurrentWord.Squares.Contains(sqr))
            {
                sqr.SetLetter(null);
            }
        }
    }

    /// <summary>
    /// A spell is usable when its cooldown is 0 or less and its cost does not exceed current
    /// energy. Example: cost 5 with 5 energy is allowed.
    /// </summary>
    public bool CheckIfSpellIsAvaible(Character activePlayer, Skill spell)
    {
        if (spell.ActualCooldown > 0)
        {
            return false;
        }
        if (spell.Cost > activePlayer.CurrentEnergy)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The skill comes from the profile's skill list by position.
    /// </summary>
    public bool UsePlayerSpell(int index)
    {
        return UseSpell(true, DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).GetSkill(index));
    }

    /// <summary>
    /// Consumables are cast with the template skill from GameLogic by id, not a generated copy.
    /// </summary>
    internal bool UsePlayerConsumableItem(int itemId)
    {
        return UseSpell(true, this.m_GameState.GameLogic.GetSkill(itemId));
    }

    public void SendAIWordPlaced(Word w)
    {
        this.AIPlacedWord(this, new AIPlacedWordEventArgs(w));
    }

    /// <summary>
    /// Only checks availability and raises SpellCasted; no energy is spent and no cooldown starts
    /// until UseSpellEffects runs. The result is true even when no one listens to SpellCasted.
    /// </summary>
    public bool UseSpell(bool isPlayer, Skill spell)
    {
        Character turnInstigator = this.m_PlayerState;
        Character turnTarget = this.m_AiPlayerState;

        if (isPlayer == false)
        {
            turnInstigator = this.m_AiPlayerState;
            turnTarget = this.m_PlayerState;
        }

        if (!CheckIfSpellIsAvaible(turnInstigator, spell))
        {
            Debug.Log("Spell is not active");
            return false;
        }

        // The skill's Index selects its effect.
        SkillEffectEnum bCase = (SkillEffectEnum)spell.Index;

        switch (bCase)
        {
            case SkillEffectEnum.SplitPersonality_1:
            case SkillEffectEnum.SplitPersonality_2:
            case SkillEffectEnum.SplitPersonality:
                // Split Personality is refused unless health stays above its cost. Example: Value1
                // 10 with 10 health is refused.
                if (turnInstigator.CurrentHealth <= spell.Value1)
                    return false;
                break;
            default:
                break;
        }



        if (this.SpellCasted != null)
        {
            this.SpellCasted(new SpellCastedEventArgs(isPlayer, spell));
        }

        return true;
    }

    /// <summary>
    /// Pays the cost and starts the cooldown first, then applies the effect chosen by spell.Index,
    /// collecting changed squares for TriggerSpellEffects. It does not repeat the availability
    /// check and returns true for every index. The human side is fetched from the player service
    /// here.
    /// </summary>
    public bool UseSpellEffects(bool isPlayer, Skill spell)
    {
        Debug.Log("Use Spell Effects for spell " + spell.Name + " as Player: " + isPlayer);
        Character turnInstigator = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile);
        Character turnTarget = this.m_AiPlayerState;

        if (isPlayer == false)
        {
            turnInstigator = this.m_AiPlayerState;
            turnTarget = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile);
        }


        turnInstigator.CurrentEnergy -= spell.Cost;
        spell.SetCooldownForSkillActivation();

        List<Square> squareList = new List<Square>();

        if(isPlayer)
        {
            RootStart.Instance.ScreenLog("Player cast Spell " + spell.Name);
        }
        else
        {
            RootStart.Instance.ScreenLog("AI cast Spell " + spell.Name);
        }

        SkillEffectEnum effect = (SkillEffectEnum)spell.Index;
        switch (effect)
        {
            // Deals Value1 damage and places up to Value2 small coins. Fewer coins appear when
            // GetRandomEmptySquare gives up.
            case SkillEffectEnum.Raid:
                turnTarget.CurrentHealth -= spell.Value1;
                for (int i = 0; i < spell.Value2; i++)
                {
                    Square sq = GetRandomEmptySquare();
                    if (sq != null)
                    {
                        squareList.Add(sq);
                        sq.SetMagicCircle(SquareAttribute.CoinSmall);
                    }
                }
                break;
            case SkillEffectEnum.Greed:
                // The heal amount comes from skill 101's Value1, not from the spell being cast.
                COIN_HEAL = this.m_GameState.GameLogic.GetSkill(101).Value1;

                // Plain and Dmg coins gain the Heal part. NextPlayerTurn reverts them at the next
                // turn change.
                foreach (Square s in squares)
                {
                    if (s.MagicCircle == SquareAttribute.CoinSmall)
                    {
                        s.SetMagicCircle(SquareAttribute.HealCoinSmall);
                    }
                    else if (s.MagicCircle == SquareAttribute.CoinMedium)
                    {
                        s.SetMagicCircle(SquareAttribute.HealCoinMedium);
                    }
                    else if (s.MagicCircle == SquareAttribute.CoinLarge)
                    {
                        s.SetMagicCircle(SquareAttribute.HealCoinLarge);
                    }
                    else if (s.MagicCircle == SquareAttribute.DmgCoinSmall)
                    {
                        s.SetMagicCircle(SquareAttribute.DmgHealCoinSmall);
                    }
                    else if (s.MagicCircle == SquareAttribute.DmgCoinMedium)
                    {
                        s.SetMagicCircle(SquareAttribute.DmgHealCoinMedium);
                    }
                    else if (s.MagicCircle == SquareAttribute.DmgCoinLarge)
                    {
                        s.SetMagicCircle(SquareAttribute.DmgHealCoinLarge);
                    }


                }
                break;
            case SkillEffectEnum.Lionheart:
                // Collects hand positions of letters without magic power, then picks up to Value1
                // of them at random. Removing each pick from the list keeps the picks distinct.
                List<int> listOfNoMagicCircleLetters = new List<int>();
                Debug.Log("active Player has " + turnInstigator.LetterPool.Count + " Letters");
                for (int i = 0; i < turnInstigator.LetterPool.Count; i++)
                {
                    if (!turnInstigator.LetterPool[i].HasMagicPower())
                    {
                        listOfNoMagicCircleLetters.Add(i);
                    }
                }

                Debug.Log("active Player has " + turnInstigator.LetterPool.Count + " Letters that are quallified for lionheart");

                for (int i = 0; i < spell.Value1; i++)
                {
                    if (listOfNoMagicCircleLetters.Count == 0)
                        break;

                    int index = UnityEngine.Random.Range(0, listOfNoMagicCircleLetters.Count);

                    Letter l = turnInstigator.LetterPool[listOfNoMagicCircleLetters[index]];

                    Debug.Log("Add magic to Letter " + l.Character + " with index " + listOfNoMagicCircleLetters[index]);
                    listOfNoMagicCircleLetters.RemoveAt(index);
                    l.SetMagicAttributes(2, 0);

                    l.PlayLionheartAnimation();
                }
                break;
            case SkillEffectEnum.Trap:
                // Places up to Value1 zero word circles; a word scored over one of them is worth
                // nothing.
                for (int i = 0; i < spell.Value1; i++)
                {
                    Square sq = GetRandomEmptySquare();
                    if (sq != null)
                    {
                        squareList.Add(sq);
                        sq.SetMagicCircle(SquareAttribute.TempMagicWord0);
                    }
                }
                break;
            case SkillEffectEnum.MidasTouch:
                // The damage amount comes from skill 104's Value1, not from the spell being cast.
                COIN_DAMAGE = this.m_GameState.GameLogic.GetSkill(104).Value1;

                foreach (Square s in squares)
                {
                    if (s.MagicCircle == SquareAttribute.CoinSmall)
                    {
                        s.SetMagicCircle(SquareAttribute.DmgCoinSmall);
                    }
                    else if (s.MagicCircle == SquareAttribute.CoinMedium)
                    {
                        s.SetMagicCircle(SquareAttribute.DmgCoinMedium);
                    }
                    else if (s.MagicCircle == SquareAttribute.CoinLarge)
                    {
                        s.SetMagicCircle(SquareAttribute.DmgCoinLarge);
                    }
                    else if (s.MagicCircle == SquareAttribute.HealCoinSmall)
                    {
                        s.SetMagicCircle(SquareAttribute.DmgHealCoinSmall);
                    }
                    else if (s.MagicCircle == SquareAttribute.HealCoinMedium)
                    {
                        s.SetMagicCircle(SquareAttribute.DmgHealCoinMedium);
                    }
                    else if (s.MagicCircle == SquareAttribute.HealCoinLarge)
                    {
                        s.SetMagicCircle(SquareAttribute.DmgHealCoinLarge);
                    }


                }
                break;
            case SkillEffectEnum.Joker:
                // Only affects an AI target, that is, when the player casts it.
                if (turnTarget is AICharacter)
                {
                    ((AICharacter)turnTarget).TempMaxWordLength = spell.Value1;
                    ((AICharacter)turnTarget).TempPassChance = spell.Value2;
                }
                break;
            case SkillEffectEnum.VowelWeaver:
                // Rerolls a random character until it is A, E, I, O or U, blocks the letter and
                // puts it on a random free square. If no free square is found, the letter is
                // dropped.
                for (int i = 0; i < spell.Value1; i++)
                {
                    Letter l = new Letter();
                    do
                    {
                        l.SetCharacter(LetterHelper.GetRandomCharacter());
                        LetterHelper.ReinitializeLetter(l);
                    } while (l.Character != 'A' && l.Character != 'E' && l.Character != 'I' && l.Character != 'O' && l.Character != 'U');
                    Square sq = GetRandomEmptySquare();
                    l.SetHighlightState(HighlightState.Blocked);

                    if (sq != null)
                    {
                        sq.SetLetter(l);
                    }
                }
                break;
            case SkillEffectEnum.RoyalDance:
                // Draws random hand letters up to 1000 times looking for one without magic power.
                // If every draw has magic, the last drawn letter is used anyway. The hand is
                // m_PlayerState's, whoever casts.
                for (int i = 0; i < spell.Value1; i++)
                {
                    Letter l = null;
                    int deadlockCounter = 0;
                    do
                    {
                        deadlockCounter++;
                        l = GetRandomPlayerLetter();
                    } while (l.HasMagicPower() && deadlockCounter < 1000);
                    l.SetMagicAttributes(1, 1);
                }
                break;
            case SkillEffectEnum.CobraDance:
                // Damage is the number of letters on the board times Value1. Example: 9 letters
                // with Value1 2 gives 18.
                int counter = 0;

                foreach (Square s in squares)
                {
                    if (s.Letter != null)
                        counter++;
                }

                turnTarget.CurrentHealth -= counter * spell.Value1;
                break;
            case SkillEffectEnum.ConsonantWeaver:
                // The reverse of VowelWeaver: it rerolls until the character is not one of the
                // five vowels.
                for (int i = 0; i < spell.Value1; i++)
                {
                    Letter l = new Letter();
                    do
                    {
                        l.SetCharacter(LetterHelper.GetRandomCharacter());
                        LetterHelper.ReinitializeLetter(l);
                    } while (l.Character == 'A' || l.Character == 'E' || l.Character == 'I' || l.Character == 'O' || l.Character == 'U');
                    Square sq = GetRandomEmptySquare();
                    if (sq != null)
                    {
                        l.SetHighlightState(HighlightState.Blocked);
                        sq.SetLetter(l);
                    }
                }
                break;
            case SkillEffectEnum.SoothingSong:
                // Healing is the number of letters on the board times Value1.
                int boardCount = 0;
                foreach (Square s in squares)
                {
                    if (s.Letter != null)
                        boardCount++;
                }

                turnInstigator.CurrentHealth += boardCount * spell.Value1;
                break;
            case SkillEffectEnum.Lullaby:
                break;
            case SkillEffectEnum.MagicZone:
                // Places up to Value1 ×3 letter circles. These squares are not added to
                // squareList.
                for (int i = 0; i < spell.Value1; i++)
                {
                    Square sq = GetRandomEmptySquare();
                    if (sq != null)
                        sq.SetMagicCircle(SquareAttribute.MagicLetter3);
                }
                break;
            case SkillEffectEnum.MagicMaelstrom:
                // Lifts every circle whose name contains MagicWord or MagicLetter (temporary ones
                // included) and re-places each on a random free square. The squares just freed are
                // candidates too. A circle is lost if no free square is found.
                List<SquareAttribute> attributes = new List<SquareAttribute>();
                foreach (Square s in squares)
                {
                    if (s.MagicCircle.ToString().Contains("MagicWord") || s.MagicCircle.ToString().Contains("MagicLetter"))
                    {
                        attributes.Add(s.MagicCircle);
                        s.SetMagicCircle(SquareAttribute.None);
                    }
                }

                foreach (SquareAttribute attrib in attributes)
                {
                    Square sq = GetRandomEmptySquare();
                    if (sq != null)
                        sq.SetMagicCircle(attrib);
                }
                break;
            case SkillEffectEnum.Meditate:
                // Works like RoyalDance, but gives magic attributes (0, 2).
                for (int i = 0; i < spell.Value1; i++)
                {
                    Letter l = null;
                    int deadlockCounter = 0;
                    do
                    {
                        deadlockCounter++;
                        l = GetRandomPlayerLetter();
                    } while (l.HasMagicPower() && deadlockCounter < 1000);
                    l.SetMagicAttributes(0, 2);
                }
                break;
            case SkillEffectEnum.Incantation:
            case SkillEffectEnum.MagicFountain:
            case SkillEffectEnum.Incantation_1:
                // Places up to Value1 ×2 word circles.
                for (int i = 0; i < spell.Value1; i++)
                {
                    Square sq = GetRandomEmptySquare();
                    if (sq != null)
                    {
                        squareList.Add(sq);
                        sq.SetMagicCircle(SquareAttribute.MagicWord2);
                    }
                }
                break;
            case SkillEffectEnum.Powerboost:
                break;
            case SkillEffectEnum.PowerVortex:
                break;
            case SkillEffectEnum.ExchangeLetters:
                // Marks the caster's whole hand for exchange and runs the same exchange call as
                // Reinitialize.
                Debug.Log(turnInstigator.LetterPool.Count + " letter in player letter pool");
                foreach (Letter l in turnInstigator.LetterPool)
                {

                    l.SelectLetterForExchange();
                }
                this.m_GameState.ExchangePlayerPoolLetters(false);
                break;
            case SkillEffectEnum.Regenerate:
            case SkillEffectEnum.Meditation:
            case SkillEffectEnum.HolyLight:
            case SkillEffectEnum.HealingPotion_S:
            case SkillEffectEnum.HealingPotion_M:
            case SkillEffectEnum.HealingPotion_L:
            case SkillEffectEnum.Regenerate_1:
            case SkillEffectEnum.Regenerate_2:
                // Heals the caster by Value1.
                turnInstigator.CurrentHealth += spell.Value1;
                break;
            case SkillEffectEnum.EnergyPotion_S:
            case SkillEffectEnum.EnergyPotion_M:
            case SkillEffectEnum.EnergyPotion_L:
                turnInstigator.CurrentEnergy += spell.Value1;
                break;
            case SkillEffectEnum.DemonicFury:
            case SkillEffectEnum.Chaaarge:
            case SkillEffectEnum.TailLash:
            case SkillEffectEnum.FireAura:
            case SkillEffectEnum.Firestorm:
            case SkillEffectEnum.Drown:
            case SkillEffectEnum.Judgement:
            case SkillEffectEnum.OrangeSquib:
            case SkillEffectEnum.OrangeGranade:
            case SkillEffectEnum.OrangeBomb:
            case SkillEffectEnum.DemonicFury_1:
            case SkillEffectEnum.DemonicFury_2:
            case SkillEffectEnum.TailLash_1:
            case SkillEffectEnum.TailLash_2:
            case SkillEffectEnum.FireAura_1:
            case SkillEffectEnum.FireAura_2:
            case SkillEffectEnum.Firestorm_1:
            case SkillEffectEnum.Firestorm_2:
                // Damages the target by Value1.
                turnTarget.CurrentHealth -= spell.Value1;
                break;
            case SkillEffectEnum.Bravado:
            case SkillEffectEnum.Bravado_1:
                // Drains Value1 energy from the target and gives the caster Value2 energy.
                turnInstigator.CurrentEnergy += spell.Value2;
                turnTarget.CurrentEnergy -= spell.Value1;
                break;
            case SkillEffectEnum.Roar:
                // Drains Value1 energy from the target and heals the caster by Value2.
                turnInstigator.CurrentHealth += spell.Value2;
                turnTarget.CurrentEnergy -= spell.Value1;
                break;
            case SkillEffectEnum.Devour:
            case SkillEffectEnum.Devour_1:
            case SkillEffectEnum.Devour_2:
                // Damages the target by Value1 and heals the caster by Value2.
                turnTarget.CurrentHealth -= spell.Value1;
                turnInstigator.CurrentHealth += spell.Value2;
                break;
            case SkillEffectEnum.SplitPersonality:
            case SkillEffectEnum.SplitPersonality_1:
            case SkillEffectEnum.SplitPersonality_2:
                // Trades Value1 of the caster's health for Value2 energy. UseSpell has already
                // ensured health exceeds Value1.
                turnInstigator.CurrentHealth -= spell.Value1;
                turnInstigator.CurrentEnergy += spell.Value2; ;
                break;
            case SkillEffectEnum.Elixir:
                // Value1 is added to both energy and health.
                turnInstigator.CurrentEnergy += spell.Value1;
                turnInstigator.CurrentHealth += spell.Value1;
                break;
            case SkillEffectEnum.Rattle_S:
            case SkillEffectEnum.Rattle_L:
                turnTarget.CurrentEnergy -= spell.Value1;
                break;
            case SkillEffectEnum.FortuneCookie:
                int efccounter = 0;
                int letterIndex;
                do
                {
                    // Draws up to 100 random hand positions, stopping at the first letter that is
                    // not already '?'. After 100 misses the last position is used.
                    letterIndex = UnityEngine.Random.Range(0, m_PlayerState.LetterPool.Count);
                    efccounter++;
                } while (efccounter < 100 && DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).LetterPool[letterIndex].Character == '?');


                // Range(0, 5) gives 0 to 4, so the first two letter attributes always sum to 4.
                // Example: 3 gives (3, 1, 0).
                int other = UnityEngine.Random.Range(0, 5);
                DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).LetterPool[letterIndex].SetCharacter('?');
                DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).LetterPool[letterIndex].SetLetterAttributes(other, 4 - other, 0);

                break;
            case SkillEffectEnum.MidasPotion:
                // Places up to Value1 large coins, then up to Value2 medium coins.
                for (int i = 0; i < spell.Value1; i++)
                {
                    Square sq = GetRandomEmptySquare();
                    if (sq != null)
                    {
                        squareList.Add(sq);
                        sq.SetMagicCircle(SquareAttribute.CoinLarge);
                    }
                }
                for (int i = 0; i < spell.Value2; i++)
                {
                    Square sq = GetRandomEmptySquare();
                    if (sq != null)
                    {
                        squareList.Add(sq);
                        sq.SetMagicCircle(SquareAttribute.CoinMedium);
                    }
                }
                break;
            case SkillEffectEnum.SuperPotion:
                Debug.LogError("No Special rule implemented so no disabling");
                break;
            case SkillEffectEnum.Riddle:
            case SkillEffectEnum.Riddle_1:
                // Deals Value2 damage, then turns up to Value1 free squares into requirement
                // squares with a random letter and registers each with the Battle component by
                // grid index.
                turnTarget.CurrentHealth -= spell.Value2;
                for (int i = 0; i < spell.Value1; i++)
                {
                    Square sq = GetRandomEmptySquare();
                    if (sq != null)
                    {
                        sq.SetMagicCircle(SquareAttribute.Requirement);
                        sq.RegLetter = LetterHelper.GetRandomCharacter().ToString();
                        InfrastructureComponentContainer.Get<Battle>().AddRequirementSquareWithIndex(sq.GridIndex);
                    }
                }
                break;
            case SkillEffectEnum.Trickery:
            case SkillEffectEnum.Trickery_1:
            case SkillEffectEnum.Trickery_2:
                // Unlike MidasTouch, the coin damage comes from this spell's own Value2.
                COIN_DAMAGE = spell.Value2;

                foreach (Square s in squares)
                {
                    if (s.MagicCircle == SquareAttribute.CoinSmall)
                    {
                        s.SetMagicCircle(SquareAttribute.DmgCoinSmall);
                    }
                    else if (s.MagicCircle == SquareAttribute.CoinMedium)
                    {
                        s.SetMagicCircle(SquareAttribute.DmgCoinMedium);
                    }
                    else if (s.MagicCircle == SquareAttribute.CoinLarge)
                    {
                        s.SetMagicCircle(SquareAttribute.DmgCoinLarge);
                    }
                    else if (s.MagicCircle == SquareAttribute.HealCoinLarge)
                    {
                        s.SetMagicCircle(SquareAttribute.DmgHealCoinLarge);
                    }
                    else if (s.MagicCircle == SquareAttribute.HealCoinMedium)
                    {
                        s.SetMagicCircle(SquareAttribute.DmgHealCoinMedium);
                    }
                    else if (s.MagicCircle == SquareAttribute.HealCoinSmall)
                    {
                        s.SetMagicCircle(SquareAttribute.DmgHealCoinSmall);
                    }
                }


                // After converting the existing coins, it adds up to Value1 new small Dmg coins.
                for (int i = 0; i < spell.Value1; i++)
                {
                    Square sq = GetRandomEmptySquare();
                    if (sq != null)
                    {
                        squareList.Add(sq);
                        sq.SetMagicCircle(SquareAttribute.DmgCoinSmall);
                    }
                }
                break;
            case SkillEffectEnum.Shatter1:
            case SkillEffectEnum.Shatter2:
                // Deals Value2 damage and opens up to Value1 blocked squares. An opened square is
                // no longer Blocked, so it cannot be picked twice.
                turnTarget.CurrentHealth -= spell.Value2;
                for (int i = 0; i < spell.Value1; i++)
                {
                    Square sq = GetRandomSpecialSquare(SquareAttribute.Blocked);
                    if (sq != null)
                    {
                        squareList.Add(sq);
                        sq.SetMagicCircle(SquareAttribute.None);
                    }
                }
                break;
            case SkillEffectEnum.Storm:
            case SkillEffectEnum.Storm_1:
            case SkillEffectEnum.Storm_2:
                // Only base Energy counts, not MagicEnergy. Example: board letters with energy 1,
                // 2 and 0 and Value1 2 give 6 damage.
                int wordEnergy = 0;

                foreach (Square sqr in this.Squares)
                {
                    if (sqr.Letter != null)
                    {
                        wordEnergy += sqr.Letter.Energy;
                    }
                }
                turnTarget.CurrentHealth -= wordEnergy * spell.Value1;
                break;
            case SkillEffectEnum.Exorcism:
            case SkillEffectEnum.Tsunami:
            case SkillEffectEnum.Exorcism_1:
                // Deals Value2 damage, then removes up to Value1 distinct random circles whose
                // names contain Magic, temporary ones included.
                turnTarget.CurrentHealth -= spell.Value2;


                List<Square> possibleSq = new List<Square>();

                foreach (Square s in this.Squares)
                {
                    if (s.MagicCircle.ToString().Contains("Magic"))
                    {
                        possibleSq.Add(s);
                    }
                }

                System.Random r = new System.Random();

                for (int i = 0; i < spell.Value1; i++)
                {
                    if (possibleSq.Count > 0)
                    {
                        int ran = r.Next(0, possibleSq.Count);

                        squareList.Add(possibleSq[ran]);

                        possibleSq[ran].SetMagicCircle(SquareAttribute.None);
                        possibleSq.RemoveAt(ran);
                    }
                }
                break;
            case SkillEffectEnum.Ritual:
                // Raises every Magic circle by one enum value. The flag makes the next
                // NextPlayerTurn lower them again.
                this.decreaseMagicCircles = true;
                foreach (Square s in this.Squares)
                {
                    if (s.MagicCircle.ToString().Contains("Magic"))
                    {
                        squareList.Add(s);
                        s.SetMagicCircle((SquareAttribute)((int)s.MagicCircle + 1));
                    }
                }
                break;
            case SkillEffectEnum.Paralyze:
                Debug.Log("Remove " + spell.Value1 + " LEtters");
                // Only when the AI casts does it play the paralyse animation on the target's first
                // hand letter, once per Value1. Nothing else changes here.
                for (int i = 0; i < spell.Value1; i++)
                {
                    if (!isPlayer)
                    {
                        turnTarget.LetterPool[0].PlayParalyzeAnimation();
                    }
                }
                break;
            default:

                // Unlisted indexes only log, but their cost and cooldown were already applied
                // above.
                Debug.Log("use of spell: " + spell.Name + " with index " + spell.Index);
                break;
        }


        // Listeners receive the squares changed by Raid, Trap, Incantation, MidasPotion,
        // Trickery's new coins, Shatter, Exorcism and Ritual. Other spells send an empty list.
        OnTriggerSpellEffects(spell, squareList, isPlayer);




        return true;
    }

    /// <summary>
    /// Draws uniformly from m_PlayerState's hand, whichever side is casting.
    /// </summary>
    private Letter GetRandomPlayerLetter()
    {
        return this.m_PlayerState.LetterPool[UnityEngine.Random.Range(0, this.m_PlayerState.LetterPool.Count)];
    }

    /// <summary>
    /// Makes up to 1000 random draws, with repeats possible, for a square with no letter and no
    /// circle. It returns null after 1000 misses even if such a square exists, and callers skip
    /// their placement in that case.
    /// </summary>
    private Square GetRandomEmptySquare()
    {
        int counter = 0;
        do
        {
            int index = UnityEngine.Random.Range(0, this.squares.Length);
            if (this.squares[index].Letter == null && this.squares[index].MagicCircle == SquareAttribute.None)
            {
                return this.squares[index];
            }
            counter++;
        } while (counter < 1000);

        return null;
    }

    /// <summary>
    /// Collects squares whose circle exactly matches attrib and returns one uniformly at random, or
    /// null when none match.
    /// </summary>
    private Square GetRandomSpecialSquare(SquareAttribute attrib)
    {
        List<Square> sqrList = new List<Square>();

        foreach (Square s in this.Squares)
        {
            if (s.MagicCircle == attrib)
                sqrList.Add(s);
        }

        if (sqrList.Count == 0)
            return null;
        else
        {
            System.Random r = new System.Random();
            return sqrList[r.Next(0, sqrList.Count)];
        }
    }

    /// <summary>
    /// newPos is null when a Trap circle is consumed rather than moved.
    /// </summary>
    public void OnMagicCircleSpawn(Square newPos, Square oldPos)
    {
        if (MagicCircleSpawn != null)
            MagicCircleSpawn(this, new MagicCircleSpawnEventArgs(newPos, oldPos));
    }

    public void OnTriggerSpellEffects(Skill s, List<Square> squareList, bool isPlayer)
    {
        if (this.TriggerSpellEffects != null)
            this.TriggerSpellEffects(this, new TriggerSpellEffectsEventArgs(s, squareList, isPlayer));
    }
}
