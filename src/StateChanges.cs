/*
 * Plain data carriers: the first four wrap a new word-effect step, turn step, spell-effect step or
 * turn owner, and the last two are EventArgs for character stat and energy changes. Constructors
 * are internal, so only this assembly creates them, while fields and properties stay publicly
 * writable.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class WordEffectStepChanged
{
	public WordEffectStep step;
	public int m_coins;
	public int m_damage;
	public int m_energy;

	internal WordEffectStepChanged( WordEffectStep wes, int dmg, int energy, int coins)
	{
		step = wes;

		m_damage = dmg;
		m_energy = energy;
		m_coins = coins;
	}
}

public class TurnStepChanged
{
	public TurnStep step;
	public List<float> m_damage;
	public List<float> m_energy;
	public List<int> m_damagePosition;
	public List<int> m_energyPosition;
	public int m_wordLength;

	/// <summary>
	/// The damage, energy and position lists default to null, so readers must expect null when a
	/// step carries no values; word length defaults to 1.
	/// </summary>
	internal TurnStepChanged(TurnStep ts, List<float> dmg = null, List<float> energy = null, List<int> dmgPositionList = null, List<int> energyPositionList = null, int wordLength = 1)
	{
		m_damage = dmg;
		m_energy = energy;
		m_damagePosition = dmgPositionList;
		m_energyPosition = energyPositionList;
		step = ts;
		m_wordLength = wordLength;
	}
}

public class SpellEffectStepChanged
{
	public SpellEffectStep step;

	internal SpellEffectStepChanged( SpellEffectStep ses )
	{
		step = ses;
	}
}

public class TurnOwnerChanged
{
	public TurnOwner owner;

	internal TurnOwnerChanged( TurnOwner to)
	{
		owner = to;
	}
}

//
// Event class for when the stats of a character get changed!
//
public class CharacterStatsChangedEventArgs : EventArgs
{
	internal CharacterStatsChangedEventArgs(int health, int energy, int coins)
	{
		this.Health = health;
		this.Energy = energy;
		this.Coins = coins;
	}

	public int Health { get; set; }
	public int Energy { get; set; }
	public int Coins { get; set; }
}

//
// Event class for when the energy of a character changes
//
public class CharacterEnergyChangedEventArgs : EventArgs
{
	/// <summary>
	/// Keeps both values so a handler can derive the change, e.g. new 7 and old 10 mean a drop of
	/// 3.
	/// </summary>
	internal CharacterEnergyChangedEventArgs(int newenergy, int oldenergy)
	{
		this.NewEnergy = newenergy;
		this.OldEnergy = oldenergy;
	}

	public int NewEnergy { get; set; }
	public int OldEnergy { get; set; }
}
