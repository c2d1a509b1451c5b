/*
 * Holds the skill, the list of squares and a player flag, passed together as event data for
 * triggering spell effects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TriggerSpellEffectsEventArgs : EventArgs
{
    public Skill m_Skill;
    public List<Square> m_SquareList;
    public bool m_IsPlayer;

    internal TriggerSpellEffectsEventArgs(Skill skill, List<Square> squareList, bool isPlayer)
    {
        m_Skill = skill;
        m_SquareList = squareList;
        m_IsPlayer = isPlayer;
    }

}
