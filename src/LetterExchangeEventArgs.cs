/*
 * Carries the skill effect whose animation a Letter asks its listeners to play.
 */
using UnityEngine;
using System;

public class LetterExchangeEventArgs : EventArgs
{
    public SkillEffectEnum m_SkillEffect;

    internal LetterExchangeEventArgs(SkillEffectEnum skillEffect)
    {
        m_SkillEffect = skillEffect;
    }
}
