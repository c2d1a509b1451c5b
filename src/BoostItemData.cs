/// <summary>
/// An entry of the boost shop, made from the Formulas file. An entry whose name is made of the
/// letters A to Z sells those letters for the boost board; any other entry unlocks the next area
/// of the board (BoostLevel, at most 5).
/// </summary>
public class BoostItemData : AbstractItem
{
    public const int MAX_BOOST_LEVEL = 5;

    public int Price { get; set; }
    public ItemType Type { get; set; }

    public bool IsLetterPack
    {
        get
        {
            foreach (char c in Name)
            {
                if (c < 'A' || c > 'Z')
                {
                    return false;
                }
            }
            return Name.Length > 0;
        }
    }

    /// <summary>
    /// Buys the entry for the selected hero and saves the hero. Returns false, and takes nothing,
    /// when the hero has too few coins or the board is already fully unlocked.
    /// </summary>
    public override bool UseItem()
    {
        HumanCharacter player = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile);
        if (!IsLetterPack && player.BoostLevel >= MAX_BOOST_LEVEL)
        {
            return false;
        }
        if (!player.SetCurrentGoldWithoutAnimation(-Price))
        {
            return false;
        }
        if (IsLetterPack)
        {
            foreach (char c in Name)
            {
                player.AddPermanentLetter(c);
            }
        }
        else
        {
            player.BoostLevel++;
        }
        player.SaveCurrentSelectedCharacter();
        PlayingSound();
        return true;
    }
}
