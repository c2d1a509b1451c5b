/*
 * Exercises profile creation, name checks, loading, deletion and saving on quit through the
 * selection screen, plus the main menu's music, sound and fullscreen toggles. Most tests empty all
 * three slots first. Create then walks the slot, the gender and the typed name the way a player
 * does, one key per frame. Results are checked through the Profile_ keys in PlayerPrefs.
 * ResetPlayerPool is called before a read so that the hero comes back from what was saved rather
 * than from memory.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Profiles and the main menu, driven as their screens drive the game.
/// </summary>
public class ProfileTests
{
    private readonly RootStart m_Root;
    private readonly CharacterSelection m_Selection;

    /// <summary>
    /// xUnit runs this before every test, so each test starts from the booted game on a fresh
    /// selection screen reached by the main menu's Play.
    /// </summary>
    public ProfileTests()
    {
        m_Root = TestGame.Boot();
        m_Selection = Menus.Selection();
    }

    /// <summary>
    /// Empty slot, gender, typed name, Return: the profile is saved under the slot's keys.
    /// </summary>
    internal static HumanCharacter Create(CharacterSelection selection, string slot, string name)
    {
        // The gender screen is made before the slot is picked, and one frame lets the choice of
        // the empty slot run before the name screen is built.
        CharacterSelectionGender gender = Scene.Make<CharacterSelectionGender>();
        selection.ProfileSelected(slot);
        Scene.Frames(1);
        CharacterSelectionName nameScreen = Scene.Make<CharacterSelectionName>(n =>
        {
            n.m_GenderPictures = new[] { new GameObject("Female"), new GameObject("Male") };
            n.m_InputDisplayText = Scene.Text();
            n.m_AcceptButtonManager = Scene.States("DisabledState:Disabled,Enabled", "CancelButtonStates:Disabled,Normal");
        });
        // Gender 1 gives a female hero, as the creation test asserts.
        gender.GenderSelected("1");
        Scene.Frames(1);
        // Each key is posted as Event.current with one frame between keys, so the name screen
        // reads one key per frame; the trailing carriage return becomes a Return key that submits
        // the name.
        foreach (char c in name + "\r")
        {
            Event.current = c == '\r'
                ? new Event { type = EventType.KeyDown, keyCode = KeyCode.Return }
                : new Event { type = EventType.KeyDown, character = c };
            Scene.Frames(1);
        }
        // The player is returned even when Return was refused, so a caller can keep typing into
        // the same hero.
        return DIContainer.GetPlayerService().GetPlayer<HumanCharacter>("Profile_" + slot);
    }

    [Fact]
    public void CreateProfileSavesHeroWithExchangeLettersUnderSlotKeys()
    {
        // Empty slots make slot 0 new, so Create takes the creation path.
        Menus.ClearProfiles();
        HumanCharacter hero = Create(m_Selection, "0", "Mira");

        // After an accepted Return the game is back on the selection screen, the hero is saved
        // under all three Profile_0 keys and skill 1000 is in its pool.
        Assert.Equal(GameStateEnum.CharacterSelection, m_Root.CurrentGameState);
        Assert.Equal("Mira", hero.Name);
        Assert.Equal(GenderEnum.Female, hero.Gender);
        Assert.Contains(hero.SkillPool, skill => skill.Index == 1000);
        Assert.True(PlayerPrefs.HasKey("Profile_0_profile"));
        Assert.True(PlayerPrefs.HasKey("Profile_0_inventory"));
        Assert.True(PlayerPrefs.HasKey("Profile_0_Statistics"));
        Assert.Equal("Mira", m_Selection.m_ProfileButtons[0].m_PlayerName.Text);
    }

    [Fact]
    public void NameMustBeLettersUniqueAndAtMostTen()
    {
        Menus.ClearProfiles();
        Create(m_Selection, "0", "Mira");
        // Another slot may not take the name: Return is refused and the screen stays.
        HumanCharacter second = Create(m_Selection, "1", "Mira");
        // The refused name leaves slot 1 unsaved and the game on the name screen.
        Assert.False(PlayerPrefs.HasKey("Profile_1_profile"));
        Assert.Equal(GameStateEnum.CharacterSelectionName, m_Root.CurrentGameState);

        // Backspace four times, then digits are dropped and letters past ten are ignored.
        foreach (char c in "\b\b\b\bAb3cdefghijkl\r")
        {
            // Backspace and Return need key codes, while other keys only need a character. Four
            // backspaces erase Mira; in "Ab3cdefghijkl" the 3 is dropped, which leaves twelve
            // letters, and only the first ten, Abcdefghij, are kept.
            Event.current = new Event { type = EventType.KeyDown, character = c, keyCode = c == '\b' ? KeyCode.Backspace : c == '\r' ? KeyCode.Return : KeyCode.None };
            Scene.Frames(1);
        }
        Assert.Equal("Abcdefghij", second.Name);
        Assert.True(PlayerPrefs.HasKey("Profile_1_profile"));
    }

    [Fact]
    public void SelectLoadsHeroAndLevelAfterTheLastWonAndGoesToTheWorldMapChain()
    {
        Menus.ClearProfiles();
        HumanCharacter hero = Create(m_Selection, "0", "Mira");
        // The inventory item and the statistic are added before the wins, so the saves made by the
        // won levels carry them.
        hero.m_Inventory.AddItem("strawberry", 2, ItemType.NonMixingIngredient, 2016);
        hero.m_StatisticsTracker.Track("first_loot", 1, true);
        // Each won level saves the profile.
        for (int level = 0; level < 3; level++)
        {
            // Winning levels 0, 1 and 2 of zone 0 leaves level 3 as the next one.
            hero.SetLevelProgression(0, level, DifficultLevel.EASY);
        }
        // Emptying the pool makes the reads below come from the saved profile, not from the hero
        // in memory.
        DIContainer.GetPlayerService().ResetPlayerPool();

        // After a repeated InitScene, slot 0's button must still show the saved name and the
        // hero's level 1.
        m_Selection.InitScene();
        m_Selection.InitScene();
        Assert.Equal("Mira", m_Selection.m_ProfileButtons[0].m_PlayerName.Text);
        Assert.Equal("Level 1", m_Selection.m_ProfileButtons[0].m_PlayerLevel.Text);

        // Selecting an existing slot makes it the selected profile, sets zone 0 level 3 (the one
        // after the last won level) and moves the game to Loading.
        m_Selection.ProfileSelected("0");
        HumanCharacter loaded = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>("Profile_0");
        Assert.Equal("Profile_0", m_Root.SelectedProfile);
        Assert.Equal(3, m_Root.CurrentLevelData.LevelNumber);
        Assert.Equal(0, m_Root.CurrentLevelData.ZoneNumber);
        // Saving the loaded hero reproduces the exact inventory string, so the item survives save
        // and load unchanged.
        loaded.SaveCurrentSelectedCharacter();
        Assert.Equal("strawberry|2|nonmixingingredient|2016|", PlayerPrefs.GetString("Profile_0_inventory"));
        ulong firstLoot;
        loaded.m_StatisticsTracker.GetStatistic("first_loot", out firstLoot);
        Assert.Equal(1UL, firstLoot);
        Assert.Equal(GameStateEnum.Loading, m_Root.CurrentGameState);

        // A profile saved with no spells loads with none.
        loaded.SkillPool.Clear();
        loaded.SaveCurrentSelectedCharacter();
        DIContainer.GetPlayerService().ResetPlayerPool();
        HumanCharacter noSpells = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>("Profile_0");
        noSpells.LoadPlayerData("Profile_0");
        Assert.Empty(noSpells.SkillPool);
        Assert.Equal("Mira", noSpells.Name);
    }

    [Fact]
    public void DeleteOnlyAfterAccept()
    {
        Menus.ClearProfiles();
        Create(m_Selection, "0", "Mira");
        DeleteValidationScript popup = InfrastructureComponentContainer.Get<DeleteValidationScript>();

        // DeleteProfile only opens the confirmation: cancel keeps the keys, and only a second
        // request followed by accept removes all three.
        m_Selection.DeleteProfile("0");
        Assert.Equal("Delete Profile?", popup.headerText.Text);
        popup.ButtonPressed("cancel");
        Assert.True(PlayerPrefs.HasKey("Profile_0_profile"));

        m_Selection.DeleteProfile("0");
        popup.ButtonPressed("accept");
        Assert.False(PlayerPrefs.HasKey("Profile_0_profile"));
        Assert.False(PlayerPrefs.HasKey("Profile_0_inventory"));
        Assert.False(PlayerPrefs.HasKey("Profile_0_Statistics"));
    }

    [Fact]
    public void QuitSavesTheSelectedHeroOnlyPastTheMenus()
    {
        Menus.ClearProfiles();
        HumanCharacter hero = Create(m_Selection, "0", "Mira");
        // The profile is selected by hand while the game is still on the selection screen, so
        // quitting must not save, and after a reload the coins are 0.
        m_Root.SelectedProfile = "Profile_0";
        hero.AddCoins(0);
        hero.SetCurrentGoldWithoutAnimation(40);
        m_Root.OnApplicationQuit();
        DIContainer.GetPlayerService().ResetPlayerPool();
        m_Selection.InitScene();
        Assert.Equal(0, DIContainer.GetPlayerService().GetPlayer<HumanCharacter>("Profile_0").Coins);

        // Once the slot is selected through the screen, quitting saves the 40 coins.
        m_Selection.ProfileSelected("0");
        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>("Profile_0").SetCurrentGoldWithoutAnimation(40);
        m_Root.OnApplicationQuit();
        DIContainer.GetPlayerService().ResetPlayerPool();
        m_Selection.InitScene();
        Assert.Equal(40, DIContainer.GetPlayerService().GetPlayer<HumanCharacter>("Profile_0").Coins);
        DIContainer.GetDatabaseService().Init("EnglishDictionary.dll");
    }

    [Fact]
    public void MenuTogglesMusicSoundAndFullscreen()
    {
        // Main reuses an existing menu or builds one, and one frame passes before
        // SoundManager.Instance is read.
        MainMenu menu = Menus.Main();
        Scene.Frames(1);
        SoundManager sound = SoundManager.Instance;
        AudioClip clip = new AudioClip();

        sound.PlayMusic(clip);
        Assert.True(sound.m_MusicPlayer.isPlaying);
        // Turning music off clears the flag and stops the player; turning it on again resumes
        // playback one frame later.
        menu.SendMessage("ToggleMusic");
        Scene.Frames(1);
        Assert.False(sound.m_MusicEnabled);
        Assert.False(sound.m_MusicPlayer.isPlaying);
        menu.SendMessage("ToggleMusic");
        Scene.Frames(1);
        Assert.True(sound.m_MusicPlayer.isPlaying);

        sound.m_SfxPlayer.Stop();
        // With sound off, PlaySound leaves the effects player silent and a PlaySoundEffect action
        // refuses to start; turning sound back on lets the same clip play.
        menu.SendMessage("ToggleSound");
        Assert.False(sound.m_SFXEnabled);
        sound.PlaySound(clip);
        Assert.False(sound.m_SfxPlayer.isPlaying);
        Assert.False(new PlaySoundEffect().StartAction());
        menu.SendMessage("ToggleSound");
        Assert.True(sound.m_SFXEnabled);
        sound.PlaySound(clip);
        Assert.True(sound.m_SfxPlayer.isPlaying);

        // SetFullscreen flips the saved fullscreen_flag between 1 and 0 and sets the menu text,
        // while Screen.fullScreen stays false in this run.
        menu.SendMessage("SetFullscreen");
        Assert.Equal(1, PlayerPrefs.GetInt("fullscreen_flag", 0));
        Assert.False(UnityEngine.Screen.fullScreen);
        Assert.Equal("Fullscreen", menu.m_FullscreenText.Text);
        menu.SendMessage("SetFullscreen");
        Assert.Equal(0, PlayerPrefs.GetInt("fullscreen_flag", 0));
    }
}
