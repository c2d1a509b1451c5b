using Xunit;

public class TutorialTests
{
    [Fact]
    public void StepShownDoneSavedAndStillDoneAfterReload()
    {
        HumanCharacter hero = World.Hero();
        TutorialManager tutorial = InfrastructureComponentContainer.Get<TutorialManager>();
        tutorial.EndAllUncompletedTutorials();

        Assert.True(tutorial.CheckForTutorialStep(hero, 7));
        Assert.True(TutorialManager.IsTutorialActive);
        Assert.Equal(7, TutorialManager.TutorialStep);
        // Only the shown step can be done.
        Assert.False(tutorial.CheckToSetTutorialStepDone(hero, 8));
        // Done without saving: it waits for a won battle, and is not shown again meanwhile.
        Assert.True(tutorial.CheckToSetTutorialStepDone(hero, 7, false));
        Assert.False(TutorialManager.IsTutorialActive);
        Assert.False(tutorial.IsTutorialListEmpty);
        Assert.False(tutorial.CheckForTutorialStep(hero, 7));

        tutorial.SaveAccumulated(hero);
        Assert.True(tutorial.IsTutorialListEmpty);
        hero.SaveCurrentSelectedCharacter();
        DIContainer.GetPlayerService().ResetPlayerPool();
        HumanCharacter reloaded = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>("Profile_2");
        reloaded.LoadPlayerData("Profile_2");

        Assert.False(tutorial.CheckForTutorialStep(reloaded, 7));
        Assert.True(tutorial.CheckForTutorialStep(reloaded, 8));
        // Leaving a battle drops what it had not saved.
        Assert.True(tutorial.CheckToSetTutorialStepDone(reloaded, 8, false));
        tutorial.EndAllUncompletedTutorials();
        Assert.True(tutorial.CheckForTutorialStep(reloaded, 8));
        tutorial.EndAllUncompletedTutorials();
    }

    [Fact]
    public void BattleStepsWaitForTheShownOneAndAreWrittenOnTheWonBattle()
    {
        HumanCharacter hero = World.Hero();
        TutorialManager tutorial = InfrastructureComponentContainer.Get<TutorialManager>();
        tutorial.EndAllUncompletedTutorials();
        ulong done;

        // The battle's start, then its first turn display: step 3 stays.
        Assert.True(tutorial.CheckForTutorialStep(hero, TutorialManager.CONST_TUTORIAL_STEP3_EXCHANGE_LETTERS));
        Assert.False(tutorial.CheckForTutorialStep(hero, TutorialManager.CONST_TUTORIAL_STEP5_POSSIBLE_WORD_PLACEMENT));
        Assert.Equal(3, TutorialManager.TutorialStep);
        // A letter taken from the bar.
        Assert.True(tutorial.CheckToSetTutorialStepDone(hero, 3, false));
        Assert.True(tutorial.CheckForTutorialStep(hero, TutorialManager.CONST_TUTORIAL_STEP4_BUY_LETTERS));
        // The letters back in the bar, then the next turn display and the bar again.
        Assert.True(tutorial.CheckToSetTutorialStepDone(hero, TutorialManager.TutorialStep, false));
        Assert.True(tutorial.CheckForTutorialStep(hero, TutorialManager.CONST_TUTORIAL_STEP5_POSSIBLE_WORD_PLACEMENT));
        Assert.True(tutorial.CheckToSetTutorialStepDone(hero, TutorialManager.TutorialStep, false));
        Assert.False(hero.m_StatisticsTracker.GetStatistic("tutorial_step_3", out done));

        // The won battle.
        tutorial.SaveAccumulated(hero);
        foreach (int step in new[] { 3, 4, 5 })
        {
            Assert.True(hero.m_StatisticsTracker.GetStatistic("tutorial_step_" + step, out done));
        }

        // The changed battle interface of level 2 is written at once.
        Assert.True(tutorial.CheckForTutorialStep(hero, TutorialManager.CONST_TUTORIAL_STEP17_CHANGED_BATTLE_UI));
        Assert.True(tutorial.CheckToSetTutorialStepDone(hero, TutorialManager.CONST_TUTORIAL_STEP17_CHANGED_BATTLE_UI, true));
        Assert.True(hero.m_StatisticsTracker.GetStatistic("tutorial_step_17", out done));
        Assert.True(tutorial.IsTutorialListEmpty);
    }
}
