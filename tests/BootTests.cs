/*
 * Starts the whole game through TestGame.Boot and checks what booting loads and where the menus
 * end. One test checks the skill, dictionary, letter, item, treasure and level data and the main
 * menu's Play; one loads level files written with Windows line ends, writing the shared rewards
 * file back whatever the outcome; one checks that a second component of a registered kind does not
 * replace the first.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootLoadsTheDataAndEndsInTheMainMenuWhosePlayOpensTheProfiles()
    {
        RootStart root = TestGame.Boot();

        Assert.Contains(root.m_GameLogic.SkillPool, skill => skill.Index == 1000);
        Assert.Contains(root.m_GameLogic.SkillPool, skill => skill.Index == 2014);
        Assert.True(DIContainer.GetDictionaryService().CheckWord("HOUSE"));
        Assert.False(DIContainer.GetDictionaryService().CheckWord("HOUSX"));
        Assert.Equal(2, DIContainer.GetDictionaryService().GetCommoness("HOUSE"));
        Assert.Equal(1, LetterHelper.GetCharacterPower('E'));
        Assert.Equal(4, LetterHelper.GetCharacterPower('Z'));
        Assert.Equal("strawberry", DIContainer.GetItemRepositoryService().GetItem<LootItemData>("2016").Name);
        Assert.Contains(DIContainer.GetItemRepositoryService().GetBoostRepositoryItemList(), item => item.ID == "3003");
        Assert.Equal(1, DIContainer.GetTreasureRepositoryService().GetItem(1).ID);
        // Two stars reach level 2 and four level 3.
        Assert.Equal(2, LvlUpData.m_Instance.GetLevelByStarAmount(3));
        // The first start stores the version it wiped the preferences for.
        Assert.Equal("1.0.0", UnityEngine.PlayerPrefs.GetString("version_number"));

        // The menu chain ends in the main menu, whose Play opens the profiles.
        Assert.Equal(GameStateEnum.MainMenu, TestGame.StateAfterBoot);
        // Play in the main menu moves the root's state to character selection.
        Menus.Selection();
        Assert.Equal(GameStateEnum.CharacterSelection, root.CurrentGameState);
    }

    [Fact]
    public void LevelDataWithWindowsLineEndsLoads()
    {
        TestGame.Boot();
        string folder = Path.Combine(Application.dataPath, "Resources");
        string rewards = Path.Combine(folder, "LevelRewards.txt");
        // The rewards text is kept so the finally block can write it back unchanged for other
        // tests that read the same file.
        string original = File.ReadAllText(rewards);
        // Every line ends in CR LF, with a blank line after each.
        File.WriteAllText(Path.Combine(folder, "Level2ExpWindows.txt"), File.ReadAllText(Path.Combine(folder, "Level2Exp.txt")).Replace("\n", "\r\n\r\n"));
        File.WriteAllText(rewards, original.Replace("\n", "\r\n"));
        try
        {
            // The CR and blank lines must not shift the stars needed for level 2 or the level at
            // which formula f2002 is learnt.
            LvlUpData data = new LvlUpData("Level2ExpWindows");
            Assert.Equal(2, data.GetNeededStarsForLevel(2));
            Assert.Equal(3, data.GetLevelForFormula("f2002"));
        }
        finally
        {
            File.WriteAllText(rewards, original);
        }
    }

    [Fact]
    public void ARejectedDuplicateLeavesTheRegisteredComponent()
    {
        TestGame.Boot();
        TutorialManager tutorial = InfrastructureComponentContainer.Get<TutorialManager>();
        // If the service holds no gender component yet, one is made here so there is a registered
        // one to compare against.
        CharacterSelectionGender gender = DIContainer.GetGameComponentService().Get<CharacterSelectionGender>() ?? Scene.Make<CharacterSelectionGender>();
        Object.Destroy(Scene.Make<TutorialManager>().gameObject);
        Object.Destroy(Scene.Make<CharacterSelectionGender>().gameObject);
        // Object.Destroy takes effect at the end of the frame, hence the frame step before the
        // checks.
        Scene.Frames(1);

        Assert.Same(tutorial, InfrastructureComponentContainer.Get<TutorialManager>());
        Assert.Same(gender, DIContainer.GetGameComponentService().Get<CharacterSelectionGender>());
    }
}
