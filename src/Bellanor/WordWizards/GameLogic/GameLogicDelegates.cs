/*
 * Declares the event handler delegates for game state changes and for battle events: battle end,
 * next turn, skill choice and word placement. It also defines WordModifiers, a set of combinable
 * word bonuses.
 */
using System;

namespace Bellanor.WordWizards.GameLogic
{
    public delegate void GameStateChangedEventHandler(object sender, GameStateChangedEventArgs e);
}

namespace Bellanor.WordWizards.GameLogic.GamePlay
{
    public delegate void BattleFinishedHandler(object sender, BattleFinishedEventArgs e);

    public delegate void NextTurnEventHandler(object sender, NextTurnEventArgs e);

    public delegate void SkillChosenEventHandler(object sender, SkillChosenEventArgs e);

    /// <summary>
    /// The values are powers of two, so flags combine with OR: DoubleWord | BonusDamage is 5.
    /// </summary>
    [Flags]
    public enum WordModifiers
    {
        None = 0,
        DoubleWord = 1,
        ShieldsToEnergy = 2,
        BonusDamage = 4,
    }

    public delegate void WordPlacedHandler(object sender, WordPlacedEventArgs e);
}
