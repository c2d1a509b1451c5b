/// <summary>
/// Holds a single ingredient name, set once by its constructor.
/// </summary>
class Ingredient
{
		internal string m_IngredientName;

		internal Ingredient(string name)
		{
				m_IngredientName = name;
		}
	
}
