/*
 * A List<Word> of the kind SpecialicedAI.FindWordToPlay scores. Besides the standard constructors
 * it copies any ICollection, and AddRange casts each element to Word, throwing
 * InvalidCastException on another type.
 */
using System.Collections;
using System.Collections.Generic;

namespace Bellanor.WordWizards.GameLogic.Collections
{
    using AI;

    internal class WordCollection : List<Word>
    {
        public WordCollection()
        {
        }

        public WordCollection(int capacity)
            : base(capacity)
        {
        }

        public WordCollection(ICollection items)
            : base(items.Count)
        {
            AddRange(items);
        }

        public void AddRange(IEnumerable items)
        {
            foreach (Word word in items)
            {
                Add(word);
            }
        }
    }
}
