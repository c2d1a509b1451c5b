/*
 * Holds PlayableWord entries in a List<PlayableWord>. AddRange casts items from an untyped
 * ICollection or IEnumerable one by one, so the constructor's copy keeps source order and stops
 * with InvalidCastException at the first element of another type.
 */
using System.Collections;
using System.Collections.Generic;

namespace Bellanor.WordWizards.GameLogic.Collections
{
    using GamePlay;

    internal class PlayableWordCollection : List<PlayableWord>
    {
        public PlayableWordCollection()
        {
        }

        public PlayableWordCollection(int capacity)
            : base(capacity)
        {
        }

        public PlayableWordCollection(ICollection items)
            : base(items.Count)
        {
            AddRange(items);
        }

        public void AddRange(IEnumerable items)
        {
            foreach (PlayableWord word in items)
            {
                Add(word);
            }
        }
    }
}
