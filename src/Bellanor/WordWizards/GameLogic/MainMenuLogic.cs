/*
 * A main-menu state handler that hands the game logic to its base and does nothing when
 * initialized.
 */
using UnityEngine;

namespace Bellanor.WordWizards.GameLogic
{
    public class MainMenuLogic : StateLogic
    {
        internal MainMenuLogic(WordWizardsGameLogic gameLogic) : base(gameLogic)
        {
        }

        internal override void Initialize()
        {
        }
    }
}
