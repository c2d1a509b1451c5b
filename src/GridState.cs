/// <summary>
/// Grid modes; Free has value 0, so it is the default value, and Off is 4.
/// </summary>
public enum GridState
{
    Free,
    Placement,
    SpellbookPlayer,
    SpellbookEnemy,
    Off
}
