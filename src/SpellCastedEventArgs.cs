/// <summary>
/// Pairs a cast skill with a flag saying whether the player cast it.
/// </summary>
public class SpellCastedEventArgs
{
    public bool m_IsPlayer;
    public Skill m_Spell;

    internal SpellCastedEventArgs(bool isPlayer, Skill spell)
    {
        m_IsPlayer = isPlayer;
        m_Spell = spell;
    }
}
