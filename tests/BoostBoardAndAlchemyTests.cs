using UnityEngine;
using Xunit;

public class BoostBoardAndAlchemyTests
{
    [Fact]
    public void BoardChecksSavesPowersUpAndResets()
    {
        HumanCharacter hero = World.Hero();
        World.Map();
        foreach (char c in "CHATSCHATS")
        {
            hero.AddPermanentLetter(c);
        }
        BoostBoard board = BoostBoardScene.Board();
        board.InitBoostBoard();
        BoostBoardStage stage = (BoostBoardStage)Scene.Get(board, "m_stage");
        Assert.Same(hero, stage.PlayerState);

        // Not through the centre: refused with its error, nothing saved.
        stage.SetLetterOnSquare(2 * 15 + 2, LetterHelper.GetLetter('C'));
        stage.SetLetterOnSquare(2 * 15 + 3, LetterHelper.GetLetter('A'));
        stage.SetLetterOnSquare(2 * 15 + 4, LetterHelper.GetLetter('T'));
        board.PlaceWords();
        Assert.True(InfrastructureComponentContainer.Get<BoostErrorPopUpScript>().IsOpen);
        Assert.Equal(0, hero.BoostPower);

        InfrastructureComponentContainer.Get<BoostErrorPopUpScript>().SendMessage("Leave");
        board.ResetBoard();
        Lay(stage, "CHATS", 5);
        int health = hero.MaxHealth;
        board.PlaceWords();
        // CHATS gives 10 or more: the reward at 10 adds 2 health; the board is saved.
        Assert.True(hero.BoostPower >= 10);
        Assert.Equal(health + 2, hero.MaxHealth);
        Assert.Contains("_____CHATS_____", hero.BoostBoardString);
        Assert.Contains("_____CHATS_____", PlayerPrefs.GetString("Profile_2_profile"));
        Scene.Frames(1);
        BoostUpPopUpScript boostUp = InfrastructureComponentContainer.Get<BoostUpPopUpScript>();
        Assert.True(boostUp.IsOpen);
        Assert.Equal("2", boostUp.m_SoloText.Text);
        boostUp.SendMessage("Leave");

        // The board and its power come back with the profile.
        int power = hero.BoostPower;
        DIContainer.GetPlayerService().ResetPlayerPool();
        HumanCharacter reloaded = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>("Profile_2");
        reloaded.LoadPlayerData("Profile_2");
        Assert.Equal(power, reloaded.BoostPower);
        Assert.Contains("_____CHATS_____", reloaded.BoostBoardString);
        board.InitBoostBoard();
        stage = (BoostBoardStage)Scene.Get(board, "m_stage");
        Assert.Equal('C', stage.Squares[7 * 15 + 5].Letter.Character);
        hero = reloaded;

        // A weaker board takes the reward back.
        board.ResetBoard();
        Lay(stage, "CAT", 6);
        board.PlaceWords();
        Assert.True(hero.BoostPower < 10);
        Assert.Equal(health, hero.MaxHealth);

        // Another profile's board comes with that profile.
        HumanCharacter other = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>("Profile_1");
        RootStart.Instance.SelectedProfile = "Profile_1";
        board.InitBoostBoard();
        Assert.Same(other, ((BoostBoardStage)Scene.Get(board, "m_stage")).PlayerState);
        Assert.Null(((BoostBoardStage)Scene.Get(board, "m_stage")).Squares[7 * 15 + 6].Letter);
        RootStart.Instance.SelectedProfile = "Profile_2";
    }

    private static void Lay(BoostBoardStage stage, string word, int column)
    {
        for (int i = 0; i < word.Length; i++)
        {
            stage.SetLetterOnSquare(7 * 15 + column + i, LetterHelper.GetLetter(word[i]));
        }
    }
}
