/*
 * Base word rule whose CheckWord subclasses override, plus a flag saying whether the rule is
 * switched on.
 */
using UnityEngine;
namespace Bellanor.WordWizards.GameLogic.RuleSets
{
	internal class RuleSet
	{
		/// <summary>
		/// Starts false, so a rule stays off until ActivateRule is called.
		/// </summary>
		private bool m_bActive;
		internal bool Active {
			get { return m_bActive; }
		}

		internal void DisableRule ()
		{
			this.m_bActive = false;	
		}

		internal void ActivateRule ()
		{
			this.m_bActive = true;	
		}

		internal virtual bool CheckWord (Word w)
		{
			return false;
		}
	}
}
