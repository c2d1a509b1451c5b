/*
 * Event data naming which letter property changed, passed to LetterChanged listeners.
 */
using System;

public class LetterChangedEventArgs : EventArgs
{
    private LetterProperty property;

    internal LetterChangedEventArgs(LetterProperty property)
    {
        this.property = property;
    }

    public LetterProperty Property
    {
        get { return property; }
    }
}
