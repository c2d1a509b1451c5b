/*
 * Holds the shared skill list and looks skills up by their Index, which HumanCharacter relies on
 * when it adds spells and consumables. Both lookups scan m_SkillPool in order and return the first
 * match, or null if there is none, so consumables come from the same list as spells.
 * PlayerCharacter asks the player service for the selected profile's player on every access.
 */
using System;
using System.Collections.Generic;
using Bellanor.WordWizards.GameLogic.Collections;

public class WordWizardsGameLogic
{
		private Dictionary m_Dictionary;
		private List<Skill> m_SkillPool = new List<Skill> ();

		public WordWizardsGameLogic ()
		{
				
		}

		internal List<Skill> SkillPool {
				get { return this.m_SkillPool; }
		}

		public Skill GetSkill (SkillEffectEnum skill)
		{			
				return null;
		}
	
	
		/// <param name="skill">
		/// A <see cref="System.Int32"/>
		/// </param>
		/// <returns>
		/// A <see cref="Skill"/>
		/// </returns>
		public Skill GetSkill (int skill)
		{
				for (int i = 0; i < this.m_SkillPool.Count; i++) {
						if (this.m_SkillPool [i].Index == skill) {
								return this.m_SkillPool [i];
						}
				}
				return null;
		}

		/// <param name="idOfConsumable">
		/// A <see cref="System.Int32"/>
		/// </param>
		/// <returns>
		/// A <see cref="Skill"/>
		/// </returns>
		internal Skill GetConsumable (int idOfConsumable)
		{
				for (int i = 0; i < this.m_SkillPool.Count; i++) {
						if (this.m_SkillPool [i].Index == idOfConsumable) {
								return this.m_SkillPool [i];
						}
				}
				return null;
		}

		public HumanCharacter PlayerCharacter {
				get {
						return DIContainer.GetPlayerService ().GetPlayer<HumanCharacter> (RootStart.Instance.SelectedProfile);
				}
		}
		
}
