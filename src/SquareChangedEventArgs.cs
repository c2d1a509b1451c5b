/*
 * Event data naming which square property changed, passed to SquareChanged listeners.
 */
using System;

public class SquareChangedEventArgs : EventArgs
{
    private SquareProperty property;

    internal SquareChangedEventArgs(SquareProperty property)
    {
        this.property = property;
    }

    public SquareProperty Property
    {
        get { return property; }
    }
}
