/*
 * HighlightState values combine as bit flags; False is 15, all four flags set (1+2+4+8).
 */
using System;

public enum LetterProperty { Character, HighlightState, Quality, Attributes};

[System.FlagsAttribute]
public enum HighlightState
{
    None = 0,
    Active = 1,
    GrayedOut = 2,
    Blocked = 4,
    Highlight = 8,
    False = 15
}
