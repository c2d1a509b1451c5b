/*
 * A List<MagicLetter> whose extra constructor takes any ICollection, reserves its Count as
 * capacity and copies it through AddRange. That AddRange accepts untyped sequences and casts each
 * item to MagicLetter, throwing InvalidCastException on anything else.
 */
using Bellanor.WordWizards.GameLogic.PlayerManagement;
using System.Collections;
using System.Collections.Generic;

namespace Bellanor.WordWizards.GameLogic.Collections
{
    public class MagicLetterCollection : List<MagicLetter>
    {
        public MagicLetterCollection()
        {
        }

        public MagicLetterCollection(int capacity)
            : base(capacity)
        {
        }

        public MagicLetterCollection(ICollection items)
            : base(items.Count)
        {
            AddRange(items);
        }

        public void AddRange(IEnumerable items)
        {
            foreach (MagicLetter letter in items)
            {
                Add(letter);
            }
        }
    }
}
