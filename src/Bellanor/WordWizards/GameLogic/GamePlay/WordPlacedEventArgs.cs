/*
 * Carries the result of a word placement to event listeners: whether it was valid and the damage,
 * shield and energy it produced. All values are fixed at construction and exposed read-only, and
 * both constructors are internal.
 */
using System;

using Bellanor.WordWizards.GameLogic.Collections;

namespace Bellanor.WordWizards.GameLogic.GamePlay
{
    public class WordPlacedEventArgs : EventArgs
    {
        private bool isValid;    

        private int damage;
        private int shields;
        private int energy;

        internal WordPlacedEventArgs(bool isValid, int dmg, int shield, int energy)
        {
            this.isValid = isValid;            

            this.damage = dmg;
            this.shields = shield;
            this.energy = energy;
        }

        /// <summary>
        /// Used for results with no effect values: damage, shields and energy all read as zero.
        /// </summary>
        internal WordPlacedEventArgs(bool isValid)
        {
            this.isValid = isValid;

            this.damage = 0;
            this.shields = 0;
            this.energy = 0;
        }

        public bool IsValid
        {
            get { return isValid; }
        }
        public int Energy
        {
            get { return energy; }
        }
        public int Damage
        {
            get { return damage; }
        }
        public int Shield
        {
            get { return shields; }
        }       

    }
}
