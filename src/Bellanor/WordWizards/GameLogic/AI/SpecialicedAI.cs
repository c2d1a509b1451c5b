/*
 * Chooses the word the enemy AI plays from a set of candidates. Initialize loads the maximum word
 * power, the chance to aim for it, commonness, letter-change chance and a copy of the skill chance
 * list. FindWordToPlay draws a target power with GetCurrentDesiredWordPower and scores every
 * candidate with CalculateWord from the squares it covers. It skips words that cannot be placed
 * and keeps the one closest to the target, breaking ties with a coin flip.
 * CalculateDesiredWordPower is a second way to draw a target, using Unity's random generator and a
 * floor of 3.
 */
using System;
using System.Collections.Generic;
using Bellanor.WordWizards.GameLogic.Collections;

namespace Bellanor.WordWizards.GameLogic.AI
{
    using Random = System.Random;

    /// <summary>
    /// class for a specialiced version of the AI.
    /// the settings are loaded with a enemy config and every AI of this type has this settings until the battle is over.
    /// </summary>
    internal class SpecialicedAI
    {
        /// <summary>
        /// Starts at 10 from the constructor until Initialize replaces it.
        /// </summary>
        public int LetterChangeChance { get; set; }

        /// <summary>
        /// the hardest word the AI can find.. has the word wordpower
        /// </summary>
        private int maxWordValue { get; set; }

        /// <summary>
        /// in percent
        /// </summary>
        private int maxWordChance { get; set; }

        /// <summary>
        /// in percent
        /// </summary>
        public int Commoness { get; set; }

        /// <summary>
        /// Holds a copy of the list passed to Initialize, so the caller's list is never cleared.
        /// </summary>
        internal List<int> m_SkillChanceList = new List<int>();

        /// <summary>
        /// Only LetterChangeChance gets a value here; maxWordValue and maxWordChance stay 0 until
        /// Initialize, which makes GetCurrentDesiredWordPower return 0.
        /// </summary>
        internal SpecialicedAI()
        {
            // hardest difficulty because its an enemy AI
            LetterChangeChance = 10;
        }

        /// <summary>
        /// Must run before FindWordToPlay. Calling it again replaces all settings; the skill list
        /// is copied, so later changes to the caller's list do not reach this AI.
        /// </summary>
        internal void Initialize(AISettings aiSettings, List<int> skillChanceList, int letterChangeChance)
        {
            m_SkillChanceList.Clear();
            m_SkillChanceList = new List<int>(skillChanceList);

            maxWordValue = aiSettings.m_iMaxWordPower;
            maxWordChance = aiSettings.m_iMaxWordChance;

            LetterChangeChance = letterChangeChance;

            Commoness = aiSettings.Commoness;
        }

        /// <summary>
        /// Returns null when possibleWords is empty or every candidate is unplaceable.
        /// </summary>
        internal Word FindWordToPlay(WordCollection possibleWords, BattleStage stage)
        {
            // at the moment we have always minimum 1 word available
            // setup the base word we want to find
            Word foundWord = null;
            // the value of the found word
            // our known valid word
            int foundWordValue = 999990;

            // Drawn once per call, so every candidate is measured against the same target.
            int desiredWordPower = GetCurrentDesiredWordPower();

            foreach (Word w in possibleWords)
            {
                int wordValue = 0;

                CalculateWord(w, ref wordValue, stage);

                // An unplaceable square adds -9999999 to the word, and the word multiplier of 1 to
                // 9 keeps the total far below -1000, so such words are dropped here.
                if (wordValue < -1000)
                {
                    // word can not be placed special characters involved
                    continue;
                }
                // With the start value of 999990, the first placeable word is closer to any
                // ordinary target than the start value and so replaces it.
                if (CheckIfWordFitsBetter(wordValue, foundWordValue, desiredWordPower))
                {
                    // the calculated word is closer to the desiredWordPower as the found word before -> take the new word
                    foundWordValue = wordValue;
                    foundWord = w;
                }
            }
            return foundWord;
        }

        /// <summary>
        /// Compares distances to the target. With a target of 8, a current score of 6 (distance 2)
        /// and a new score of 11 (distance 3), the current word stays; a new score of 10 (distance
        /// 2) wins half the time.
        /// </summary>
        private bool CheckIfWordFitsBetter(int newPower, int currentPower, int desiredPower)
        {
            int newDiff = newPower - desiredPower;
            int currentDiff = currentPower - desiredPower;
            if (newDiff < 0)
            {
                newDiff = -newDiff;
            }
            if (currentDiff < 0)
            {
                currentDiff = -currentDiff;
            }
            if (currentDiff == newDiff)
            {
                // make it random
                return rand.Next(0, 2) == 0;
            }
            return newDiff < currentDiff;
        }

        /// <summary>
        /// Starts at maxWordValue and loses 1 for every draw from 1 to 100 above maxWordChance,
        /// stopping at the first draw at or below it or at 1. With maxWordValue 10 and
        /// maxWordChance 70, draws of 85, 92 and 40 give 8; a maxWordChance of 100 always returns
        /// maxWordValue.
        /// </summary>
        private int GetCurrentDesiredWordPower()
        {
            // get a random power and try to find a word close to their power level
            int desiredWordPower = maxWordValue;
            while (rand.Next(1, 101) > maxWordChance && desiredWordPower > 1)
            {
                desiredWordPower--;
            }
            return desiredWordPower;
        }

        /// <summary>
        /// Calculate the power of the current word
        /// </summary>
        /// <param name="w">The word</param>
        /// <param name="power">The power of the word</param>
        /// <param name="stage">the stage the word was found on</param>
        private void CalculateWord(Word w, ref int power, BattleStage stage)
        {
            // The word multiplier starts at 1 and is shared across all letters; each letter gets
            // its own letter multiplier and square bonus.
            int points = 0;
            int wordMultiplier = 1;
            int index = w.StartIndex;
            for (int i = 0; i < w.WordString.Length; i++)
            {
                // Rightward words step one square per letter; others step one row, SizeX squares:
                // start 9 on a 7-wide board covers 9, 16, 23.
                if (w.Direction == Directions.Right)
                {
                    index = w.StartIndex + i;
                }
                else
                {
                    index = w.StartIndex + i*stage.SizeX;
                }
                int letterMultiplier = 1;
                //check if a special square is in the word
                int specialSquarePoints = 0;
                // Only attributes whose value is above zero reach the switch, so a square that
                // compares as zero or less adds nothing.
                if (stage.Squares[index].MagicCircle > 0)
                {
                    switch (stage.Squares[index].MagicCircle)
                    {
                        case SquareAttribute.None:
                            break;
                        // The numbered letter squares multiply this letter's power by their
                        // number, MagicLetter1 by 1, while MagicLetter0 doubles it; the Temp
                        // letter squares below behave the same.
                        case SquareAttribute.MagicLetter0:
                            letterMultiplier = 2;
                            break;
                        case SquareAttribute.MagicLetter1:
                            letterMultiplier = 1;
                            break;
                        case SquareAttribute.MagicLetter2:
                            letterMultiplier = 2;
                            break;
                        case SquareAttribute.MagicLetter3:
                            letterMultiplier = 3;
                            break;
                        case SquareAttribute.MagicLetter4:
                            letterMultiplier = 4;
                            break;
                        case SquareAttribute.MagicLetter5:
                            letterMultiplier = 5;
                            break;
                        case SquareAttribute.MagicLetter6:
                            letterMultiplier = 6;
                            break;
                        case SquareAttribute.MagicLetter7:
                            letterMultiplier = 7;
                            break;
                        case SquareAttribute.MagicLetter8:
                            letterMultiplier = 8;
                            break;
                        case SquareAttribute.MagicLetter9:
                            letterMultiplier = 9;
                            break;
                        // MagicWord0 sets the word multiplier to 2 outright, even over a higher
                        // one already set.
                        case SquareAttribute.MagicWord0:
                            wordMultiplier = 2;
                            break;
                        case SquareAttribute.MagicWord1:
                            // The numbered word squares only raise the multiplier, so the highest
                            // one crossed wins: MagicWord3 and then MagicWord2 leave 3.
                            if (wordMultiplier != 0 && wordMultiplier < 1)
                            {
                                wordMultiplier = 1;
                            }
                            break;
                        case SquareAttribute.MagicWord2:
                            if (wordMultiplier != 0 && wordMultiplier < 2)
                            {
                                wordMultiplier = 2;
                            }
                            break;
                        case SquareAttribute.MagicWord3:
                            if (wordMultiplier != 0 && wordMultiplier < 3)
                            {
                                wordMultiplier = 3;
                            }
                            break;
                        case SquareAttribute.MagicWord4:
                            if (wordMultiplier != 0 && wordMultiplier < 4)
                            {
                                wordMultiplier = 4;
                            }
                            break;
                        case SquareAttribute.MagicWord5:
                            if (wordMultiplier != 0 && wordMultiplier < 5)
                            {
                                wordMultiplier = 5;
                            }
                            break;
                        case SquareAttribute.MagicWord6:
                            if (wordMultiplier != 0 && wordMultiplier < 6)
                            {
                                wordMultiplier = 6;
                            }
                            break;
                        case SquareAttribute.MagicWord7:
                            if (wordMultiplier != 0 && wordMultiplier < 7)
                            {
                                wordMultiplier = 7;
                            }
                            break;
                        case SquareAttribute.MagicWord8:
                            if (wordMultiplier != 0 && wordMultiplier < 8)
                            {
                                wordMultiplier = 8;
                            }
                            break;
                        case SquareAttribute.MagicWord9:
                            if (wordMultiplier != 0 && wordMultiplier < 9)
                            {
                                wordMultiplier = 9;
                            }
                            break;
                        // Coin squares add a flat bonus to this letter's points before the word
                        // multiplier: 1 to 3 for plain coins, 2 to 4 for damage or heal coins and
                        // 3 to 5 for the combined ones.
                        case SquareAttribute.CoinSmall:
                            specialSquarePoints = 1;
                            break;
                        case SquareAttribute.CoinMedium:
                            specialSquarePoints = 2;
                            break;
                        case SquareAttribute.CoinLarge:
                            specialSquarePoints = 3;
                            break;
                        case SquareAttribute.DmgCoinSmall:
                            specialSquarePoints = 2;
                            break;
                        case SquareAttribute.DmgCoinMedium:
                            specialSquarePoints = 3;
                            break;
                        case SquareAttribute.DmgCoinLarge:
                            specialSquarePoints = 4;
                            break;
                        case SquareAttribute.HealCoinSmall:
                            specialSquarePoints = 2;
                            break;
                        case SquareAttribute.HealCoinMedium:
                            specialSquarePoints = 3;
                            break;
                        case SquareAttribute.HealCoinLarge:
                            specialSquarePoints = 4;
                            break;
                        case SquareAttribute.DmgHealCoinSmall:
                            specialSquarePoints = 3;
                            break;
                        case SquareAttribute.DmgHealCoinMedium:
                            specialSquarePoints = 4;
                            break;
                        case SquareAttribute.DmgHealCoinLarge:
                            specialSquarePoints = 5;
                            break;
                        // Blocked and Invisible squares add -9999999, which FindWordToPlay treats
                        // as unplaceable.
                        case SquareAttribute.Blocked:
                            specialSquarePoints = -9999999;
                            break;
                        case SquareAttribute.Invisible:
                            specialSquarePoints = -9999999;
                            break;
                        case SquareAttribute.TempMagicLetter0:
                            letterMultiplier = 2;
                            break;
                        case SquareAttribute.TempMagicLetter1:
                            letterMultiplier = 1;
                            break;
                        case SquareAttribute.TempMagicLetter2:
                            letterMultiplier = 2;
                            break;
                        case SquareAttribute.TempMagicLetter3:
                            letterMultiplier = 3;
                            break;
                        case SquareAttribute.TempMagicLetter4:
                            letterMultiplier = 4;
                            break;
                        case SquareAttribute.TempMagicLetter5:
                            letterMultiplier = 5;
                            break;
                        case SquareAttribute.TempMagicLetter6:
                            letterMultiplier = 6;
                            break;
                        case SquareAttribute.TempMagicLetter7:
                            letterMultiplier = 7;
                            break;
                        case SquareAttribute.TempMagicLetter8:
                            letterMultiplier = 8;
                            break;
                        case SquareAttribute.TempMagicLetter9:
                            letterMultiplier = 9;
                            break;
                        // Same rules as the permanent word squares: TempMagicWord0 sets 2
                        // outright, the others only raise.
                        case SquareAttribute.TempMagicWord0:
                            wordMultiplier = 2;
                            break;
                        case SquareAttribute.TempMagicWord1:
                            if (wordMultiplier != 0 && wordMultiplier < 1)
                            {
                                wordMultiplier = 1;
                            }
                            break;
                        case SquareAttribute.TempMagicWord2:
                            if (wordMultiplier != 0 && wordMultiplier < 2)
                            {
                                wordMultiplier = 2;
                            }
                            break;
                        case SquareAttribute.TempMagicWord3:
                            if (wordMultiplier != 0 && wordMultiplier < 3)
                            {
                                wordMultiplier = 3;
                            }
                            break;
                        case SquareAttribute.TempMagicWord4:
                            if (wordMultiplier != 0 && wordMultiplier < 4)
                            {
                                wordMultiplier = 4;
                            }
                            break;
                        case SquareAttribute.TempMagicWord5:
                            if (wordMultiplier != 0 && wordMultiplier < 5)
                            {
                                wordMultiplier = 5;
                            }
                            break;
                        case SquareAttribute.TempMagicWord6:
                            if (wordMultiplier != 0 && wordMultiplier < 6)
                            {
                                wordMultiplier = 6;
                            }
                            break;
                        case SquareAttribute.TempMagicWord7:
                            if (wordMultiplier != 0 && wordMultiplier < 7)
                            {
                                wordMultiplier = 7;
                            }
                            break;
                        case SquareAttribute.TempMagicWord8:
                            if (wordMultiplier != 0 && wordMultiplier < 8)
                            {
                                wordMultiplier = 8;
                            }
                            break;
                        case SquareAttribute.TempMagicWord9:
                            if (wordMultiplier != 0 && wordMultiplier < 9)
                            {
                                wordMultiplier = 9;
                            }
                            break;
                        // The word's letter is upper-cased before it is compared with RegLetter;
                        // any other letter marks the word unplaceable.
                        case SquareAttribute.Requirement:
                            // if a different letter is placed then required, then the word can not be placed
                            if (stage.Squares[index].RegLetter != w.WordString[i].ToString().ToUpper())
                            {
                                specialSquarePoints = -9999999;
                            }
                            break;
                        default:
                            break;
                    }
                }
                // Each letter adds its power times its letter multiplier, plus any square bonus or
                // penalty.
                points += ((LetterHelper.GetCharacterPower(w.WordString[i])*letterMultiplier) + specialSquarePoints);
            }
            // Example: letters of power 1, 2 and 3, with the second on MagicLetter3 and the third
            // on MagicWord2, give (1 + 6 + 3) * 2 = 20.
            points = points*wordMultiplier;
            power = points;
        }

        /// <summary>
        /// One System.Random per AI instance, shared by the tie-break and the target draw.
        /// </summary>
        private Random rand = new System.Random();

        /// <summary>
        /// Unlike GetCurrentDesiredWordPower, here a draw from 0 to 99 at or below maxWordChance
        /// lowers the target, and the first draw above it stops. The body runs at least once, and
        /// decrements stop at 3. With maxWordValue 10 and maxWordChance 70, draws of 40 and then 85
        /// give 9; a maxWordValue of 2 returns 2 or 1.
        /// </summary>
        internal int CalculateDesiredWordPower()
        {
            // get a random power and try to find a word close to their power level
            int desiredWordPower = maxWordValue;

            do
            {
                int rand = UnityEngine.Random.Range(0, 100);
                if (rand > maxWordChance)
                {
                    break;
                }
                desiredWordPower--;
            } while (desiredWordPower > 3);
            return desiredWordPower;
        }
    }
}
