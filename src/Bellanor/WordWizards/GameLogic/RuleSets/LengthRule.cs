/*
 * A word rule that rejects words shorter than the minimum or longer than the maximum length, where
 * a bound of 0 switches that side off.
 */
using UnityEngine;

namespace Bellanor.WordWizards.GameLogic.RuleSets
{
	internal class LengthRule : RuleSet
	{
		private int m_iMaxLength;
		private int m_iMinLength;

		internal LengthRule (int maxLength, int minLength)
		{
			this.m_iMaxLength = maxLength;
			this.m_iMinLength = minLength;
		}

		internal override bool CheckWord (Word w)
		{
			//when min and maxlength are 0 (it will be alwaysTrue by default)
			if ((this.m_iMinLength != 0 && w.WordString.Length < this.m_iMinLength) || (this.m_iMaxLength != 0 && w.WordString.Length > this.m_iMaxLength)) {
				return false;
			}
			return true;
		}
	}
}
