/*
 * Event arguments carrying the word an AI character chose to place.
 */
using UnityEngine;

public class AIPlacedWordEventArgs : System.EventArgs
{
    public Word m_Word;

    public AIPlacedWordEventArgs(Word w)
    {
        m_Word = w;
    }
}
