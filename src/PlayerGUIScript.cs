/*
 * Shows a character's health, energy and coin totals next to a pending change for each, then
 * counts that change into the character one unit at a time. Index 0, 1 and 2 mean health, energy
 * and coins in every array here, and m_GUI_FX holds two effect objects per stat.
 * OnCharacterStatsChanged feeds SetStat, which adds up the change, shows the label, and starts
 * particles and a sound. The character is changed only after StartStatAnimations, when Update
 * ticks each visible label down. SetCharacter must be called before Update takes its first step.
 */
using UnityEngine;

public class PlayerGUIScript : MonoBehaviour
{
    [SerializeField]
    private TextSynchro[] m_playerStats;
    [SerializeField]
    public TextSynchro[] m_playerStatsDelta;

    public GameObject[] m_GUI_FX;
    [SerializeField]
    private float[] m_updateIntervall;
    private float[] m_currentUpdateIntervall;
    /// <summary>
    /// Pending change per stat, summed by SetStat and stepped toward zero by Update. A positive
    /// value is shown with a minus sign and taken off the character; a negative value is shown with
    /// a plus sign and added.
    /// </summary>
    private int[] m_currentDeltaStats;
    private Character m_character;
    /// <summary>
    /// True from StartStatAnimations until an Update pass finds no visible delta label.
    /// </summary>
    private bool m_animating;
    [SerializeField]
    private bool isLeftCharacter = true;

	/// <summary>
	/// The timer arrays are sized from m_playerStats and the delta arrays from m_playerStatsDelta,
	/// so both serialized arrays need the same length for the shared index to hold.
	/// </summary>
	public void Start () {
        m_updateIntervall = new float[m_playerStats.Length];
        m_currentUpdateIntervall = new float[m_playerStats.Length];
        for (int i = 0; i < m_updateIntervall.Length; i++)
        {
            m_updateIntervall[i] = 0.0f;
            m_currentUpdateIntervall[i] = 0.0f;
        };
	}

    /// <summary>
    /// A label becomes visible only once SetStat gives it a non-zero pending change.
    /// </summary>
    public void Awake()
    {
        m_currentDeltaStats = new int[m_playerStatsDelta.Length];
        foreach (TextSynchro tSync in m_playerStatsDelta) 
        {
            tSync.gameObject.SetActiveRecursively(false);
        }
    }

    public void SetCharacter(Character c)
    {
        m_character = c;
    }

    /// <summary>
    /// Zero fields are skipped, so an event that changes only energy touches only index 1.
    /// </summary>
    public void OnCharacterStatsChanged(object sender, CharacterStatsChangedEventArgs args)
    {
        if (args.Health != 0)
        {
            SetStat(0, args.Health);
        }
        if(args.Energy != 0)
        {
            SetStat(1, args.Energy);
        }
        if (args.Coins != 0)
        {
            SetStat(2, args.Coins);
        }
    }

    /// <summary>
    /// Picks entry index*2 for a non-positive value and index*2+1 for a positive one. For energy, a
    /// value of 5 selects entry 3 and -2 selects entry 2. Emission stays on until Update stops both
    /// entries when that stat reaches zero.
    /// </summary>
    internal void PlayFX(int index,int value = 1)
    {
        int i = index * 2;
        if (value > 0) {
            i++;
        }
        Component[] fx = m_GUI_FX[i].GetComponentsInChildren(typeof(ParticleEmitter));
        foreach(ParticleEmitter pemitter in fx) {
            pemitter.emit = true;
        }
    }

    /// <summary>
    /// Same entry choice as PlayFX, but emits one burst instead of switching continuous emission
    /// on.
    /// </summary>
    internal void PlayFXOneShot(int index, int value = 1)
    {
        int i = index * 2;
        if (value > 0)
        {
            i++;
        }
        Component[] fx = m_GUI_FX[i].GetComponentsInChildren(typeof(ParticleEmitter));
        foreach (ParticleEmitter pemitter in fx)
        {
            pemitter.Emit();
        }
    }

    /// <summary>
    /// Calls add up: -3 then +5 leaves a pending 2, shown as "-2". The effect follows the sign of
    /// this call's value, not of the total.
    /// </summary>
    public void SetStat(int index, int value)
    {
        Debug.Log("Set Stat " + index + " for " + value);
        m_currentDeltaStats[index] += value;
        if (m_currentDeltaStats[index] > 0)
        {
            m_playerStatsDelta[index].Text = "-";
        }
        else
        {
            m_playerStatsDelta[index].Text = "+";
        }
        m_playerStatsDelta[index].Text += Mathf.Abs(m_currentDeltaStats[index]).ToString();
        // Changes that cancel out leave nothing to count down, so the label hides.
        m_playerStatsDelta[index].gameObject.SetActiveRecursively(m_currentDeltaStats[index] != 0);

        PlayFX(index, value);

        PlaySoundFX(index);
    }

    private void PlaySoundFX(int index)
    {
        switch (index) 
        {
            case 0:
                SoundManager.Instance.PlaySound(Resources.Load("SFX/sfx_deal_damage") as AudioClip);
                break;
            case 1:
                SoundManager.Instance.PlaySound(Resources.Load("SFX/sfx_collect_energy") as AudioClip);
                break;
            case 2:
                SoundManager.Instance.PlaySound(Resources.Load("SFX/sfx_collect_coins") as AudioClip);
                break;
        }
    }

    public void StartStatAnimations() 
    {
        CalculateUpdatIntervall();
        m_animating = true;
    }

    /// <summary>
    /// Spreads each countdown over 0.75 seconds. A pending 3 steps every 0.25 s and a pending -10
    /// every 0.075 s. A zero change gives an infinite interval, which is never used because that
    /// label is hidden.
    /// </summary>
    private void CalculateUpdatIntervall()
    {
        for (int i = 0; i < m_updateIntervall.Length; i++)
        {
            m_updateIntervall[i] = 0.75f / Mathf.Abs(m_currentDeltaStats[i]);
            m_currentUpdateIntervall[i] = m_updateIntervall[i];
        }
    }

    public bool IsAnimating()
    {
        return m_animating;
    }

    /// <summary>
    /// Advances each stat at most one unit per frame, however short its interval. Because
    /// m_animating is cleared first and set again by any visible label, it turns false on the first
    /// pass with nothing left.
    /// </summary>
    public void Update()
    {
        if (!m_animating)
            return;

        m_animating = false;

        for (int i = 0; i < m_playerStatsDelta.Length; i++) 
        {
            if (m_playerStatsDelta[i].gameObject.active)
            {
                m_animating = true;
                m_currentUpdateIntervall[i] -= Time.deltaTime;
                // The timer restarts from the full interval; any overshoot is dropped.
                if (m_currentUpdateIntervall[i] <= 0.0f)
                {
                    m_currentUpdateIntervall[i] = m_updateIntervall[i];
                    var changeValue = 0;
                    if (m_currentDeltaStats[i] > 0)
                    {
                        m_playerStatsDelta[i].Text = "-";
                        changeValue = -1;
                    }
                    else 
                    {
                        m_playerStatsDelta[i].Text = "+";
                        changeValue = 1;
                    }
                    m_currentDeltaStats[i] += changeValue;
                    m_playerStatsDelta[i].Text += Mathf.Abs(m_currentDeltaStats[i]).ToString();

                    if (i == 0)
                    {
                        InfrastructureComponentContainer.Get<CharacterDialogueMgr>().PlayCharacterAnimationIfPossible(isLeftCharacter);
                    }
                    // Once the change is used up, the label hides and both effect entries stop,
                    // whichever one SetStat started.
                    if (m_currentDeltaStats[i] == 0)
                    {
                        m_playerStatsDelta[i].gameObject.SetActiveRecursively(false);
                        Component[] fx = m_GUI_FX[i * 2].GetComponentsInChildren(typeof(ParticleEmitter));
                        foreach (ParticleEmitter pemitter in fx)
                        {
                            pemitter.emit = false;
                        }
                        fx = m_GUI_FX[i * 2 + 1].GetComponentsInChildren(typeof(ParticleEmitter));
                        foreach (ParticleEmitter pemitter in fx)
                        {
                            pemitter.emit = false;
                        }
                    }
                    else 
                    {
                        m_animating = true;
                    }
                    // Each step passes -1 or +1 to the character and redraws the total. The coins
                    // row needs m_character to be a HumanCharacter, or the cast throws.
                    switch (i) 
                    {
                        case 0:
                            m_character.SetCurrentHealthWithoutAnimation(changeValue);
                            m_playerStats[i].Text = m_character.CurrentHealth.ToString() + "/" + m_character.MaxHealth;
                            break;
                        case 1:
                            m_character.SetCurrentEnergyWithoutAnimation(changeValue);
                            m_playerStats[i].Text = m_character.CurrentEnergy.ToString() + "/" + m_character.MaxEnergy;
                            break;
                        case 2:
                            ((HumanCharacter)m_character).SetCurrentGoldWithoutAnimation(changeValue);
                            m_playerStats[i].Text = ((HumanCharacter)m_character).Coins.ToString();
                            break;

                    }
                }
            }
        }
    }
}
