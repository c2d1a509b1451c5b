/*
 * Enums for dialogue side, bubble type and position mode, plus a handler type for when a dialogue
 * finishes.
 */
using System;
using UnityEngine;

public enum DialogueSide
{
    Left,
    Right,
    Both,
    None
}

public enum BubbleType
{
    SpeechBubble,
    ShoutBubble,
    None
}

public enum PositionType
{
    Off,
    Dialogue,
    Battle
}

public delegate void DialogueFinishedHandler(object sender, EventArgs e);
