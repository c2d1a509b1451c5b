/*
 * A public List<HumanCharacter> with a constructor that copies any ICollection and an AddRange
 * over non-generic sequences. Each element is cast to HumanCharacter as it is added, so a wrong
 * type throws InvalidCastException part way and leaves the earlier elements in the list.
 */
using System.Collections;
using System.Collections.Generic;

namespace Bellanor.WordWizards.GameLogic.Collections
{
    public class HumanCharacterCollection : List<HumanCharacter>
    {
        public HumanCharacterCollection()
        {
        }
        public HumanCharacterCollection(int capacity)
            : base(capacity)
        {
        }
        public HumanCharacterCollection(ICollection items)
            : base(items.Count)
        {
            AddRange(items);
        }
        public void AddRange(IEnumerable items)
        {
            foreach (HumanCharacter hChar in items)
            {
                Add(hChar);
            }
        }
    }
}
