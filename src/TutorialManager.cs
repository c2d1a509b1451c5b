using System.Collections.Generic;

/// <summary>
/// Leads the player through the numbered tutorial steps. One step at a time is shown; a step that
/// is done is kept in the player's statistics tracker as "tutorial_step_&lt;number&gt;", so it is
/// saved and loaded with the profile and never shown again.
/// </summary>
public class TutorialManager : InfrastructureComponentMonoBehaviour
{
    public const int CONST_TUTORIAL_STEP3_EXCHANGE_LETTERS = 3;
    public const int CONST_TUTORIAL_STEP4_BUY_LETTERS = 4;
    public const int CONST_TUTORIAL_STEP5_POSSIBLE_WORD_PLACEMENT = 5;
    public const int CONST_TUTORIAL_STEP17_CHANGED_BATTLE_UI = 17;

    private const string TRACKER_PREFIX = "tutorial_step_";

    private static bool m_tutorialOn = true;
    private static bool m_tutorialActive = false;
    private static int m_tutorialStep = 0;

    /// <summary>
    /// Steps done but not yet written to the player; a battle writes them only when it is won.
    /// </summary>
    private List<int> m_accumulatedSteps = new List<int>();

    /// <summary>
    /// True while a step is shown.
    /// </summary>
    public static bool IsTutorialActive
    {
        get { return m_tutorialOn && m_tutorialActive; }
    }

    /// <summary>
    /// The number of the shown step.
    /// </summary>
    public static int TutorialStep
    {
        get { return m_tutorialStep; }
    }

    /// <summary>
    /// Switched off, no step is shown any more.
    /// </summary>
    public static bool TutorialOn
    {
        set { m_tutorialOn = value; }
    }

    public bool IsTutorialListEmpty
    {
        get { return m_accumulatedSteps.Count == 0; }
    }

    public override void OnAwake()
    {
        m_tutorialActive = false;
        m_tutorialStep = 0;
    }

    /// <summary>
    /// Shows the step unless it is done, another step is shown or tutorials are off. Returns true
    /// when the step is shown.
    /// </summary>
    public bool CheckForTutorialStep(HumanCharacter player, int step)
    {
        if (!m_tutorialOn || IsStepDone(player, step) || (m_tutorialActive && m_tutorialStep != step))
        {
            return false;
        }
        m_tutorialStep = step;
        m_tutorialActive = true;
        return true;
    }

    /// <summary>
    /// Marks the shown step done and closes it. With save the step is written to the player at
    /// once, otherwise it waits for SaveAccumulated. Returns false when the step is not the one
    /// shown.
    /// </summary>
    public bool CheckToSetTutorialStepDone(HumanCharacter player, int step, bool save = true)
    {
        if (!IsTutorialActive || m_tutorialStep != step)
        {
            return false;
        }
        m_tutorialActive = false;
        if (save)
        {
            player.m_StatisticsTracker.Track(TRACKER_PREFIX + step, 1, true);
        }
        else if (!m_accumulatedSteps.Contains(step))
        {
            m_accumulatedSteps.Add(step);
        }
        return true;
    }

    public void SaveAccumulated(HumanCharacter player)
    {
        foreach (int step in m_accumulatedSteps)
        {
            player.m_StatisticsTracker.Track(TRACKER_PREFIX + step, 1, true);
        }
        m_accumulatedSteps.Clear();
    }

    /// <summary>
    /// Closes the shown step and forgets the unsaved ones, for example when a battle is left.
    /// </summary>
    public void EndAllUncompletedTutorials()
    {
        m_tutorialActive = false;
        m_tutorialStep = 0;
        m_accumulatedSteps.Clear();
    }

    private bool IsStepDone(HumanCharacter player, int step)
    {
        ulong value;
        return m_accumulatedSteps.Contains(step) || player.m_StatisticsTracker.GetStatistic(TRACKER_PREFIX + step, out value);
    }
}

/// <summary>
/// Numbers of the tutorial steps of the world map: each is the number that the code which follows
/// the step closes (Stage.cs refuses stage clicks while 6, 11 or 18 is shown).
/// </summary>
public static class TutorialStep
{
    public const int first_loot_stage = 1;
    public const int mixing_full_screen_desc = 2;
    public const int loottutorial_one_coins = 6;
    public const int lab_seek_instructions = 7;
    public const int fireworks_look_at_book = 8;
    public const int fireworks_take_book_to_stibitz = 9;
    public const int querfeldein_stibitz_speech_begin = 10;
    public const int second_loot_stage_treasure_desc = 11;
    public const int loottutorial_two_coins_pressed = 12;
    public const int select_purple_basic_spell = 13;
    public const int select_purple_upgrade = 14;
    public const int select_purple_upgrade_2 = 16;
    public const int loottutorial_chest_pressed = 18;
}
