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
        TestGame.Boot();
        Menus.ClearProfiles();
        RootStart.Instance.SelectedProfile = "Profile_2";
        HumanCharacter hero = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>("Profile_2");
        hero.Name = "Hero";
        hero.SkillPool.Add(RootStart.Instance.m_GameLogic.GetSkill(1000).GenerateSkill());
        hero.SaveCurrentSelectedCharacter();
        return hero;
    }

    /// <summary>
    /// The world map control with its menu and the shop popup; an earlier map is removed first.
    /// </summary>
    internal static WorldMapControl Map()
    {
        RootStart.Instance.StopAllCoroutines();
        WorldMapControl old = DIContainer.GetGameComponentService().Get<WorldMapControl>();
        if (old != null)
        {
            Object.DestroyImmediate(old.gameObject);
        }
        WorldMapControl map = Scene.Make<WorldMapControl>(m =>
        {
            m.lootPrefab = LootPrefab();
            m.m_LootParticleEmitter = m.gameObject.AddComponent<ParticleEmitter>();
            m.m_menuStateMgr = Scene.States("WorldMapMenuStates:Active,Inactive");
            Scene.Set(m, "m_lootContainer", new GameObject("LootContainer").transform);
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

    private static StateManager[] Buttons()
    {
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
}
