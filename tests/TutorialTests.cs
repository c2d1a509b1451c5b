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
}
