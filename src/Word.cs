/*
 * Tracks a run of stage squares in one direction, Right or Down, together with the text they
 * spell, and handles typing it in, checking it and undoing it. Squares use flat indices, row *
 * SizeX + column, so a step right adds 1 and a step down adds SizeX. AddLetter writes into stage
 * squares and moves a cursor past occupied squares, while RemoveLetter and RemoveWord reverse that
 * in last-in order. PlaceWord and PlaceSkillGrid rescan the whole stage into row and column words
 * and check them with the dictionary service.
 */
using System;
using Bellanor.WordWizards.GameLogic.Collections;
using Bellanor.WordWizards.GameLogic.GamePlay;
using UnityEngine;

public class Word
{
    private Directions m_Direction;
    /// <summary>
    /// Flat index of the first square; -1 in a Word built with no arguments, which makes AddLetter
    /// refuse letters.
    /// </summary>
    private int m_iStartIndex;
    /// <summary>
    /// Where SetStartIndex's cursor stopped, meaning the first free square after any letters
    /// already on the board at the start.
    /// </summary>
    private int m_iMarkerStartIndex;
    /// <summary>
    /// Cursor for the next typed letter; it always moves past occupied squares.
    /// </summary>
    private int m_iNextLetterIndex;

    /// <summary>
    /// Coordinates computed from the start index by BattleLogic; PlaceWord compares them to tell
    /// which scanned word lies on this word's row or column.
    /// </summary>
    private int m_iX;
    private int m_iY;

    private SquareCollection m_Squares = new SquareCollection();
    private BaseStage m_Stage;
    private string m_strWord;

    public Word()
    {
        m_Direction = Directions.None;
        m_iStartIndex = -1;
        m_iNextLetterIndex = m_iStartIndex;
    }

    /// <summary>
    /// Each given square is wrapped in a new Square built from it, but the text is read from the
    /// given squares' letters. The cursor starts at the start index.
    /// </summary>
    public Word(int iStartIndex, Directions iDirection, SquareCollection wordSquares, BaseStage stage)
    {
        m_Stage = stage;
        m_iStartIndex = iStartIndex;
        m_iNextLetterIndex = m_iStartIndex;
        m_Direction = iDirection;
        for (int i = 0; i < wordSquares.Count; i++)
            m_Squares.Add(new Square(wordSquares[i]));

        if (m_Stage != null)
            BattleLogic.GetXYCoordsFromIndex(m_iStartIndex, m_Stage.SizeX, m_Stage.SizeY, ref m_iX, ref m_iY);

        foreach (Square sq in wordSquares)
        {
            m_strWord += sq.Letter.Character;
        }
    }

    /// <summary>
    /// Takes the squares from the live stage, one per character, stepping by direction, and writes
    /// the string's characters into them. CheckRowWords and CheckColumnWords build their results
    /// this way, so a scan rewrites every scanned letter in place.
    /// </summary>
    public Word(int iStartIndex, Directions Direction, string strWord, BaseStage stage)
    {
        m_Stage = stage;
        m_iStartIndex = iStartIndex;

        m_Direction = Direction;
        m_strWord = strWord;

        BattleLogic.GetXYCoordsFromIndex(m_iStartIndex, m_Stage.SizeX, m_Stage.SizeY, ref m_iX, ref m_iY);

        m_Squares.Clear();
        m_Squares.Add(m_Stage.Squares[m_iStartIndex]);

        int nextIndex = m_iStartIndex;
        for (int i = 1; i < strWord.Length; ++i)
        {
            if (m_Direction == Directions.Right)
                nextIndex++;
            else if (m_Direction == Directions.Down)
                nextIndex += m_Stage.SizeX;
            m_Squares.Add(m_Stage.Squares[nextIndex]);
        }

        int traveler = 0;

        foreach (Square sq in m_Squares)
        {
            Letter let = new Letter();
            int energy = 0; int damage = 0;
            int quality = 0; int magicDamage = 0; int magicEnergy = 0;
            bool updateAttributes = false;

            // An existing Letter object is reused. Its attributes are saved before
            // ReinitializeLetter and restored after, so re-stamping the character keeps damage,
            // energy, quality and magic values.
            if (sq.Letter != null)
            {
                let = sq.Letter;
                updateAttributes = true;

                energy = sq.Letter.Energy;
                damage = sq.Letter.Damage;
                quality = sq.Letter.Quality;

                magicEnergy = sq.Letter.MagicEnergy;
                magicDamage = sq.Letter.MagicDamage;
            }

            let.SetCharacter(m_strWord[traveler++]);
            LetterHelper.ReinitializeLetter(let);

            if (updateAttributes)
            {
                let.SetLetterAttributes(damage, energy, quality);
                let.SetMagicAttributes(magicDamage, magicEnergy);
            }

            sq.SetLetter(let);
        }
    }

    /// <summary>
    /// The square collection itself is shared with the source word, but each of its squares gets a
    /// new Letter built from its old one, which the source word also sees. usedPlayerLetters starts
    /// empty here.
    /// </summary>
    internal Word(Word word)
    {
        m_Direction = word.m_Direction;
        m_iStartIndex = word.m_iStartIndex;
        m_iNextLetterIndex = word.m_iNextLetterIndex;

        m_iX = word.m_iX;
        m_iY = word.m_iY;

        m_Squares = word.m_Squares;
        foreach (Square sq in m_Squares)
        {
            Letter let = new Letter(sq.Letter);
            sq.SetLetter(let);
        }

        m_Stage = word.m_Stage;
        m_strWord = word.m_strWord;
    }

    public int Length { get { return m_Squares.Count; } }
    public int NextLetterIndex { get { return m_iNextLetterIndex; } }
    public Directions Direction { get { return m_Direction; } }
    public int StartIndex { get { return m_iStartIndex; } }
    public int MarkerStartIndex { get { return m_iMarkerStartIndex; } }

    internal string WordString { get { return m_strWord; } }
    internal SquareCollection Squares { get { return m_Squares; } }

    /// <summary>
    /// The character is appended only if the square already holds a letter when it is added.
    /// </summary>
    internal void AddSquare(Square square)
    {
        m_Squares.Add(square);
        if (square.Letter != null)
        {
            m_strWord += square.Letter.Character;
        }
    }
    /// <summary>
    /// Drops the last character whatever square is removed, so the text is only kept in step when
    /// squares leave in last-in order.
    /// </summary>
    internal void RemoveSquare(Square sqr)
    {
        if (m_Squares.Contains(sqr) == true)
        {
            m_Squares.Remove(sqr);
            m_strWord = m_strWord.Remove(m_strWord.Length - 1, 1);
        }
    }
    internal void SetDirection(Directions dir)
    {
        if (m_Direction == dir) return;
        m_Direction = dir;
    }
    internal void SetWordString(string strWord)
    {
        if (m_strWord == strWord) return;
        m_strWord = strWord;
    }

    /// <summary>
    /// Setting the same index returns at once without moving the cursor. Otherwise the cursor walks
    /// forward over occupied squares to the first empty one, stopping at the end of the start row
    /// for Right or the grid end for Down. For example, with SizeX 5 and start 7 going Right, if
    /// squares 7 to 9 are occupied the cursor stops at 10, past the row end 9. AddLetter then
    /// refuses letters because 10 is on another row. m_Stage must be set before this call.
    /// </summary>
    internal void SetStartIndex(int iIndex)
    {
        if (m_iStartIndex == iIndex) return;

        m_iStartIndex = iIndex;
        m_iNextLetterIndex = m_iStartIndex;

        int row = m_iStartIndex / m_Stage.SizeX;
        bool letterOrBlocked = false;
        int pos = ((row + 1) * m_Stage.SizeX) - 1; // Max column, determine if horizontal letter insert it is out of bounds.

        while (letterOrBlocked == false)
        {
            if (m_iNextLetterIndex >= m_Stage.Squares.Length)
            {
                letterOrBlocked = true;
            }
            else if (letterOrBlocked == false)
            {
                if (m_Stage.Squares[m_iNextLetterIndex].Letter == null) letterOrBlocked = true;
                else
                {
                    if (Direction == Directions.Down)
                    {
                        m_iNextLetterIndex += m_Stage.SizeX;

                        if (m_iNextLetterIndex >= (m_Stage.SizeX * m_Stage.SizeY))
                        { letterOrBlocked = true; }
                    }
                    else if (Direction == Directions.Right)
                    {
                        m_iNextLetterIndex++;
                        if (m_iNextLetterIndex > pos)
                        {
                            letterOrBlocked = true;
                        }
                    }
                }
            }
            m_iMarkerStartIndex = m_iNextLetterIndex; // temp holder for word target area
        }

        if (m_Stage != null)
            BattleLogic.GetXYCoordsFromIndex(m_iStartIndex, m_Stage.SizeX, m_Stage.SizeY, ref m_iX, ref m_iY);
    }

    internal void SetStage(BaseStage stage)
    {
        m_Stage = stage;
        BattleLogic.GetXYCoordsFromIndex(m_iStartIndex, m_Stage.SizeX, m_Stage.SizeY, ref m_iX, ref m_iY);
    }

    /// <summary>
    /// Checks the whole grid as one connected crossword. Every scanned word is first marked Active.
    /// The word covering the square with ColumnIndex 2 and RowIndex 3 is the anchor, and all words
    /// linked to it through shared squares are collected. Any word not linked is marked Blocked,
    /// and linked words missing from the dictionary are also marked Blocked. Either case makes the
    /// result false, as does having no word on the anchor square.
    /// </summary>
    public bool PlaceSkillGrid()
    {
        WordCollection rowWords = CheckRowWords(m_Stage);
        WordCollection columnWords = CheckColumnWords(m_Stage);
        WordCollection localCollection = new WordCollection();
        WordCollection localCorrectList = new WordCollection();

        bool isValidWord = true;
        foreach (Word w in rowWords)
            localCollection.Add(w);

        foreach (Word w in columnWords)
            localCollection.Add(w);

        foreach(Word w in localCollection)
        {
            foreach(Square sq in w.Squares)
            {
                sq.SetHighlightState(HighlightState.Active);
            }
        }

        Word startWord = GetStartWord(ref localCollection, ref localCorrectList);

        if(startWord == null)
        {
            foreach (Word w in localCollection)
            {
                foreach (Square sq in w.Squares)
                {
                    sq.SetHighlightState(HighlightState.Blocked);
                }
            }
            return false;
        }

        CheckNeighbours(startWord, ref localCollection, ref localCorrectList);

        foreach (Word w in localCollection)
        {
            foreach (Square sq in w.Squares)
            {
                sq.SetHighlightState(HighlightState.Blocked);
            }
        }

        if (localCollection.Count > 0)
            isValidWord = false;


        foreach (Word w in localCorrectList)
        {
            // Only failing words are marked Blocked; linked words that pass stay Active.
            if (DIContainer.GetDictionaryService().CheckWord(w.m_strWord) == false)
            {
                foreach (Square sq in w.Squares)
                {
                    isValidWord = false;
                    sq.SetHighlightState(HighlightState.Blocked);
                }
            }
        }
        return isValidWord; ;
    }

    /// <summary>
    /// Takes the first word in collection order that covers the anchor square and moves it from
    /// collection to correctList.
    /// </summary>
    private Word GetStartWord(ref WordCollection collection, ref WordCollection correctList)
    {
        bool letterIsValid = false;
        for(int i = 0; i < collection.Count; i++)
        {
            foreach(Square sq in collection[i].Squares)
            {
                if (sq.ColumnIndex == 2 && sq.RowIndex == 3){
                    letterIsValid = true;
                }
            }

            if(letterIsValid)
            {
                var startWord = collection[i];
                RootStart.Instance.ScreenLog("StartWord is " + startWord.WordString);
                correctList.Add(collection[i]);
                collection.RemoveAt(i);
                return startWord;
            }
        }
        return null;
    }
    /// <summary>
    /// Flood fill over shared squares. Any remaining word with a square at the same RowIndex and
    /// ColumnIndex as one of w's squares moves to correctList, and j-- keeps the loop from skipping
    /// the entry that RemoveAt shifts down. The function then recurses from each newly found word.
    /// Each word leaves collection once, so the work is bounded by the word count.
    /// </summary>
    private void CheckNeighbours(Word w, ref WordCollection collection, ref WordCollection correctList)
    {
        bool letterIsValid = false;
        WordCollection localCorrectList = new WordCollection();

        for (int i = 0; i < w.Squares.Count; i++)
        {
            Square currentSquare = w.Squares[i];

            for (int j = 0; j < collection.Count; j++)
            {
                letterIsValid = false;
                for (int k = 0; k < collection[j].Squares.Count; k++)
                {
                    if (currentSquare.RowIndex == collection[j].Squares[k].RowIndex
                        && currentSquare.ColumnIndex == collection[j].Squares[k].ColumnIndex)
                    {
                        letterIsValid = true;
                        break;
                    }
                }

                if(letterIsValid)
                {
                    localCorrectList.Add(collection[j]);
                    correctList.Add(collection[j]);
                    collection.RemoveAt(j);
                    j--;
                }
            }
        }

        for(int i = 0; i < localCorrectList.Count; i++ )
        {
            CheckNeighbours(localCorrectList[i], ref collection, ref correctList);
        }
    }

    /// <summary>
    /// Any dictionary word on this word's row (when going Right) or column (when going Down)
    /// counts. Column words are checked after row words, and the last match is kept.
    /// </summary>
    public bool PlaceWord()
    {
        m_Stage.SetHighlightForSquareRow(m_iStartIndex, Direction, false);

        WordCollection rowWords = CheckRowWords(m_Stage);
        WordCollection columnWords = CheckColumnWords(m_Stage);
        Word foundWord = null;
        foreach (Word w in rowWords)
        {
            if ((DIContainer.GetDictionaryService().CheckWord(w.m_strWord)) && (Direction == Directions.Right) && (w.m_iY == m_iY))
                foundWord = w;
        }
        foreach (Word w in columnWords)
        {
            if ((DIContainer.GetDictionaryService().CheckWord(w.m_strWord)) && (Direction == Directions.Down) && (w.m_iX == m_iX))
                foundWord = w;
        }
        if (foundWord != null)
        {
            // On success, each letter of the chosen word is replaced by a new Letter built from
            // it, and the player's typed letters are flagged as blocked.
            foreach (Square sq in foundWord.m_Squares)
            {
                if (sq.Letter != null)
                    sq.SetLetter(new Letter(sq.Letter));
            }
            m_Stage.SetCurrentWord(foundWord);

            for(int i = 0; i < usedPlayerLetters.Count; i++)
            {
                usedPlayerLetters[i].BlockedHighlightState = true;
            }

            return true;
        }

        else
        {
            Log.Write("Wrong or No word!");
            m_Stage.SetCurrentWord(null);
            // RemoveWord takes this word's typed letters back off the stage.
            RemoveWord();
            return false;
        }
    }

    /// <summary>
    /// Letters placed by AddLetter, in order. RemoveLetter drops the last one, so it is expected to
    /// grow and shrink together with m_Squares.
    /// </summary>
    private System.Collections.Generic.List<Letter> usedPlayerLetters = new System.Collections.Generic.List<Letter>();

    /// <summary>
    /// Returns how many squares run from the square with this flat index, rebuilt as ColumnIndex *
    /// SizeX + RowIndex, to the end of the word. For example, a 4-square word matching at position
    /// 1 gives 3. An index not in the word gives 0.
    /// </summary>
    public int GetNumberOfLettersToRemove(int index)
    {
        for (int i = 0; i < m_Squares.Count; i++)
        {
            if (((m_Squares[i].ColumnIndex) * m_Stage.SizeX + (m_Squares[i].RowIndex)) == index)
            {
                return m_Squares.Count - i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Reports each horizontal run once, from its leftmost square. The inner x++ skips the letters
    /// already consumed, and the outer x++ then skips the empty square that ended the run. A run
    /// qualifies if it is at least two letters long or is a letter with no neighbour at all, so an
    /// isolated letter also shows up in CheckColumnWords.
    /// </summary>
    private WordCollection CheckRowWords(BaseStage stage)
    {
        WordCollection FoundWords = new WordCollection();

        for (int y = 0; y < stage.SizeY; y++)
        {
            for (int x = 0; x < stage.SizeX; x++)
            {
                string str = string.Empty;

                // Starting row
                int test = y * stage.SizeX + x;
                // Flat index just past the row end; for example, with SizeX 5 and y 1 the run must
                // stay below 10.
                int rowSize = ((y * stage.SizeX) + stage.SizeX);
                if (test < stage.Squares.Length)
                {
                    if (stage.Squares[test].Letter != null)
                    {
                        int subj = test;
                        bool done = false;
                        int tsafe = 0;
                        while (done == false)
                        {
                            if (subj >= rowSize || subj >= stage.Squares.Length)
                            {
                                done = true;
                            }
                            else
                            {
                                if (stage.Squares[subj].Letter == null)
                                {
                                    done = true;
                                }
                                else
                                {
                                    str += stage.Squares[subj].Letter.Character;
                                    x++;
                                }
                            }
                            subj++;
                            tsafe++;
                            // A run longer than 1000 squares discards every word found so far and
                            // returns an empty collection.
                            if (tsafe > 1000)
                            {
                                FoundWords.Clear();

                                return FoundWords;
                            }
                        }
                        if (done)
                        {
                            if (IsSingleLetter(test) || str.Length > 1)
                                FoundWords.Add(new Word(test, Directions.Right, str, m_Stage));
                        }
                    }
                }
            }
        }
        return FoundWords;
    }
    /// <summary>
    /// Column version of CheckRowWords: the inner y++ skips letters already used by a vertical run,
    /// and the walk is bounded only by the end of the squares array.
    /// </summary>
    private WordCollection CheckColumnWords(BaseStage stage)
    {
        WordCollection ColumnFound = new WordCollection();

        for (int x = 0; x < stage.SizeX; x++)
        {
            for (int y = 0; y < stage.SizeY; y++)
            {
                string str = string.Empty;
                SquareCollection squares = new SquareCollection();

                int test = (y * stage.SizeX) + x;
                if (test < stage.Squares.Length)
                {
                    if (stage.Squares[test].Letter != null)
                    {
                        int subj = test;
                        bool done = false;
                        int tsafe = 0;
                        while (done == false)
                        {
                            if (subj >= stage.Squares.Length)
                            {
                                done = true;
                            }
                            else
                            {
                                if (stage.Squares[subj].Letter == null)
                                {
                                    done = true;
                                }
                                else
                                {
                                    squares.Add(stage.Squares[subj]);
                                    str += stage.Squares[subj].Letter.Character;
                                    y++;
                                }
                            }
                            subj += stage.SizeX;
                            tsafe++;
                            if (tsafe > 1000)
                            {
                                ColumnFound.Clear();

                                return ColumnFound;
                            }
                        }
                        if (done)
                        {
                            if (IsSingleLetter(test) || squares.Count > 1)
                                ColumnFound.Add(new Word(test, Directions.Down, str, m_Stage));
                            squares.Clear();
                        }
                    }
                }
            }
        }
        return ColumnFound;
    }
    /// <summary>
    /// True when none of the four orthogonal neighbours holds a letter. The modulo test keeps the
    /// last square of a row from treating the first square of the next row as its right neighbour.
    /// For example, with SizeX 5, index 4 does not look at index 5.
    /// </summary>
    private bool IsSingleLetter(int index)
    {
        if (((index + 1) % m_Stage.SizeX != 0) && (m_Stage.Squares[index + 1].Letter != null))
            return false;

        if (index + (m_Stage.SizeX) < (m_Stage.SizeX) * (m_Stage.SizeY))
            if (m_Stage.Squares[index + (m_Stage.SizeX)].Letter != null)
                return false;
        // A square at the start of a row has no left neighbour.
        if ((index % m_Stage.SizeX != 0) && (m_Stage.Squares[index - 1].Letter != null))
            return false;
        if (index - (m_Stage.SizeX) >= 0)
            if (m_Stage.Squares[index - (m_Stage.SizeX)].Letter != null)
                return false;

        return true;
    }

    /// <returns>True if the Letter is successfully added, false if skipped.</returns>
    public bool AddChar(char c)
    {
        Letter test = new Letter();
        test.SetCharacter(c);
        LetterHelper.ReinitializeLetter(test);
        return AddLetter(test);
    }

    /// <returns>True if the Letter is successfully added, false if skipped.</returns>
    public bool AddLetter(Letter letter)
    {
        if (m_Stage == null) return false;
        if (letter.HighlightState == HighlightState.GrayedOut) return false;
        if (m_iNextLetterIndex < 0) return false;
        if (Direction == Directions.Right)
        {
            if ((m_iNextLetterIndex / m_Stage.SizeX) != (m_iStartIndex / m_Stage.SizeX))
                return false;
        }
        if (Direction == Directions.Down)
        {
            if (m_iNextLetterIndex >= m_Stage.Squares.Length) return false;
        }

        int row = m_iStartIndex / m_Stage.SizeX;
        int pos = ((row + 1) * m_Stage.SizeX) - 1; // Max column, determine if horizontal letter insert it is out of bounds.
        if (m_iNextLetterIndex > pos && Direction == Directions.Right) return false;

        if (m_iNextLetterIndex < m_Stage.Squares.Length)
        {
            // AddSquare runs before SetLetter, so it sees the square's previous letter when
            // deciding whether to extend the word string.
            AddSquare(m_Stage.Squares[m_iNextLetterIndex]);
            m_Stage.Squares[m_iNextLetterIndex].SetLetter(letter);
            letter.SetHighlightState(HighlightState.GrayedOut);
            usedPlayerLetters.Add(letter);
        }
        else
        {
            return false;
        }

        bool locatedNextSquare = false;
        while (locatedNextSquare == false)
        {
            if (Direction == Directions.Down)
            {
                m_iNextLetterIndex += m_Stage.SizeX;
            }
            else if (Direction == Directions.Right)
            {
                m_iNextLetterIndex++;
                // Past the row end the cursor stops. The next AddLetter then refuses letters
                // through its row check.
                if (m_iNextLetterIndex > pos)
                {
                    locatedNextSquare = true;
                }
            }
            if (m_iNextLetterIndex >= m_Stage.Squares.Length)
            {
                locatedNextSquare = true;
            }
            else if (locatedNextSquare == false)
            {
                if (m_Stage.Squares[m_iNextLetterIndex].Letter == null)
                    locatedNextSquare = true;
            }
        }

        return true;
    }


    /// <summary>
    /// Returns false once no squares remain, which ends RemoveWord's loop. Otherwise the cursor
    /// moves back to the last square's flat index. That square's letter is set Active again and
    /// cleared from the stage, and the last recorded player letter is dropped. The word string is
    /// left unchanged.
    /// </summary>
    public bool RemoveLetter()
    {
        if (m_Squares.Count == 0) { SetStartIndex(StartIndex); return false; }

        m_iNextLetterIndex = m_Squares[m_Squares.Count - 1].RowIndex + (m_Squares[m_Squares.Count - 1].ColumnIndex) * m_Stage.SizeX;
        if ((m_Squares[m_Squares.Count - 1] != null) && (m_Squares[m_Squares.Count - 1].Letter != null))
        {
            m_Squares[m_Squares.Count - 1].Letter.SetHighlightState(HighlightState.Active);
            m_Squares[m_Squares.Count - 1].SetLetter(null);
        }
        m_Squares.RemoveAt(m_Squares.Count - 1);

        usedPlayerLetters.RemoveAt(usedPlayerLetters.Count - 1);

        return true;
    }

    public void RemoveWord()
    {
        m_Stage.SetHighlightForSquareRow(m_iStartIndex, Direction, false);
        // RemoveLetter also reactivates each letter as it clears it.
        for (int i = 0; i < m_Squares.Count - 1; i++)
        {
            if (m_Squares[i].Letter != null)
            {
                m_Squares[i].Letter.SetHighlightState(HighlightState.Active);
            }
        }
        int tsafe = 0;
        while (RemoveLetter())
        {
            tsafe++;
            if (tsafe > 1000) return;
        }
    }

    /// <summary>
    /// Walks the word's path on the given stage and fills only empty squares, with letters from
    /// LetterHelper. Occupied squares still use up their character. The text is then rebuilt from
    /// the filled squares alone; for example, CAT over a board that already has A in the middle
    /// ends as CT with two squares.
    /// </summary>
    internal void GetSquaresFromStageSetLetters(BattleStage stage)
    {
        m_iNextLetterIndex = m_iStartIndex;
        int wordindex = 0;
        m_Squares.Clear();
        for (int i = 0; i < m_strWord.Length; i++)
        {
            Square sq = stage.Squares[m_iNextLetterIndex];
            if (sq.Letter == null)
            {
                sq.SetLetter(LetterHelper.GetLetter(m_strWord[wordindex]));
                m_Squares.Add(sq);
            }
            wordindex++;

            if (m_Direction == Directions.Down)
            {
                m_iNextLetterIndex += stage.SizeX;
            }
            else
            {
                m_iNextLetterIndex += 1;
            }
        }
        m_strWord = string.Empty;
        for (int i = 0; i < m_Squares.Count; i++)
        {
            m_strWord += m_Squares[i].Letter.Character;
        }
    }

    /// <summary>
    /// Index 0 restarts at the start square and clears the recorded squares; a later index steps
    /// one square along the direction. If the square is empty it gets the character at index and is
    /// returned. If it is occupied, index is raised and the walk continues, so the caller sees
    /// through ref how far it went. An index at or past the text length gives null, but only when
    /// the index is not 0.
    /// </summary>
    public Square GetNextSquare(ref int index)
    {
        if (index == 0)
        {
            m_iNextLetterIndex = m_iStartIndex;
            m_Squares.Clear();
        }
        else
        {
            if (index >= m_strWord.Length) return null;
            if (m_Direction == Directions.Down)
            {
                m_iNextLetterIndex += m_Stage.SizeX;
            }
            else
            {
                m_iNextLetterIndex += 1;
            }
        }

        Square sq = m_Stage.Squares[m_iNextLetterIndex];
        if (sq.Letter == null)
        {
            sq.SetLetter(LetterHelper.GetLetter(m_strWord[index]));
            m_Squares.Add(sq);
        }
        else
        {
            index += 1;
            return GetNextSquare(ref index);
        }
        return sq;
    }

    internal void ExchangeLetters()
    {
        // For any stage that is not a BattleStage, nothing happens.
        if (m_Stage is BattleStage)
        {
            RootStart.Instance.ScreenLog("Exchange Letters");
            ((BattleStage)m_Stage).GameState.ExchangePlayerPoolLetters(false);
        }
    }
}
