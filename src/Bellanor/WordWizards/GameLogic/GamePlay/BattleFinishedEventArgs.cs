// Information about a finished battle.

namespace Bellanor.WordWizards.GameLogic.GamePlay
{
    public class BattleFinishedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Whether the player won; set only through the internal constructor.
        /// </summary>
        public bool playerWins;

        internal BattleFinishedEventArgs(bool winner)
        {
            playerWins = winner;
        }
    }
}
