/*
 * Tracks one combatant's health, energy, coins, cast-blocking counter and a private pool of skills
 * during play. It is built either from raw numbers or from a Character, whose limits and skills it
 * copies. Energy always starts at half the maximum, and health starts full. Game logic changes the
 * values through internal setters. Health and energy are capped at their maxima, and damage and
 * drain stop at zero. Skills are stored as fresh copies from GenerateSkill, so cooldowns counted
 * here do not touch the character's own skill definitions.
 */
using System;
using System.Collections.Generic;

namespace Bellanor.WordWizards.GameLogic.GamePlay
{
    public class PlayerState
    {
        string m_strName;

        int m_Energy;
        int m_iMaxEnergy;
        int m_iHealth;
        int m_iMaxHealth;

        /// <summary>
        /// Number of turns during which casting is denied; it only grows through SetDenieToCast and
        /// only shrinks by one per DecreaseDenieToCast call.
        /// </summary>
        int m_iDenieToCast;

        int m_iCoins;

        Character m_Character;

        List<Skill> m_SkillPool = new List<Skill>();
        
        /// <summary>
        /// Integer division halves the starting energy, so an energy limit of 9 starts the player
        /// with 4.
        /// </summary>
        public PlayerState(int maxHealth, int energy, int coins)
        {
            m_iMaxHealth = maxHealth;
            m_iHealth = maxHealth;
            m_iMaxEnergy = energy;
            m_Energy = energy / 2;
            m_iCoins = coins;
        }

        public PlayerState(Character character)
        {
            m_Character = character;
            m_iMaxHealth = character.MaxHealth;
            m_iHealth = character.MaxHealth;
            m_iMaxEnergy = character.MaxEnergy;
            m_Energy = character.MaxEnergy / 2;
            Name = character.Name;
            // For a human character, every consumable item from its inventory is passed by item id
            // to AddConsumable on that same character.
            if (m_Character is HumanCharacter)
            {
            List<InventoryItem> availableConsumableItems = ((HumanCharacter)m_Character).m_Inventory.GetConsumableItems();
            foreach (InventoryItem consumable in availableConsumableItems)
            {
                ((HumanCharacter)m_Character).AddConsumable(consumable.m_ItemId);
            }
            }
            if (m_Character == null)
                return;
            // Each skill is added as a GenerateSkill copy, so its placeholders are filled in and
            // its actual cooldown starts at 0.
            if (m_Character.SkillPool != null)
            {
                foreach (Skill skill in m_Character.SkillPool)
                {
                    this.SkillPool.Add(skill.GenerateSkill());
                }
            }
        }

        public int Energy { get { return m_Energy; } }
        public int Health { get { return m_iHealth; } }

        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        public int MaxEnergy { get { return m_iMaxEnergy; } }
        public int MaxHealth { get { return m_iMaxHealth; } }

        public int DenieToCast { get { return m_iDenieToCast; } }

        internal int Coins { get { return m_iCoins; } }

        public Character Character { get { return m_Character; } }
        public List<Skill> SkillPool { get { return m_SkillPool; } }

        /// <summary>
        /// Returns a skill with the given id or null if non is present.
        /// </summary>
        /// <param name="id">the id of the skill</param>
        /// <returns>The skill with the given id or null.</returns>
        public Skill GetSkill(int id)
        {           
            // Linear scan that returns the first skill whose Index matches, so only the earlier of
            // two skills sharing an index can be found.
            for (int i = 0; i < m_SkillPool.Count; i++)
            {
                if (m_SkillPool[i].Index == id)
                {
                    return m_SkillPool[i];
                }
            }

            return null;
        }
        
        internal void AddCoins(int value)
        {
            m_iCoins += value;
        }

        internal void IncreaseMaxHealth(int value)
        {
            m_iMaxHealth += value;
        }

        /// <summary>
        /// Appends copies of the new character's skills after any already in the pool and takes its
        /// name, but leaves health, energy and coins as they are.
        /// </summary>
        internal void SetCharacter(Character character)
        {
            m_Character = character;
            Name = character.Name;

            foreach (Skill skill in m_Character.SkillPool)
            {
                this.SkillPool.Add(skill.GenerateSkill());
            }

        }


        public bool HasSkill(SkillEffectEnum searchSkill)
        {
            return false;
        }

        /// <summary>
        /// Keeps the longer of the current and requested block: with 2 turns left, a request for 1
        /// changes nothing and a request for 4 sets 4.
        /// </summary>
        public void SetDenieToCast(int NumberOfTurns)
        {
            if (NumberOfTurns > m_iDenieToCast)
            {
                m_iDenieToCast = NumberOfTurns;
            }
        }

        public void DecreaseDenieToCast()
        {
            if (m_iDenieToCast > 0)
            {
                m_iDenieToCast--;
            }
        }

        /// <summary>
        /// Values above the maximum are cut to it, while no lower bound is applied here.
        /// </summary>
        internal void SetEnergy(int energy)
        {
            if (m_Energy != energy)
            {
                m_Energy = energy;
                if (m_Energy > m_iMaxEnergy)
                    m_Energy = m_iMaxEnergy;
            }
        }

        /// <summary>
        /// Only the upper bound is enforced here; DealDamage supplies the floor at zero.
        /// </summary>
        internal void SetHealth(int health)
        {
            if (m_iHealth != health)
            {
                int val = health;
                if (health > m_iMaxHealth)
                    val = m_iMaxHealth;
                m_iHealth = val;
            }
        }

        /// <summary>
        /// Health never goes below zero: 5 health taking 8 damage ends at 0.
        /// </summary>
        internal void DealDamage(int Damage)
        {
            int newHealth = m_iHealth - Damage;

            if (newHealth < 0)
                newHealth = 0;

            SetHealth(newHealth);
        }

        /// <summary>
        /// Energy is floored at 0 before SetEnergy applies the upper cap.
        /// </summary>
        internal void DrainEnergy(int drain)
        {
            m_Energy -= drain;
            if (m_Energy < 0)
                m_Energy = 0;
            SetEnergy(m_Energy);
        }
    }
}
