/// <summary>
/// State logic whose constructor only forwards gameLogic and whose Initialize is empty.
/// </summary>
public class CharacterSelectionLogic : StateLogic
{
    public CharacterSelectionLogic(WordWizardsGameLogic gameLogic) : base(gameLogic)
    {
    }

    internal override void Initialize()
    {
    }
}
