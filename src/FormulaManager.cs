/*
 * Loads the formula table from the Alchemy/Formulas text resource when the lazily created
 * singleton is first accessed, and turns each row into repository items. Every line after the
 * header is split on semicolons; rows with fewer than 11 fields are logged and skipped.
 * GenerateItem registers items of different kinds depending on the row's type. GetFormula and
 * GetFormularName search m_FormularList by name or by id.
 */
using System.Collections.Generic;
using UnityEngine;

class FormulaManager
{
		private static FormulaManager _Instance;
		internal List<Formula> m_FormularList = new List<Formula>();
		
		internal FormulaManager()
		{
				LoadFormularList();
		}
		/// <summary>
		/// The first access creates the instance, and the constructor reads the config, so the
		/// repository service must be available by then.
		/// </summary>
		internal static FormulaManager m_Instance
		{
				get
				{
						if (_Instance == null)
						{
								_Instance = new FormulaManager();
						}
						return _Instance;
				}
		}
		
		public void Init()
		{

		}
		
		private void LoadFormularList()
		{
				TextAsset tempconfig = Resources.Load("Alchemy/Formulas") as TextAsset;
				if (tempconfig != null)
				{
						ReadFormularConfig(tempconfig);
				}
				else
				{
						Debug.LogError("couldn't find/read formulas config file: Alchemy/Formulas");
				}
		}
		
		private void ReadFormularConfig(TextAsset formularCfg)
		{
				string[] lines = formularCfg.text.Split('\n');
				// Starts at 1 to skip the header row.
				for (int i = 1; i < lines.Length; i++)
				{
						// Field order: id, name, type, ingredient 1 and amount, ingredient 2 and
						// amount, ingredient 3 and amount, gold cost, commonness, and an optional
						// required level at index 11.
						string[] attrs = lines[i].Split(';');
						Formula formula = new Formula();
						if (attrs.Length < 11)
						{
								Debug.LogWarning("formula string not correct: " + i + "  / " + lines[i]);
								continue;
						}
						formula.m_Id = attrs[0];
						formula.m_FormulaName = attrs[1];
						formula.m_CreatedItemType = Inventory.GetItemTypeFromName(attrs[2]);
						formula.m_NeededIngredient1 = attrs[3];
						// A failed parse leaves the amount at 0, since TryParse writes 0 to its
						// out value on failure.
						if (!int.TryParse(attrs[4], out formula.m_NeededAmountOfIngredient1))
						{

						}
						formula.m_NeededIngredient2 = attrs[5];
						if (!int.TryParse(attrs[6], out formula.m_NeededAmountOfIngredient2))
						{

						}
						formula.m_NeededIngredient3 = attrs[7];
						if (!int.TryParse(attrs[8], out formula.m_NeededAmountOfIngredient3))
						{

						}
						if (!int.TryParse(attrs[9], out formula.m_GoldCost))
						{

						}
						if (!int.TryParse(attrs[10], out formula.m_Commoness))
						{

						}
						// The level column is optional; when it is absent the field keeps its
						// default of 0.
						if (attrs.Length > 11 && !int.TryParse(attrs[11], out formula.m_RequiredLevel))
						{
						}
						GenerateItem(formula);
				}
				
				// Only diagnostic logging; nothing is changed here.
				if (DIContainer.GetItemRepositoryService() == null)
				{
						Debug.Log("Service null");
				}
			
				else if (DIContainer.GetItemRepositoryService().GetAlchemyRepositoryItemList() == null)
				{
						Debug.Log("List is null");
				}
				
		}
		
		/// <summary>
		/// A BoostboardUpgrade row gets only a BoostItemData; a NonMixingIngredient row gets a
		/// ShopItemData and a LootItemData; every other type gets an AlchemyItemData plus those
		/// two, all sharing id, name, type and level. Example: a Consumable row yields three
		/// repository items.
		/// </summary>
		private void GenerateItem(Formula formula)
		{
				if (formula.m_CreatedItemType != ItemType.NonMixingIngredient && formula.m_CreatedItemType != ItemType.BoostboardUpgrade)
				{
						IItemRepositoryService repository = DIContainer.GetItemRepositoryService();
		  			repository.AddItem<AlchemyItemData>(new AlchemyItemData
						{
			  					Description = formula.m_Description,
			  					ID = formula.m_Id,
			  					Image = "Gen_Icon_Consumable_" + formula.m_FormulaName[0].ToString().ToUpper() + formula.m_FormulaName.Substring(1, formula.m_FormulaName.Length - 1),
			  					Name = formula.m_FormulaName,
			  					Type = formula.m_CreatedItemType,
			  					NeededIngredientName = new List<string> {formula.m_NeededIngredient1, formula.m_NeededIngredient2, formula.m_NeededIngredient3},
			  					NeededIngredientAmount = new List<int> {formula.m_NeededAmountOfIngredient1, formula.m_NeededAmountOfIngredient2, formula.m_NeededAmountOfIngredient3},
                                MinLevel = formula.m_RequiredLevel
						});
				}
				if (formula.m_CreatedItemType == ItemType.BoostboardUpgrade)
				{
						DIContainer.GetItemRepositoryService().AddItem<BoostItemData>(new BoostItemData
						{
								Description = formula.m_Description,
								ID = formula.m_Id,
								Image = "empty",
								Name = formula.m_FormulaName,
								Price = formula.m_GoldCost,
								Type = formula.m_CreatedItemType,
				                MinLevel = formula.m_RequiredLevel
						});
				}
				else
				{
						DIContainer.GetItemRepositoryService().AddItem<ShopItemData>(new ShopItemData
						{
								Description = formula.m_Description,
								ID = formula.m_Id,
								Image = "empty",
								Name = formula.m_FormulaName,
								Price = formula.m_GoldCost,
								Type = formula.m_CreatedItemType,
						        MinLevel = formula.m_RequiredLevel
						});
						DIContainer.GetItemRepositoryService().AddItem<LootItemData>(new LootItemData
						{
								Description = formula.m_Description,
								ID = formula.m_Id,
								Image = "empty",
								Name = formula.m_FormulaName,
								Price = formula.m_GoldCost,
								LootCommoness = formula.m_Commoness,
								Type = formula.m_CreatedItemType,
						        MinLevel = formula.m_RequiredLevel
						});
				}
		}

		/// <summary>
		/// Linear scan by exact, case-sensitive name; returns null when nothing matches.
		/// </summary>
		internal Formula GetFormula(string formulaName)
		{
				foreach (Formula formula in m_FormularList)
				{
						if (formula.m_FormulaName.Equals(formulaName))
						{
								return formula;
						}
				}
				return null;
		}
		
		/// <summary>
		/// Same scan by id, logging a warning and returning an empty string when no formula
		/// matches.
		/// </summary>
		internal string GetFormularName(string id)
		{
				foreach (Formula formula in m_FormularList)
				{
						if(formula.m_Id == id)
						{
								return formula.m_FormulaName;
						}
				}
				Debug.LogWarning("Cant find formular for ID " + id);
				return string.Empty;
		}
		}
