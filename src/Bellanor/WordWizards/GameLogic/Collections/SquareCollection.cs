/*
 * A public List<Square> that can be built empty, with a capacity, or from an ICollection copied in
 * order. AddRange takes untyped sequences and casts every element to Square, throwing on any other
 * type.
 */
using System.Collections;
using System.Collections.Generic;

namespace Bellanor.WordWizards.GameLogic.Collections
{
    public class SquareCollection : List<Square>
    {
        public SquareCollection()
        {
        }

        public SquareCollection(int capacity)
            : base(capacity)
        {
        }

        public SquareCollection(ICollection items)
            : base(items.Count)
        {
            AddRange(items);
        }

        public void AddRange(IEnumerable items)
        {
            foreach (Square letter in items)
            {
                Add(letter);
            }
        }
    }
}
