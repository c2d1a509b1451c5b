using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// New implementation of the dictionary. Using a SQLite database instead of 3 dictionaries per language. This will eventually include multi language support.
/// </summary>
public class DatabaseDictionary : IDictionaryService
{
    /// <summary>
    /// Zero means not loaded yet, so an empty table is queried again on every call.
    /// </summary>
    private int m_wordCount = 0;
    private bool m_showDebugLogs = false;

    public DatabaseDictionary()
    {
    }

    /// <summary>
    /// Initialize the dictionary with the selected language
    /// </summary>
    public bool Init(string languageName)
    {
        //select the database filename, we can have different languages
        return DIContainer.GetDatabaseService().Init("EnglishDictionary.dll");
    }

    /// <summary>
    /// Check if that a word exists in the database
    /// </summary>
    /// <param name="word">word to search for</param>
    /// <returns>True if the word exists in the database or false</returns>
    public bool CheckWord(string word)
    {
        // Single quotes are doubled so the word stays inside the SQL string literal.
        List<object[]> result = DIContainer.GetDatabaseService().ExecuteQuery("SELECT id FROM Words WHERE word='" + EscapeSqlString(word) + "';");
        return (result.Count > 0);
    }

    /// <summary>
    /// Get the common value for the given word
    /// </summary>
    /// <param name="word">Get the comfonness value for the given word</param>
    /// <returns>Comfonness value for the given word</returns>
    public int GetCommoness(string word)
    {
        if (m_showDebugLogs)
            Debug.Log("DatabaseDictionary: GetCommoness for " + word);
        List<object[]> result = DIContainer.GetDatabaseService().ExecuteQuery("SELECT commonness FROM Words WHERE word='" + EscapeSqlString(word) + "';");
        if (result.Count > 0)
            return Convert.ToInt32(result[0][0]);

        return 0;
    }

    /// <summary>
    /// Get random word in the given length
    /// </summary>
    /// <param name="length">Get a random word with this length</param>
    /// <returns>Random word with the given length</returns>
    public string GetRandomWord(int length)
    {
        // Throws if no word of this length exists, because result[0] is read without checking the
        // count.
        List<object[]> result = DIContainer.GetDatabaseService().ExecuteQuery("SELECT word FROM Words WHERE length=" + length + " ORDER BY RANDOM() LIMIT 1;");
        Debug.Log(String.Format("DatabaseDictionary.GetRandomWord: Got {0} random words.", result.Count));
        return result[0][0].ToString();
    }

    /// <summary>
    /// Get the word from the dictionary at the given id
    /// </summary>
    /// <param name="idx">Get the word at the given id</param>
    /// <returns>Word at the given id in the database</returns>
    public string GetWord(int idx)
    {
        if (m_showDebugLogs)
            Debug.Log("DatabaseDictionary: GetWord idx " + idx);
        List<object[]> result = DIContainer.GetDatabaseService().ExecuteQuery("SELECT word FROM Words WHERE id=" + idx + ";");
        // Returns an empty string when no row has this id.
        return result.Count > 0 ? result[0][0].ToString() : String.Empty;
    }

    /// <summary>
    /// Get the word count
    /// </summary>
    /// <returns>The complete word count in the database</returns>
    public int GetWordCount()
    {
        if (m_wordCount == 0)
        {
            List<object[]> result = DIContainer.GetDatabaseService().ExecuteQuery("SELECT count(id) FROM Words;");
            m_wordCount = Convert.ToInt32(result[0][0]);
        }
        if (m_showDebugLogs)
            Debug.Log("DatabaseDictionary: GetWordCount: " + m_wordCount);
        return m_wordCount;
    }

    /// <summary>
    /// Get a list of words in that range
    /// </summary>
    /// <param name="minLength">Minimum length of a word</param>
    /// <param name="maxLength">Maximum length of a word</param>
    /// <param name="commonness">Minimum required commonness</param>
    /// <returns>List of strings of words between the given two ranges and sizes</returns>
    public List<string> GetWordRange(int minLength, int maxLength, int commonness)
    {
        if (m_showDebugLogs)
            Debug.Log("DatabaseDictionary: GetWordRange in length from " + minLength + " to " + maxLength);
        List<string> words = new List<string>();
        // The commonness value and both lengths are inserted as integers, so no escaping is
        // needed.
        List<object[]> result = DIContainer.GetDatabaseService().ExecuteQuery("SELECT word FROM Words WHERE commonness >= " + commonness + " AND length >= " + minLength + " AND length <= " + maxLength);
        if (result.Count > 0)
        {
            foreach (var w in result)
            {
                words.Add(w[0].ToString());
            }
        }
        return words;
    }

    /// <summary>
    /// Get a list of surounding words between the given ranges and wordPower
    /// </summary>
    public List<string> GetMatchingWords(int minLength, int maxLength, int commonness, int desiredWordPower, string wordString, bool surroundingWildcards = true)
    {
        // With wildcards the fragment may appear anywhere in the word; without them LIKE needs an
        // exact match, and SQLite's LIKE ignores case for ASCII letters.
        string wildCard = "%";
        if (!surroundingWildcards)
        {
            wildCard = String.Empty;
        }
        if (m_showDebugLogs)
            Debug.Log("DatabaseDictionary: GetMatchingWords in length from " + minLength + " to " + maxLength + ", commoness " + commonness + ", desiredWordPower " + desiredWordPower + ", " + wordString);
        List<object[]> result = DIContainer.GetDatabaseService().ExecuteQuery("SELECT word FROM Words WHERE commonness >= " + commonness + " AND length >= " + minLength
            + " AND length <= " + maxLength
            + " AND wordpower <= " + desiredWordPower
            + " AND word LIKE '" + wildCard + EscapeSqlString(wordString) + wildCard + "'");

        List<string> words = new List<string>();
        if (result.Count > 0)
        {
            foreach (var w in result)
            {
                words.Add(w[0].ToString());
            }
        }
        return words;
    }

    private static string EscapeSqlString(string value)
    {
        // Null input is passed back unchanged.
        return value == null ? value : value.Replace("'", "''");
    }

    private int CalculateWordPower(string s)
    {
        int points = 0;
        char c;
        String word = s; //get a static value
        for (int i = 0; i < word.Length; i++)
        {
            c = word[i];
            points += LetterHelper.GetCharacterPower(c);
        }
        return points;
    }
}
