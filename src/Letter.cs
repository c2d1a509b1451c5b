/*
 * Models one letter tile with its character, base damage and energy, extra magic values, quality
 * and highlight state. Changes raise LetterChanged, naming the property that changed, so views can
 * refresh. The Play…Animation methods raise LetterExchanged with a skill effect for listeners to
 * animate. A blocked highlight state freezes the highlight until BlockedHighlightState is cleared.
 */
using UnityEngine;

public class Letter
{


    char character;
    int damage;
    int energy;
    int magicDamage;
    int magicEnergy;
    int m_iQuality;

    bool blockedHighlightState;

    /// <summary>
    /// New letters start highlighted as Active, and quality starts at 1 in the parameterless
    /// constructor.
    /// </summary>
    HighlightState m_HighlightState = HighlightState.Active;

    public event LetterChangedHandler LetterChanged;
    public event LetterExchangedHandler LetterExchanged;

    internal Letter()
    {
        this.character = ' ';
        this.energy = 0;
        this.damage = 0;
        magicDamage = 0;
        magicEnergy = 0;
        m_iQuality = 1;
        blockedHighlightState = false;
    }

    /// <summary>
    /// Copies every value, but the new object's events start with no subscribers, so listeners of
    /// the source letter do not hear about changes to the copy.
    /// </summary>
    internal Letter(Letter l)
    {
        this.character = l.Character;
        this.energy = l.Energy;
        this.damage = l.Damage;
        this.magicDamage = l.magicDamage;
        this.magicEnergy = l.magicEnergy;
        m_iQuality = l.Quality;
        m_HighlightState = l.m_HighlightState;
        blockedHighlightState = l.blockedHighlightState;
    }

    public int Damage
    {
        get { return damage; }
    }

    public int Energy
    {
        get { return energy; }
    }

    public int MagicDamage
    {
        get { return magicDamage; }
    }

    public int MagicEnergy
    {
        get { return magicEnergy; }
    }

    public char Character
    {
        get { return character; }
    }

    public HighlightState HighlightState
    {
        get { return m_HighlightState; }
    }

    public bool BlockedHighlightState { get { return blockedHighlightState; } set { blockedHighlightState = value; } }

    public int Quality
    {
        get { return m_iQuality; }
    }

	/// <summary>
	/// Adds only the base values, for example damage 2 and energy 3 give 5. Magic damage and magic
	/// energy are not counted.
	/// </summary>
	internal int LetterValue{ get { return damage + energy; }}

    internal void SetCharacter(char character)
    {
        if (this.character != character)
        {
            this.character = character;
            OnLetterChanged(LetterProperty.Character);
        }
    }

    /// <summary>
    /// One call can raise up to two events: Quality through SetQuality when the quality differs,
    /// and Attributes only when damage or energy actually changed.
    /// </summary>
    public void SetLetterAttributes(int damage, int energy, int quality)
    {
        int oldEnergy = this.energy;
        int oldDamage = this.damage;

        this.energy = energy;
        this.damage = damage;
        SetQuality(quality);
        if (oldEnergy != energy || oldDamage != damage)
        {
            OnLetterChanged(LetterProperty.Attributes);
        }
    }

    /// <summary>
    /// Unlike SetLetterAttributes, this raises Attributes on every call, even when both values are
    /// unchanged.
    /// </summary>
    public void SetMagicAttributes(int dmg, int energy)
    {
        magicDamage = dmg;
        magicEnergy = energy;
        OnLetterChanged(LetterProperty.Attributes);
    }

    public void ResetMagicAttributes()
    {
        magicDamage = 0;
        magicEnergy = 0;
        OnLetterChanged(LetterProperty.Attributes);
    }

    public bool HasMagicPower()
    {
        return magicDamage > 0 || magicEnergy > 0;
    }


    /// <summary>
    /// Sets the character, then the base values and quality, then zeroes the magic values, raising
    /// an event for each step that reports a change.
    /// </summary>
    internal void Reinitialize(char character, int damage, int energy, int quality)
    {
        SetCharacter(character);
        SetLetterAttributes(damage, energy, quality);
        ResetMagicAttributes();
    }

    /// <summary>
    /// These three methods only raise LetterExchanged with their skill effect; they change no
    /// letter state.
    /// </summary>
    public void PlayExchangeAnimation()
    {
        OnLetterExchangeEvent(SkillEffectEnum.ExchangeLetters);
    }

    public void PlayLionheartAnimation()
    {
        OnLetterExchangeEvent(SkillEffectEnum.Lionheart);
    }

    public void PlayParalyzeAnimation()
    {
        OnLetterExchangeEvent(SkillEffectEnum.Paralyze);
    }

    /// <summary>
    /// While the state is blocked the request is ignored with no event. Otherwise Highlight is
    /// raised even if the state did not change.
    /// </summary>
    internal void SetHighlightState(HighlightState state)
    {
        if(blockedHighlightState)
            return;
        m_HighlightState = state;
        OnLetterChanged(LetterProperty.HighlightState);
    }

    /// <summary>
    /// Toggles between Active and GrayedOut; any other current state is reset to Active.
    /// </summary>
    public void SelectLetterForExchange()
    {
        if (this.HighlightState == HighlightState.Active)
            SetHighlightState(HighlightState.GrayedOut);
        else        
            SetHighlightState(HighlightState.Active);
    }

    internal void SetQuality(int quality)
    {
        if (m_iQuality != quality)
        {
            m_iQuality = quality;
            OnLetterChanged(LetterProperty.Quality);
        }
    }

    private void OnLetterExchangeEvent(SkillEffectEnum skillEffect)
    {
        if (LetterExchanged != null)
            LetterExchanged(this, new LetterExchangeEventArgs(skillEffect));
    }

    private void OnLetterChanged(LetterProperty property)
    {
        if (LetterChanged != null)
            LetterChanged(this, new LetterChangedEventArgs(property));
    }

    /// <summary>
    /// Shows the character, a space, one '*' per damage point and one '~' per energy point, so 'A'
    /// with damage 2 and energy 1 gives "A **~".
    /// </summary>
    public override string ToString()
    {
        string result = this.Character + " ";

        for (int i = 0; i < this.Damage; i++)
            result += "*";
        for (int i = 0; i < this.Energy; i++)
            result += "~";

        return result;
    }
}
