/*
 * Recipe item holding parallel ingredient name and amount lists plus a product type; UseItem
 * returns false.
 */
using System.Collections.Generic;
public class AlchemyItemData : AbstractItem
{
	public List<string> NeededIngredientName = new List<string>();
	public List<int> NeededIngredientAmount = new List<int>();

	public ItemType Type
	{
		get;
		set;
	}
	public override bool UseItem()
	{
		return false;
	}
}
