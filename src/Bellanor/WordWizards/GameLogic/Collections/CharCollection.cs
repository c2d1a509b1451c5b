/*
 * A List<char> with the usual constructors plus an AddRange over a non-generic sequence, which
 * unboxes each element to char. Any other element type throws InvalidCastException, and a null
 * ICollection argument throws when its Count is read.
 */
using System.Collections;
using System.Collections.Generic;

namespace Bellanor.WordWizards.GameLogic.Collections
{
    internal class CharCollection : List<char>
    {
        public CharCollection()
        {
        }

        public CharCollection(int capacity)
            : base(capacity)
        {
        }

        public CharCollection(ICollection items)
            : base(items.Count)
        {
            AddRange(items);
        }

        public void AddRange(IEnumerable items)
        {
            foreach (char letter in items)
            {
                Add(letter);
            }
        }
    }
}
