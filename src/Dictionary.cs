/*
 * Abstract word list kept in memory in a SortedList keyed by word, which a subclass or caller must
 * fill because the field starts null. Lookups upper-case the query, so keys are expected in upper
 * case. Init always reports success, GetWordRange ignores commonness, and GetMatchingWords always
 * returns an empty list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;



public abstract class Dictionary : IDictionaryService
{
    public System.Collections.Generic.SortedList<string, DictionaryWordProperties> words;

    /// <summary>
    /// Static, so every dictionary instance draws from one generator.
    /// </summary>
    protected static System.Random m_random = new System.Random();
    public bool Init(string languageName)
    {
        return true;
    }

    /// <summary>
    /// Draws random keys until one has the requested length and returns empty after 10001 failed
    /// draws; a length of 0 returns empty at once.
    /// </summary>
    public string GetRandomWord(int iLength)
    {
        string word = string.Empty;
        int counter = 0;
        while (word.Length != iLength)
        {
            word = words.Keys[m_random.Next(0, words.Count)];
            counter++;
            if (counter > 10000)
            {
                return string.Empty;
            }
        }
        return word;
    }

    public int GetWordCount()
    {
        return words.Count;
    }

    /// <summary>
    /// Indexes keys in sort order; an index at or past Count gives an empty string.
    /// </summary>
    public string GetWord(int iIdx)
    {
        string word = string.Empty;
        if (iIdx < words.Count)
        {
            word = words.Keys[iIdx];
        }
        return word;
    }

    public List<string> GetWordRange(int minLength, int maxLength, int commonness)
    {
        List<string> returnedWords = new List<string>();
        foreach (string s in words.Keys)
        {
            if (s.Length >= minLength && s.Length <= maxLength)
            {
                returnedWords.Add(s);
            }
        }
        return returnedWords;
    }

    public int GetCommoness(string word)
    {
        // Upper-cased like CheckWord; an unknown word gives 0, as the database dictionary does.
        DictionaryWordProperties wordProp;
        words.TryGetValue(word.ToUpper(), out wordProp);
        return wordProp == null ? 0 : wordProp.commoness;
    }

    public bool CheckWord(string word)
    {
        Debug.Log("Checkword: " + word);
        // upper strings here
        word = word.ToUpper();
        DictionaryWordProperties wordProp;
        words.TryGetValue(word, out wordProp);
        return !(wordProp == null);
    }


    public List<string> GetMatchingWords(int minLength, int maxLength, int commoness, int desiredWordPower, string wordString, bool surroundingWildcards = true)
    {
        return new List<string>();
    }
}
