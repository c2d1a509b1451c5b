using System;

/// <summary>
/// Flags allow combined directions, for example Up | Right gives 9.
/// </summary>
[System.FlagsAttribute]
public enum Directions : int
{
    // None
    None = 0x0000,
    // Up
    Up = 0x0001,
    // Down
    Down = 0x0002,
    // Left
    Left = 0x0004,
    // Right
    Right = 0x0008,
};

public enum Header
{
    /// <summary>
    /// Four heading levels, numbered 0 to 3.
    /// </summary>
    H1,H2,H3,H4
}
