/*
 * Stores solved difficulty levels as bit flags in one integer that doubles as a summary value.
 */
using UnityEngine;

public class LevelProgressData
{
    private int m_Difficulty;

    public LevelProgressData()
    {
        m_Difficulty = 0;
    }
    public LevelProgressData(int value)
    {
        m_Difficulty = value;
    }

    public bool SetDifficulty(DifficultLevel diff)
    {
        int lvl = (int)diff;

        // Adding a flag that is not yet set equals setting its bit, for example 1 plus 4 gives 5.
        // A flag that is already set returns false.
        if ((m_Difficulty & lvl) == 0)
        {
            m_Difficulty += lvl;
            return true;
        }

        return false;
    }

    public bool IsDifficultySolved(DifficultLevel diff)
    {
        return (m_Difficulty & (int)diff) != 0;
    }

    public int GetSummaryValue()
    {
        return m_Difficulty;
    }
}
