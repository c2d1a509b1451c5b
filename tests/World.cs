/*
 * Builds the hero and the world map scenes the tutorial tests need. Each builder creates its
 * components with Scene.Make, so fields are filled before the object wakes; private fields are set
 * by reflection through Scene.Set. State machines come from Scene.States, and texts from
 * Scene.Text. Hero boots the game first. Map, Dialogues, StageDetails, LevelUpPopup and
 * LoadingScreen check a container or service for an earlier object. Because the booted game lives
 * for the whole run, they either reuse that object or, for the map, destroy it and build a new
 * one. Loot reads a level's stage file and asks the map to generate that level's reward.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A selected hero and the world map's objects, as the map scenes would hold them.
/// </summary>
internal static class World
{
    /// <summary>
    /// A new hero in slot 2, selected and saved, with the skill every hero starts with.
    /// </summary>
    internal static HumanCharacter Hero()
    {
        // Boots once per run; later calls return the same root.
        TestGame.Boot();
        // Clears the saved profiles so each test's hero starts with no saved progress.
        Menus.ClearProfiles();
        RootStart.Instance.SelectedProfile = "Profile_2";
        HumanCharacter hero = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>("Profile_2");
        hero.Name = "Hero";
        // Skill 1000 is generated and added to the hero's skill pool before the first save.
        hero.SkillPool.Add(RootStart.Instance.m_GameLogic.GetSkill(1000).GenerateSkill());
        hero.SaveCurrentSelectedCharacter();
        return hero;
    }

    /// <summary>
    /// The world map control with its menu and the shop popup; an earlier map is removed first.
    /// </summary>
    internal static WorldMapControl Map()
    {
        // Stops the root's running coroutines before the old map is destroyed and a new one built.
        RootStart.Instance.StopAllCoroutines();
        WorldMapControl old = DIContainer.GetGameComponentService().Get<WorldMapControl>();
        if (old != null)
        {
            // DestroyImmediate removes the old map before the new one wakes, so two maps never
            // exist together.
            Object.DestroyImmediate(old.gameObject);
        }
        WorldMapControl map = Scene.Make<WorldMapControl>(m =>
        {
            // The loot template, copied under m_lootContainer when the map generates loot.
            m.lootPrefab = LootPrefab();
            m.m_LootParticleEmitter = m.gameObject.AddComponent<ParticleEmitter>();
            m.m_menuStateMgr = Scene.States("WorldMapMenuStates:Active,Inactive");
            m.gameObject.AddComponent<StateManager>().m_StateGroups.AddRange(Scene.States("DialogueState:Off,On").m_StateGroups);
            Scene.Set(m, "m_lootContainer", new GameObject("LootContainer").transform);
            // Five empty layer transforms, with no parallax layers.
            m.obj = Enumerable.Range(0, 5).Select(i => new GameObject("Layer" + i).transform).ToArray();
            m.horizont = new GameObject("Horizont").transform;
            m.parallaxLayers = new ParallaxLayer[0];
            m.m_CurrentFloor = Scene.Text();
            // Five zones, each with ten level buttons built by Buttons.
            StageUnlockScript stages = m.gameObject.AddComponent<StageUnlockScript>();
            stages.Zone1Stages = Buttons();
            stages.Zone2Stages = Buttons();
            stages.Zone3Stages = Buttons();
            stages.Zone4Stages = Buttons();
            stages.Zone5Stages = Buttons();
        });
        Scene.Make<WorldMapMenu>(menu =>
        {
            menu.m_Coins = Scene.Text();
            menu.m_ButtonStateMgr = Scene.States("MapMenuButtonsStaes:Active,Inactive");
        });
        // The shop popup persists across tests, so it is built only on the first call.
        if (InfrastructureComponentContainer.Get<PopUpShopScript>() == null)
        {
            Scene.Make<PopUpShopScript>(popup =>
            {
                popup.m_TitleText = Scene.Text();
                popup.m_MessageText = Scene.Text();
                popup.m_Letter = new[] { Scene.Letter(), Scene.Letter(), Scene.Letter() };
                popup.m_Animation = popup.gameObject.AddComponent<Animation>();
                popup.m_ParticleChains = new ChainedParticleScript[0];
                popup.m_ParticleChainDelay = new float[0];
                popup.m_BoostBoardUnlockObject = new GameObject("BoostBoardUnlock");
            });
        }
        return map;
    }

    /// <summary>
    /// The loot of a won level on the map, as the map generates it after the battle.
    /// </summary>
    internal static List<CollectLootItem> Loot(WorldMapControl map, string level)
    {
        // Loads the stage file for the level; a name with no file leaves file null, and reading
        // its text then throws.
        TextAsset file = (TextAsset)Resources.Load("StageConfig/Live/" + level);
        // Sets the root's current level from that file, on easy, and turns level reward generation
        // on before the map's GenerateLoot runs.
        RootStart.Instance.CurrentLevelData = new WorldMapLogic(RootStart.Instance.m_GameLogic).LoadLevelData(file.text, 0);
        RootStart.Instance.m_CurrentLevelDifficulty = DifficultLevel.EASY;
        LootGenerator.m_GenerateLevelReward = true;
        map.SendMessage("GenerateLoot");
        // Returns one entry per child of the loot container, in child order. The entry is null for
        // a child that holds no collectable.
        return ((Transform)Scene.Get(map, "m_lootContainer")).Cast<Transform>().Select(loot => loot.GetComponentInChildren<CollectLootItem>()).ToList();
    }

    private static StateManager[] Buttons()
    {
        // Ten level buttons, each with Normal and Locked states.
        StateManager[] buttons = new StateManager[10];
        for (int i = 0; i < 10; i++)
        {
            buttons[i] = Scene.States("LevelButtonStates:Normal,Locked");
        }
        return buttons;
    }

    /// <summary>
    /// The loot visual: an icon sprite, the collectable item with its events, a magic letter.
    /// </summary>
    private static GameObject LootPrefab()
    {
        // Loot holds AnimObject, which holds the icon sprite, the magic letter and the collectable
        // item. The item's m_ItemRoot points back at Loot.
        GameObject loot = new GameObject("Loot");
        GameObject anim = new GameObject("AnimObject");
        anim.transform.parent = loot.transform;
        Sprite icon = Scene.Make<Sprite>();
        icon.transform.parent = anim.transform;
        LetterScript letter = Scene.Letter();
        letter.name = "Prefab_MagicLetter";
        letter.transform.parent = anim.transform;
        CollectLootItem item = Scene.Make<CollectLootItem>(c =>
        {
            c.gameObject.AddComponent<EventManager>();
            c.m_ItemRoot = loot;
            c.m_LetterScript = letter;
        });
        item.name = "LootItem";
        item.transform.parent = anim.transform;
        return loot;
    }

    /// <summary>
    /// The dialogue scene's manager: two portraits that slide in by their "MoveCharacter" events,
    /// the speech and shout bubbles with their texts.
    /// </summary>
    internal static CharacterDialogueMgr Dialogues()
    {
        // Reuses the manager an earlier test registered.
        CharacterDialogueMgr dialogues = InfrastructureComponentContainer.Get<CharacterDialogueMgr>();
        if (dialogues != null)
        {
            return dialogues;
        }
        return Scene.Make<CharacterDialogueMgr>(d =>
        {
            // For "Left" the fields are m_LeftCharacterSprite, m_LeftCharacterStateMgr and
            // m_LeftCharacterEventMgr; "Right" builds the same set.
            foreach (string side in new[] { "Left", "Right" })
            {
                Sprite portrait = Scene.Make<Sprite>();
                // Moves its portrait over 0.2 s when the MoveCharacter event runs.
                Translate move = new Translate { m_ActionName = "MoveCharacter", m_bActionTime = true, m_fActionTime = 0.2f };
                move.m_GameObjects.Add(portrait.gameObject);
                ActionEvent moveEvent = new ActionEvent { m_Name = "MoveCharacter" };
                moveEvent.m_ActionManager.Add(move);
                Scene.Set(d, "m_" + side + "CharacterSprite", portrait);
                Scene.Set(d, "m_" + side + "CharacterStateMgr", Scene.States("Portrait:Out,In"));
                Scene.Set(d, "m_" + side + "CharacterEventMgr", Scene.Make<EventManager>(e => Scene.Set(e, "m_Events", new List<ActionEvent> { moveEvent })));
            }
            // One group picks the bubble's side and another its type; each group starts on None.
            Scene.Set(d, "m_BubbleStateMgr", Scene.States("Side:None,Left,Right", "BubbleType:None,SpeechBubble,ShoutBubble"));
            foreach (string text in new[] { "m_speechBubbleText", "m_shoutBubbleText", "m_speechNameText", "m_shoutNameText" })
            {
                TextSynchro synchro = Scene.Text();
                // Each of the four texts gets a width of 120 and a character size of 10.
                synchro.m_stText.maxWidth = 120;
                synchro.m_stText.characterSize = 10;
                Scene.Set(d, text, synchro);
            }
            foreach (string bubble in new[] { "m_SpeechBubble", "m_ShoutBubble" })
            {
                // Each bubble is a sprite grid object that also carries an Animation.
                SpriteGridCreator grid = Scene.Make<SpriteGridCreator>();
                grid.gameObject.AddComponent<Animation>();
                Scene.Set(d, bubble, grid.gameObject);
            }
            Scene.Set(d, "m_speechArrow", Scene.Make<MeshRenderer>().gameObject);
            Scene.Set(d, "m_shoutArrow", Scene.Make<MeshRenderer>().gameObject);
            Scene.Set(d, "m_InputMask", new GameObject("InputMask").transform);
            Scene.Set(d, "m_Background", new GameObject("Background"));
            d.m_LeftCharacterAnimation = Scene.Make<MeshRenderer>().gameObject.AddComponent<Animation>();
            d.m_RightCharacterAnimation = Scene.Make<MeshRenderer>().gameObject.AddComponent<Animation>();
        });
    }

    /// <summary>
    /// The stage screen with its difficulty buttons and stars, and the requirement popup.
    /// </summary>
    internal static StageDetails StageDetails()
    {
        // Runs one frame before the stage screen is built.
        Scene.Frames(1);
        // The requirement popup persists across tests, so it is built only once.
        if (InfrastructureComponentContainer.Get<DifficultyRequirementsPopupScript>() == null)
        {
            Scene.Make<DifficultyRequirementsPopupScript>(popup => popup.mainText = Scene.Text());
        }
        return Scene.Make<StageDetails>(details =>
        {
            // States holds one group here, so index 0 is the whole list.
            details.gameObject.AddComponent<StateManager>().m_StateGroups.Add(Scene.States("StageDetailsStates:Inactive,Active").m_StateGroups[0]);
            Scene.Set(details, "m_stageName", Scene.Text());
            Scene.Set(details, "m_PreviewTextureGameObject", Scene.Make<MeshRenderer>().gameObject);
            Scene.Set(details, "m_PreviewTextureSpriteScript", Scene.Make<Sprite>());
            Scene.Set(details, "m_enemyPreview", Scene.Make<MeshRenderer>().gameObject);
            // "Easy" gives the field m_easyButton and a state manager named Button_Easy; Normal
            // and Hard follow the same pattern.
            foreach (string button in new[] { "Easy", "Normal", "Hard" })
            {
                StateManager states = Scene.States("ButtonDifficultyStates:Normal,Selected,Locked");
                states.name = "Button_" + button;
                Scene.Set(details, "m_" + button.ToLower() + "Button", states);
            }
            foreach (string star in new[] { "m_easyStar", "m_normalStar", "m_hardStar" })
            {
                // One star per difficulty, with Undone, Done and Locked states.
                Scene.Set(details, star, Scene.States("StageIconStates:Undone,Done,Locked"));
            }
            details.m_SpecialRuleDescription = Scene.Text();
        });
    }

    /// <summary>
    /// A spell or recipe row: its states, its three resources (each with its state group and a
    /// sprite), its texts and its icon.
    /// </summary>
    internal static SpellScript SpellRow()
    {
        return Scene.Make<SpellScript>(button =>
        {
            // The row's own states, moved onto the row's object.
            button.gameObject.AddComponent<StateManager>().m_StateGroups.AddRange(
                Scene.States("SpellbookListElementStates:Unused,Disabled,Locked,Used").m_StateGroups);
            // n runs from 1 to 3, giving the groups Ressource01States, Ressource02States and
            // Ressource03States. Each has Available and Unavailable states and a sprite on its
            // object.
            StateManager[] resources = Enumerable.Range(1, 3).Select(n => Scene.States("Ressource0" + n + "States:Available,Unavailable")).ToArray();
            foreach (StateManager resource in resources)
            {
                resource.gameObject.AddComponent<Sprite>();
            }
            button.m_Resource1StateMgr = resources[0];
            button.m_Resource2StateMgr = resources[1];
            button.m_Resource3StateMgr = resources[2];
            // Every text of the row is a TextSynchro, including its name and description.
            button.name = Scene.Text();
            button.description = Scene.Text();
            button.m_AvailableAmount = Scene.Text();
            button.m_Resource1 = Scene.Text();
            button.m_Resource2 = Scene.Text();
            button.m_Resource3 = Scene.Text();
            button.unavaible = Scene.Text();
            button.m_IconSprite = Scene.Make<Sprite>();
        });
    }

    /// <summary>
    /// The laboratory: the ingredients, twenty recipe buttons and the mixing popup.
    /// </summary>
    internal static Alchemy Laboratory()
    {
        return Scene.Make<Alchemy>(a =>
        {
            // The lab's own states, moved onto the lab's object.
            a.gameObject.AddComponent<StateManager>().m_StateGroups.AddRange(Scene.States("MenuAlchemyStates:Inactive,Active").m_StateGroups);
            // Three ingredient views, each with its name and an amount text.
            a.m_AvailableIngredients = new[] { "strawberry", "water", "vial" }.Select(name => Scene.Make<IngredientView>(view =>
            {
                view.m_IngredientName = name;
                view.m_Amount = Scene.Text();
            })).ToArray();
            // Twenty recipe rows; the tests look among them for a recipe by its item's ID.
            a.m_FormulaButtons = Enumerable.Range(0, 20).Select(i => SpellRow()).ToArray();
            // The mixing popup has one group for a perfect result and one for the mixing state.
            a.m_MixingPopup = Scene.States("PerfectState:Normal,Perfect", "MixingPopupState:Idle,Mixing");
            a.m_MixingHeader = Scene.Text();
            a.m_MixingResult = Scene.Text();
            a.m_MixingResultValue = Scene.Text();
            a.m_MixingResultIcon = Scene.Make<Sprite>();
            a.m_PerfectResultIcon1 = Scene.Make<Sprite>();
            a.m_PerfectResultIcon2 = Scene.Make<Sprite>();
            a.m_ParticleChainDelay = new float[0];
        });
    }

    /// <summary>
    /// The hero details panel with its texts and spell slots.
    /// </summary>
    internal static HeroDetails HeroDetails()
    {
        return Scene.Make<HeroDetails>(d =>
        {
            // The panel's own Inactive and Active states, moved onto its object.
            d.gameObject.AddComponent<StateManager>().m_StateGroups.AddRange(Scene.States("HeroDetailsStates:Inactive,Active").m_StateGroups);
            // Eleven private text fields, each set by name to its own text.
            foreach (string field in new[] { "m_HeroName", "m_ExperienceLevel", "m_Stars", "m_StarsNeededForLeveUp", "m_MoreToNextText",
                "m_Health", "m_Energy", "m_Cash", "m_BoostBoardValue", "m_NextBoostBoardValue", "m_BoostBoardBonus" })
            {
                Scene.Set(d, field, Scene.Text());
            }
            Scene.Set(d, "m_iconBonusSprite", Scene.Make<Sprite>());
            // Six spell slots, each a state manager with Locked and Normal states.
            Scene.Set(d, "spellManager", Enumerable.Range(0, 6).Select(i => Scene.States("CancelButtonStates:Locked,Normal")).ToArray());
        });
    }

    /// <summary>
    /// The level-up popup of the popup scenes.
    /// </summary>
    internal static PopUpLevelUpMultiEntrys LevelUpPopup()
    {
        // Reuses the popup an earlier test registered; otherwise it builds a new one.
        return InfrastructureComponentContainer.Get<PopUpLevelUpMultiEntrys>() ?? Scene.Make<PopUpLevelUpMultiEntrys>(p =>
        {
            p.m_TitleText = Scene.Text();
            p.m_MessageText = Scene.Text();
            // Three sprites for a three-entry popup and two for a two-entry popup.
            p.m_Sprite3Entry = new[] { Scene.Make<Sprite>(), Scene.Make<Sprite>(), Scene.Make<Sprite>() };
            p.m_Sprite2Entry = new[] { Scene.Make<Sprite>(), Scene.Make<Sprite>() };
            // One object, lock and finished star for each of Easy, Normal and Hard.
            p.m_DifficultyObjects = new[] { new GameObject("Easy"), new GameObject("Normal"), new GameObject("Hard") };
            p.m_DifficultyLocks = new[] { new GameObject("EasyLock"), new GameObject("NormalLock"), new GameObject("HardLock") };
            p.m_DifficultyStarFinished = new[] { new GameObject("EasyStar"), new GameObject("NormalStar"), new GameObject("HardStar") };
            p.m_Animation = p.gameObject.AddComponent<Animation>();
            p.m_ParticleChains = new ChainedParticleScript[0];
            p.m_ParticleChainDelay = new float[0];
        });
    }

    /// <summary>
    /// The loading screen and the info popups that entering it closes.
    /// </summary>
    internal static void LoadingScreen()
    {
        // Everything below is built once per run; later calls return at once.
        if (InfrastructureComponentContainer.Get<LoadingScreen>() != null)
        {
            return;
        }
        // The info popups and the level-up popup exist before the loading screen is made.
        Scene.Make<SquareInfoPopUpScript>();
        Scene.Make<SpellInfoPopUpScript>();
        Scene.Make<PopupLevelUp>(p => p.m_ParticleChainDelay = new float[0]);
        Scene.Make<LoadingScreen>(l =>
        {
            // The loading screen's own activation states, moved onto its object.
            l.gameObject.AddComponent<StateManager>().m_StateGroups.AddRange(Scene.States("ActivationState:Inactive,Active").m_StateGroups);
            l.m_Rotater = new GameObject("Rotater").transform;
            l.m_LoadingDisplayObjects = new GameObject[0];
            l.m_StandardLoader = new Transform[0];
            // A single material for the loading texture.
            Scene.Set(l, "m_loadingTextureMaterial", new[] { new Material() });
            Scene.Set(l, "m_loadingScreen", Scene.Make<Sprite>());
        });
        // Runs one frame after the objects are built, before returning.
        Scene.Frames(1);
    }
}
