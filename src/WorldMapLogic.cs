using System;
using Bellanor.WordWizards.GameLogic.Collections;

public class WorldMapLogic : StateLogic
{
		private LevelData m_currentLevelData;

		internal WorldMapLogic (WordWizardsGameLogic gameLogic) : 
					base (gameLogic)
		{
				
		}
	
		internal override void Initialize ()
		{				
		}
	
		public void BackToMainMenu ()
		{
			RootStart.Instance.SwitchGameState (GameStateEnum.WorldMap, GameStateEnum.MainMenu);
		}
	
		/// <param name="diffLevel">
		/// A <see cref="DifficultLevel"/>
		/// </param>
		public void SwitchToBattle (DifficultLevel diffLevel)
		{
				// Goes through the loading state instead of switching straight to battle.
				RootStart.Instance.StartLoadingChainAndSwitchGameState (GameStateEnum.Battle, GameStateEnum.LoadingFromWorldToBattle);
		}
	
		public void SwitchToBoostBoard ()
		{
				RootStart.Instance.SwitchGameState (GameStateEnum.WorldMap, GameStateEnum.BoostBoard);
		}
	
		/// <summary>
		/// Builds the level data from the passed level config text
		/// </summary>
		/// <param name="strLevelConfig">The content of a level config, one entry per line</param>
		public LevelData LoadLevelData (string strLevelConfig, int levelIndex)
		{
				// Stores the result so the most recently built level data stays on this object.
				m_currentLevelData = new LevelData (SplitConfig (strLevelConfig));
				return m_currentLevelData;
		}
	
		/// <param name="strConfigString">
		/// A <see cref="System.String"/>
		/// </param>
		/// <returns>
		/// A <see cref="System.String[]"/>
		/// </returns>
		private string[] SplitConfig (string strConfigString)
		{
				// Strips '\r' so CRLF and LF files both give one entry per line. A trailing
				// newline gives an empty last entry.
				string strRawlevelFile = strConfigString.Replace ("\r", string.Empty);
				return strRawlevelFile.Split ('\n');
		}
}
