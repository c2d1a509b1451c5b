/*
 * Drives the tutorial manager through step checks, completions and saves on a hero built by World,
 * in three tests. Each test begins with World.Hero(), which boots the game once and gives a new
 * Profile_2 hero. Each then calls EndAllUncompletedTutorials, because the manager and its static
 * IsTutorialActive and TutorialStep are shared by every test in the run. A step is recorded under
 * the hero's statistic "tutorial_step_" plus its number. A step completed with false waits in the
 * manager's list until SaveAccumulated writes it; a step completed with true is written at once.
 * The third test walks a new profile through the map, lab, chest and boost board scenes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    [Fact]
    public void StepShownDoneSavedAndStillDoneAfterReload()
    {
        // A hero in slot 2, newly selected and saved, so no tutorial step is recorded on it yet.
        HumanCharacter hero = World.Hero();
        TutorialManager tutorial = InfrastructureComponentContainer.Get<TutorialManager>();
        // Clears steps an earlier test shown or completed without saving, since the manager lives
        // for the whole run.
        tutorial.EndAllUncompletedTutorials();

        // Offering step 7 shows it, which sets the manager's static active flag and current step.
        Assert.True(tutorial.CheckForTutorialStep(hero, 7));
        Assert.True(TutorialManager.IsTutorialActive);
        Assert.Equal(7, TutorialManager.TutorialStep);
        // Only the shown step can be done.
        Assert.False(tutorial.CheckToSetTutorialStepDone(hero, 8));
        // Done without saving: it waits for a won battle, and is not shown again meanwhile.
        Assert.True(tutorial.CheckToSetTutorialStepDone(hero, 7, false));
        // Completing without saving hides the step but keeps it pending in the list, and the check
        // refuses to offer it a second time.
        Assert.False(TutorialManager.IsTutorialActive);
        Assert.False(tutorial.IsTutorialListEmpty);
        Assert.False(tutorial.CheckForTutorialStep(hero, 7));

        // Writing the pending steps empties the list.
        tutorial.SaveAccumulated(hero);
        Assert.True(tutorial.IsTutorialListEmpty);
        // Saves the profile, empties the player pool and loads Profile_2 again, so the next checks
        // read the steps back from saved data.
        hero.SaveCurrentSelectedCharacter();
        DIContainer.GetPlayerService().ResetPlayerPool();
        HumanCharacter reloaded = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>("Profile_2");
        reloaded.LoadPlayerData("Profile_2");

        // Step 7 was saved, so it is not offered again; step 8 comes next.
        Assert.False(tutorial.CheckForTutorialStep(reloaded, 7));
        Assert.True(tutorial.CheckForTutorialStep(reloaded, 8));
        // Leaving a battle drops what it had not saved.
        Assert.True(tutorial.CheckToSetTutorialStepDone(reloaded, 8, false));
        // Step 8 was completed but not saved, so ending the uncompleted tutorials drops it and it
        // is offered again.
        tutorial.EndAllUncompletedTutorials();
        Assert.True(tutorial.CheckForTutorialStep(reloaded, 8));
        // Leaves nothing shown or pending for the next test.
        tutorial.EndAllUncompletedTutorials();
    }

    [Fact]
    public void BattleStepsWaitForTheShownOneAndAreWrittenOnTheWonBattle()
    {
        HumanCharacter hero = World.Hero();
        TutorialManager tutorial = InfrastructureComponentContainer.Get<TutorialManager>();
        tutorial.EndAllUncompletedTutorials();
        // Only whether a statistic exists is asserted; its value is not read.
        ulong done;

        // The battle's start, then its first turn display: step 3 stays.
        Assert.True(tutorial.CheckForTutorialStep(hero, TutorialManager.CONST_TUTORIAL_STEP3_EXCHANGE_LETTERS));
        // While step 3 is shown, step 5 is refused and the current step stays 3.
        Assert.False(tutorial.CheckForTutorialStep(hero, TutorialManager.CONST_TUTORIAL_STEP5_POSSIBLE_WORD_PLACEMENT));
        Assert.Equal(3, TutorialManager.TutorialStep);
        // A letter taken from the bar.
        Assert.True(tutorial.CheckToSetTutorialStepDone(hero, 3, false));
        // Once step 3 is done, step 4 is offered.
        Assert.True(tutorial.CheckForTutorialStep(hero, TutorialManager.CONST_TUTORIAL_STEP4_BUY_LETTERS));
        // The letters back in the bar, then the next turn display and the bar again.
        Assert.True(tutorial.CheckToSetTutorialStepDone(hero, TutorialManager.TutorialStep, false));
        Assert.True(tutorial.CheckForTutorialStep(hero, TutorialManager.CONST_TUTORIAL_STEP5_POSSIBLE_WORD_PLACEMENT));
        Assert.True(tutorial.CheckToSetTutorialStepDone(hero, TutorialManager.TutorialStep, false));
        // Nothing is written before the battle is won.
        Assert.False(hero.m_StatisticsTracker.GetStatistic("tutorial_step_3", out done));

        // The won battle.
        tutorial.SaveAccumulated(hero);
        // After SaveAccumulated, each of steps 3, 4 and 5 has its statistic.
        foreach (int step in new[] { 3, 4, 5 })
        {
            Assert.True(hero.m_StatisticsTracker.GetStatistic("tutorial_step_" + step, out done));
        }

        // The changed battle interface of level 2 is written at once.
        Assert.True(tutorial.CheckForTutorialStep(hero, TutorialManager.CONST_TUTORIAL_STEP17_CHANGED_BATTLE_UI));
        // With true the step is written at once and never enters the pending list.
        Assert.True(tutorial.CheckToSetTutorialStepDone(hero, TutorialManager.CONST_TUTORIAL_STEP17_CHANGED_BATTLE_UI, true));
        Assert.True(hero.m_StatisticsTracker.GetStatistic("tutorial_step_17", out done));
        Assert.True(tutorial.IsTutorialListEmpty);
    }

    /// <summary>
    /// Asserts that a tutorial is on screen and that it is the given step.
    /// </summary>
    private static void Shown(int step)
    {
        Assert.True(TutorialManager.IsTutorialActive);
        Assert.Equal(step, TutorialManager.TutorialStep);
    }

    /// <summary>
    /// Advances the open dialogue until it ends. Each pass first runs 10 frames at 1/30 s, about
    /// 0.33 s, which outlasts the 0.2 s MoveCharacter slide that World.Dialogues gives the
    /// portraits.
    /// </summary>
    private static void EndDialogue(CharacterDialogueMgr dialogues)
    {
        while (CharacterDialogueMgr.IsDialogueActive)
        {
            Scene.Frames(10);
            dialogues.NextDialogueStep();
        }
    }

    [Fact]
    public void NewProfileIsLedFromTheWelcomeThroughLootLabAndChestToTheBoostBoard()
    {
        HumanCharacter hero = World.Hero();
        WorldMapControl map = World.Map();
        CharacterDialogueMgr dialogues = World.Dialogues();
        World.LoadingScreen();
        TutorialManager tutorial = InfrastructureComponentContainer.Get<TutorialManager>();
        tutorial.EndAllUncompletedTutorials();
        // The shop needs a StateManager on its own object; Scene.States builds the group on a
        // separate object, and its groups are moved onto this one.
        Scene.Make<ItemShopLogic>(shop => shop.gameObject.AddComponent<StateManager>().m_StateGroups.AddRange(Scene.States("MenuShopStates:Inactive,Active").m_StateGroups));
        World.HeroDetails();
        // The hero menu: its own menu states plus hero, boost and alchemy buttons, each with a
        // selection group and an enabled group.
        MenuHero menuHero = Scene.Make<MenuHero>(m =>
        {
            m.gameObject.AddComponent<StateManager>().m_StateGroups.AddRange(Scene.States("MenuHeroStates:Inactive,Active").m_StateGroups);
            m.m_HeroStateManager = Scene.States("NormalButtonStates:Normal,Selected", "DisabledState:Disabled,Enabled");
            m.m_BoostStateManager = Scene.States("NormalButtonStates:Normal,Selected", "DisabledState:Disabled,Enabled");
            m.m_AlchemyStateManager = Scene.States("NormalButtonStates:Normal,Selected", "DisabledState:Disabled,Enabled");
        });
        Alchemy lab = World.Laboratory();
        BoostBoard board = BoostBoardScene.Board();
        Scene.Frames(1);
        // Forces the root's private game state and the map's state to the world map, because the
        // scenes were built outside the menu flow.
        Scene.Set(RootStart.Instance, "m_currentGameState", GameStateEnum.WorldMap);
        map.m_worldMapState = WorldMapState.WorldMap;

        // The welcome dialogue's end, then a stage click and the stage's start.
        map.SendMessage("CheckForWelcomeDialogueAndTutorialSteps");
        EndDialogue(dialogues);
        Shown(TutorialStep.first_loot_stage);
        map.SwitchMapState(WorldMapState.Stage);
        // Switching the map to a stage shows the next step.
        Shown(TutorialStep.mixing_full_screen_desc);
        StageDetails details = World.StageDetails();
        details.Init("Level1-1");
        details.SendMessage("LoadStage");
        // Loading the stage ends the shown step.
        Assert.False(TutorialManager.IsTutorialActive);
        // The stage screen is removed at once, before the dialogue that loading started is ended.
        Object.DestroyImmediate(details.gameObject);
        EndDialogue(dialogues);

        // The battle, as Battle.cs calls the steps, is won.
        Assert.True(tutorial.CheckForTutorialStep(hero, TutorialManager.CONST_TUTORIAL_STEP3_EXCHANGE_LETTERS));
        Assert.True(tutorial.CheckToSetTutorialStepDone(hero, 3, false));
        Assert.True(tutorial.CheckForTutorialStep(hero, 4));
        Assert.True(tutorial.CheckToSetTutorialStepDone(hero, TutorialManager.CONST_TUTORIAL_STEP4_BUY_LETTERS, false));
        Assert.True(tutorial.CheckForTutorialStep(hero, 5));
        Assert.True(tutorial.CheckToSetTutorialStepDone(hero, TutorialManager.CONST_TUTORIAL_STEP5_POSSIBLE_WORD_PLACEMENT, false));
        tutorial.SaveAccumulated(hero);
        ulong done;
        // Steps 1 and 2 are not completed here, so this expects the map and stage flow above to
        // have recorded them.
        Assert.True(new[] { 1, 2, 3, 4, 5 }.All(step => hero.m_StatisticsTracker.GetStatistic("tutorial_step_" + step, out done)));

        // Back on the map: the first loot, its dialogue, the hero, the lab.
        map.m_worldMapState = WorldMapState.WorldMap;
        CollectLootItem coins = World.Loot(map, "Level1-1").First();
        Shown(TutorialStep.loottutorial_one_coins);
        // Collecting the coins ends the coin step and opens a dialogue.
        coins.CollectLoot(string.Empty);
        Assert.False(TutorialManager.IsTutorialActive);
        EndDialogue(dialogues);
        Shown(TutorialStep.lab_seek_instructions);
        map.GetComponentElement<WorldMapMenu>("WorldMapMenu").HeroButtonPressed(string.Empty);
        Shown(TutorialStep.fireworks_look_at_book);
        menuHero.ItemsSelected(string.Empty);
        Shown(TutorialStep.fireworks_take_book_to_stibitz);
        // Mixes the recipe whose item ID is "2001"; First throws if no row holds it.
        Assert.True(lab.MixFormula(lab.m_FormulaButtons.First(b => b.alchemyItem != null && b.alchemyItem.ID == "2001").gameObject));
        Assert.False(TutorialManager.IsTutorialActive);
        // Ends the mixing as its own message would.
        lab.SendMessage("MixingDone");
        Shown(TutorialStep.querfeldein_stibitz_speech_begin);
        menuHero.ExitSubmenu(string.Empty);
        Assert.False(TutorialManager.IsTutorialActive);
        // Leaving the hero submenu starts dialogue 10001.
        Assert.Equal(10001, CharacterDialogueMgr.CurrentDialogueID);
        EndDialogue(dialogues);

        // The second stage's loot and its chest.
        World.Loot(map, "Level1-2");
        Shown(TutorialStep.second_loot_stage_treasure_desc);
        // A chest object: an event manager holding a ChestLootable event, under the chest's object
        // name.
        EventManager chest = Scene.Make<EventManager>(events => Scene.Set(events, "m_Events", new List<ActionEvent> { new ActionEvent { m_Name = "ChestLootable" } }));
        chest.name = "Prefab_TreasureChest_01";
        map.LootTreasureMap(chest.gameObject);
        Shown(TutorialStep.loottutorial_chest_pressed);
        ((Transform)Scene.Get(map, "m_lootContainer")).GetComponentInChildren<CollectLootItem>().CollectLoot(string.Empty);
        Assert.False(TutorialManager.IsTutorialActive);
        Assert.Equal(10002, CharacterDialogueMgr.CurrentDialogueID);
        EndDialogue(dialogues);

        // The hero again, the boost board, its letter bar and a word laid.
        Shown(TutorialStep.loottutorial_two_coins_pressed);
        map.GetComponentElement<WorldMapMenu>("WorldMapMenu").HeroButtonPressed(string.Empty);
        Shown(TutorialStep.select_purple_basic_spell);
        menuHero.BoostBoardSelected(string.Empty);
        Shown(TutorialStep.select_purple_upgrade);
        board.ShowLetterBar(string.Empty);
        Shown(TutorialStep.select_purple_upgrade_2);
        foreach (char c in "CAT")
        {
            // Gives the hero the three letters the word below lays.
            hero.AddPermanentLetter(c);
        }
        // The board's private stage, read by reflection.
        BoostBoardStage stage = (BoostBoardStage)Scene.Get(board, "m_stage");
        for (int i = 0; i < 3; i++)
        {
            // 7 * 15 + 6 is 111, so C, A and T go on squares 111, 112 and 113.
            stage.SetLetterOnSquare(7 * 15 + 6 + i, LetterHelper.GetLetter("CAT"[i]));
        }
        // Laying the word ends the last step and records that the boost board was opened.
        board.PlaceWords();
        Assert.False(TutorialManager.IsTutorialActive);
        Assert.True(hero.m_StatisticsTracker.GetStatistic("tutorial_boostboard_opened", out done));
    }
}
