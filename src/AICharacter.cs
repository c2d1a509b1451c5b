/*
 * Computer-controlled opponent that, each turn, swaps its letters, casts a skill, or places a word
 * that crosses or extends the board's current word. DecideMove sometimes tries to lengthen the
 * current word in place. Otherwise it rates the line through each letter of that word with
 * CalculateWordLines and picks one line by weighted chance. ProccessLine then fetches dictionary
 * words holding that letter, CheckPossibleWords fits them onto the board, CalculateWordPower
 * weights them and ChooseWord draws one. Every word passes the same placement check before
 * SendAIWordPlaced. TempPassChance and TempMaxWordLength are one-shot overrides, and LoadAIConfig
 * must run before any decision.
 */
using UnityEngine;
using System.Collections.Generic;
using Bellanor.WordWizards.GameLogic.Collections;
using Bellanor.WordWizards.GameLogic;
using Bellanor.WordWizards.GameLogic.AI;

/// <summary>
/// Character controlled by artificial intelligence
/// </summary>
public class AICharacter : Character, ICharacter
{
    private PlayableWordCollection possiblePlayableWords;

    /// <summary>
    /// Supplies the letter-change chance, the per-skill cast chances, commonness and desired word
    /// power. It is created by the named constructor and set up by LoadAIConfig.
    /// </summary>
    private SpecialicedAI m_SpecialicedAI;

    /// <summary>
    /// Word length limits and commonness for dictionary queries. It stays null until LoadAIConfig
    /// runs, so DecideMove cannot be called before that.
    /// </summary>
    private AISettings m_AISettings;

    /// <summary>
    /// Compared against Random.Range(0, 100), so 10 gives a one-in-ten chance that DecideMove first
    /// tries to extend the current word.
    /// </summary>
    private int EXTEND_WORD_CHANCE = 10; //Chance in percent

    /// <summary>
    /// Weights used by GetSquareValue when rating squares along a candidate line. A letter
    /// multiplier with digit n scores n times LETTER_MULTIPLIER_FACTOR, and a word multiplier with
    /// digit n scores n times WORD_MULTIPLIER_FACTOR.
    /// </summary>
    private int EMPTY_SQUARE_FACTOR = 1; //better no empty square
    private int LETTER_MULTIPLIER_FACTOR = 3; //better to play on a letter
    private int WORD_MULTIPLIER_FACTOR = 4; //better to play on a word
    private int COIN_FACTOR = 2; //better to collect a coin
    private int SPECIAL_COIN_FACTOR = 7; //better to collect a special coin

    /// <summary>
    /// Serves both as the number of squares CalculateLine scans on each side and as the starting
    /// weight. The nearest square counts 4 times its value, the next 3, and so on down to 0 for the
    /// fifth.
    /// </summary>
    private int RANGE_MULTIPLIER = 5; //better to play near a word

    /// <summary>
    /// One-shot override of the letter-change percentage, where -1 means unset.
    /// CheckToChangeLetters resets it to -1 after using it.
    /// </summary>
    public int TempPassChance = -1;
    /// <summary>
    /// One-shot cap on word length, where 0 or below means unset. DecideMove clears it when the
    /// line search uses it or after a successful extension, and TryCastSpell clears it when letters
    /// are swapped.
    /// </summary>
    public int TempMaxWordLength = -1;

    #region Konstruktor

    public AICharacter() { }

    /// <summary>
    /// Named constructor, and the only shown one that creates m_SpecialicedAI, which LoadAIConfig
    /// then initializes.
    /// </summary>
    internal AICharacter(string strName)
    {
        Name = strName;
        m_SpecialicedAI = new SpecialicedAI();
    }

    #endregion

    #region Hilfsfunktionen

    /// <summary>
    /// Must run before DecideMove, TryCastSpell or CheckWordsToPlay, because they read m_AISettings
    /// or the specialised AI's chances.
    /// </summary>
    internal void LoadAIConfig(AISettings aiSettings, List<int> skillChanceList, int letterChangeChance)
    {
        m_AISettings = aiSettings;
        m_SpecialicedAI.Initialize(aiSettings, skillChanceList, letterChangeChance);
    }

    /// <summary>
    /// Spell phase of a turn. A letter change is rolled first; when it hits, the method reports
    /// true whatever the swap itself does. Otherwise the first skill that passes its chance roll
    /// goes to stage.UseSpell and that result is returned. False means nothing was cast.
    /// </summary>
    internal bool TryCastSpell(BattleStage stage)
    {
        if (CheckToChangeLetters())
        {
            // Clears the cap so it does not carry past this letter swap into a later word search.
            TempMaxWordLength = -1;
            ChangeLetters(stage);
            return true;
        }

        Skill s = TryToCastSpell();
        if (s != null)
        {
            return stage.UseSpell(false, s);
        }

        return false;
    }

    /// <summary>
    /// Commonness comes from the specialised AI as set up by LoadAIConfig.
    /// </summary>
    public int GetCommoness()
    {
        return m_SpecialicedAI.Commoness;
    }

    #endregion

    #region New Move Calculation

    /// <summary>
    /// Returns true when a word was sent to the stage. The occasional extension attempt goes first.
    /// If it fails, the crossing-line search runs, and if no line gives a valid word the AI swaps
    /// letters and returns false.
    /// </summary>
    public bool DecideMove(BattleStage stage)
    {
        int desiredWordPower = m_SpecialicedAI.CalculateDesiredWordPower();
        Debug.Log("DesiredWordPower is " + desiredWordPower);

        if (CheckIfCurrentWordShouldBeExtended())
        {
            if (TryToExtendCurrentWord(stage, desiredWordPower))
            {
                TempMaxWordLength = -1;
                return true;
            }
            else
            {
                Debug.Log("Word " + stage.CurrentWord.WordString + " could not be extended.");
            }
        }

        // Keys are letter positions in the current word whose crossing line reaches at least three
        // squares. Values are positive ratings used as selection weights.
        Dictionary<int, int> possibleLines = CalculateWordLines(stage);

        // The temporary cap replaces the configured maximum for this decision only. It is reset
        // here so the next call uses m_AISettings again.
        int maxLength = m_AISettings.MaxWordLength;
        if (TempMaxWordLength > 0)
        {
            maxLength = TempMaxWordLength;
            TempMaxWordLength = -1;
        }

        Word wordToPlay = null;
        // ChooseLine removes each picked key, so each line is tried at most once. The loop ends
        // when a word passes the placement check or no lines remain.
        while (possibleLines.Count > 0 && wordToPlay == null)
        {

            int index = ChooseLine(ref possibleLines);
            wordToPlay = ProccessLine(stage, index, maxLength, desiredWordPower);

            // ProccessLine can return null, and the check treats null as a failed placement. Both
            // null and badly placed words therefore move on to another line.
            if (!CheckIfWordIsCorrectPlaced(wordToPlay, stage))
            {
                wordToPlay = null;
            }
        }

        if (wordToPlay != null)
        {
            stage.SendAIWordPlaced(wordToPlay);
        }
        else
        {
            Debug.Log("no word found");
            // When no line yields a word, the turn is spent swapping letters and false tells the
            // caller that no word was placed.
            ChangeLetters(stage);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Walks every square the word would cover, stepping 1 for horizontal words and SizeX for
    /// vertical ones. It fails on a blocked or invisible square, or on a requirement square whose
    /// letter differs from the word's letter there. Example: with SizeX 8, a vertical word starting
    /// at 10 puts its third letter on square 26.
    /// </summary>
    private bool CheckIfWordIsCorrectPlaced(Word w, BattleStage stage)
    {
        int currentIndex;

        if (w != null)
        {
            currentIndex = w.StartIndex;
            for (int i = 0; i < w.WordString.Length; i++)
            {
                if (w.Direction == Directions.Right || w.Direction == Directions.Left)
                {
                    currentIndex = w.StartIndex + i;
                }
                else
                {
                    currentIndex = w.StartIndex + (i * stage.SizeX);
                }

                Square currentSquare = stage.Squares[currentIndex];
                Debug.Log(currentSquare.MagicCircle.ToString());
                if (currentSquare.MagicCircle == SquareAttribute.Blocked || currentSquare.MagicCircle == SquareAttribute.Invisible)
                {
                    return false;
                }
                else if (currentSquare.MagicCircle == SquareAttribute.Requirement)
                {
                    // RegLetter is a string, so the char is converted first. The == comparison is
                    // exact and case-sensitive.
                    if (currentSquare.RegLetter != w.WordString[i].ToString())
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        else
        {
            return false;
        }
    }

    private int ChooseLine(ref Dictionary<int, int> lineContainer)
    {
        //calculate total value of lines
        int totalValue = 0;
        foreach (int value in lineContainer.Values)
        {
            totalValue += value;
        }

        //randomized value in range of total value
        int randomValue = Random.Range(0, totalValue);
        int choosenIndex = -1;
        foreach (int index in lineContainer.Keys)
        {
            int value = 0;
            if (!lineContainer.TryGetValue(index, out value))
            {
                Debug.LogError("Could not find key " + index + " in lineContainer");
            }
            randomValue -= value;
            if (randomValue < 0)
            {
                choosenIndex = index;
                break;
            }
        }

        //remove current entry and return index
        lineContainer.Remove(choosenIndex);
        return choosenIndex;
    }

    /// <summary>
    /// Turns one crossing line into a candidate word. It fetches dictionary words containing the
    /// current word's letter at lineIndex, fits them across that letter, scores them and draws one.
    /// It returns null when the dictionary or the fitting step yields nothing, or when the draw
    /// falls through.
    /// </summary>
    private Word ProccessLine(BattleStage stage, int lineIndex, int maxLength, int desiredWordPower)
    {
        //find words using the letter
        List<string> resultList = DIContainer.GetDictionaryService().GetMatchingWords(m_AISettings.MinWordLength, maxLength,
            m_AISettings.Commoness, desiredWordPower, stage.CurrentWord.WordString[lineIndex].ToString(), true);

        if (resultList.Count == 0)
        {
            return null;
        }

        //find min and max value to point base on line
        int before = 0;
        int after = 0;
        int currentIndex = 0;

        // The crossing line runs perpendicular to the current word. For a vertical word it is a
        // row, so before is the start column and after is the number of columns to its right; for
        // a horizontal word it is a column, and before is the start row. Example: SizeX 8, a
        // vertical word starting at 19 and lineIndex 2 give before 3, after 4 and anchor square
        // 35.
        if (stage.CurrentWord.Direction == Directions.Down || stage.CurrentWord.Direction == Directions.Up)
        {
            before = stage.CurrentWord.StartIndex % stage.SizeX;
            after = stage.SizeX - 1 - before;
            currentIndex = stage.CurrentWord.StartIndex + (lineIndex * stage.SizeX);
        }
        else
        {
            before = stage.CurrentWord.StartIndex / stage.SizeX;
            after = stage.SizeY - 1 - before;
            currentIndex = stage.CurrentWord.StartIndex + lineIndex;
        }

        //check if words can be planed by surrounding letters
        List<Word> possibleWords = CheckPossibleWords(resultList, stage.CurrentWord.WordString[lineIndex].ToString(),
            currentIndex, before, after, stage, false);

        if (possibleWords.Count == 0)
        {
            return null;
        }

        //calculate word power
        List<int> wordPowers = new List<int>();
        // wordPowers is filled in the same order as possibleWords, so ChooseWord can pair the two
        // lists by index.
        CalculateWordPower(possibleWords, ref wordPowers, stage);

        return ChooseWord(possibleWords, wordPowers);
    }

    /// <summary>
    /// Rates the line through each letter of the current word, running perpendicular to that word.
    /// Lines rated above zero are kept, keyed by the letter's position in the word.
    /// </summary>
    private Dictionary<int, int> CalculateWordLines(BattleStage stage)
    {
        Dictionary<int, int> container = new Dictionary<int, int>();

        int currentIndex = 0;
        Directions testDirection = Directions.Down;

        for (int index = 0; index < stage.CurrentWord.Length; index++)
        {
            if (stage.CurrentWord.Direction == Directions.Left || stage.CurrentWord.Direction == Directions.Right)
            {
                currentIndex = stage.CurrentWord.StartIndex + index;
                testDirection = Directions.Down;
            }
            else
            {
                currentIndex = stage.CurrentWord.StartIndex + (index * stage.SizeX);
                testDirection = Directions.Right;
            }

            int result = CalculateLine(currentIndex, testDirection, stage);

            if (result > 0)
            {
                Debug.Log("AddLine " + index + " with value " + result + " to dictionary");
                container.Add(index, result);
            }
        }

        return container;
    }

    /// <summary>
    /// Rates a line through index by walking up to RANGE_MULTIPLIER squares each way, stopping at
    /// the edge or at a blocked or invisible square. Each square adds its GetSquareValue times the
    /// remaining range, and wordLength counts the anchor plus the squares reached. Example: for a
    /// horizontal line with the anchor in column 1, one empty square on the left scores 4. Five
    /// empty squares on the right score 4+3+2+1+0 = 10. The total is 14 with a length of 7.
    /// </summary>
    private int CalculateLine(int index, Directions direction, BattleStage stage)
    {
        int rating = 0;
        int align = 1;
        int before = 0;
        int after = 0;
        int wordLength = 1;

        // Vertical scans step one row (SizeX) and count room in rows. Horizontal scans step 1 and
        // count room in columns.
        if (direction == Directions.Down || direction == Directions.Up)
        {
            align = stage.SizeX;
            before = index / stage.SizeX;
            after = stage.SizeY - 1 - before;
        }
        else
        {
            before = index % stage.SizeX;
            after = stage.SizeX - 1 - before;
        }

        int actIndex = index;
        int range = RANGE_MULTIPLIER;

        while ( range > 0 && before > 0)
        {
            range--;
            actIndex -= align;
            int bonus = GetSquareValue(stage.Squares[actIndex].MagicCircle);
            // A negative value marks a blocked or invisible square, which ends the scan on this
            // side without being counted.
            if (bonus < 0)
            {
                break;
            }

            wordLength++;
            rating += range * bonus;
            before--;
        }

        actIndex = index;
        range = RANGE_MULTIPLIER;
        while (range > 0 && after > 0)
        {
            range--;
            actIndex += align;
            int bonus = GetSquareValue(stage.Squares[actIndex].MagicCircle);
            if (bonus < 0)
            {
                break;
            }

            wordLength++;
            rating += range * bonus;
            after--;
        }

        // Lines that reach fewer than three squares, anchor included, are rejected, and the
        // negative result makes CalculateWordLines drop them.
        if (wordLength < 3)
        {
            return -1;
        }

        return rating;
    }

    /// <summary>
    /// Scores one square for CalculateLine: -1 for blocked or invisible squares, otherwise a weight
    /// of zero or more. Multiplier digits are read from the enum member's name. For example,
    /// Substring(11, 1) on MagicLetter3 yields 3, so that square scores 3 × 3 = 9. Squares with
    /// digit 0 are scored as if the digit were 2.
    /// </summary>
    private int GetSquareValue(SquareAttribute attrib)
    {
        int value = 0;

        switch (attrib)
        {
            case SquareAttribute.None:
                value += EMPTY_SQUARE_FACTOR;
                break;
            case SquareAttribute.MagicLetter0:
                value += 2 * LETTER_MULTIPLIER_FACTOR;
                break;
            case SquareAttribute.MagicLetter1:
            case SquareAttribute.MagicLetter2:
            case SquareAttribute.MagicLetter3:
            case SquareAttribute.MagicLetter4:
            case SquareAttribute.MagicLetter5:
            case SquareAttribute.MagicLetter6:
            case SquareAttribute.MagicLetter7:
            case SquareAttribute.MagicLetter8:
            case SquareAttribute.MagicLetter9:
                // 11 is the length of the name MagicLetter; the MagicWord, TempMagicLetter and
                // TempMagicWord cases below use 9, 15 and 13 the same way. Renaming these enum
                // members would break the digit parsing.
                int multi = System.Convert.ToInt32(attrib.ToString().Substring(11, 1));
                value += multi * LETTER_MULTIPLIER_FACTOR;
                break;
            case SquareAttribute.MagicWord0:
                value += 2 * WORD_MULTIPLIER_FACTOR;
                break;
            case SquareAttribute.MagicWord1:
            case SquareAttribute.MagicWord2:
            case SquareAttribute.MagicWord3:
            case SquareAttribute.MagicWord4:
            case SquareAttribute.MagicWord5:
            case SquareAttribute.MagicWord6:
            case SquareAttribute.MagicWord7:
            case SquareAttribute.MagicWord8:
            case SquareAttribute.MagicWord9:
                multi = System.Convert.ToInt32(attrib.ToString().Substring(9, 1));
                value += multi * WORD_MULTIPLIER_FACTOR;
                break;
            case SquareAttribute.CoinSmall: 
            case SquareAttribute.CoinMedium:
            case SquareAttribute.CoinLarge:
				value += COIN_FACTOR;
                break;
            case SquareAttribute.HealCoinSmall:
            case SquareAttribute.HealCoinMedium:
            case SquareAttribute.HealCoinLarge:
            case SquareAttribute.DmgCoinSmall:
            case SquareAttribute.DmgCoinMedium:
            case SquareAttribute.DmgCoinLarge:
            case SquareAttribute.DmgHealCoinSmall:
            case SquareAttribute.DmgHealCoinMedium:
            case SquareAttribute.DmgHealCoinLarge:
                value += SPECIAL_COIN_FACTOR;
				break;
            case SquareAttribute.Blocked:
            case SquareAttribute.Invisible:
                return -1;
            case SquareAttribute.TempMagicLetter0:
                value += 2 * LETTER_MULTIPLIER_FACTOR;
                break;
            case SquareAttribute.TempMagicLetter1:
            case SquareAttribute.TempMagicLetter2:
            case SquareAttribute.TempMagicLetter3:
            case SquareAttribute.TempMagicLetter4:
            case SquareAttribute.TempMagicLetter5:
            case SquareAttribute.TempMagicLetter6:
            case SquareAttribute.TempMagicLetter7:
            case SquareAttribute.TempMagicLetter8:
            case SquareAttribute.TempMagicLetter9:
                multi = System.Convert.ToInt32(attrib.ToString().Substring(15, 1));
                value += multi * LETTER_MULTIPLIER_FACTOR;
                break;
            case SquareAttribute.TempMagicWord0:
                value += 2 * WORD_MULTIPLIER_FACTOR;
                break;
            case SquareAttribute.TempMagicWord1:
            case SquareAttribute.TempMagicWord2:
            case SquareAttribute.TempMagicWord3:
            case SquareAttribute.TempMagicWord4:
            case SquareAttribute.TempMagicWord5:
            case SquareAttribute.TempMagicWord6:
            case SquareAttribute.TempMagicWord7:
            case SquareAttribute.TempMagicWord8:
            case SquareAttribute.TempMagicWord9:
                multi = System.Convert.ToInt32(attrib.ToString().Substring(13, 1));
                value += multi * WORD_MULTIPLIER_FACTOR;
                break;
            // Requirement squares score 0 here; their letter rule is enforced by the placement
            // check and by CalculateWordPower.
            case SquareAttribute.Requirement:
                
                break;
            default:
                break;
        }
        return value;
    }

    /// <summary>
    /// List-based weighted pick that returns a position: a roll in [0, sum) is reduced by each
    /// value until it reaches zero or below. Example: [2, 3] gives a sum of 5; rolls 0 to 2 return
    /// 0, and rolls 3 and 4 return 1. If the loop ends without a pick, an error is logged and the
    /// last position is returned.
    /// </summary>
    private int ChooseLine(List<int> lineValues)
    {
        //generate random number in range of summed up line values
        //use this random number to spin the (evil) line value wheel
        int lineValueSum = 0;
        foreach (int d in lineValues)
        {
            lineValueSum += d;
        }

        int randomNumber = Random.Range(0, lineValueSum);
        for (int i = 0; i < lineValues.Count; i++)
        {
            randomNumber -= lineValues[i];
            if (randomNumber <= 0)
            {
                return i;
            }
        }

        Debug.LogError("passed for each which should not happen");

        return lineValues.Count - 1;
    }

    /// <summary>
    /// Tries to play a longer word that contains the whole current word along the same line. The
    /// current word is removed from the candidates, the room on either side is measured, and
    /// candidates are fitted with allign on and drawn by weighted power. The drawn word must still
    /// pass the placement check before it is sent. Any failed step returns false, and DecideMove
    /// then falls back to the line search.
    /// </summary>
    private bool TryToExtendCurrentWord(BattleStage stage, int desiredWordPower)
    {
        int maxLength = m_AISettings.MaxWordLength;
        // Reads the temporary cap without clearing it; DecideMove clears it after a successful
        // extension, or later when the line search uses it.
        if (TempMaxWordLength > 0)
        {
            maxLength = TempMaxWordLength;
        }

        List<string> resultList = DIContainer.GetDictionaryService().GetMatchingWords(m_AISettings.MinWordLength,
            maxLength, m_AISettings.Commoness / 2, 100000, stage.CurrentWord.WordString, true);

        if (resultList == null || resultList.Count == 0)
        {
            return false;
        }

        // Drops the current word so the AI does not replay it unchanged. List.Remove drops only
        // the first occurrence.
        resultList.Remove(stage.CurrentWord.WordString);

        int before;
        int after;
        string currentWord = stage.CurrentWord.WordString;

        GetCurrentWordPropertys(currentWord, out before, out after, stage);

        // With allign true, the candidates keep the current word's direction and are offset from
        // its first square.
        List<Word> possibleWords = CheckPossibleWords(resultList, currentWord, stage.CurrentWord.StartIndex, before,
            after, stage, true);
        List<int> wordPowers = new List<int>();

        CalculateWordPower(possibleWords, ref wordPowers, stage);

        Word selectedWord = ChooseWord(possibleWords, wordPowers);
        if (selectedWord == null)
        {
            return false;
        }

        if (!CheckIfWordIsCorrectPlaced(selectedWord, stage))
        {
            return false;
        }

        Debug.Log("Choosen Word is " + selectedWord.WordString);
        stage.SendAIWordPlaced(selectedWord);
        return true;
    }

    /// <summary>
    /// Weighted pick that pairs wordPowers with wordList by index: a roll in [0, sum) is reduced by
    /// each power until it reaches zero or below. Example: powers [4, 9] give a sum of 13; rolls 0
    /// to 4 choose the first word and rolls 5 to 12 the second. With empty lists the loop never
    /// runs and null is returned, which callers treat as no word.
    /// </summary>
    private Word ChooseWord(List<Word> wordList, List<int> wordPowers)
    {
        int powerSum = 0;
        foreach (int d in wordPowers)
        {
            powerSum += d;
        }

        int random = Random.Range(0, powerSum);
        for (int i = 0; i < wordPowers.Count; i++)
        {
            random -= wordPowers[i];
            if (random <= 0)
            {
                return wordList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Appends one power per word, in list order. Each letter's power is multiplied by the letter
    /// multiplier of its own square. Word multipliers combine across the word: the first replaces
    /// 1, later ones add, and a 0 fixes the result at 0. Example: letters worth 2, 3 and 1 on a
    /// plain square, a letter-3 square and a word-2 square give (2 + 9 + 1) × 2 = 24, stored as
    /// 576. Blocked squares, invisible squares and unmet requirements store 0.
    /// </summary>
    private void CalculateWordPower(List<Word> wordList, ref List<int> wordPowers, BattleStage stage)
    {
        foreach (Word w in wordList)
        {
            int j = 0;
            int wordPower = 0;
            int currentIndex = w.StartIndex;
            int letterMulti = 1;
            int wordMulti = 1;
            bool isBlocked = false;

            for (; j < w.WordString.Length; j++)
            {
                Square currentSquare = stage.Squares[currentIndex];

                switch (currentSquare.MagicCircle)
                {
                    case SquareAttribute.None:
                        //no action, default values are fine
                        break;
                    case SquareAttribute.MagicLetter0:
                    case SquareAttribute.TempMagicLetter0:
                        letterMulti = 0;
                        break;
                    case SquareAttribute.MagicLetter1:
                    case SquareAttribute.TempMagicLetter1:
                        letterMulti = 1;
                        break;
                    case SquareAttribute.MagicLetter2:
                    case SquareAttribute.TempMagicLetter2:
                        letterMulti = 2;
                        break;
                    case SquareAttribute.MagicLetter3:
                    case SquareAttribute.TempMagicLetter3:
                        letterMulti = 3;
                        break;
                    case SquareAttribute.MagicLetter4:
                    case SquareAttribute.TempMagicLetter4:
                        letterMulti = 4;
                        break;
                    case SquareAttribute.MagicLetter5:
                    case SquareAttribute.TempMagicLetter5:
                        letterMulti = 5;
                        break;
                    case SquareAttribute.MagicLetter6:
                    case SquareAttribute.TempMagicLetter6:
                        letterMulti = 6;
                        break;
                    case SquareAttribute.MagicLetter7:
                    case SquareAttribute.TempMagicLetter7:
                        letterMulti = 7;
                        break;
                    case SquareAttribute.MagicLetter8:
                    case SquareAttribute.TempMagicLetter8:
                        letterMulti = 8;
                        break;
                    case SquareAttribute.MagicLetter9:
                    case SquareAttribute.TempMagicLetter9:
                        letterMulti = 9;
                        break;
                    case SquareAttribute.MagicWord0:
                    case SquareAttribute.TempMagicWord0:
                        wordMulti = 0;
                        break;
                    case SquareAttribute.MagicWord1:
                    case SquareAttribute.TempMagicWord1:
                        //no action, default values are fine
                        break;
                    // Example: word multipliers 2 and 3 in one word give 2 and then 2 + 3 = 5, not
                    // 6.
                    case SquareAttribute.MagicWord2:
                    case SquareAttribute.TempMagicWord2:
                        if (wordMulti != 0)
                        {
                            if (wordMulti == 1)
                            {
                                wordMulti = 2;
                            }
                            else
                            {
                                wordMulti += 2;
                            }
                        }
                        break;
                    case SquareAttribute.MagicWord3:
                    case SquareAttribute.TempMagicWord3:
                        if (wordMulti != 0)
                        {
                            if (wordMulti == 1)
                            {
                                wordMulti = 3;
                            }
                            else
                            {
                                wordMulti += 3;
                            }
                        }
                        break;
                    case SquareAttribute.MagicWord4:
                    case SquareAttribute.TempMagicWord4:
                        if (wordMulti != 0)
                        {
                            if (wordMulti == 1)
                            {
                                wordMulti = 4;
                            }
                            else
                            {
                                wordMulti += 4;
                            }
                        }
                        break;
                    case SquareAttribute.MagicWord5:
                    case SquareAttribute.TempMagicWord5:
                        if (wordMulti != 0)
                        {
                            if (wordMulti == 1)
                            {
                                wordMulti = 5;
                            }
                            else
                            {
                                wordMulti += 5;
                            }
                        }
                        break;
                    case SquareAttribute.MagicWord6:
                    case SquareAttribute.TempMagicWord6:
                        if (wordMulti != 0)
                        {
                            if (wordMulti == 1)
                            {
                                wordMulti = 6;
                            }
                            else
                            {
                                wordMulti += 6;
                            }
                        }
                        break;
                    case SquareAttribute.MagicWord7:
                    case SquareAttribute.TempMagicWord7:
                        if (wordMulti != 0)
                        {
                            if (wordMulti == 1)
                            {
                                wordMulti = 7;
                            }
                            else
                            {
                                wordMulti += 7;
                            }
                        }
                        break;
                    case SquareAttribute.MagicWord8:
                    case SquareAttribute.TempMagicWord8:
                        if (wordMulti != 0)
                        {
                            if (wordMulti == 1)
                            {
                                wordMulti = 8;
                            }
                            else
                            {
                                wordMulti += 8;
                            }
                        }
                        break;
                    case SquareAttribute.MagicWord9:
                    case SquareAttribute.TempMagicWord9:
                        if (wordMulti != 0)
                        {
                            if (wordMulti == 1)
                            {
                                wordMulti = 9;
                            }
                            else
                            {
                                wordMulti += 9;
                            }
                        }
                        break;
                    case SquareAttribute.CoinSmall:
                    case SquareAttribute.CoinMedium:
                    case SquareAttribute.CoinLarge:
                    case SquareAttribute.HealCoinSmall:
                    case SquareAttribute.HealCoinMedium:
                    case SquareAttribute.HealCoinLarge:
                    case SquareAttribute.DmgCoinSmall:
                    case SquareAttribute.DmgCoinMedium:
                    case SquareAttribute.DmgCoinLarge:
                    case SquareAttribute.DmgHealCoinSmall:
                    case SquareAttribute.DmgHealCoinMedium:
                    case SquareAttribute.DmgHealCoinLarge:
                        //no action, default values are fine
                        break;
                    case SquareAttribute.Blocked:
                    case SquareAttribute.Invisible:
                        isBlocked = true;
                        break;
                    case SquareAttribute.Requirement:
                        if (currentSquare.RegLetter != w.WordString[j].ToString())
                        {
                            isBlocked = true;
                        }
                        break;
                    default:
                        break;
                }
                //we have to do this after the switch, 
                //otherwise the letter multiplicator for one given char wont work
                wordPower += LetterHelper.GetCharacterPower(w.WordString[j]) * letterMulti;
                // Resetting keeps a letter multiplier from also applying to the letter on the next
                // square.
                letterMulti = 1;

                // Horizontal words advance 1 square per letter and vertical ones SizeX; Left and
                // Up are stepped exactly like Right and Down.
                if (w.Direction == Directions.Left || w.Direction == Directions.Right)
                {
                    currentIndex++;
                }
                else
                {
                    currentIndex += stage.SizeX;
                }
            }

            if (isBlocked)
            {
                wordPowers.Add(0);
            }
            else
            {
                wordPower *= wordMulti;
                // Squaring widens the gap between strong and weak words in ChooseWord; for
                // example, powers 3 and 6 become weights 9 and 36.
                wordPowers.Add(wordPower * wordPower);
            }
        }
    }

    /// <summary>
    /// Fits dictionary words over currentWord's letters. For each candidate it tries offsets 0 to
    /// before, the number of candidate letters placed ahead of currentWord. Offsets that leave more
    /// trailing letters than after allows are skipped. The first offset whose substring equals
    /// currentWord gives a Word whose start moves back by that offset. Example: currentWord AT,
    /// candidate CATS, before 3, after 2. Offset 0 gives CA and offset 1 gives AT, so CATS starts
    /// one square earlier. With allign false the word runs perpendicular to the current word.
    /// </summary>
    private List<Word> CheckPossibleWords(List<string> wordList, string currentWord, int startIndex,
        int before, int after, BattleStage stage, bool allign)
    {
        Directions direction = stage.CurrentWord.Direction;
        if (!allign)
        {
            if (stage.CurrentWord.Direction == Directions.Left || stage.CurrentWord.Direction == Directions.Right)
            {
                direction = Directions.Down;
            }
            else
            {
                direction = Directions.Right;
            }
        }

        List<Word> matchingWords = new List<Word>();

        foreach (string s in wordList)
        {
            //check if string could match current word
            for (int index = 0; index <= before; index++)
            {
                if (s.Length - index - currentWord.Length > after)
                {
                    continue;
                }

                // Once currentWord would run past the candidate's end, larger offsets cannot fit
                // either, so the loop stops.
                if (index + currentWord.Length > s.Length)
                {
                    break;
                }

                //checksubstring
                if (s.Substring(index, currentWord.Length) == currentWord)
                {
                    Word w = new Word();
                    w.SetStage(stage);
                    w.SetWordString(s);
                    w.SetDirection(direction);
                    w.SetStartIndex(CalculateStartIndex(startIndex, direction, -index, stage));
                    matchingWords.Add(w);

                    // Only the first fitting offset per candidate is kept, so a word containing
                    // currentWord twice yields a single placement.
                    break;
                }
            }
        }

        return matchingWords;
    }

    /// <summary>
    /// Shifts index by offset squares along the word's axis: 1 per step horizontally and SizeX
    /// vertically. Example: index 20, vertical, offset -2 and SizeX 8 give 4.
    /// </summary>
    private int CalculateStartIndex(int index, Directions directions, int offset, BattleStage stage)
    {
        if (directions == Directions.Left || directions == Directions.Right)
        {
            index += offset;
        }
        else
        {
            index += offset * stage.SizeX;
        }

        return index;
    }

    /// <summary>
    /// Outputs the free squares before the current word's first letter and after its last, along
    /// the word's own axis. Example: with SizeX 8, a horizontal word of length 3 starting in column
    /// 2 gives before 2 and after 3.
    /// </summary>
    private void GetCurrentWordPropertys(string currentWord, out int before, out int after, BattleStage stage)
    {
        int x = stage.SizeX;
        if (stage.CurrentWord.Direction == Directions.Right || stage.CurrentWord.Direction == Directions.Left)
        {
            before = stage.CurrentWord.StartIndex % x;
            after = x - before - currentWord.Length;
        }
        else
        {
            before = stage.CurrentWord.StartIndex / x;
            after = stage.SizeY - before - currentWord.Length;
        }

        Debug.Log("Word Propertys  before: " + before + "    after : " + after);
    }

    /// <summary>
    /// Random.Range(0, 100) yields 0 to 99, so the result is true for rolls below
    /// EXTEND_WORD_CHANCE, which is 10 of the 100 outcomes.
    /// </summary>
    private bool CheckIfCurrentWordShouldBeExtended()
    {
        int ranVal = Random.Range(0, 100);
        if (ranVal >= EXTEND_WORD_CHANCE)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    #endregion

    #region Alte Move Calculation

    /// <summary>
    /// Alternative move path that asks the graph-based dictionary for playable words and lets the
    /// specialised AI choose among them. It swaps letters instead when the letter-change roll hits
    /// or no word is chosen, and unlike DecideMove it returns no result.
    /// </summary>
    internal void DecideMove_old(BattleStage stage)
    {
        RootStart.Instance.ScreenLog("AI thinks about its move...");

        if (CheckToChangeLetters())
        {
            ChangeLetters(stage);
            return;
        }

        WordCollection possibleWords = new WordCollection();
        CheckWordsToPlay(stage, ref possibleWords);
        Word wordToPlay = m_SpecialicedAI.FindWordToPlay(possibleWords, stage);


        if (wordToPlay != null)
        {
            RootStart.Instance.ScreenLog("AI takes word " + wordToPlay.WordString);
            stage.SendAIWordPlaced(wordToPlay);
        }
        else
        {
            ChangeLetters(stage);
        }
    }

    /// <summary>
    /// Swaps letters by casting the skill whose Index is 1000. TryToCastSpell skips that index, so
    /// random spell casting never picks the swap.
    /// </summary>
    private void ChangeLetters(BattleStage stage)
    {
        stage.UseSpell(false, GetSkill(1000));
    }

    /// <summary>
    /// Rolls 1 to 100 and hits when the roll is at most the percentage, so 0 never swaps and 100
    /// always does; for example, 25 hits on 25 of 100 rolls. A pending TempPassChance of 0 or more
    /// replaces the configured chance for this one roll and is then cleared.
    /// </summary>
    private bool CheckToChangeLetters()
    {
        int percent = m_SpecialicedAI.LetterChangeChance;

        if (TempPassChance >= 0)
        {
            percent = TempPassChance;
            TempPassChance = -1;
        }

        System.Random random = new System.Random();
        int randNumb = random.Next(1, 101);
        return (percent >= randNumb);
    }

    /// <summary>
    /// Checks for words to play and returns true if there are some
    /// </summary>
    internal bool CheckWordsToPlay(BattleStage stage, ref WordCollection possibleWords)
    {
        // The index hx + vy × SizeX computed below treats h as the column and v as the row. before
        // and after count the free columns left and right of the start square, and left and right
        // count the free rows above and below it. Example: h 3 and v 2 on an 8 × 8 board give
        // before 3, after 4, left 2 and right 5.
        int before, after, left, right;
        int v, h;
        v = h = -1;

        //compute x and y
        BattleLogic.GetXYCoordsFromIndex(stage.CurrentWord.StartIndex, stage.SizeX, stage.SizeY, ref h, ref v);

        //compute before and after
        before = h;
        after = (stage.SizeX - (h + 1));

        left = v;
        right = (stage.SizeY - (v + 1));

        //Compute wordPattern.
        char[] wordPattern = new char[stage.CurrentWord.WordString.Length];
        int counter = 0;

        foreach (Square s in stage.CurrentWord.Squares)
        {
            wordPattern[counter++] = s.Letter.Character;
        }

        //Save Direction
        Directions dir = stage.CurrentWord.Direction;

        //get GameState
        BattleLogic status = stage.GameState;

        //declare loop variables.
        PlayableWordCollection possibleWordCollection;

        Debug.Log("Get Word Range from " + m_AISettings.MinWordLength + " to " + m_AISettings.MaxWordLength);
        List<string> range = DIContainer.GetDictionaryService().GetWordRange(m_AISettings.MinWordLength,
            m_AISettings.MaxWordLength, m_SpecialicedAI.Commoness);

        // The word's own length is subtracted from the room after it. For a Right word the rows
        // are passed first and the columns second; for other directions the order is swapped, so
        // the space across the word always comes first.
        if (dir == Directions.Right)
        {
            //get playable list
            possibleWordCollection = status.DicGraph.GetPlayableWords(stage.CurrentWord.WordString, left, right, before, after - stage.CurrentWord.WordString.Length, range);
        }
        else
        {
            //get playable list
            possibleWordCollection = status.DicGraph.GetPlayableWords(stage.CurrentWord.WordString, before, after, left, right - stage.CurrentWord.WordString.Length, range);
        }

        //Loop the playable list
        for (int i = 0; i < possibleWordCollection.Count; i++)
        {
            string wordToPlay = possibleWordCollection[i].Word;

            //this is dir for the word
            Directions wordDirection = Directions.None;

            // Aligned entries keep the current word's direction. The others become Right when the
            // current word runs Down, and Down otherwise.
            if (possibleWordCollection[i].Aligned)
            {
                wordDirection = dir;
            }
            else
            {
                if (dir == Directions.Down)
                {
                    wordDirection = Directions.Right;
                }
                else
                {
                    wordDirection = Directions.Down;
                }
            }

            //compute h and v aka x and y
            int hx = 0, vy = 0;
            // Align is added along the current word's axis and Across perpendicular to it: to the
            // column and row respectively for a Right word, and the other way round for other
            // directions.
            if (dir == Directions.Right)
            {
                hx = h + (possibleWordCollection[i].Align);
                vy = v + (possibleWordCollection[i].Across);
            }
            else
            {
                hx = h + (possibleWordCollection[i].Across);
                vy = v + (possibleWordCollection[i].Align);
            }

            //compute index
            int index = hx + (vy * stage.SizeX);

            //try to save a few words only
            if (hx >= 0 && vy >= 0 && index >= 0)
            {
                Word w = new Word();
                w.SetWordString(wordToPlay);
                w.SetDirection(wordDirection);
                w.SetStage(stage);
                w.SetStartIndex(index);
                possibleWords.Add(w);
            }
        }
        // The collection is filled through the ref parameter. The return value only says whether
        // it holds anything, including words that were in it before this call.
        return (possibleWords.Count > 0);//found words are possible
    }

    /// <summary>
    /// Spells are evaluated, if one is usable it is cast
    /// </summary>
    /// <returns>Skill arguments, may be null if no spell is cast</returns>
    public Skill TryToCastSpell()
    {
        // Skills are tried in SkillPool order. The first one that is off cooldown, affordable with
        // CurrentEnergy and passes its chance roll is returned, so earlier skills get the first
        // chance each turn.
        Skill tempSkil = null;

        System.Random random = new System.Random();

        // currentIndex tracks the position in SkillPool, including skipped entries, because
        // m_SkillChanceList is indexed by pool position and must line up with SkillPool.
        int currentIndex = -1;
        foreach (Skill i in SkillPool)
        {
            currentIndex++;
            if (i.Index == 1000)
            {
                continue;
            }

            if (i.ActualCooldown == 0)
            {
                if (i.Cost <= CurrentEnergy)
                {
                    Debug.Log("spell " + i.Name + " would be possible to cast");
                    int chance = random.Next(1, 101);

                    // A roll of 1 to 100 at or below the listed chance casts, so a chance of 100
                    // always casts an eligible skill and 0 never does.
                    if (chance <= m_SpecialicedAI.m_SkillChanceList[currentIndex])
                    {
                        Debug.Log("Set choosen skill");

                        tempSkil = i;
                        break;
                    }
                }
            }
        }
        return tempSkil;
    }

    #endregion

    /// <summary>
    /// The override reports success without storing any coins.
    /// </summary>
    public override bool AddCoins(int value)
    {
        // no implementation needed
        return true;
    }
}
