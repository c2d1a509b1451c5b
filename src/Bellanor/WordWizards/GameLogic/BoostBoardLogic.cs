/*
 * Grid logic for the boost board. Initialize does nothing, and Stage stays null until SetStage
 * supplies a BoostBoardStage, which Stage returns through a cast.
 */
namespace Bellanor.WordWizards.GameLogic
{
    public class BoostBoardLogic : GridBasedLogic
    {
        internal BoostBoardLogic(WordWizardsGameLogic gameLogic) : base(gameLogic)
        {
        }

        internal override void Initialize()
        {
        }

        public void SetStage(BoostBoardStage stage)
        {
            m_stage = stage;
        }

        public BoostBoardStage Stage { get { return m_stage as BoostBoardStage; } }
    }
}
