/*
 * A List<string> filled from untyped sources. The ICollection constructor uses the source Count as
 * capacity, and AddRange casts each element to string, so null entries are kept and non-string
 * entries throw InvalidCastException.
 */
using System.Collections;
using System.Collections.Generic;

namespace Bellanor.WordWizards.GameLogic.Collections
{
    public class StringCollection : List<string>
    {
        public StringCollection()
        {
        }

        public StringCollection(int capacity)
            : base(capacity)
        {
        }

        public StringCollection(ICollection items)
            : base(items.Count)
        {
            AddRange(items);
        }

        public void AddRange(IEnumerable items)
        {
            foreach (string letter in items)
            {
                Add(letter);
            }
        }
    }
}
