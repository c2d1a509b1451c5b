using System.Collections.Generic;

/// <summary>
/// Dictionary service used to connect letters to words.
/// </summary>
public interface IDictionaryService
{
    #region INFORMATION
    /// <summary>
    /// Initialization method.
    /// </summary>
    /// <param name="languageName">Language name.</param>
    /// <returns>True if successful, false otherwise.</returns>
    bool Init(string languageName);
    /// <summary>
    /// Returns true if the word is contained in the dictionary.
    /// </summary>
    /// <param name="word">Word.</param>
    bool CheckWord(string word);
    /// <summary>
    /// Gets the commonness value of a word.
    /// </summary>
    /// <param name="word">Word to check.</param>
    /// <returns>Commonness index: 1 = Common (in the context of Harry Potter), 0 = mostly unknown.</returns>
    int GetCommoness(string word);


    /// <summary>
    /// Gets a random word.
    /// </summary>
    /// <param name="length">Length.</param>
    string GetRandomWord(int length);

    /// <summary>
    /// Gets the word at the given index.
    /// </summary>
    /// <param name="idx">Index.</param>
    string GetWord(int idx);

    /// <summary>
    /// Gets the word count.
    /// </summary>
    int GetWordCount();
    /// <summary>
    /// Gets a list of words that are within the given length.
    /// </summary>
    /// <param name="minLength">Minimum length.</param>
    /// <param name="maxLength">Maximum length.</param>
    /// <param name="commonness">Commonness index of words (0 = all words, 1 = only common words).</param>
    List<string> GetWordRange(int minLength, int maxLength, int commonness);
    /// <summary>
    /// Gets a list of words that matches the given parameters, IMO, this is the most user friendly
    /// version of this search command.
    /// </summary>
    /// <param name="minLength">Minimum word length</param>
    /// <param name="maxLength">Maximum word length</param>
    /// <param name="commoness">
    ///  The commoness (all by default).  Are we searching for
    ///  all words or only those words that are deemed "common"
    ///  by Harry Potter's Standards?
    ///  
    ///  0 -  all words inclusive
    ///  1 -  only common words
    /// </param>
    /// <param name="desiredWordPower">
    /// The word power of the words we wish to find. If negative, we
    /// will search for words that DO NOT contain this value.  The
    /// default, 0, is recommended
    /// </param>
    /// <param name="wordString">
    /// The pattern string of letters we could have.  For example, if
    /// the word "cot" is desired, we'd want to pass in "cot", if
    /// the word "Cat" were desired, "c - t" should be passed in.
    /// Be careful, there is currently no error checking so passing in
    /// a word string that is longer than maxLength will result in
    /// overflow and a lost of characters in the string.
    /// </param>
    /// <param name="surroundingWildcards">
    /// True if you're looking in the middle of a word we'll add a wildcard
    /// on either side, false we'll leave them be, this should be set to 
    /// false if we're looking for words that start or end in different places
    /// than the String search char array
    /// </param>
    List<string> GetMatchingWords(int minLength, int maxLength, int commoness, int desiredWordPower, 
		string wordString, bool surroundingWildcards = true);
    #endregion
}
