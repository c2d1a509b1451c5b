/// <summary>
/// Plain record of one formula config row: id, name, product type, three ingredient name and amount
/// pairs, gold cost, commonness and required level.
/// </summary>
class Formula
{
		internal string m_Id;
		internal string m_FormulaName;
    internal string m_Description;
		internal ItemType m_CreatedItemType;
		internal string m_NeededIngredient1;
		internal int m_NeededAmountOfIngredient1;
		internal string m_NeededIngredient2;
		internal int m_NeededAmountOfIngredient2;
		internal string m_NeededIngredient3;
		internal int m_NeededAmountOfIngredient3;
		internal int m_GoldCost;
		internal int m_Commoness;
    internal int m_RequiredLevel;
}
