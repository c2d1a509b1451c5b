/*
 * Represents one board cell with row, column and grid indexes, an attribute, a highlight state, an
 * optional letter and a text value. Every setter compares before writing and raises SquareChanged
 * only on a real change, naming the property involved, so listeners can redraw selectively. Two
 * separate events, CallKill and PlayCollectAnimation, let game logic ask the view for animations.
 * CallKillAction carries no data and only serves as the CallKill payload.
 */
using System;
using UnityEngine;

public class CallKillAction
{

}

public class Square
{
    public event Action<CallKillAction> CallKill;
    public event Action PlayCollectAnimation;

    public event SquareChangedHandler SquareChanged;

    private int rowIndex;
    private int columnIndex;
    private int gridIndex;
    private Letter letter;
    SquareAttribute magicCircle;
    private HighlightState m_HighlightState;
    private string regLetter = string.Empty;

    internal Square()
    {

    }

    /// <summary>
    /// This copy shares the same Letter object as the source, unlike SetLetter, which stores a
    /// copy. Event subscribers are not carried over.
    /// </summary>
    internal Square(Square sqr)
    {
        rowIndex = sqr.RowIndex;
        columnIndex = sqr.ColumnIndex;
        gridIndex = sqr.GridIndex;
        letter = sqr.Letter;
        magicCircle = sqr.MagicCircle;
        m_HighlightState = sqr.HighlightState;
    }

    public HighlightState HighlightState
    {
        get { return m_HighlightState; }
    }

    public int RowIndex
    {
        get { return rowIndex; }
    }

    public int GridIndex
    {
        get { return gridIndex; }
    }

    public int ColumnIndex
    {
        get { return columnIndex; }
    }

    public SquareAttribute MagicCircle
    {
        get { return magicCircle; }
    }

    public Letter Letter
    {
        get { return letter; }
    }

    internal string RegLetter {
        get{return regLetter;}
        // A change to this text is reported as a MagicCircle change.
        set { if (regLetter != value) { regLetter = value; OnSquareChanged(SquareProperty.MagicCircle); } }
    }

    internal void CallKillAnimation()
    {
        if (CallKill != null)
            CallKill(new CallKillAction());
    }

     internal void PlayCollectAnim()
    {
        if (PlayCollectAnimation != null)
            PlayCollectAnimation();
    }


    /// <summary>
    /// Sets the attribute, then the three indexes, then the Active highlight. Events fire only for
    /// the attribute and highlight, and only when they change.
    /// </summary>
    internal void Reinitialize(SquareAttribute magicCircle, int rowIndex, int columnIndex, int gridIndex)
    {
        SetMagicCircle(magicCircle);
        this.rowIndex = rowIndex;
        this.columnIndex = columnIndex;
        this.gridIndex = gridIndex;
        SetHighlightState(HighlightState.Active);
    }

    /// <summary>
    /// Leaving the CoinSmall attribute is logged before the new value is stored.
    /// </summary>
    internal void SetMagicCircle(SquareAttribute magicCircle)
    {
        if (this.magicCircle != magicCircle)
        {
            if (this.magicCircle == SquareAttribute.CoinSmall)
            {
                Debug.Log("Set small coin to " + magicCircle);

            }
            this.magicCircle = magicCircle;
            OnSquareChanged(SquareProperty.MagicCircle);
        }
    }

    /// <summary>
    /// A non-null letter is stored as a new copy. Listeners of the passed letter therefore do not
    /// see changes to the square's letter. Because the stored copy never equals the argument, every
    /// non-null call replaces the letter and raises the event.
    /// </summary>
    public void SetLetter(Letter letter)
    {
        if (this.letter != letter)
        {
            if (letter != null)
            {
                this.letter = new Letter(letter);
            }
            else
            {
                // Before the letter is dropped, its highlight is reset to Active; this has no
                // effect while that letter's highlight is blocked.
                if (this.letter != null)
                {
                    this.letter.SetHighlightState(HighlightState.Active);
                }
                this.letter = null;
            }
            OnSquareChanged(SquareProperty.Letter);
        }
    }

    internal void SetHighlightState(HighlightState state)
    {
        if (m_HighlightState != state)
        {
            m_HighlightState = state;
            OnSquareChanged(SquareProperty.HighlightState);
        }
    }

    private void OnSquareChanged(SquareProperty property)
    {
        if (SquareChanged != null)
            SquareChanged(this, new SquareChangedEventArgs(property));
    }
}
