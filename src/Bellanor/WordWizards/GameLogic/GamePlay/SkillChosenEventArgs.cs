/*
 * Event data carrying the chosen skill effect, fixed at construction and exposed read-only through
 * Action.
 */
using System;

namespace Bellanor.WordWizards.GameLogic.GamePlay
{
    public class SkillChosenEventArgs:EventArgs
    {
        SkillEffectEnum m_action;

        public SkillChosenEventArgs(SkillEffectEnum action)
        {
            m_action = action;
        }

        public SkillEffectEnum Action { get { return m_action; } }
    }
}
