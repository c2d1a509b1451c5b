/*
 * A List<StateLogic> whose ICollection constructor presizes to the source count and then copies
 * through AddRange. AddRange casts each element to StateLogic, so an element of another type
 * throws InvalidCastException, while null elements are added as null.
 */
using System.Collections;
using System.Collections.Generic;

namespace Bellanor.WordWizards.GameLogic.Collections
{
    internal class GameStateCollection : List<StateLogic>
    {
        public GameStateCollection()
        {
        }

        public GameStateCollection(int capacity)
            : base(capacity)
        {
        }

        public GameStateCollection(ICollection items)
            : base(items.Count)
        {
            AddRange(items);
        }

        public void AddRange(IEnumerable items)
        {
            foreach (StateLogic letter in items)
            {
                Add(letter);
            }
        }
    }
}
