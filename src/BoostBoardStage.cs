/*
 * Builds a 15 by 15 board of plain squares for the boost board and keeps the BoostBoardLogic it
 * was given. Reinitalize can be called again to replace every square with a fresh one.
 */
using Bellanor.WordWizards.GameLogic;
using Bellanor.WordWizards.GameLogic.GamePlay;

public class BoostBoardStage : BaseStage
{

    Bellanor.WordWizards.GameLogic.BoostBoardLogic gameState;
    
    public BoostBoardStage(Bellanor.WordWizards.GameLogic.BoostBoardLogic gameState)
    {
        this.gameState = gameState;
        Reinitalize();
    }

    private Bellanor.WordWizards.GameLogic.BoostBoardLogic GameState
    {
        get { return gameState; }
    }

    public void Reinitalize()
    {
        sizeX = 15;
        sizeY = 15;
        squares = new Square[sizeX * sizeY];
        // Creates all 225 squares with no attribute. Each gets its position within a row (index %
        // 15) as the second argument and its row number (index / 15) as the third. Index 17, for
        // example, gives 2 and 1.
        for (int y = 0; y < squares.Length; y++)
        {
            squares[y] = new Square();
            SquareAttribute attribute = SquareAttribute.None;
            int x = y % sizeX;
            int yy = (y / sizeX);
            squares[y].Reinitialize(attribute, x, yy, y);
        }
    }
    
}
