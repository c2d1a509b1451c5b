/*
 * Contract for a character: a settable name, creation from a name and start values, maximum and
 * current health and energy, skill and letter pools with lookup by id and adding a letter, a
 * callback taking health, energy and gold, and adding coins.
 */
using System.Collections.Generic;

public interface ICharacter
{
    string Name { get; set; }

    void CreateCharacter(string name);

    void SetStartValues();

    Skill GetSkill(int id);

    #region ATTRIBUTES
    int MaxHealth { get; set; }

    int MaxEnergy { get; set; }

    int CurrentHealth { get; set; }

    int CurrentEnergy { get; set; }
    #endregion

    #region SKILLS
    List<Skill> SkillPool { get; set; }
    #endregion

    #region LETTERS

    List<Letter> LetterPool { get; set; }
    void AddLetterToPool ( Letter letter );
    #endregion

    #region Callback
    void OnPlayerStateChanged ( int health , int energy , int gold );
    #endregion

    #region INVENTORY
    /// <summary>
    /// Returns a bool, so callers get an outcome for each coin addition.
    /// </summary>
    bool AddCoins ( int value );

    #endregion
}
