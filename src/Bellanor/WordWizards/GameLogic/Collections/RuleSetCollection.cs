/*
 * A List<RuleSet> with three constructors, the last presizing to an ICollection's Count and
 * filling from it. AddRange walks any non-generic sequence and casts each item to RuleSet, so a
 * mismatched item throws InvalidCastException after the earlier items were already added.
 */
using System.Collections;
using System.Collections.Generic;

namespace Bellanor.WordWizards.GameLogic.Collections
{
    using RuleSets;

    /// <summary>
    /// Collection of Rulesets
    /// </summary>
    internal class RuleSetCollection : List<RuleSet>
    {
        public RuleSetCollection()
        {
        }

        public RuleSetCollection(int capacity)
            : base(capacity)
        {
        }

        public RuleSetCollection(ICollection items)
            : base(items.Count)
        {
            AddRange(items);
        }

        public void AddRange(IEnumerable items)
        {
            foreach (RuleSet ruleset in items)
            {
                Add(ruleset);
            }
        }
    }
}
