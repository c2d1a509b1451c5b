/*
 * Fills the world map's hero details panel from the selected profile's HumanCharacter: its name
 * and stats, star progress toward the next level, boost board progress with the next reward, and a
 * locked or normal state for each of six spell slots. It registers itself with WorldMapControl on
 * Awake. ShowSpellPopUp schedules a spell popup that Update shows after 0.3 seconds unless
 * HideSpellPopUp cancels it first. Enter also moves the tutorial on, depending on which steps or
 * statistics the player has reached.
 */
using System;
using UnityEngine;

public class HeroDetails : ComponentElement
{
    [SerializeField]
    TextSynchro m_HeroName;
    [SerializeField]
    TextSynchro m_ExperienceLevel;
    [SerializeField]
    TextSynchro m_Stars;
    [SerializeField]
    TextSynchro m_StarsNeededForLeveUp;
    [SerializeField]
    TextSynchro m_MoreToNextText;
    [SerializeField]
    TextSynchro m_Health;
    [SerializeField]
    TextSynchro m_Energy;
    [SerializeField]
    TextSynchro m_Cash;
    [SerializeField]
    TextSynchro m_BoostBoardValue;
    [SerializeField]
    TextSynchro m_NextBoostBoardValue;
    [SerializeField]
    TextSynchro m_BoostBoardBonus;
    [SerializeField]
    Sprite m_iconBonusSprite;

    [SerializeField]
    StateManager[] spellManager;

    private int m_spellPopUpID = -1;
    private float m_maxPopUpDelay = 0.3f;
    private float m_popUpDelay = 0.0f;

    /// <summary>
    /// Receives the out values of the statistics lookups; only the true or false results of those
    /// lookups are used.
    /// </summary>
    private ulong m_trackerValue;

    public override void Awake()
    {
        base.Awake();
        // Registered under its type name, so WorldMapControl can look it up as HeroDetails.
        DIContainer.GetGameComponentService().Get<WorldMapControl>().AddComponentElement<HeroDetails>(this.GetType().ToString(), this);

        transform.parent = RootStart.Instance.m_LoadedWorldRoot;
    }

    void ChangeTexture(GameObject goObject, string Spellname)
    {
        TextSynchro temp = goObject.GetComponent<TextSynchro>();
        temp.Text = Spellname;
    }

    /// <summary>
    /// Shows or updates the Heroinformation on the Screen
    /// </summary>
    /// <returns>Returns true if the information were shown successfully and false if not</returns>
    public bool FillInInfos()
    {
        HumanCharacter player = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile);
        if (player == null)
        {
            Debug.LogWarning("Player was not found in the PlayerList!");
            return false;
        }
    #region Fill in HeroDetails
        this.m_HeroName.Text = player.Name;
        this.m_Health.Text = player.MaxHealth.ToString();
        this.m_Energy.Text = player.MaxEnergy.ToString();
        this.m_Cash.Text = player.Coins.ToString();

        this.m_Stars.Text = player.Stars.ToString();

        // 150 stars is treated as the cap; below it the panel shows the stars still needed, so 30
        // stars with 45 needed for the next level shows 15.
        if(player.Stars < 150)
        {
            m_StarsNeededForLeveUp.gameObject.SetActiveRecursively(true);
            m_StarsNeededForLeveUp.Text = LvlUpData.m_Instance.GetNeededStarsForLevel(player.CharacterLevel + 1) - player.Stars + "";
            m_MoreToNextText.Text = LocaHelper.Tr("text_moretonextlevel", "More to next Level");
        }
        else
        {
            m_StarsNeededForLeveUp.gameObject.SetActiveRecursively(false);
            m_MoreToNextText.Text = LocaHelper.Tr("max_level", "Max Level Reached");
        }

        this.m_ExperienceLevel.Text = player.CharacterLevel.ToString();

        this.m_BoostBoardValue.Text = player.BoostPower.ToString();
        // Shows the boost power needed for the next step, computed from the current boost power.
        this.m_NextBoostBoardValue.Text = LvlUpData.m_Instance.GetNeedBoostPowerToLevelUp(player.BoostPower).ToString();

        // Only the first reward string of that step is shown; BoostBoard turns it into an icon
        // name and a display text.
        string[] rewards = LvlUpData.m_Instance.GetBBRewards(player.BoostPower, LvlUpData.m_Instance.GetNeedBoostPowerToLevelUp(player.BoostPower));
        string icon, hr;
        BoostBoard.GetBoostBoardIconAndRewardStrings(rewards[0], out icon, out hr);
        m_BoostBoardBonus.Text = hr; //hp //energy

        m_iconBonusSprite.ChangeTextureAtlasTexture(icon);



    #endregion

    #region Skills/Spells
        // Slot i is Normal only when the skill pool holds more than i + 1 entries, so a pool of 3
        // unlocks slots 0 and 1.
        for (int i = 0; i < 6; ++i)  
        {
            if (player.SkillPool.Count > i + 1)
            {
                spellManager[i].ChangeState("CancelButtonStates", "Normal");
            }
            else
            {
                spellManager[i].ChangeState("CancelButtonStates", "Locked");
            }
        }
    #endregion

        return true;
    }



    /// <summary>
    /// True when the selected player's boost power reaches the skill's required boost power.
    /// </summary>
    private bool SkillActiveDeactive(int SkillID)
    {
        if (DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).BoostPower >= RootStart.Instance.m_GameLogic.GetSkill(SkillID).BoostPower)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each call resets the delay, so switching to another spell restarts the 0.3 second wait; a
    /// non-numeric param makes Int32.Parse throw.
    /// </summary>
    public void ShowSpellPopUp(string param)
    {
        m_popUpDelay = m_maxPopUpDelay;
        m_spellPopUpID = Int32.Parse(param);
    }

    public void HideSpellPopUp(string param)
    {
        // Clearing the ID also cancels a popup still waiting in Update.
        m_spellPopUpID = -1;
        RootStart.Instance.HideSpellPopUp();
    }

    public void ActivateMenue()
    {
        gameObject.SetActiveRecursively(true);
    }

    public void Enter()
    {
        HumanCharacter player = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile);
        // During the tutorial the first step check that succeeds decides the next step, and only
        // one branch runs per Enter.
        if (TutorialManager.IsTutorialActive)
        {
            if (InfrastructureComponentContainer.Get<TutorialManager>().CheckToSetTutorialStepDone(player, TutorialStep.lab_seek_instructions, false))
            {
                InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(player, TutorialStep.fireworks_look_at_book);
            }
            else if (InfrastructureComponentContainer.Get<TutorialManager>().CheckToSetTutorialStepDone(player, TutorialStep.loottutorial_two_coins_pressed, false))
            {
                InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(player, TutorialStep.select_purple_basic_spell);
            }

        }
        else
        {
            //if button tipp tutorial was activateted and boost board screen was not opend yet, set back to BoostBoardTipp
            if (player.m_StatisticsTracker.GetStatistic("tutorial_go_to_boostboard", out m_trackerValue) &&
                !player.m_StatisticsTracker.GetStatistic("tutorial_boostboard_opened", out m_trackerValue))
            {
                InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(player, TutorialStep.loottutorial_two_coins_pressed);
            }
        }
        // Opening sets the local position, while Leave sets the world position to zero.
        transform.localPosition = new Vector3(0f, 0f, -500f);
    }

    public void Leave()
    {
        transform.position = Vector3.zero;
    }


    void OnGUI()
    {
        // Cheat button, drawn only on the world map with cheats enabled: it grants spells 100 to
        // 105, saves the character and refreshes the panel.
        if (RootStart.Instance.CurrentGameState == GameStateEnum.WorldMap && RootStart.Instance.m_CheatsEnabled)
        {
            if (GUI.Button(new Rect(30, 330, 100, 50), "UnlockSpells"))
            {
                for (int i = 0; i < 6; i++)
                {
                    DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).AddSpell(i + 100);
                }
                DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).SaveCurrentSelectedCharacter();
                FillInInfos();
            }
        }
    }

    public void Update()
    {
        // Only IDs above zero count as pending; -1 marks none.
        if (m_spellPopUpID > 0)
        {
            m_popUpDelay -= Time.deltaTime;
            if (m_popUpDelay < 0)
            {
                RootStart.Instance.ShowSpellPopUp(m_spellPopUpID);
                m_spellPopUpID = -1;
            }

        }
    }

}
