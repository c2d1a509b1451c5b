/*
 * Drives the world map end to end through the World, Scene and Menus helpers, which build the
 * hero, map and screens, advance frames and read or write private fields by name. xUnit creates a
 * new instance for each test, so the constructor fetches the hero, map and loot container again
 * every time. The tests share global state: RootStart.Instance, InfrastructureComponentContainer,
 * the hero's statistics and profile in PlayerPrefs, and the static dialogue event. So several
 * tests put back what they removed, unsubscribe handlers or stop coroutines before they return.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The world map: loot, stage details, unlocking, level-up rewards, dialogues, hero details,
/// credits.
/// </summary>
public class WorldMapTests
{
    private readonly HumanCharacter m_Hero;
    private readonly WorldMapControl m_Map;
    private readonly Transform m_Loot;

    public WorldMapTests()
    {
        m_Hero = World.Hero();
        m_Map = World.Map();
        // The container is read by its private field name, so renaming m_lootContainer breaks this
        // cast.
        m_Loot = (Transform)Scene.Get(m_Map, "m_lootContainer");
    }

    [Fact]
    public void MapLayersArePlacedAfterTheStartForAHeroInZoneZero()
    {
        // The dialogue manager and loading screen exist before the win is looted.
        World.Dialogues();
        World.LoadingScreen();
        // The stage just won is in zone 0.
        World.Loot(m_Map, "Level1-1");
        // One frame runs before the preloading flag is set and one after, so the layer positions
        // are checked only once the map counts as preloaded.
        Scene.Frames(1);
        m_Map.m_PreloadingChainWorldMapDone = true;
        Scene.Frames(1);
        // The loot container is checked with the layers, since it is also placed by height.
        Assert.All(m_Map.obj.Concat(new[] { m_Loot }), layer => Assert.False(float.IsNaN(layer.position.y)));
        // A quarter of the map's height between layers.
        Assert.Equal(37.5f, m_Map.obj[1].position.y - m_Map.obj[0].position.y, 3);
    }

    [Fact]
    public void LootOfAWinIsTheLevelsCoinsSplitIntoItemsAndGoldAndCollectingCreditsIt()
    {
        // The first loot ever is the fixed items, one each.
        List<CollectLootItem> first = World.Loot(m_Map, "Level1-3");
        // The first loot comes in this order, and each ID is compared as a string.
        Assert.Equal(new[] { "2016", "2502", "2503" }, first.Select(item => item.ItemData.ID).ToArray());
        Assert.All(first, item => Assert.Equal(1, item.LootCount));
        m_Map.DestroyAllLoot();
        // Once the loot is destroyed, the inventory holds exactly one of item 2016, so the first
        // loot has reached the hero.
        Assert.Equal(1, m_Hero.m_Inventory.GetItemCount(2016));

        // Later loot pays the level's coins exactly: gold stacks plus the price of the items.
        List<CollectLootItem> loot = null;
        // The split is checked over six successive wins of the same stage. Each earlier loot is
        // destroyed and a frame run before the next one.
        for (int i = 0; i < 6; i++)
        {
            m_Map.DestroyAllLoot();
            Scene.Frames(1);
            loot = World.Loot(m_Map, "Level1-3");
            int gold = loot.Where(item => item.IsCoinLoot).Sum(item => item.LootCount);
            // The items' share is count times price. For example, gold stacks of 30 plus one item
            // priced 20 make the required 50.
            int items = loot.Where(item => !item.IsCoinLoot).Sum(item => item.LootCount * item.ItemData.Price);
            Assert.All(loot.Where(item => !item.IsCoinLoot), item => Assert.Equal(1, item.LootCount));
            Assert.Equal(50, gold + items);
        }

        int coins = m_Hero.Coins;
        CollectLootItem stack = loot.First(item => item.IsCoinLoot);
        // Arrival of a coin stack adds its LootCount to the hero's coins and saves the profile.
        // The saved string must contain the new total between "PlayerCoins;" and ";".
        stack.ItemArrived();
        Assert.Equal(coins + stack.LootCount, m_Hero.Coins);
        Assert.Contains("PlayerCoins;" + m_Hero.Coins + ";", PlayerPrefs.GetString("Profile_2_profile"));

        // After the first loot's replay has ended its tutorial, collected loot is moved on and the
        // rest stays.
        m_Hero.m_StatisticsTracker.Track("collect_first_loot", 1);
        m_Hero.m_StatisticsTracker.Track("tutorial_first_loottutorial_end", 1);
        World.Dialogues();
        Scene.Frames(1);
        int left = m_Loot.childCount;
        loot.First(item => !item.IsCoinLoot).CollectLoot(string.Empty);
        Scene.Frames(1);
        // Collecting one item with an empty string leaves the container's child count unchanged
        // after a frame.
        Assert.Equal(left, m_Loot.childCount);
    }

    [Fact]
    public void StageDetailsShowTheLevelAndGateDifficultiesByHeroLevel()
    {
        StageDetails details = World.StageDetails();
        // The difficulty buttons are private and are fetched by field name.
        StateManager normal = (StateManager)Scene.Get(details, "m_normalButton");
        StateManager hard = (StateManager)Scene.Get(details, "m_hardButton");
        // Zone 0, stage index 3, won on easy. That is the same stage "Level1-4" loads as level
        // number 3, so its easy star shows Done.
        m_Hero.SetLevelProgression(0, 3, DifficultLevel.EASY);

        details.Init("Level1-4");
        Assert.Equal(3, RootStart.Instance.CurrentLevelData.LevelNumber);
        Assert.Equal("Goblin", ((TextSynchro)Scene.Get(details, "m_stageName")).Text);
        Assert.True(((StateManager)Scene.Get(details, "m_easyStar")).IsCurrentStateActive("StageIconStates", "Done"));
        Assert.Equal("No special rules", details.m_SpecialRuleDescription.Text);
        // At the hero's starting level, normal is locked.
        Assert.True(normal.IsCurrentStateActive("ButtonDifficultyStates", "Locked"));

        // Level 1: normal is refused and its requirement shown; without the dialogue scene the
        // screen only closes.
        CharacterDialogueMgr loaded = InfrastructureComponentContainer.Get<CharacterDialogueMgr>();
        // Without the dialogue manager, LoadStage only closes the screen. It is put back after
        // this part, so later steps and tests still find it.
        if (loaded != null)
        {
            InfrastructureComponentContainer.RemoveComponent(loaded);
        }
        details.SendMessage("SetDifficulty", normal.gameObject);
        details.ShowDifficultyRequirementPopup("normal");
        Assert.True(InfrastructureComponentContainer.Get<DifficultyRequirementsPopupScript>().IsOpen);
        Assert.Equal("Unlock normal mode with level 7", InfrastructureComponentContainer.Get<DifficultyRequirementsPopupScript>().mainText.Text);
        details.SendMessage("LoadStage");
        // The refused normal choice leaves the difficulty at easy.
        Assert.Equal(DifficultLevel.EASY, RootStart.Instance.m_CurrentLevelDifficulty);

        if (loaded != null)
        {
            InfrastructureComponentContainer.Add(loaded);
        }

        // Level 7 opens normal, not hard.
        m_Hero.CharacterLevel = 7;
        details.Init("Level1-4");
        details.SendMessage("SetDifficulty", hard.gameObject);
        // Hard is tried first and stays locked, and only the normal choice takes the Selected
        // state.
        details.SendMessage("SetDifficulty", normal.gameObject);
        Assert.True(normal.IsCurrentStateActive("ButtonDifficultyStates", "Selected"));
        Assert.True(hard.IsCurrentStateActive("ButtonDifficultyStates", "Locked"));
        details.HideDifficultyRequirementPopup("normal");
        Assert.False(InfrastructureComponentContainer.Get<DifficultyRequirementsPopupScript>().IsOpen);
        details.ShowDifficultyRequirementPopup("hard");
        Assert.Equal("Unlock hard mode with level 15", InfrastructureComponentContainer.Get<DifficultyRequirementsPopupScript>().mainText.Text);
        // Chosen on the stage screen, the level's intro plays and its end starts the battle.
        World.LoadingScreen();
        CharacterDialogueMgr dialogues = World.Dialogues();
        // Loading from the Stage state is what plays the level's intro dialogue, ID 104 here.
        m_Map.m_worldMapState = WorldMapState.Stage;
        details.SendMessage("LoadStage");
        // Normal on the stage screen is stored as MEDIUM.
        Assert.Equal(DifficultLevel.MEDIUM, RootStart.Instance.m_CurrentLevelDifficulty);
        Assert.Equal(104, CharacterDialogueMgr.CurrentDialogueID);
        Scene.Frames(10);
        dialogues.NextDialogueStep();
        // Ending the intro starts the move to battle.
        Assert.Equal(GameStateEnum.LoadingFromWorldToBattle, RootStart.Instance.CurrentGameState);
        // Stopping the coroutines keeps the battle load from running on into later tests.
        RootStart.Instance.StopAllCoroutines();

        // The next stage opened starts on easy when no difficulty is chosen there.
        InfrastructureComponentContainer.RemoveComponent(dialogues);
        details.Init("Level1-5");
        details.SendMessage("LoadStage");
        // Normal was chosen on Level1-4, but opening Level1-5 resets the difficulty to easy.
        Assert.Equal(DifficultLevel.EASY, RootStart.Instance.m_CurrentLevelDifficulty);
        InfrastructureComponentContainer.Add(dialogues);
        Object.DestroyImmediate(details.gameObject);
    }

    [Fact]
    public void WelcomeConversationWalksItsLinesToTheEndAndPlaysOnce()
    {
        CharacterDialogueMgr dialogues = World.Dialogues();
        int finished = 0;
        // DialogueFinished is static, so the handler is removed once counting ends.
        DialogueFinishedHandler count = (sender, args) => finished++;
        CharacterDialogueMgr.DialogueFinished += count;
        Scene.Frames(1);
        // The game state is written through its private field, so the map treats itself as shown.
        Scene.Set(RootStart.Instance, "m_currentGameState", GameStateEnum.WorldMap);

        m_Map.SendMessage("CheckForWelcomeDialogueAndTutorialSteps");
        Assert.True(CharacterDialogueMgr.IsDialogueActive);
        Assert.Equal(1, CharacterDialogueMgr.CurrentDialogueID);
        for (int step = 1; step <= 5; step++)
        {
            Scene.Frames(10);
            Assert.Equal(step, CharacterDialogueMgr.CurrentDialogueID);
            Assert.Equal(finished, 0);
            dialogues.NextDialogueStep();
        }
        Assert.Equal(1, finished);
        Assert.False(CharacterDialogueMgr.IsDialogueActive);
        CharacterDialogueMgr.DialogueFinished -= count;

        // Recorded on the hero, so the map does not play it again.
        Assert.True(m_Hero.m_StatisticsTracker.GetStatistic("dialogue_1_started", out ulong started));
        m_Map.SendMessage("CheckForWelcomeDialogueAndTutorialSteps");
        Assert.False(CharacterDialogueMgr.IsDialogueActive);
    }

    [Fact]
    public void LongLinesArePagedFourAtATime()
    {
        CharacterDialogueMgr dialogues = World.Dialogues();
        TextSynchro speech = (TextSynchro)Scene.Get(dialogues, "m_speechBubbleText");
        // Eight letters a line: "Letters are my spells, Hero is my name." wraps into five lines.
        speech.m_stText.maxWidth = 40;
        // ShowCharacterDialogue returns true when dialogue 3 starts.
        Assert.True(dialogues.ShowCharacterDialogue(3));
        Scene.Frames(10);
        // Each page holds four wrapped lines, and each line ends with a newline.
        Assert.Equal("Letters\nare my\nspells,\nHero is\n", speech.Text);
        dialogues.NextDialogueStep();
        // The fifth line forms the second page, while the dialogue ID stays 3.
        Assert.Equal("my name.\n", speech.Text);
        Assert.Equal(3, CharacterDialogueMgr.CurrentDialogueID);
        // The width is set back to 120.
        speech.m_stText.maxWidth = 120;
    }

    [Fact]
    public void FirstWinOfTheLastStageShowsTheCreditsWithTheHerosName()
    {
        Transform parent = new GameObject("CreditsParent").transform;
        CreditsLoader loader = Scene.Make<CreditsLoader>();
        // An existing ShowCredits in the container is reused. Otherwise one is built with a
        // loader, a parent, a prefab with header and text children, and a root set by private
        // field name.
        ShowCredits credits = InfrastructureComponentContainer.Get<ShowCredits>() ?? Scene.Make<ShowCredits>(c =>
        {
            c.m_CreditsLoader = loader;
            c.m_CreditsParent = parent;
            c.m_DefaultCreditsPrefab = Scene.Make<VisualCreditItem>(item =>
            {
                item.m_Header = Scene.Text();
                item.m_Text = Scene.Text();
                item.m_Header.transform.parent = item.transform;
                item.m_Text.transform.parent = item.transform;
            });
            Scene.Set(c, "m_creditsRoot", new GameObject("CreditsRoot").transform);
        });
        Battles last = new Battles("Level5-10", DifficultLevel.EASY);
        // AI health below zero ends the battle with the player as winner.
        last.Logic.AiPlayerState.SetCurrentHealthWithoutAnimation(-1000);
        Assert.Equal(WinnerSide.Player, last.Logic.m_WinnerSide);

        last.Logic.SwitchFromBattleToCredits();
        Scene.Frames(5);
        Assert.Equal(GameStateEnum.Credits, RootStart.Instance.CurrentGameState);
        // Only children of the credits parent that carry a VisualCreditItem are counted.
        VisualCreditItem[] shown = credits.m_CreditsParent.Cast<Transform>().Select(t => t.GetComponent<VisualCreditItem>()).Where(v => v != null).ToArray();
        Assert.Equal(3, shown.Length);
        Assert.Equal("The End", shown[0].m_Header.Text);
        Assert.Equal("The last stage is won. Thank you, Hero!", shown[0].m_Text.Text);
        // The third entry shows the hero's name, "Hero".
        Assert.Equal("Hero", shown[2].m_Text.Text);

        credits.Leave();
        // The coroutines are stopped so the credits flow does not go on after leaving.
        RootStart.Instance.StopAllCoroutines();
        // Leaving the credits records credits_shown on the battle's hero.
        Assert.True(last.Hero.m_StatisticsTracker.GetStatistic("credits_shown", out ulong shownFlag));
    }

    [Fact]
    public void LevelUpRewardsAreShownOnceOnTheMap()
    {
        PopUpLevelUpMultiEntrys popup = World.LevelUpPopup();
        // The popup is closed first, so the opening below comes from the new rewards.
        popup.SendMessage("Leave");
        Scene.Frames(1);
        m_Map.m_PreloadingChainWorldMapDone = true;
        m_Hero.CharacterLevel = 3;
        // Rewards added while the map is preloaded open the popup on the next frame. The popup
        // then empties the list.
        popup.LevelUpRewards.AddRange(new[] { "h2", "e1", "f2002", "f2005" });

        Scene.Frames(1);
        Assert.True(popup.IsOpen);
        Assert.Empty(popup.LevelUpRewards);
        // Four rewards fill every icon of the second entry row, use none of the third, and show no
        // difficulty rows.
        Assert.True(popup.m_Sprite2Entry.All(icon => icon.gameObject.active));
        Assert.False(popup.m_Sprite3Entry.Any(icon => icon.gameObject.active));
        Assert.False(popup.m_DifficultyObjects.Any(row => row.active));

        // A new difficulty takes the row: easy done, normal open, hard still locked.
        popup.SendMessage("Leave");
        // Each round closes the popup before adding rewards, so every opening handles only the new
        // list.
        popup.LevelUpRewards.AddRange(new[] { "h3", "d1" });
        Scene.Frames(1);
        Assert.True(popup.IsOpen);
        Assert.Equal(new[] { false, false, true }, popup.m_DifficultyLocks.Select(l => l.active).ToArray());
        Assert.Equal(new[] { true, false, false }, popup.m_DifficultyStarFinished.Select(s => s.active).ToArray());

        // The difficulty is read from its own entry when a recipe comes first.
        popup.SendMessage("Leave");
        popup.LevelUpRewards.AddRange(new[] { "f2013", "d1" });
        Scene.Frames(1);
        Assert.Equal(new[] { false, false, true }, popup.m_DifficultyLocks.Select(l => l.active).ToArray());

        popup.SendMessage("Leave");
        Scene.Frames(1);
        Assert.False(popup.IsOpen);
        // The preloading flag is cleared again after the popup stays closed on an empty list.
        m_Map.m_PreloadingChainWorldMapDone = false;
    }

    [Fact]
    public void WonStagesShowTheirStateAndOpenTheNextFromSavedProgress()
    {
        StageFollowUpUnlockScript[] stages = new StageFollowUpUnlockScript[3];
        // Stages are built from last to first, so each one can link the stage already made after
        // it. Stage 3 has no next stage, stage 2 links stage 3 and stage 1 links stage 2.
        for (int i = 2; i >= 0; i--)
        {
            int level = i + 1;
            StageFollowUpUnlockScript next = i < 2 ? stages[i + 1] : null;
            stages[i] = Scene.Make<StageFollowUpUnlockScript>(stage =>
            {
                stage.gameObject.AddComponent<StateManager>().m_StateGroups.AddRange(
                    Scene.States("LevelStageStates:Locked,Unlocked,PlayedEasy,PlayedNormal,PlayedHard").m_StateGroups);
                stage.m_ZoneIndex = 1;
                stage.m_LevelIndex = level;
                stage.m_NextStages = next == null ? new StageFollowUpUnlockScript[0] : new[] { next };
                Scene.Make<MeshRenderer>().transform.parent = stage.transform;
                Scene.Make<ParticleEmitter>().transform.parent = stage.transform;
                stage.m_GainStarEasy = Scene.Make<Animation>();
                stage.m_GainStarNormal = Scene.Make<Animation>();
                stage.m_GainStarHard = Scene.Make<Animation>();
            });
        }
        StateManager[] states = stages.Select(stage => stage.GetComponent<StateManager>()).ToArray();
        // Winning the first stage on easy and on hard counts as two stars, which shows as
        // PlayedNormal.
        m_Hero.SetLevelProgression(0, 0, DifficultLevel.EASY);
        m_Hero.SetLevelProgression(0, 0, DifficultLevel.HARD);

        // Only the first stage is updated, and the states of the stages after it change too, so
        // the update follows m_NextStages.
        stages[0].SetStageAfterMainMenu();
        Assert.True(states[0].IsCurrentStateActive("LevelStageStates", "PlayedNormal"));
        Assert.True(states[1].IsCurrentStateActive("LevelStageStates", "Unlocked"));
        Assert.True(states[2].IsCurrentStateActive("LevelStageStates", "Locked"));

        // A win on the second stage, saved and loaded again, opens the third at the next load.
        m_Hero.SetLevelProgression(0, 1, DifficultLevel.MEDIUM);
        m_Hero.SaveCurrentSelectedCharacter();
        DIContainer.GetPlayerService().ResetPlayerPool();
        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>("Profile_2").LoadPlayerData("Profile_2");
        stages[0].SetStageAfterMainMenu();
        Assert.True(states[1].IsCurrentStateActive("LevelStageStates", "PlayedEasy"));
        // With the second stage won, the third opens.
        Assert.True(states[2].IsCurrentStateActive("LevelStageStates", "Unlocked"));

        // Back from a second won difficulty there, the stage gains its second star.
        World.LoadingScreen();
        TextAsset file = (TextAsset)Resources.Load("StageConfig/Live/Level1-2");
        // Level data for Level1-2 is loaded as the current level, with no difficulty state, before
        // returning from battle.
        RootStart.Instance.CurrentLevelData = new WorldMapLogic(RootStart.Instance.m_GameLogic).LoadLevelData(file.text, 0);
        RootStart.Instance.CurrentStageState = (int)eDifficultyState.None;
        // The hard win is recorded on the reloaded player, not on m_Hero.
        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>("Profile_2").SetLevelProgression(0, 1, DifficultLevel.HARD);
        stages[1].SetStageAfterBattle();
        // 45 frames pass before the star state and unlockedStar are checked.
        Scene.Frames(45);
        Assert.True(states[1].IsCurrentStateActive("LevelStageStates", "PlayedNormal"));
        // The stage's private unlockedStar refers to the normal star animation's object.
        Assert.Same(stages[1].m_GainStarNormal.gameObject, Scene.Get(stages[1], "unlockedStar"));
    }

    [Fact]
    public void HeroDetailsShowTheHeroAndTheMapMenuContinuesTogglesAndLeaves()
    {
        HeroDetails details = World.HeroDetails();
        m_Hero.SetLevelProgression(0, 0, DifficultLevel.EASY);
        m_Hero.AddSpell(100);

        // FillInInfos returns true once the labels are filled from the hero.
        Assert.True(details.FillInInfos());
        Assert.Equal("Hero", ((TextSynchro)Scene.Get(details, "m_HeroName")).Text);
        Assert.Equal(m_Hero.MaxHealth.ToString(), ((TextSynchro)Scene.Get(details, "m_Health")).Text);
        // One stage won on easy gives 1 star.
        Assert.Equal("1", ((TextSynchro)Scene.Get(details, "m_Stars")).Text);
        Assert.Equal("1", ((TextSynchro)Scene.Get(details, "m_StarsNeededForLeveUp")).Text);
        Assert.Equal("10", ((TextSynchro)Scene.Get(details, "m_NextBoostBoardValue")).Text);
        StateManager[] spells = (StateManager[])Scene.Get(details, "spellManager");
        // The first spell slot is usable and the second is still locked.
        Assert.True(spells[0].IsCurrentStateActive("CancelButtonStates", "Normal"));
        Assert.True(spells[1].IsCurrentStateActive("CancelButtonStates", "Locked"));

        World.Dialogues();
        // Marking the welcome dialogue as started keeps the map from opening it when the menu
        // appears.
        m_Hero.m_StatisticsTracker.Track("dialogue_1_started", 1, true);
        IngameMapMenu menu = Scene.Make<IngameMapMenu>(m =>
        {
            m.MusicToggleMgr = Scene.States("MusicToggleStates:MusicOn,MusicOff");
            m.SoundToggleMgr = Scene.States("SoundToggleStates:SoundOn,SoundOff");
        });
        Scene.Frames(1);
        // Each toggle flips SoundManager's music flag, so two calls restore it.
        menu.SendMessage("ToggleMusic");
        Assert.False(SoundManager.Instance.m_MusicEnabled);
        menu.SendMessage("ToggleMusic");
        Assert.True(SoundManager.Instance.m_MusicEnabled);

        menu.SendMessage("Continue");
        Assert.Equal(WorldMapState.WorldMap, m_Map.m_worldMapState);
        menu.SendMessage("BackToMain");
        // BackToMain takes focus from the map and starts loading.
        Assert.Equal(WorldMapState.OffFocus, m_Map.m_worldMapState);
        Assert.Equal(GameStateEnum.Loading, RootStart.Instance.CurrentGameState);
        // The main menu is shown again, and its Play leaves it for the profiles.
        MainMenu main = Menus.Main();
        Scene.Frames(5);
        Assert.Equal(GameStateEnum.MainMenuFromWorldMap, RootStart.Instance.CurrentGameState);
        // The main menu is back at x 0, and Play moves it to x 2000 on the way to character
        // selection.
        Assert.Equal(0f, main.transform.position.x);
        Menus.SelectionScreen();
        main.SendMessage("Play");
        Assert.Equal(GameStateEnum.CharacterSelection, RootStart.Instance.CurrentGameState);
        Assert.Equal(2000f, main.transform.position.x);
    }
}
