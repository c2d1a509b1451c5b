/*
 * Displays the boost-up reward popup. ShowPopup sets the header and body, SetRewards picks one of
 * three layouts from the reward strings, and Enter opens the popup and starts a timed chain of
 * particle effects that Update plays one after another. Each reward string is a one-letter kind
 * followed by a number, and ParseReward reads the number for a given letter. Closing only clears
 * the flags and moves the object to x 2000.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BoostUpPopUpScript : InfrastructureComponentMonoBehaviour
{

    public TextSynchro headerText;
    public TextSynchro mainText;

    public GameObject m_HealthContainer;
    public Sprite m_HealthIcon;
    public TextSynchro m_HealthText;

    public GameObject m_EnergyContainer;
    public Sprite m_EnergyIcon;
    public TextSynchro m_EnergyText;

    public GameObject m_SpellContainer;
    public Sprite m_SpellIcon;
    public TextSynchro m_SpellText;

    public GameObject m_SoloContainer;
    public Sprite m_SoloIcon;
    public TextSynchro m_SoloText;

    public Animation m_Animation;

    /// <summary>
    /// Indexed in step with m_ParticleChainDelay, so the delay array must be at least as long as
    /// this one once playback starts.
    /// </summary>
    public ChainedParticleScript[] m_ParticleChains;
    public float[] m_ParticleChainDelay;
    private float currentDelay;

    public bool visible { get; set; }

    private bool m_isOpen = false;

    /// <summary>
    /// -1 means no chain is pending; otherwise it is the index of the next chain to play.
    /// </summary>
    private int particleIndex = -1;

    public bool IsOpen
    {
        get
        {
            return m_isOpen;
        }
    }

    public override void OnAwake()
    {
        if (RootStart.Instance != null)
        {
            transform.parent = RootStart.Instance.transform;
        }

        Leave();
    }

    void Update()
    {
        // Each delay counts from the previous chain's start, so delays {0.5, 1.0} play chain 0 at
        // 0.5 s and chain 1 at 1.5 s after Enter; the amount a frame overshoots is dropped, not
        // carried over.
        if (particleIndex >= 0)
        {
            currentDelay -= Time.deltaTime;
            if (currentDelay < 0)
            {
                m_ParticleChains[particleIndex].Play(); 
                particleIndex++;
                if (particleIndex >= m_ParticleChains.Length)
                {
                    particleIndex = -1;
                }
                else
                {
                    currentDelay = m_ParticleChainDelay[particleIndex];
                }
            }
        }
    }


    public void ShowPopup(string header, string main, List<string> rewardList)
    {
        headerText.Text = LocaHelper.Tr(String.Empty, header);
        mainText.Text = main;

        SetRewards(rewardList);

        Enter();
    }

    private void SetRewards(List<string> rewardList)
    {
        // Two or more rewards use the health plus energy layout; a single reward uses the spell
        // layout for an s entry and the solo layout otherwise.
        if (rewardList.Count > 1)
        {
            m_HealthContainer.SetActiveRecursively(true);
            m_EnergyContainer.SetActiveRecursively(true);
            m_SpellContainer.SetActiveRecursively(false);
            m_SoloContainer.SetActiveRecursively(false);

            m_HealthText.Text = ParseReward(rewardList, "h").ToString();
            m_EnergyText.Text = ParseReward(rewardList, "e").ToString();
        }
        else if (rewardList[0].StartsWith("s"))
        {
            headerText.Text = LocaHelper.Tr("desc_boostboard_boostup_popup_titel_spell", "**New Spell**");

            m_HealthContainer.SetActiveRecursively(false);
            m_EnergyContainer.SetActiveRecursively(false);
            m_SpellContainer.SetActiveRecursively(true);
            m_SoloContainer.SetActiveRecursively(false);


            // Spells are read as skills offset by 100, so the reward s2 shows the name of skill
            // 102.
            int spellID = ParseReward(rewardList, "s");
            SetSpellIcon(spellID);

            m_SpellText.Text = RootStart.Instance.m_GameLogic.GetSkill(100 + spellID).Name;
        }
        else
        {
            m_HealthContainer.SetActiveRecursively(false);
            m_EnergyContainer.SetActiveRecursively(false);
            m_SpellContainer.SetActiveRecursively(false);
            m_SoloContainer.SetActiveRecursively(true);

            int value = 0;

            // In the solo layout any single reward not starting with h is read as energy.
            if (rewardList[0].StartsWith("h"))
            {
                m_SoloIcon.ChangeTextureAtlasTexture("Gen_Icon_Life");
                value = ParseReward(rewardList, "h");
            }
            else
            {
                m_SoloIcon.ChangeTextureAtlasTexture("Gen_Icon_Energy");
                value = ParseReward(rewardList, "e");
            }

            m_SoloText.Text = value.ToString();
        }
    }

    private void SetSpellIcon(int id)
    {
        // IDs 0 to 5 each map to a spell icon; any other ID keeps the texture name empty.
        string iconStr = "empty";
        switch (id)
        {
            case 0:
                iconStr = "Gen_Icon_Spell_Raid";
                break;
            case 1:
                iconStr = "Gen_Icon_Spell_Greed";
                break;
            case 2:
                iconStr = "Gen_Icon_Spell_Lionheart";
                break;
            case 3:
                iconStr = "Gen_Icon_Spell_Trap";
                break;
            case 4:
                iconStr = "Gen_Icon_Spell_Midastouch";
                break;
            case 5:
                iconStr = "Gen_Icon_Spell_Blind";
                break;
        }
        m_SpellIcon.ChangeTextureAtlasTexture(iconStr);
    }

    private int ParseReward(List<string> rewardList, string ident)
    {
        foreach (string rewardStr in rewardList)
        {
            if (rewardStr.StartsWith(ident))
            {
                // Drops the one-letter prefix and converts the rest, so h25 yields 25; the first
                // matching entry wins, no match gives 0, and a non-numeric rest makes
                // Convert.ToInt32 throw.
                return Convert.ToInt32(rewardStr.Substring(1, rewardStr.Length - 1));
            }
        }

        return 0;
    }

    public void ButtonPressed(string param)
    {
        Leave();
    }

    internal void Enter()
    {
        m_isOpen = true;
        visible = true;

        transform.position = new Vector3(0, 0, -500f);
        // The particle sequence starts only if delays are configured; Update then advances it from
        // index 0.
        if (m_ParticleChainDelay.Length > 0)
        {
            particleIndex = 0;
            currentDelay = m_ParticleChainDelay[particleIndex];
        }
    }

    internal void Leave()
    {
        m_isOpen = false;
        visible = false;

        transform.position = new Vector3(2000f, 0, 0);
    }
}
