/*
 * Builds the scene the boost board needs and hands back the board. A board already registered in
 * the component container is returned as it is; otherwise the 225 grid fields, the error and
 * boost-up popups and the loading screen are made first and the board last, each part given the
 * child objects and texts its fields point at.
 */
using UnityEngine;

/// <summary>
/// The boost board's scene: its 15 × 15 grid fields, the keyboard letter, the headers and the
/// board's popups.
/// </summary>
internal static class BoostBoardScene
{
    internal static BoostBoard Board()
    {
        BoostBoard board = InfrastructureComponentContainer.Get<BoostBoard>();
        // Returning the registered board keeps a repeated call from building a second grid and
        // second popups.
        if (board != null)
        {
            return board;
        }
        // One field per square of the 15 × 15 board, named by its column and row.
        for (int x = 0; x < 15; x++)
        {
            for (int y = 0; y < 15; y++)
            {
                GridField(x, y);
            }
        }
        // The error popup gets a header, a main text and an icon; its main text is where the
        // refusal message is read.
        Scene.Make<BoostErrorPopUpScript>(p =>
        {
            p.headerText = Scene.Text();
            p.mainText = Scene.Text();
            p.icon = Scene.Make<Sprite>();
        });
        Scene.Make<BoostUpPopUpScript>(p =>
        {
            p.headerText = Scene.Text();
            p.mainText = Scene.Text();
            p.m_HealthContainer = new GameObject("Health");
            p.m_HealthIcon = Scene.Make<Sprite>();
            p.m_HealthText = Scene.Text();
            p.m_EnergyContainer = new GameObject("Energy");
            p.m_EnergyIcon = Scene.Make<Sprite>();
            p.m_EnergyText = Scene.Text();
            p.m_SpellContainer = new GameObject("Spell");
            p.m_SpellIcon = Scene.Make<Sprite>();
            p.m_SpellText = Scene.Text();
            p.m_SoloContainer = new GameObject("Solo");
            p.m_SoloIcon = Scene.Make<Sprite>();
            p.m_SoloText = Scene.Text();
            // The popup gets an Animation component and empty particle arrays, so it has no
            // particle chains and no delays to play.
            p.m_Animation = p.gameObject.AddComponent<Animation>();
            p.m_ParticleChains = new ChainedParticleScript[0];
            p.m_ParticleChainDelay = new float[0];
        });
        World.LoadingScreen();
        // The board is made last, after every object it refers to exists.
        return Scene.Make<BoostBoard>(b =>
        {
            b.m_BoostBoard = Scene.Make<ContainerControler>().gameObject;
            b.m_BoostBoard.name = "BoostBoardContainer";
            b.gridRoot = new GameObject("GridRoot");
            b.letterRoot = new GameObject("LetterRoot");
            b.keyboardLetterPrefab = Scene.Letter().gameObject;
            b.m_BlockerTexts = new[] { Scene.Text(), Scene.Text(), Scene.Text(), Scene.Text() };
            b.boostBlockPlanes = new[] { new GameObject("Block1"), new GameObject("Block2"), new GameObject("Block3"), new GameObject("Block4") };
            b.powerText = Scene.Text();
            b.nextText = Scene.Text();
            b.nextBonusText = Scene.Text();
            b.rewardIconSprite = Scene.Make<Sprite>();
            // Each Scene.States call takes a group name and its states after the colon, the first
            // listed being the one the group starts in.
            b.keyboardStateManager = Scene.States("BoostKeyboardStates:Inactive,Active");
            b.placementButtons = Scene.States("AcceptCancelStates:Inactive,Active");
            b.showKeyboardButton = Scene.States("CheckLettersStates:Active,Inactive");
            b.m_StateMgr = Scene.States("MenuBoostStates:Inactive,Active");
        });
    }

    /// <summary>
    /// Builds one grid field with four named children: the special-square states, its power text, a
    /// random-letter text and a letter.
    /// </summary>
    private static void GridField(int x, int y)
    {
        GameObject field = new GameObject("GridField_" + x + "_" + y);
        // The field stays inactive while its children are added, so the components put on it wake
        // only when it is switched on with all children in place.
        field.active = false;
        StateManager special = Scene.States("SpecialSquareStates:None,Center");
        special.name = "SpecialSquare";
        special.transform.parent = field.transform;
        special.gameObject.AddComponent<Animation>();
        TextSynchro power = Scene.Text();
        power.name = "SpecialSquarePower";
        power.transform.parent = field.transform;
        TextSynchro random = Scene.Text();
        random.name = "RandomLetter";
        random.transform.parent = field.transform;
        LetterScript letter = Scene.Letter();
        letter.name = "Prefab_MagicLetter";
        letter.transform.parent = field.transform;
        // The field's own StateManager takes the groups of the manager Scene.States made, so the
        // GridFieldStates group lives on the field itself.
        field.AddComponent<StateManager>().m_StateGroups.AddRange(Scene.States("GridFieldStates:Visible,Highlight").m_StateGroups);
        field.AddComponent<GridScript>();
        field.active = true;
    }
}
