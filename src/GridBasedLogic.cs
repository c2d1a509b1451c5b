/*
 * Base for state logic that runs on a square grid. Grid size, squares, letter placement and
 * starting a word are all forwarded to the stage in m_stage, which must be assigned before those
 * members are used. PlayerWins and PlayerLoose are empty hooks for subclasses.
 */
using Bellanor.WordWizards.GameLogic.Collections;
using Bellanor.WordWizards.GameLogic.GamePlay;

public abstract class GridBasedLogic : StateLogic
{
    public BaseStage m_stage;

    internal GridBasedLogic(WordWizardsGameLogic gameLogic) : base(gameLogic) { }

    #region BackButton
    public void BackToWorldMap() { RootStart.Instance.SwitchGameState(GameStateEnum.BoostBoard, GameStateEnum.WorldMap); }
    #endregion

    public Character PlayerState
    {
        // Fetched from the player service by the selected profile on every read, not cached.
        get { return DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile); }
    }

    public Square[] Squares
    {
        get { return m_stage.Squares; }
    }

    /// <summary>
    /// An index outside the squares array is ignored without error.
    /// </summary>
    public void SetLetterAtSquare(Letter l, int index)
    {
        if (index >= 0 && index < m_stage.Squares.Length)
            m_stage.Squares[index].SetLetter(l);
    }

    #region  Properties
    public int VerticalStageSize
    {
        get { return m_stage.SizeY; }
    }
    public int HorizontalStageSize
    {
        get { return m_stage.SizeX; }
    }
    #endregion

    public Word BeginAddWord(int iStartingIndex, Directions direction)
    {
        return m_stage.BeginAddWord(iStartingIndex, direction);
    }

    public virtual void PlayerWins() { }
    public virtual void PlayerLoose() { }
}
