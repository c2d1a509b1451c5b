/*
 * Abstract base for battle participants, holding health, energy, a letter pool seeded with seven
 * letters, and a skill pool. The public CurrentHealth and CurrentEnergy setters store nothing;
 * they raise PlayerStateChanged with the change so that other code can apply it. The
 * SetCurrent…WithoutAnimation methods change the stored values directly, clamp them, and raise the
 * energy or death events. Setting MaxHealth refills health, and setting MaxEnergy starts energy at
 * half.
 */
using System.Collections.Generic;
using Bellanor.WordWizards.GameLogic.Collections;
using System;

public abstract class Character : ICharacter
{
    #region Constructor

    /// <summary>
    /// Constructor of class Character
    /// </summary>
    public Character()
    {
        LetterPool = new LetterCollection();
        SkillPool = new List<Skill>();

        //generate the initial letterPool
        for (int i = 0; i < 7; i++)
        {
            LetterPool.Add(LetterHelper.GetLetter());
        }
    }

    #endregion
    protected int m_maxHealth;
    protected int m_maxEnergy;
    protected int m_currentHealth;
    protected int m_currentEnergy;

    public List<Skill> SkillPool { get; set; }

    public List<Letter> LetterPool { get; set; }

    #region public methods
    /// <summary>
    /// Linear search by skill Index that returns the first match, or null when no skill has that
    /// id.
    /// </summary>
    public Skill GetSkill(int id)
    {
        for (int i = 0; i < SkillPool.Count; i++)
        {
            if (SkillPool[i].Index == id)
            {
                return SkillPool[i];
            }
        }
        return null;
    }

    public int MaxHealth
    {
        get
        {
            return m_maxHealth;
        }
        set
        {
            m_maxHealth = value;
            // Setting the maximum also refills current health to that value.
            m_currentHealth = value;
        }
    }

    public int MaxEnergy
    {
        get
        {
            return m_maxEnergy;
        }
        set
        {
            m_maxEnergy = value;
            // Current energy starts at half the maximum, rounded down, so 15 gives 7.
            m_currentEnergy = value / 2;
        }
    }

    public int CurrentHealth
    {
        get
        {
            return m_currentHealth;
        }
        set
        {
            // Reports the old value minus the new one: lowering health from 20 to 15 raises
            // PlayerStateChanged with health 5. The stored value is left untouched.
            this.OnPlayerStateChanged(m_currentHealth - value, 0, 0);

            //actual change is done by the BattleLogic Class
        }
    }
    /// <summary>
    /// This will set the current health without firing an event. This is needed for the health rank up animation
    /// </summary>
    /// <param name="value"></param>
    public void SetCurrentHealthWithoutAnimation(int value)
    {
        // value is a change, not an absolute amount. Returning early when already at 0 with a
        // non-positive change keeps OnPlayerDied from firing again.
        if (m_currentHealth <= 0 && value <= 0)
        {
            return;
        }
        // The result is clamped to 0..max, and reaching exactly 0 raises PlayerDiedChanged.
        // Example: 5 of 20 with -8 ends at 0 and fires it.
        m_currentHealth += value;
        if (m_currentHealth > m_maxHealth)
        {
            m_currentHealth = m_maxHealth;
        }

        if (m_currentHealth < 0)
        {
            m_currentHealth = 0;
        }
        if (m_currentHealth == 0)
        {
            OnPlayerDied();
        }
    }

    public int CurrentEnergy
    {
        get
        {
            return m_currentEnergy;
        }
        // Like CurrentHealth, this raises PlayerStateChanged with old minus new energy and leaves
        // the stored value unchanged.
        set
        {
            //actual change is done by the BattleLogic Class
            this.OnPlayerStateChanged(0, m_currentEnergy - value, 0);
        }
    }

    /// <summary>
    /// This will set the current energy without an animation
    /// </summary>
    /// <param name="value"></param>
    public void SetCurrentEnergyWithoutAnimation(int value)
    {
        // Adds value as a change and clamps to 0..max. It always raises PlayerEnergyChanged with
        // the new and old values, even when clamping leaves energy where it was.
        int oldenergy = m_currentEnergy;

        m_currentEnergy += value;

        if (m_currentEnergy > m_maxEnergy)
        {
            m_currentEnergy = m_maxEnergy;
        }
        if (m_currentEnergy < 0)
        {
            m_currentEnergy = 0;
        }

        this.OnPlayerEnergyChanged(m_currentEnergy, oldenergy);
    }

    public string Name { get; set; }

    public void AddLetterToPool(Letter letter)
    {
        LetterPool.Add(letter);
        // Listeners receive zero deltas here, so the event only marks that something changed.
        this.OnPlayerStateChanged(0, 0, 0);
    }

    /// <summary>
    /// Gives the same values as the MaxHealth and MaxEnergy setters: full health and half energy,
    /// rounded down.
    /// </summary>
    public void SetStartValues()
    {
        m_currentHealth = m_maxHealth;
        m_currentEnergy = m_maxEnergy / 2;
    }

    #region player state handling
    public event CharacterStatsChangedHandler PlayerStateChanged;
    public event CharacterEnergyChangedHandler PlayerEnergyChanged;

    public event PlayerDied PlayerDiedChanged;

    /// <summary>
    /// Each raiser checks for subscribers first, so raising with none attached does nothing.
    /// </summary>
    public void OnPlayerStateChanged(int health, int energy, int coins)
    {
        if (PlayerStateChanged != null)
        {
            PlayerStateChanged.Invoke(this, new CharacterStatsChangedEventArgs(health, energy, coins));
        }
    }
    public void OnPlayerEnergyChanged(int newenergy, int oldenergy)
    {
        if (PlayerEnergyChanged != null)
        {
            PlayerEnergyChanged.Invoke(this, new CharacterEnergyChangedEventArgs(newenergy, oldenergy));
        }
    }

    public void OnPlayerDied()
    {
        if (PlayerDiedChanged != null)
        {
            PlayerDiedChanged.Invoke(this, new EventArgs());
        }
    }
    #endregion
    #endregion
    /// <summary>
    /// Goes through the setters, so the defaults give 20 health and 7 of 15 energy.
    /// </summary>
    public virtual void CreateCharacter(string name)
    {
        this.Name = name;
        MaxHealth = 20;
        MaxEnergy = 15;
    }
    public abstract bool AddCoins(int value);
}
