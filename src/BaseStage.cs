/*
 * Keeps a grid of letter squares and turns letters placed on it into words: BeginAddWord finds
 * where a word starts and highlights its line, GetAllWords cuts every column and row into runs of
 * letters, and CheckWordArray or CheckBoostBoardWordArray grade those runs into an error code made
 * of bit flags. SetCurrentWord and PlaceAllWordsOnGrid then commit a result, removing letters
 * outside the kept words while m_bClearStage is true and handing the words to the virtual
 * CheckWordEffect. Letters in the Blocked highlight state count as placed in earlier turns, and
 * any other letter counts as newly placed. Indexes are row-major, x + y * sizeX, and squares,
 * sizeX and sizeY are never assigned here, so a derived class has to set them before any method
 * runs.
 */
using Bellanor.WordWizards.GameLogic.Collections;
using Bellanor.WordWizards.GameLogic.GamePlay;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class is the base stage of a game, that is used in the playing area.
/// </summary>
public class BaseStage
{
    /// <summary>
    /// Number of Square objects the shared static pool is filled with.
    /// </summary>
    protected const int MaxSquareNum = 81;
    #region Data Members
    /// <summary>
    /// Array of squares that the game has in its stage (maximum 81 squares for battle stage).
    /// </summary>
    protected Square[] squares;
    /// <summary>
    /// Raised from SetCurrentWord during the player's turn: with false when no word was given,
    /// otherwise with true and the last damage, shield and energy values.
    /// </summary>
    public event Bellanor.WordWizards.GameLogic.GamePlay.WordPlacedHandler WordPlaced;
    /// <summary>
    /// Stage width
    /// </summary>
    protected int sizeX;
    /// <summary>
    /// Stage height
    /// </summary>
    protected int sizeY;

    /// <summary>
    /// Player that is playing this stage.
    /// </summary>
    protected Character m_PlayerState;

    /// <summary>
    /// Static, so one pool is shared by every stage instance; the static constructor fills it once.
    /// </summary>
    protected static SquareCollection squarePool = new SquareCollection();
    /// <summary>
    /// This is the current placed word
    /// </summary>
    protected Word m_CurrentWord;

    /// <summary>
    /// Words that count as lying on the grid; SetCurrentWord clears it when m_bClearStage is true,
    /// appends the committed word and passes the whole list to CheckWordEffect.
    /// </summary>
    internal Bellanor.WordWizards.GameLogic.Collections.WordCollection m_GridWordList = new Bellanor.WordWizards.GameLogic.Collections.WordCollection();

    /// <summary>
    /// When true, committing words removes every letter on the grid that is not part of the kept
    /// words.
    /// </summary>
    protected bool m_bClearStage = true;

    /// <summary>
    /// These three values are only read here, in the WordPlaced event raised after CheckWordEffect
    /// and CheckPlayerStats have run.
    /// </summary>
    protected int iLastDamage;
    protected int iLastEnergy;
    protected int iLastShield;

    /// <summary>
    /// Used only by CheckBoostBoardWordArray; PlaceAllWordsOnGrid and CheckWordArray declare locals
    /// of the same name that hide it.
    /// </summary>
    private int errorCode;

    /// <summary>
    /// Runs once before the type is first used, so the pool holds MaxSquareNum squares no matter
    /// how many stages are created.
    /// </summary>
    static BaseStage()
    {
        for (int i = 0; i < MaxSquareNum; i++)
        {
            squarePool.Add(new Square());
        }
    }

    /// <summary>
    /// Starts with an empty Word, so CurrentWord is not null before any word has been committed.
    /// </summary>
    internal BaseStage()
    {
        m_CurrentWord = new Word();
        
    }
    #endregion Data Members
    #region Properties

    internal Word CurrentWord
    {
        get
        {
            return m_CurrentWord;
        }
    }

    internal Square[] Squares
    {
        get
        {
            return squares;
        }
    }

    internal int SizeX
    {
        get
        {
            return sizeX;
        }
    }

    internal int SizeY
    {
        get
        {
            return sizeY;
        }
    }

    /// <summary>
    /// Gets and sets the player of the stage
    /// </summary>
    internal Character PlayerState
    {
        get
        {
            return m_PlayerState;
        }
        set
        {
            m_PlayerState = value;
        }
    }
    #endregion Properties

    /// <summary>
    /// Empty hook that derived stages override.
    /// </summary>
    internal virtual void RemoveLettersFromPlayerPool(WordCollection words)
    {

    }

    /// <summary>
    /// Goes through Squares with no bounds test, so an index outside the array throws
    /// IndexOutOfRangeException.
    /// </summary>
    internal void SetLetterOnSquare(int index, Letter l)
    {
        Squares[index].SetLetter(l);
    }

    /// <summary>
    /// This sets the current word for the game
    /// </summary>
    internal void SetCurrentWord(Word word)
    {
        // A null word means nothing was placed; the cast to BattleStage means the call only
        // succeeds on a BattleStage instance.
        if (word == null)
        {
            if (((BattleStage)this).GameState.PlayerTurn)
            {
                WordPlaced(this, new WordPlacedEventArgs(false));
            }
            return;
        }

        // Resets to Active the line that BeginAddWord highlighted, starting at the word's
        // NextLetterIndex and running in its direction.
        SetHighlightForSquareRow(word.NextLetterIndex, word.Direction, false);

        // Empty squares are also set to null, but only squares that held a letter play the kill
        // animation.
        if (m_bClearStage)
        {
            m_GridWordList.Clear();

            foreach (Square sq in squares)
            {
                if (!word.Squares.Contains(sq))
                {
                    if (sq.Letter != null)
                        sq.CallKillAnimation();
                    sq.SetLetter(null);
                }
            }
        }
        m_CurrentWord = word;
        
        // Marks the committed letters Blocked; later checks such as GetPlayerPlacedWord and
        // RemovePlacedLetters treat Blocked letters as placed in earlier turns.
        foreach(Square sq in word.Squares)
        {
            sq.Letter.SetHighlightState(HighlightState.Blocked);
        }
        m_GridWordList.Add(m_CurrentWord);

        // Effects are computed before stats and the event so the event can report the iLast values
        // these hooks produce.
        CheckWordEffect(m_GridWordList);

        CheckPlayerStats();

        // The event fires only during the player's turn and only when a handler is attached.
        if (((BattleStage)this).GameState.PlayerTurn && WordPlaced != null)
            WordPlaced(this, new WordPlacedEventArgs(true, iLastDamage, iLastShield, iLastEnergy));
    }

    /// <summary>
    /// Empty hooks that derived stages override; SetCurrentWord and PlaceAllWordsOnGrid call the
    /// word and stats hooks.
    /// </summary>
    internal virtual void CheckPlayerStats()
    {
    }

    internal virtual void CheckWordEffect(WordCollection checkedWords)
    {
        
    }

    public virtual void NextPlayerTurn()
    { 
    }

    internal virtual void WrongWordPlaced()
    { 
    }

    #region Word Methods
    /// <summary>
    /// Begins the word on to specific directon. This method moves the start back over the letters already placed before it and sets that as the current start position.
    /// </summary>
    /// <param name="iStartingIndex">Index of stage square where word is starting.</param>
    public Word BeginAddWord(int iStartingIndex, Directions direction)
    {
        Word word = new Word();
        word.SetDirection(direction);
        word.SetStage(this);

        // Moves the start left over letters that touch it, stopping at an empty square or at
        // column 0. Example with SizeX 9: start 13 with letters at 12 and 11 but not 10 ends at
        // 11; letters all the way left stop at 9 because 9 % 9 is 0.
        if (direction == Directions.Right)
        {
            if (iStartingIndex % SizeX != 0)
            {
                while (iStartingIndex % SizeX != 0)
                {
                    if ((iStartingIndex - 1) >= 0 && squares[iStartingIndex - 1].Letter != null)
                    {
                        iStartingIndex--;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
        // Moves the start up a row at a time while the square above holds a letter; the loop
        // condition holds for every non-negative index, so only the break ends it. Example with
        // SizeX 9: start 40 with letters at 31 and 22 but not 13 ends at 22.
        if (direction == Directions.Down)
        {
            if (iStartingIndex / SizeX >= 0)
            {
                while (iStartingIndex / SizeX >= 0)
                {
                    if ((iStartingIndex - SizeX) >= 0 && squares[iStartingIndex - SizeX].Letter != null)
                    {
                        iStartingIndex -= SizeX;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        word.SetStartIndex(iStartingIndex);

        // Highlights the rest of the line the word will grow into; SetCurrentWord later resets it
        // to Active.
        SetHighlightForSquareRow(word.NextLetterIndex, direction, true);

        return word;
    }

    //set the highlight value for play area squares
    internal void SetHighlightForSquareRow(int iStartingIndex, Directions direction, bool highlight)
    {
        if (direction == Directions.Right)
        {
            // The limit is the first index of the next row, so only the rest of the start row is
            // touched. Example with sizeX 9: start 13 covers 13 through 17.
            for (int index = iStartingIndex; index < (((iStartingIndex / sizeX) + 1) * SizeX); index++)
            {
                if (highlight)
                {
                    squares[index].SetHighlightState(HighlightState.Highlight);
                }
                else
                {
                    squares[index].SetHighlightState(HighlightState.Active);
                }
            }
        }
        else if (direction == Directions.Down)
        {
            // Steps one row at a time down to the bottom edge. Example with 9 by 9: start 4 covers
            // 4, 13, 22 and so on up to 76.
            for (int index = iStartingIndex; index < sizeY * SizeX; index += sizeX)
            {
                if (highlight)
                {
                    squares[index].SetHighlightState(HighlightState.Highlight);
                }
                else
                {
                    squares[index].SetHighlightState(HighlightState.Active);
                }
            }
        }
    }

    /// <summary>
    /// Walks from iStartIndex by iShift and reports whether it hits a letter before leaving the
    /// array; with iShift 1 it also stops at the end of the start row, and any other shift is
    /// bounded only by the array ends.
    /// </summary>
    private bool CheckLineForLetter(int iStartIndex, int iShift, Square[] squares, int iGridXSize)
    {
        if (iStartIndex < 0 || iStartIndex >= squares.Length)
        {
            return false;
        }
        int iPos = iStartIndex / iGridXSize;
        int iMax = (iPos + 1) * iGridXSize;

        bool end = false;
        bool HaveLetter = false;

        int iCheckIndex = iStartIndex;

        while (!end)
        {
            if (iShift == 1)
            {
                if (iCheckIndex >= iMax)
                {
                    end = true;
                }
            }

            if (iCheckIndex >= squares.Length || iCheckIndex < 0 || end)
            {
                end = true;
            }
            else
            {
                if (squares[iCheckIndex].Letter != null)
                {
                    end = true;
                    HaveLetter = true;
                }
            }
            // The step happens after the check, so the start square itself is tested first.
            iCheckIndex += iShift;
        }
        return HaveLetter;
    }

    internal Word[] GetAllWords()
    {
        // Runs of letters are cut first along every column and then along every row. A lone letter
        // with no neighbour forms a one-letter run in both passes and so yields two one-letter
        // words, which is the case CheckWordArray and CheckBoostBoardWordArray single out.
        List<Word> WordList = new List<Word>();

        SquareCollection sqCol = new SquareCollection();
        //check all vertical rows
        int firstChar = 0;
        // start and sqCol are reset after every flush, so they carry over clean from the column
        // pass to the row pass.
        bool start = false;
        for (int x = 0; x < sizeX; x++)
        {
            for (int y = 0; y < sizeY; y++)
            {
                if (Squares[x + y * sizeX].Letter != null)
                {
                    if (!start)
                    {
                        firstChar = x + y * sizeX;
                        start = true;
                    }
                    sqCol.Add(Squares[x + y * sizeX]);
                }
                else
                {
                    if (start)
                    {
                        //add Word to List
                        AddWordToListAfterVerified(firstChar, Directions.Down, sqCol, ref WordList);
                        start = false;
                        sqCol.Clear();
                    }
                }
            }
            //last word
            if (start)
            {
                //add Word to List
                AddWordToListAfterVerified(firstChar, Directions.Down, sqCol, ref WordList);
                start = false;
                sqCol.Clear();
            }
        }

        //check all horizontal rows
        for (int y = 0; y < sizeY; y++)
        {
            for (int x = 0; x < sizeX; x++)
            {
                if (Squares[x + y * sizeX].Letter != null)
                {
                    if (!start)
                    {
                        firstChar = x + y * sizeX;
                        start = true;
                    }
                    sqCol.Add(Squares[x + y * sizeX]);
                }
                else
                {
                    if (start)
                    {
                        //add Word to List
                        AddWordToListAfterVerified(firstChar, Directions.Right, sqCol, ref WordList);
                        start = false;
                        sqCol.Clear();
                    }
                }
            }
            //last word
            if (start)
            {
                //add Word to List
                AddWordToListAfterVerified(firstChar, Directions.Right, sqCol, ref WordList);
                start = false;
                sqCol.Clear();
            }
        }

        return WordList.ToArray();
    }

    /// <summary>
    /// This adds the word to the wordlist after it was verified that the word is not a whole blocked word and it is not a single blocked character next to a word.
    /// This words should not be calculated.
    /// </summary>
    /// <param name="startIndex">The index of the stage grid, where the word starts.</param>
    /// <param name="direction">The word direction</param>
    /// <param name="sc">The square collection that contains the squares of the word letters.</param>
    /// <param name="wordList">The list that contains the word that will be played.</param>
    private void AddWordToListAfterVerified(int startIndex, Directions direction, SquareCollection sc, ref List<Word> wordList)
    {
        // Runs made only of Blocked letters are dropped, and so are single letters that touch any
        // other letter, since such a letter belongs to a word in the other direction. Example: in
        // a horizontal word, each letter's column run has length 1 and a neighbour, so the column
        // pass drops it.
        if (!CheckIfSquareCollectionIsWholeBLocked(sc))
        {
            if (!(sc.Count == 1 && CheckIfThereIsNeigbourLetter(sc[0])))
            {
                Word word = new Word(startIndex, direction, sc, this);
                wordList.Add(word);
            }
        }
    }
    /// <summary>
    /// Checks if whole Square collection is blocked.
    /// </summary>
    /// <param name="sc">The collection that contains the squares of the word.</param>
    /// <returns>Boolean stating whether the whole word in the square collection is blocked or not.</returns>
    internal bool CheckIfSquareCollectionIsWholeBLocked(SquareCollection sc)
    {
        // An empty collection returns true; every square in it must hold a letter or this throws.
        foreach (Square sq in sc)
        {
            if (sq.Letter.HighlightState != HighlightState.Blocked)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Checks the four squares at index -1, +1, -sizeX and +sizeX, each guarded only against the
    /// array ends.
    /// </summary>
    private bool CheckIfThereIsNeigbourLetter(Square s)
    {
        bool found = false;
        if (s.GridIndex > 0)
        {
            if (Squares[s.GridIndex - 1].Letter != null)
                found = true;
        }
        if (s.GridIndex < Squares.Length - 1)
        {
            if (Squares[s.GridIndex + 1].Letter != null)
                found = true;
        }
        if (s.GridIndex >= sizeX)
        {
            if (Squares[s.GridIndex - sizeX].Letter != null)
                found = true;
        }
        if (s.GridIndex < Squares.Length - sizeX)
        {
            if (Squares[s.GridIndex + sizeX].Letter != null)
                found = true;
        }
        return found;
    }

    internal int PlaceAllWordsOnGrid(Word[] wArray)
    {
        // A nonzero code returns at once with no letters removed; only the highlights that
        // CheckWordArray set remain.
        int errorCode = CheckWordArray(wArray);
        Debug.Log("error is " + errorCode);
        if (errorCode != 0)
            return errorCode;

        // With one word this is that word; with several it is the last word that has no Blocked
        // letter, or null if every word has one.
        Word newWord = GetPlayerPlacedWord(wArray);
                 
        WordCollection grid = new WordCollection();
        grid.Add(newWord);

        WordCollection array = new WordCollection();
        foreach (Word w in wArray) array.Add(w);

        // Keeps every letter that belongs to any of the given words, not only the new one.
        if (m_bClearStage)
        {
            m_GridWordList.Clear();

            foreach (Square sq in squares)
            {
                if (!CheckIfSquareIsInArray(sq, array))
                {
                    if (sq.Letter != null)
                        sq.CallKillAnimation();
                    sq.SetLetter(null);
                }
            }
        }
        m_CurrentWord = newWord; 

        // Effects are computed on all given words, and at this point the returned code is always
        // 0.
        CheckWordEffect(array);

        return errorCode;
    }
    #endregion Word Methods

    #region check


    /// <summary>
    /// Keeps only the letters of m_CurrentWord, which it marks Blocked, and removes all others with
    /// the kill animation; returns true if at least one letter was removed.
    /// </summary>
    public bool RemoveObsolteLetters()
    {
        bool obs = false;

        WordCollection array = new WordCollection();
        array.Add(m_CurrentWord);

        foreach (Square sq in Squares)
        {
            if (sq.Letter != null)
            {
                if (!CheckIfSquareIsInArray(sq, array))
                {
                    sq.CallKillAnimation();
                    sq.SetLetter(null);
                    obs = true;
                }
                else
                {
                    sq.Letter.SetHighlightState(HighlightState.Blocked);
                }
            }
        }
        return obs;
    }

    /// <summary>
    /// An empty array gives null.
    /// </summary>
    private Word GetPlayerPlacedWord(Word[] wArray)
    {
        if (wArray.Length == 0)
            return null;
        if (wArray.Length == 1)
            return wArray[0];
        Word w = null;
        foreach (Word word in wArray)
        {
            bool NewWord = true;
            foreach (Square sq in word.Squares)
            {
                if (sq.Letter.HighlightState == HighlightState.Blocked)
                {
                    NewWord = false;
                }
            }
            if (NewWord)
            {
                w = word;
            }
        }
        return w;
    }

    /// <summary>
    /// Compares squares by GridIndex rather than by reference.
    /// </summary>
    private bool CheckIfSquareIsInArray(Square sqr, WordCollection wCol)
    {
        foreach (Word word in wCol)
        {
            foreach (Square sq in word.Squares)
            {
                if (sq.GridIndex == sqr.GridIndex)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Clears letters that are not Blocked, which undoes this round's placements without any kill
    /// animation.
    /// </summary>
    internal void RemovePlacedLetters()
    {
        for (int i = 0; i < squares.Length; i++)
        {
            if (squares[i].Letter != null && squares[i].Letter.HighlightState != HighlightState.Blocked)
                squares[i].SetLetter(null);
        }
    }

    /// <summary>
    /// Writes the grid row by row, '_' for an empty square and '|' between rows. Example with sizeX
    /// 3: "AB_|___|C__".
    /// </summary>
    public string GetGridString()
    {
		string grid = string.Empty;
		for (int i = 0; i < squares.Length; i++)
        {
            if (i != 0 && (i % sizeX) == 0)
                grid += "|";

            if (squares[i].Letter == null)
                grid += "_";
            else
                grid += squares[i].Letter.Character;
        }
        return grid;
    }

    /// <summary>
    /// Builds the error code from bits: 1 for a word not connected, 2 for a one-letter or unknown
    /// word, 4 for an empty centre square at column 7, row 7, which needs a grid of at least 8 by
    /// 8.
    /// </summary>
    public int CheckBoostBoardWordArray(Word[] wArray)
    {
        errorCode = 0;

        if (wArray.Length == 0)
        {
            return errorCode;
        }

        // Two one-letter words are the lone-letter case from GetAllWords; it returns 2, or 6 when
        // the centre is empty, and skips the per-word checks.
        if (wArray.Length == 2 && wArray[0].Length == 1 && wArray[1].Length == 1)
        {
            errorCode += 2;
            if (squares[7 + 7 * sizeX].Letter == null)
            {
                errorCode += 4;
            }

            return errorCode;
        }

        List<Word> validWords = new List<Word>();
        List<Word> invalidWords = new List<Word>();

        //check for words
        foreach (Word w in wArray)
        {
            bool isInvalid = false;
            if (w.Length == 1)
            {
                RootStart.Instance.ScreenLog("Word " + w.ToString() + " is invalid because it consists of one letter");
                isInvalid = true;
                // The bit test keeps each flag from being added twice, so the code stays a valid
                // bit set.
                if ((errorCode & 2) == 0)
                {
                    errorCode += 2;
                }
                invalidWords.Add(w);
            }
            else if (!isInvalid && !DIContainer.GetDictionaryService().CheckWord(w.WordString))
            {
                RootStart.Instance.ScreenLog("invalid word : " + w.WordString);
                if ((errorCode & 2) == 0)
                {
                    errorCode += 2;
                }
                isInvalid = true;
                invalidWords.Add(w);
            }

            // Only words not already invalid are checked for connection. Invalid words fall into
            // the else branch and land in both lists; because the invalid loop runs second, False
            // overwrites Active for them.
            if (!CheckIfWordIsConnected(w) && !isInvalid)
            {
                if ((errorCode & 1) == 0)
                {
                    errorCode++;
                }
                invalidWords.Add(w);
            }
            else
            {
                validWords.Add(w);
            }
        }

        foreach (Word w in validWords)
        {
            foreach (Square sq in w.Squares)
            {
                sq.Letter.SetHighlightState(HighlightState.Active);
            }
        }
        foreach (Word w in invalidWords)
        {
            foreach (Square sq in w.Squares)
            {
                sq.Letter.SetHighlightState(HighlightState.False);
            }
        }

        if (squares[7 + 7 * sizeX].Letter == null)
        {
            errorCode += 4;
            RootStart.Instance.ScreenLog("Center Field not used");
        }

        // With a single word the connection bit is cleared. Example: 5, not connected with an
        // empty centre, becomes 4.
        if (wArray.Length == 1)
        {
            if(errorCode == 1 || errorCode == 3 || errorCode == 5 || errorCode == 7)
            {
                errorCode -= 1;
            }
        }

        return errorCode;
    }



    /// <summary>
    /// Returns true as soon as any square is the centre square or touches a letter across the
    /// word's direction: above or below for Right and Left words, beside for Up and Down words.
    /// </summary>
    private bool CheckIfWordIsConnected(Word w)
    {
        foreach (Square sq in w.Squares)
        {
            //star square is always accepted
            if (sq.RowIndex == 7 && sq.ColumnIndex == 7)
            {
                return true;
            }

            if (w.Direction == Directions.Right || w.Direction == Directions.Left)
            {
                if ((sq.GridIndex - sizeX >= 0) && (squares[sq.GridIndex - sizeX].Letter != null))
                {
                    return true;
                }
                if ((sq.GridIndex + sizeX < squares.Length) && (squares[sq.GridIndex + sizeX].Letter != null))
                {
                    return true;
                }
            }
            if (w.Direction == Directions.Up || w.Direction == Directions.Down)
            {
                if ((sq.GridIndex - 1 >= 0) && (squares[sq.GridIndex - 1].Letter != null))
                {
                    return true;
                }
                if ((sq.GridIndex + 1 < squares.Length) && (squares[sq.GridIndex + 1].Letter != null))
                {
                    return true;
                }
            }
        }
        RootStart.Instance.ScreenLog("not Connected word: " + w.WordString);
        return false;
    }
	
	/// <summary>
	/// This method sets all squares to "active", which makes them playable again
	/// </summary>
    public void SetAllSquaresToNormal()
    { 
        foreach (Square sq in Squares)
        {
            // Blocked letters and empty squares are skipped, so only letters placed this round are
            // reset.
            if (sq.Letter != null && sq.Letter.HighlightState != HighlightState.Blocked)
            {
                sq.Letter.SetHighlightState(HighlightState.Active);
            }
        }
    }

    /// <summary>
    /// Builds the error code from bits: 1 for a word that is not connected or no word using a
    /// Blocked letter, 2 for a one-letter word or new letters not in one line, 4 for a dictionary
    /// rejection including joker words with no match; 8 alone for more than one joker.
    /// </summary>
    private int CheckWordArray(Word[] wArray)
	{
        int errorCode = 0;
        List<Word> disabledWords = new List<Word>();

        //check for multiple jokers
        if (CheckMultipleJokers(wArray))
        {
            // With several jokers every new letter is marked False and 8 is returned before any
            // other check.
            foreach (Square sq in Squares)
            {
                if (sq.Letter != null && sq.Letter.HighlightState != HighlightState.Blocked)
                {
                    sq.Letter.SetHighlightState(HighlightState.False);
                }
            }
            return 8;
        }
		
		bool isValid = true;
		
        // With no word on the board no played letter is used.
        if (wArray.Length == 0)
        {
            isValid = false;
            return 1;
        }
        int orgColumnIndex = wArray[0].Squares[0].ColumnIndex;
        int orgRowIndex = wArray[0].Squares[0].RowIndex;
        bool playedLetterUsed = false;
        int jokerSquare = -1;
		
		//check all words for validity
        foreach (Word w in wArray)
        {
            if (!CheckIfWordIsConectedOrUsePreviousLetters(w))
            {
                Debug.Log("Word is not connected");
                if ((errorCode & 1) == 0)
                {
                    errorCode++;
                }
            }
            if (w.WordString.Length == 1)
            {
                disabledWords.Add(w);
                Debug.Log("Word " + w.WordString + " is invalid because it consists of one letter");
                if ((errorCode & 2) == 0)
                {
                    errorCode += 2;
                }
                isValid = false;
            }
            //check if one letter is original
            foreach (Square sq in w.Squares)
            {
                if (sq.Letter.HighlightState == HighlightState.Blocked)
                {
                    playedLetterUsed = true;
                }
            }

            if (w.WordString.Contains("*") || w.WordString.Contains("?"))
            {
                RootStart.Instance.ScreenLog("JOKER WORD : " + w.WordString);
                // jokerSquare ends at the last joker square in this word; CheckMultipleJokers has
                // already ruled out a second joker on the board.
                foreach (Square sq in w.Squares)
                {
                    if (sq.Letter.Character == '?' || sq.Letter.Character == '*')
                        jokerSquare = sq.GridIndex;
                }

                string toCheck = w.WordString;
                toCheck = toCheck.Replace("?", "%");

                //check if joker is on a magic circle with a required letter
                if (Squares[jokerSquare].MagicCircle == SquareAttribute.Requirement)
                {
                    for (int i = 0; i < w.WordString.Length; i++)
                    {
                        if (w.WordString[i] == '?')
                        {
                            toCheck = toCheck.Replace("%", Squares[jokerSquare].RegLetter);
                            Squares[jokerSquare].Letter.SetCharacter(Squares[jokerSquare].RegLetter[0]);
                        }
                    }
                    if (!DIContainer.GetDictionaryService().CheckWord(toCheck))
                    {
                        Squares[jokerSquare].Letter.SetCharacter('?');
                        if ((errorCode & 4) == 0)
                        {
                            errorCode += 4;
                        }

                        disabledWords.Add(w);
                        isValid = false;
                    }
                    else
                    {
                        w.SetWordString(w.WordString.Replace("%", Squares[jokerSquare].RegLetter));
                    }
                }
                else
                {
                    Debug.Log("joker is on square " + jokerSquare);
                    // Asks for words of exactly this length that match toCheck; Random.Range with
                    // int bounds excludes the upper one, so the pick is always a valid index.
                    // Example: "C?T" with candidates CAT and COT, pick 1, sets the joker to 'O'
                    // and the word to COT.
                    List<string> words = DIContainer.GetDictionaryService().GetMatchingWords(w.WordString.Length, w.WordString.Length, 0, 100000, toCheck, false);
                    Debug.Log("possible joker words");
                    foreach (string word in words)
                    {
                        Debug.Log(word);
                    }
                    if (words.Count == 0)
                    {
                        if ((errorCode & 4) == 0)
                        {
                            errorCode += 4;
                        }

                        disabledWords.Add(w);
                        isValid = false;
                    }
                    else
                    {
                        int random = UnityEngine.Random.Range(0, words.Count);
                        for (int i = 0; i < w.WordString.Length; i++)
                        {
                              Debug.Log("char " + w.WordString[i] + " at index " + i);
                            if (w.WordString[i] == '?')
                            {
                                Squares[jokerSquare].Letter.SetCharacter(words[random][i]);
                            }
                        }
                        w.SetWordString(words[random]);
                    }
                }

                //if we find a valid translation to the jokerword, we select it
            }//check if words exists
            else if (!DIContainer.GetDictionaryService().CheckWord(w.WordString))
            {
                RootStart.Instance.ScreenLog("invalid word : " + w.WordString);
                disabledWords.Add(w);
                if ((errorCode & 4) == 0)
                {
                    errorCode += 4;
                }
                isValid = false;
            }
        }

        //check if a previously placed letter is used
        if (!playedLetterUsed)
        {
            Debug.Log("No placed LEtter used");
            if ((errorCode & 1) == 0)
            {
                errorCode += 1;
            }
            isValid = false;
        }

        if (!CheckIfAllWordsAreInOneLine(wArray))
        {
            if ((errorCode & 2) == 0)
            {
                errorCode += 2;
            }
            isValid = false;
        }

        // Bit 2 rejects the whole placement, so every new letter is marked False; otherwise only
        // the new letters of the failing words are.
        if ((errorCode & 2) != 0)
        {
            foreach (Square sq in Squares)
            {
                if (sq.Letter != null && sq.Letter.HighlightState != HighlightState.Blocked)
                {
                    sq.Letter.SetHighlightState(HighlightState.False);
                }
            }
        }
        else if (!isValid)
        {
            foreach (Word w in disabledWords)
            {
                foreach (Square sq in w.Squares)
                {
                    if (sq.Letter.HighlightState != HighlightState.Blocked)
                    {
                        sq.Letter.SetHighlightState(HighlightState.False);
                    }
                }
            }
        }

        // Clears bit 2 for the lone-letter case of two one-letter words, after the highlights were
        // already set. Example: 3 becomes 1.
        if (wArray.Length == 2 && wArray[0].Length == 1 && wArray[1].Length == 1 && (errorCode & 2) != 0)
        {
            errorCode -= 2;
        }

        // On any error the joker goes back to '?', so a letter chosen for it does not stay on the
        // board.
        if (errorCode != 0 && jokerSquare >= 0)
        {
            Squares[jokerSquare].Letter.SetCharacter('?');
        }
        return errorCode;
	}

    private bool CheckMultipleJokers(Word[] wArray)
    {

        int foundJokers = 0;
        // Counts '*' and '?' across all squares, including Blocked letters.
        foreach (Square sq in Squares)
        {
            if (sq.Letter != null)
            {
                if (sq.Letter.Character == '*' || sq.Letter.Character == '?')
                {
                    foundJokers++;
                }
            }
        }
        Debug.Log("found " + foundJokers + " jokers ");
        return foundJokers > 1;
    }

    /// <summary>
    /// True if any word string contains '*' or '?'.
    /// </summary>
    private bool CheckIfJokerIsUsed(Word[] wArray)
    {
        foreach (Word w in wArray)
        {
			char character;

			foreach (char c in w.WordString)
            {
				character = c;
                if (character == '*' || character == '?')
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks if the word uses on blocked letter or if it connects to another word.
    /// </summary>
    /// <param name="w">The word that should be checked.</param>
    private bool CheckIfWordIsConectedOrUsePreviousLetters(Word w)
    {
        // A word containing any Blocked letter passes at once.
        foreach (Square sq in w.Squares)
        {
            //if any letter of the word is blockt, the words is considered right
            if (sq.Letter.HighlightState == HighlightState.Blocked)
            {
                return true;
            }
        }

        // Otherwise the same across-direction neighbour test as CheckIfWordIsConnected, without
        // the centre-square exception.
        foreach (Square sq in w.Squares)
        {
            //if any letter of the word has some connect to another word, we assume the word is ok
            if (w.Direction == Directions.Right || w.Direction == Directions.Left)
            {

                if ((sq.GridIndex - sizeX >= 0) && (squares[sq.GridIndex - sizeX].Letter != null))
                {
                    return true;
                }
                if ((sq.GridIndex + sizeX < squares.Length) && (squares[sq.GridIndex + sizeX].Letter != null))
                {
                    return true;
                }
            }
            if (w.Direction == Directions.Up || w.Direction == Directions.Down)
            {
                if ((sq.GridIndex - 1 >= 0) && (squares[sq.GridIndex - 1].Letter != null))
                {
                    return true;
                }
                if ((sq.GridIndex + 1 < squares.Length) && (squares[sq.GridIndex + 1].Letter != null))
                {
                    return true;
                }
            }
        }
        RootStart.Instance.ScreenLog("not Connected word: " + w.WordString);
        return false;
    }

    /// <summary>
    /// Checks if all words in the wordArray are in one line
    /// </summary>
    /// <param name="wArray">The word array that should be checked for its word "orientation"</param>
    private bool CheckIfAllWordsAreInOneLine(Word[] wArray)
    {
        // Zero or one word always passes.
        if (wArray.Length <= 1)
        {
            return true;
        }

        int rowIndex = -2, columnIndex = -2;

        bool colmnChangs = false; //true if column changes
        bool rowChanges = false; //true if row changes

        // Scans new letters in index order and fails as soon as both the row and the column have
        // changed, so the new letters must all share a row or all share a column.
        foreach (Square sqr in squares)
        {
            if (sqr.Letter != null && sqr.Letter.HighlightState != HighlightState.Blocked)
            {
                if (rowIndex == -2)
                {
                    rowIndex = sqr.RowIndex;
                }
                else
                {
                    if (rowIndex != sqr.RowIndex)
                    {
                        rowChanges = true;
                        if (colmnChangs)
                        {
                            return false;
                        }
                    }
                }

                if (columnIndex == -2)
                {
                    columnIndex = sqr.ColumnIndex;
                }
                else
                {
                    if (columnIndex != sqr.ColumnIndex)
                    {
                        colmnChangs = true;
                        if (rowChanges)
                        {
                            return false;
                        }
                    }
                }
            }
        }
        Debug.Log("column : " + colmnChangs + "    row: " + rowChanges);

        int start = -1, shift = sizeX;

        // Square.RowIndex holds the column (x) and ColumnIndex the row (y). If x never changed, the
        // new letters share a column and the scan walks it in steps of sizeX. Otherwise they share
        // a row and the scan steps by 1.
        if (!rowChanges)
        {
            // Example with sizeX 9: new letters at 12, 21 and 30 share x 3, so the scan starts at
            // 3 and visits 3, 12, 21 and so on.
            start = rowIndex;
            shift = sizeX;
        }
        else
        {
            // Example with sizeX 9: new letters at 11, 12 and 13 share y 1, so the scan starts at
            // 9 and steps by 1.
            start = columnIndex * sizeX;
            shift = 1;
        }

        int index = start;

        bool b = false;
        bool end = false;

        // b marks the first new letter and end the first empty square after it; any new letter
        // after that gap fails, so the new letters must form one unbroken run. Blocked letters can
        // sit inside the run, since only an empty square ends it.
        while (index < squares.Length)
        {
            if (!b)
            {
                //check for start of word
                if (squares[index].Letter != null && squares[index].Letter.HighlightState != HighlightState.Blocked)
                {
                    b = true;
                }
            }
            else
            {
                if (!end)
                {
                    //check for end of word
                    if (squares[index].Letter == null)
                    {
                        end = true;
                    }
                }
                else
                {
                    //check if there is a word after end of word
                    if (squares[index].Letter != null && squares[index].Letter.HighlightState != HighlightState.Blocked)
                    {
                        return false;
                    }
                }
            }
            index += shift;
        }
		
		return true;
    }

	
    #endregion check
}
