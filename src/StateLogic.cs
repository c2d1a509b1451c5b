/*
 * Abstract base for game-state logic: it keeps the passed WordWizardsGameLogic, and subclasses
 * implement Initialize.
 */
using UnityEngine;
using Bellanor.WordWizards.GameLogic.Collections;

public abstract class StateLogic
{
		public WordWizardsGameLogic GameLogic {
				get;
				private set;
		}

		internal abstract void Initialize ();
	
		internal StateLogic (WordWizardsGameLogic gameLogic)
		{
				GameLogic = gameLogic;
		}
}
