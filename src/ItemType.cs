/// <summary>
/// Types of inventory items available in the game.
/// NOTE: No way to extend them without altering the Framework.
/// </summary>
public enum ItemType
{
    //0 is default and indicates error state.
    Unknown = 0,
    /// <summary>
    /// Item that can be added to a SpellBook.
    /// </summary>
    Ingredient = 1,
    /// <summary>
    /// Item for taking on a quest, or to be examined.
    /// </summary>
    Consumable = 2,
    /// <summary>
    /// Ingredient that cannot be added to a spellbook without removing what was last added.
    /// </summary>
    NonMixingIngredient,
    /// <summary>
    /// BoostboardUpgrade takes the next implicit value, 4, after NonMixingIngredient's implicit 3.
    /// </summary>
    BoostboardUpgrade
}
