/*
 * Describes a game state transition by pairing the state logic being left with the one being
 * entered; both are set once in the constructor and can only be read afterwards.
 */
using System;

using Bellanor.WordWizards.GameLogic.GamePlay;

namespace Bellanor.WordWizards.GameLogic
{
    /// <summary>
    /// Class that signals all modules/ listeners of updates concerning Gamestate
    /// </summary>
    public class GameStateChangedEventArgs : EventArgs
    {
        private StateLogic previousGameState;
        private StateLogic nextGameState;
        
        public GameStateChangedEventArgs (StateLogic previousGameState, StateLogic nextGameState)
        {
            this.previousGameState = previousGameState;
            this.nextGameState = nextGameState;
        }        
      
        public StateLogic PreviousGameState
        {
            get { return previousGameState; }
        }

        public StateLogic NextGameState
        {
            get { return nextGameState; }
        }
    }
}
