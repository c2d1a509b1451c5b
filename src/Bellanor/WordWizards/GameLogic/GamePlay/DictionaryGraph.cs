using System.Collections.Generic;
using Bellanor.WordWizards.GameLogic.Collections;

namespace Bellanor.WordWizards.GameLogic.GamePlay
{
    /// <summary>
    /// Finds dictionary words that could be played across the letters of a word already on the
    /// board.
    /// </summary>
    class DictionaryGraph
    {
        private IDictionaryService m_dictionaryService;

        //Constructor takes in an object containing all possible words
        public DictionaryGraph(IDictionaryService dictionary)
        {
            m_dictionaryService = dictionary;
        }
        
        /// <summary>
        /// Only the cross limits are used; preAlignFree and postAlignFree are accepted but never
        /// read here.
        /// </summary>
        public PlayableWordCollection GetPlayableWords(string baseWord, int preCrossFree, int postCrossFree, int preAlignFree, int postAlignFree, List<string> wordList)
        {
            //For each character in the baseWord find all words that could cross that character
            PlayableWordCollection pwc = new PlayableWordCollection();
            // Each index k of baseWord is searched separately, so a word can appear once per
            // matching letter.
            for (int k = 0; k < baseWord.Length; k++)
                pwc.AddRange(BruteGetWords(baseWord[k], preCrossFree, postCrossFree, k, wordList));
            return pwc;
        }

        /// <summary>
        /// Filters by commonness and scans offsets, but adds nothing, so the returned collection is
        /// always empty.
        /// </summary>
        PlayableWordCollection BruteGetAlignWords(string oldword, int preFree, int postFree, int commonnessAI, List<string> wordList)
        {
            //Create collection of found words
            PlayableWordCollection pwc = new PlayableWordCollection();
            foreach (string testword in wordList)
            {
                if (m_dictionaryService.GetCommoness(testword) < commonnessAI)
                    continue;
                if (testword.Length > oldword.Length)
                {
                    // Lowest start offset that still leaves at most postFree letters after the old
                    // word, never below zero.
                    int tl = System.Math.Max(0, testword.Length - (oldword.Length + postFree));
                    for (int k = tl; k < testword.Length; k++)
                    {
                        if (k > preFree)
                            break;
                        if (testword.Length - k < oldword.Length)
                            break;
                    }
                }                
            }
            return pwc;
        }

        //At the character of the word provided by the client find out which words include that character
        PlayableWordCollection BruteGetWords(char c, int preFree, int postFree, int charIdx, List<string> wordList)
        {
            //Create a collection of successful words
            PlayableWordCollection pwc = new PlayableWordCollection();

            //For each word in the dictionary see if it contains the character provided
            foreach (string testword in wordList)
            {
                // Lowest crossing index that leaves at most postFree letters after it; for a
                // 6-letter word and postFree 2 this is 3.
                int tl = System.Math.Max(0, testword.Length - (1 + postFree));
                for (int k = tl; k < testword.Length; k++)
                {
                    // At most preFree letters may precede the crossing letter, so later indices
                    // are cut off.
                    if (k > preFree)
                        break;
                    // The offset is stored negated, placing the word's start k cells before the
                    // crossed letter.
                    if (testword[k] == c)
                        pwc.Add(new PlayableWord(testword, charIdx, -k, false));
                }
            }
            return pwc;
        }        
    }
}
