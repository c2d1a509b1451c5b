/*
 * Returns fixed integer balancing values by name through one shared instance created on first use.
 */
using System;

internal class BalancingMgr
{
	internal static BalancingMgr Instance
	{
		get
		{
			if (BalancingMgr._Instance == null)
			{
				BalancingMgr._Instance = new BalancingMgr();
			}
			return BalancingMgr._Instance;
		}
	}
	internal int GetValue(string valueName)
	{
        // Lowercasing makes the lookup case-insensitive, so "Gold_Per_Loot_Stack_Large" yields
        // 250.
        string lowerCase = valueName.ToLower();
        if (lowerCase.Equals("perfect_mixing_chance"))
        {
            return 10;
        }
        else if (lowerCase.Equals("gold_per_loot_stack_small"))
        {
            return 15;
        }
        else if (lowerCase.Equals("gold_per_loot_stack_medium"))
        {
            return 50;
        }
        else if (lowerCase.Equals("gold_per_loot_stack_large"))
        {
            return 250;
        }
        // Any unrecognized name yields 0 rather than an error.
        return 0;


    }
	public BalancingMgr()
	{
	}
	protected static BalancingMgr _Instance;
}
