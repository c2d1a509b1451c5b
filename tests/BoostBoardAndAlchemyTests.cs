/*
 * Drives the boost board and the alchemy lab through their own scene objects and checks what each
 * leaves on the hero and in the saved preferences. The board test runs one hero through a refused
 * placement, a rewarded and saved board, a reset that takes the reward back, a reload from
 * preferences, a high-level board and a switch of profile, in that order, since each step starts
 * from the state the one before left. The alchemy test stocks an inventory, lists its ingredients
 * and formulas, then mixes until an ingredient runs out.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BoostBoardAndAlchemyTests
{
    [Fact]
    public void BoardChecksSavesPowersUpAndResets()
    {
        HumanCharacter hero = World.Hero();
        World.Map();
        // CHATS twice gives the hero the permanent letters that the CHATS and CAT words laid below
        // draw on.
        foreach (char c in "CHATSCHATS")
        {
            hero.AddPermanentLetter(c);
        }
        BoostBoard board = BoostBoardScene.Board();
        board.InitBoostBoard();
        BoostBoardStage stage = (BoostBoardStage)Scene.Get(board, "m_stage");
        // The stage works on the very hero object, so power, health and board changes show on it
        // directly.
        Assert.Same(hero, stage.PlayerState);

        // Not through the centre: refused with its error, nothing saved.
        stage.SetLetterOnSquare(2 * 15 + 2, LetterHelper.GetLetter('C'));
        stage.SetLetterOnSquare(2 * 15 + 3, LetterHelper.GetLetter('A'));
        stage.SetLetterOnSquare(2 * 15 + 4, LetterHelper.GetLetter('T'));
        // Squares run row by row over 15 columns, so the three letters at 2 * 15 + 2 to 2 * 15 + 4
        // lie on row 2, columns 2 to 4, away from the centre square at column 7 of row 7.
        board.PlaceWords();
        Assert.True(InfrastructureComponentContainer.Get<BoostErrorPopUpScript>().IsOpen);
        Assert.Equal("A word must lie on the centre square.", InfrastructureComponentContainer.Get<BoostErrorPopUpScript>().mainText.Text);
        Assert.Equal(0, hero.BoostPower);

        InfrastructureComponentContainer.Get<BoostErrorPopUpScript>().SendMessage("Leave");
        // Resetting clears the refused letters, which would otherwise still lie on the board when
        // CHATS is laid.
        board.ResetBoard();
        Lay(stage, "CHATS", 5);
        int health = hero.MaxHealth;
        board.PlaceWords();
        // CHATS gives 10 or more: the reward at 10 adds 2 health; the board is saved.
        Assert.True(hero.BoostPower >= 10);
        Assert.Equal(health + 2, hero.MaxHealth);
        Assert.Contains("_____CHATS_____", hero.BoostBoardString);
        Assert.Contains("_____CHATS_____", PlayerPrefs.GetString("Profile_2_profile"));
        // One frame passes before the boost-up popup is looked at.
        Scene.Frames(1);
        BoostUpPopUpScript boostUp = InfrastructureComponentContainer.Get<BoostUpPopUpScript>();
        Assert.True(boostUp.IsOpen);
        // With one reward granted, its value 2 is expected in the solo text.
        Assert.Equal("2", boostUp.m_SoloText.Text);
        boostUp.SendMessage("Leave");

        // A weaker board laid right after a reset takes the reward back.
        board.ResetBoard();
        Lay(stage, "CAT", 6);
        board.PlaceWords();
        Assert.True(hero.BoostPower < 10);
        Assert.Equal(health, hero.MaxHealth);

        // The board and its power come back with the profile.
        int power = hero.BoostPower;
        // The pool is emptied before the profile is fetched again, so the values checked next come
        // from LoadPlayerData reading the saved profile.
        DIContainer.GetPlayerService().ResetPlayerPool();
        HumanCharacter reloaded = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>("Profile_2");
        reloaded.LoadPlayerData("Profile_2");
        Assert.Equal(power, reloaded.BoostPower);
        Assert.Contains("______CAT______", reloaded.BoostBoardString);
        board.InitBoostBoard();
        stage = (BoostBoardStage)Scene.Get(board, "m_stage");
        // Square 7 * 15 + 6 is column 6 of row 7, where CAT's C was laid.
        Assert.Equal('C', stage.Squares[7 * 15 + 6].Letter.Character);

        // A level-5 board past 100: saved, every reward on the way granted, the next one shown.
        foreach (char c in "SUPPLYING")
        {
            reloaded.AddPermanentLetter(c);
        }
        // At boost level 5 the SUPPLYING board is expected to score 136, granting each reward on
        // the way: 2, 3 and 4 health and the skills checked below, with 140 shown as the next
        // threshold.
        reloaded.BoostLevel = 5;
        health = reloaded.MaxHealth;
        board.ResetBoard();
        Lay(stage, "SUPPLYING", 3);
        board.PlaceWords();
        Assert.Equal(136, reloaded.BoostPower);
        Assert.Contains("___SUPPLYING___", PlayerPrefs.GetString("Profile_2_profile"));
        Assert.Equal(health + 2 + 3 + 4, reloaded.MaxHealth);
        Assert.Equal(new[] { 1000, 100, 101, 104 }, reloaded.SkillPool.Select(skill => skill.Index).ToArray());
        Assert.Equal("140", board.nextText.Text);
        HeroDetails details = World.HeroDetails();
        Assert.True(details.FillInInfos());
        Assert.Equal("140", ((TextSynchro)Scene.Get(details, "m_NextBoostBoardValue")).Text);
        // The details object is destroyed so it does not stay in the scene.
        Object.DestroyImmediate(details.gameObject);

        // Another profile's board comes with that profile.
        HumanCharacter other = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>("Profile_1");
        // Selecting another profile makes InitBoostBoard bind that profile's hero, whose centre
        // row is empty; the selection is set back to Profile_2 at the end.
        RootStart.Instance.SelectedProfile = "Profile_1";
        board.InitBoostBoard();
        Assert.Same(other, ((BoostBoardStage)Scene.Get(board, "m_stage")).PlayerState);
        Assert.Null(((BoostBoardStage)Scene.Get(board, "m_stage")).Squares[7 * 15 + 6].Letter);
        RootStart.Instance.SelectedProfile = "Profile_2";
    }

    /// <summary>
    /// Lays word along the centre row 7 from column, one square per letter; it crosses the centre
    /// when column ≤ 7 &lt; column + length, e.g. CHATS from 5 covers columns 5 to 9, giving the
    /// row string "_____CHATS_____".
    /// </summary>
    private static void Lay(BoostBoardStage stage, string word, int column)
    {
        for (int i = 0; i < word.Length; i++)
        {
            stage.SetLetterOnSquare(7 * 15 + column + i, LetterHelper.GetLetter(word[i]));
        }
    }

    [Fact]
    public void AlchemyListsIngredientsAndRecipesAndMixesWhenTheIngredientsAreThere()
    {
        HumanCharacter hero = World.Hero();
        World.Map();
        // The last argument is the item ID; 2016 is the strawberry the boot data lists under that
        // ID.
        hero.m_Inventory.AddItem("strawberry", 2, ItemType.NonMixingIngredient, 2016);
        hero.m_Inventory.AddItem("water", 1, ItemType.NonMixingIngredient, 2502);
        hero.m_Inventory.AddItem("vial", 1, ItemType.NonMixingIngredient, 2503);
        Alchemy alchemy = World.Laboratory();

        alchemy.UpdateIngredients(hero);
        alchemy.UpdateFormulas(hero);
        Assert.Equal("02", alchemy.m_AvailableIngredients[0].m_Amount.Text);
        // Formula buttons are found by their item ID; some buttons carry no item, hence the null
        // check.
        SpellScript small = alchemy.m_FormulaButtons.First(b => b.alchemyItem != null && b.alchemyItem.ID == "2001");
        SpellScript healing = alchemy.m_FormulaButtons.First(b => b.alchemyItem != null && b.alchemyItem.ID == "2002");
        SpellScript energy = alchemy.m_FormulaButtons.First(b => b.alchemyItem != null && b.alchemyItem.ID == "2004");
        // Unused is expected for the formula mixable from the stock, Disabled for the one that is
        // not.
        Assert.True(small.GetComponent<StateManager>().IsCurrentStateActive("SpellbookListElementStates", "Unused"));
        Assert.True(energy.GetComponent<StateManager>().IsCurrentStateActive("SpellbookListElementStates", "Disabled"));
        // Healing potion is learnt at level 3.
        Assert.True(healing.GetComponent<StateManager>().IsCurrentStateActive("SpellbookListElementStates", "Locked"));
        Assert.Equal("An ingredient for strong potions.", alchemy.m_FormulaButtons.First(b => b.alchemyItem != null && b.alchemyItem.ID == "2019").description.Text);

        Assert.True(alchemy.MixFormula(small.gameObject));
        int made = hero.m_Inventory.GetItemCount("smallhealingpotion");
        // The yield may be 1 or 2, so the result text and the saved inventory line are checked
        // against whatever count came out.
        Assert.Contains(made, new[] { 1, 2 });
        Assert.Equal("+" + made, alchemy.m_MixingResultValue.Text);
        // The mix used one of the two strawberries and the only vial.
        Assert.Equal(1, hero.m_Inventory.GetItemCount("strawberry"));
        Assert.Equal(0, hero.m_Inventory.GetItemCount("vial"));
        Assert.Contains("smallhealingpotion|" + made + "|consumable|2001|", PlayerPrefs.GetString("Profile_2_inventory"));

        // With the vial gone the same formula is refused and the potion count stays as it was.
        Assert.False(alchemy.MixFormula(small.gameObject));
        Assert.Equal(made, hero.m_Inventory.GetItemCount("smallhealingpotion"));
    }
}
