/*
 * Holds the number of the new turn and a flag telling whether the player acts in that turn.
 */
namespace Bellanor.WordWizards.GameLogic.GamePlay
{
    public class NextTurnEventArgs
    {
        public int m_iTurnNumber;
        public bool m_bPlayerTurn;

        public NextTurnEventArgs(bool bPlayerTurn, int iTurnNumber)
        {
            m_iTurnNumber = iTurnNumber;
            m_bPlayerTurn = bPlayerTurn;
        }
    }
}
