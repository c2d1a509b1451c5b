/*
 * A List<Letter> with a copying constructor and a non-generic AddRange that casts each element to
 * Letter. ShallowCopy returns a new LetterCollection holding the same elements in the same order,
 * so adding to, removing from or reordering the copy leaves this list unchanged.
 */
using System.Collections;
using System.Collections.Generic;

namespace Bellanor.WordWizards.GameLogic.Collections
{
    public class LetterCollection : List<Letter>
    {
        public LetterCollection()
        {
        }

        public LetterCollection(int capacity)
            : base(capacity)
        {
        }

        public LetterCollection(ICollection items)
            : base(items.Count)
        {
            AddRange(items);
        }

        public void AddRange(IEnumerable items)
        {
            foreach (Letter letter in items)
            {
                Add(letter);
            }
        }

        public LetterCollection ShallowCopy()
        {
            LetterCollection rtnCollection = new LetterCollection();
            rtnCollection.AddRange(this);
            return rtnCollection;
        }
    }
}
