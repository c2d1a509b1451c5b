/*
 * Drives the alchemy screen: it mirrors the selected profile's inventory into ingredient counters
 * and formula buttons, mixes a formula into its product, and runs the result popup and firework
 * particles. Awake registers the component with WorldMapControl under the key "Alchemy".
 * UpdateFormulas binds each repository alchemy item to the formula button at the same index and
 * sets it Locked, Unused or Disabled from character level and stock. MixFormula checks stock,
 * rolls for a perfect result, moves items in the inventory, saves, and fills the popup, leaving
 * m_mixedFormula and m_lastMixiingResult for UpdateFormulas and SetResultIcons to read. MixingDone
 * closes the popup and refreshes both lists.
 */
using UnityEngine;

public class Alchemy : ComponentElement
{
		/// <summary>
		/// Ingredient counters refreshed by UpdateIngredients; each view is looked up in the
		/// inventory by its own m_IngredientName.
		/// </summary>
		public IngredientView[] m_AvailableIngredients;
		public GameObject m_ListElementPrefab;
		/// <summary>
		/// Indexed in step with the repository's alchemy item list: the n-th item fills the n-th
		/// button, so the array needs at least as many entries as there are alchemy items.
		/// </summary>
		public SpellScript[] m_FormulaButtons;
	
		public ListControl m_ListControl;
		/// <summary>
		/// Cached lazily in OnGUI so the service lookup is not repeated on every GUI pass once it
		/// succeeds.
		/// </summary>
		private WorldMapControl worldMapControl;
		/// <summary>
		/// Debug flag flipped by the cheat button; when true, UpdateFormulas skips the level lock
		/// so every formula goes to the Unused or Disabled branch.
		/// </summary>
		private bool m_cheatsEnabled;

		public override void Awake()
		{
				base.Awake();
				// Registers this instance under the key "Alchemy" so the world map control can
				// reach it by that key.
				DIContainer.GetGameComponentService().Get<WorldMapControl>().AddComponentElement<Alchemy>("Alchemy", this);
				// Reparents the object under the loaded world root so it sits in that hierarchy.
				transform.parent = RootStart.Instance.m_LoadedWorldRoot;
		}

		void OnGUI()
		{
				// OnGUI can run several times per frame, so the control is fetched once and kept;
				// while the service cannot supply it the field stays null and the lookup is
				// retried on the next pass.
				if (worldMapControl == null)
				{
						worldMapControl = DIContainer.GetGameComponentService().Get<WorldMapControl>();
				}
	
				// The cheat buttons are drawn only when cheats are enabled globally and the world
				// map is in its Alchemy state.
				if (RootStart.Instance.m_CheatsEnabled && worldMapControl != null && worldMapControl.m_worldMapState == WorldMapState.Alchemy)
				{
						// Grants one of each listed consumable and ingredient, each added by name,
						// item type and numeric id, then refreshes both lists and saves the
						// profile so the grant persists.
						if (GUI.Button(new Rect(0, 350, 150, 30), "+1 all Ingr. & Cons."))
						{
								DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem("smallhealingpotion", 1, ItemType.Consumable, 2001);
								DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem("healingpotion", 1, ItemType.Consumable, 2002);
								DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem("stronghealingpotion", 1, ItemType.Consumable, 2003);
								DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem("smallenergypotion", 1, ItemType.Consumable, 2004);
								DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem("energypotion", 1, ItemType.Consumable, 2005);
								DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem("strongenergypotion", 1, ItemType.Consumable, 2006);
								DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem("orangesquib", 1, ItemType.Consumable, 2007);
								DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem("orangegranade", 1, ItemType.Consumable, 2008);
								DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem("orangebomb", 1, ItemType.Consumable, 2009);
								DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem("elixir", 1, ItemType.Consumable, 2010);
                DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem("smallrattle", 1, ItemType.Consumable, 2011);
                DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem("largerattle", 1, ItemType.Consumable, 2012);
                DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem("fortunecookie", 1, ItemType.Consumable, 2013);
                DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem("midaspotion", 1, ItemType.Consumable, 2014);

								// The remaining entries use ItemType.Ingredient, so they can
								// appear in any ingredient counter whose m_IngredientName matches.
								DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem("strawberry", 1, ItemType.Ingredient, 2016);
								DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem("banana", 1, ItemType.Ingredient, 2017);
								DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem("orange", 1, ItemType.Ingredient, 2018);
								DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem("fruitsalad", 1, ItemType.Ingredient, 2019);
								DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem("holywater", 1, ItemType.Ingredient, 2020);
								DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem("crystalphial", 1, ItemType.Ingredient, 2021);
								
								DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem("seeds", 1, ItemType.Ingredient, 2501);
								DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem("water", 1, ItemType.Ingredient, 2502);
								DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem("vial", 1, ItemType.Ingredient, 2503);
								
								// The refreshes read counts straight from the inventory, so they
								// must follow the AddItem calls to show the new amounts.
								UpdateIngredients(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile));
								UpdateFormulas(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile));
								DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).SaveCurrentSelectedCharacter();
						}
						// The label shows the current flag value, for example "Unlock on:False"
						// before the first press.
						if (GUI.Button(new Rect(0, 300, 150, 30), "Unlock on:" + m_cheatsEnabled))
						{
								m_cheatsEnabled = !m_cheatsEnabled;
								// Only the formulas are refreshed because the flag affects nothing
								// but the level check in UpdateFormulas.
								UpdateFormulas(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile));
						}
				}
		}

		/// <summary>
		/// Copies the inventory count of each view's ingredient into the view; the view's m_Count
		/// setter formats the displayed number.
		/// </summary>
		internal void UpdateIngredients(HumanCharacter humanCharacter)
		{
				foreach (IngredientView view in m_AvailableIngredients)
				{
						view.m_Count = humanCharacter.m_Inventory.GetItemCount(view.m_IngredientName);
				}
		}
		
		/// <summary>
		/// Rebuilds every formula button from the repository list. i starts at -1 and is
		/// incremented first, so the first item lands on button 0. The level lock takes priority
		/// over stock: a formula whose required level is above the character level shows Locked
		/// with only its ingredient icons and amounts; otherwise CheckFormulaIngredients decides
		/// Unused when all stock suffices or Disabled when any slot falls short.
		/// </summary>
		internal void UpdateFormulas(HumanCharacter humanCharacter)
		{
			string capitalizedName = string.Empty;
			int i = -1;
			foreach (AlchemyItemData item in DIContainer.GetItemRepositoryService().GetAlchemyRepositoryItemList())
			{
				i++;
				m_FormulaButtons[i].alchemyItem = item;
				char[] parts = item.Name.ToCharArray();
				// Uppercases only the first character to build the atlas key, e.g. "elixir"
				// becomes "Gen_Icon_Consumable_Elixir"; the name must be non-empty because
				// parts[0] is read unconditionally.
				capitalizedName = parts[0].ToString().ToUpper() + item.Name.Substring(1);
				m_FormulaButtons[i].m_IconSprite.ChangeTextureAtlasTexture("Gen_Icon_Consumable_" + capitalizedName);
			
				// Reference comparison with the formula mixed last: that button's amount label
				// springs to scale 1.5 over 0.25 s, then shrinks back to 1 over 0.15 s after a
				// 0.25 s delay, so the two tweens run back to back.
				if (item == m_mixedFormula)
				{
						iTween.ScaleTo(m_FormulaButtons[i].m_AvailableAmount.gameObject, iTween.Hash("x", 1.5, "y", 1.5, "time", 0.25, "easetype", "spring"));
						iTween.ScaleTo(m_FormulaButtons[i].m_AvailableAmount.gameObject, iTween.Hash("x", 1, "y", 1, "time", 0.15, "delay", 0.25));
				}

				// Shows how many of the formula's own product the inventory holds, e.g. "x3".
				m_FormulaButtons[i].m_AvailableAmount.Text = "x" + humanCharacter.m_Inventory.GetItemCount(item.Name).ToString();
				// Both lookups carry English fallbacks; an unknown id shows "not found itemid: "
				// followed by the id.
				m_FormulaButtons[i].name.Text = LocaHelper.Tr("alchemy_list_mix", "Mix ") + " " + LocaHelper.Tr("item_" + item.ID + "_name", "not found itemid: " + item.ID);
				m_FormulaButtons[i].description.Text = GetCorrectedLocaDescription(item);
			
				// The level requirement is looked up under "f" plus the item id, e.g. id 7 gives
				// the key "f7"; with m_cheatsEnabled set this branch is never taken.
				if (humanCharacter.CharacterLevel < LvlUpData.m_Instance.GetLevelForFormula("f"+item.ID) && !m_cheatsEnabled)
				{
						// In the locked branch stock is not checked: each slot gets its icon and
						// needed amount, or blank text when the slot names no ingredient.
						if (SetIngredientView(m_FormulaButtons[i], m_FormulaButtons[i].m_Resource1Sprite, m_FormulaButtons[i].alchemyItem.NeededIngredientName[0]))
						{
								m_FormulaButtons[i].m_Resource1.Text = 	m_FormulaButtons[i].alchemyItem.NeededIngredientAmount[0].ToString();
						}
						else
						{
								m_FormulaButtons[i].m_Resource1.Text = string.Empty;
						}
						if (SetIngredientView(m_FormulaButtons[i], m_FormulaButtons[i].m_Resource2Sprite, m_FormulaButtons[i].alchemyItem.NeededIngredientName[1]))
						{
								m_FormulaButtons[i].m_Resource2.Text = 	m_FormulaButtons[i].alchemyItem.NeededIngredientAmount[1].ToString();
						}
						else
						{
								m_FormulaButtons[i].m_Resource2.Text = string.Empty;
						}
						if (SetIngredientView(m_FormulaButtons[i], m_FormulaButtons[i].m_Resource3Sprite, m_FormulaButtons[i].alchemyItem.NeededIngredientName[2]))
						{
								m_FormulaButtons[i].m_Resource3.Text = 	m_FormulaButtons[i].alchemyItem.NeededIngredientAmount[2].ToString();
						}
						else
						{
								m_FormulaButtons[i].m_Resource3.Text = string.Empty;
						}
						// Passes an empty key with the text as fallback, e.g. "Level 5 required"
						// for a formula whose required level is 5.
						m_FormulaButtons[i].unavaible.Text = LocaHelper.Tr(string.Empty, "Level " + LvlUpData.m_Instance.GetLevelForFormula("f" + item.ID) + " required");
						m_FormulaButtons[i].stateManager.ChangeState("SpellbookListElementStates", "Locked");
				}
				else
				{
						// CheckFormulaIngredients also paints the three ingredient slots and their
						// Available or Unavailable states, so it has to run here even though only
						// its result picks the button state.
						if (CheckFormulaIngredients(m_FormulaButtons[i], item, humanCharacter))
						{
								m_FormulaButtons[i].stateManager.ChangeState("SpellbookListElementStates", "Unused");
						}
						else
						{
								// Clears text that the locked branch or MixFormula may have left
								// on this button from an earlier state.
								m_FormulaButtons[i].unavaible.Text = string.Empty;
								m_FormulaButtons[i].stateManager.ChangeState("SpellbookListElementStates", "Disabled");
						}
						// Reached in both the Unused and the Disabled case.
						m_FormulaButtons[i].gameObject.active = true;
				}
		}
		}
	
		/// <summary>
		/// Localizes the item description and replaces [VALUE1] and [VALUE2] with the values of the
		/// skill that shares the item's numeric id; without such a skill the placeholders remain as
		/// text. Convert.ToInt32 throws on an id that is not numeric.
		/// </summary>
		string GetCorrectedLocaDescription(AlchemyItemData item)
		{
				Skill skill = RootStart.Instance.m_GameLogic.GetSkill(System.Convert.ToInt32(item.ID));
				string localization = LocaHelper.Tr("item_" + item.ID + "_desc", "not found itemid: " + item.ID);
				if (skill != null)
				{
						localization = localization.Replace("[VALUE1]",
																							 skill.Value1.ToString()
			                                                                                       );
						localization = localization.Replace("[VALUE2]",
					                                                                         skill.Value2.ToString());
				}
				return localization;
		}

		/// <summary>
		/// Fills the three ingredient slots and returns true only when every named slot has enough
		/// stock. Slots with a null or empty name are blanked and count as satisfied. Each named
		/// slot also gets an Available or Unavailable state; e.g. needing 2 with 1 in stock sets
		/// Unavailable and makes the result false, but the later slots are still painted because
		/// the checks do not return early.
		/// </summary>
		bool CheckFormulaIngredients(SpellScript spellScript, AlchemyItemData item, HumanCharacter humanCharacter)
		{
				bool formulaAvailable = true;
		  	if (item.NeededIngredientName[0] != null && !item.NeededIngredientName[0].Equals(string.Empty))
				{
						spellScript.m_Resource1.Text = item.NeededIngredientAmount[0].ToString();
		  			SetIngredientView(spellScript, spellScript.m_Resource1Sprite, item.NeededIngredientName[0]);
		  			if (humanCharacter.m_Inventory.GetItemCount(item.NeededIngredientName[0]) >= item.NeededIngredientAmount[0])
						{
								spellScript.m_Resource1StateMgr.ChangeState("Ressource01States", "Available");
						}
						else
						{
								spellScript.m_Resource1StateMgr.ChangeState("Ressource01States", "Unavailable");
								formulaAvailable = false;
						}
				}
				else
				{
						// An unused slot shows no amount and the "empty" texture.
						spellScript.m_Resource1.Text = string.Empty;
						spellScript.m_Resource1Sprite.ChangeTextureAtlasTexture("empty");
				}
				if (item.NeededIngredientName[1] != null && !item.NeededIngredientName[1].Equals(string.Empty))
				{
						spellScript.m_Resource2.Text = item.NeededIngredientAmount[1].ToString();
		  			SetIngredientView(spellScript, spellScript.m_Resource2Sprite, item.NeededIngredientName[1]);
		  			if (humanCharacter.m_Inventory.GetItemCount(item.NeededIngredientName[1]) >= item.NeededIngredientAmount[1])
						{
								spellScript.m_Resource2StateMgr.ChangeState("Ressource02States", "Available");
						}
						else
						{
								spellScript.m_Resource2StateMgr.ChangeState("Ressource02States", "Unavailable");
								formulaAvailable = false;
						}
				}
				else
				{
						spellScript.m_Resource2.Text = string.Empty;
						spellScript.m_Resource2Sprite.ChangeTextureAtlasTexture("empty");
				}
				if (item.NeededIngredientName[2] != null && !item.NeededIngredientName[2].Equals(string.Empty))
				{
						spellScript.m_Resource3.Text = item.NeededIngredientAmount[2].ToString();
		  			SetIngredientView(spellScript, spellScript.m_Resource3Sprite, item.NeededIngredientName[2]);
		  			if (humanCharacter.m_Inventory.GetItemCount(item.NeededIngredientName[2]) >= item.NeededIngredientAmount[2])
						{
								spellScript.m_Resource3StateMgr.ChangeState("Ressource03States", "Available");
						}
						else
						{
								spellScript.m_Resource3StateMgr.ChangeState("Ressource03States", "Unavailable");
								formulaAvailable = false;
						}
				}
				else
				{
						spellScript.m_Resource3.Text = string.Empty;
						spellScript.m_Resource3Sprite.ChangeTextureAtlasTexture("empty");
				}
				return formulaAvailable;
		}
		
		/// <summary>
		/// Points the sprite at the ingredient icon, e.g. "water" gives
		/// "Gen_Icon_Ingredient_Water", and returns true; for a null or empty name it shows "empty"
		/// and returns false, which callers use to blank the amount text.
		/// </summary>
		bool SetIngredientView(SpellScript spellScript, Sprite spriteToChange, string ingredient)
		{
				if(ingredient != null && ingredient != null && !ingredient.Equals(string.Empty))
				{
						string capitalizedName;
						char[] parts = ingredient.ToCharArray();
						capitalizedName = parts[0].ToString().ToUpper() + ingredient.Substring(1);
						spriteToChange.ChangeTextureAtlasTexture("Gen_Icon_Ingredient_" + capitalizedName);
				}
				else
				{
						spriteToChange.ChangeTextureAtlasTexture("empty");
						return false;
				}
				return true;
		}
		
		/// <summary>
		/// Popup widgets filled by MixFormula; the two perfect icons both show the product,
		/// matching the doubled yield.
		/// </summary>
		public StateManager m_MixingPopup;
		public TextSynchro m_MixingHeader;
		public TextSynchro m_MixingResult;
		public TextSynchro m_MixingResultValue;
		public Sprite m_MixingResultIcon;
		public Sprite m_PerfectResultIcon1;
		public Sprite m_PerfectResultIcon2;
		/// <summary>
		/// Chooses between the single result icon and the two perfect icons from
		/// m_lastMixiingResult, so it only reflects a real outcome after MixFormula has run.
		/// </summary>
		public void SetResultIcons()
		{
				SoundManager.Instance.PlaySound(Resources.Load("SFX/sfx_alchemy_success_perfect") as AudioClip);
				if (m_lastMixiingResult)
				{
						m_MixingResultIcon.gameObject.SetActiveRecursively(false);
						m_PerfectResultIcon1.gameObject.SetActiveRecursively(true);
						m_PerfectResultIcon2.gameObject.SetActiveRecursively(true);
				}
				else
				{ 	
						m_MixingResultIcon.gameObject.SetActiveRecursively(true);
						m_PerfectResultIcon1.gameObject.SetActiveRecursively(false);
						m_PerfectResultIcon2.gameObject.SetActiveRecursively(false);
				}
		}
		
		/// <summary>
		/// Mixes the formula bound to the given button object's SpellScript; the object must be a
		/// GameObject carrying one. Returns false without changing anything when the button has no
		/// item or the profile lacks stock. On success the perfect roll comes first, then
		/// ingredients are removed, the product is added and the profile is saved before any popup
		/// text is set, so the inventory change is stored whatever the UI does next.
		/// </summary>
		internal bool MixFormula(Object formulaObject)
		{
				AlchemyItemData item = ((GameObject) formulaObject).GetComponent<SpellScript>().alchemyItem;
		
				if (item != null)
				{
						if (!CheckForRequiredIngredients(item, DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile)))
						{
								Debug.Log("player has not enough ingredients: " + item.Name);
								return false;
						}
				}
				else
				{
						Debug.Log("didnt found formula: " + formulaObject.name);
						return false;
				}

				// Remembered so the next UpdateFormulas pulses this button's amount label.
				m_mixedFormula = ((GameObject) formulaObject).GetComponent<SpellScript>().alchemyItem;

				((GameObject) formulaObject).GetComponent<SpellScript>().unavaible.Text = LocaHelper.Tr(string.Empty, "Mixing!");

				// Rolled once and used for both the inventory amount and the popup, so the two
				// always agree.
				bool perfect = CheckForPerfectMixingResult();

				RemoveIngredientsFromPlayersInventory(item, DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile));
				AddMixingResultToInventory(item, DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile), perfect);
				DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).SaveCurrentSelectedCharacter();

				char[] ch;
				int amount;
				string resultItemName, formulaName, result;
				
				ch = item.Name.ToCharArray();
				formulaName = ch[0].ToString().ToUpper() + item.Name.Substring(1);

				// Stored for SetResultIcons to read.
				m_lastMixiingResult = perfect;
				if (perfect)
				{
						m_MixingPopup.ChangeState("PerfectState", "Perfect");
						// Matches the 2 added by AddMixingResultToInventory for a perfect result;
						// the two values must change together.
						amount = 2;
						result = LocaHelper.Tr("alchemy_popup_header_perfect", "Perfect Success");
						m_PerfectResultIcon1.ChangeTextureAtlasTexture("Gen_Icon_Consumable_" + formulaName);
						m_PerfectResultIcon2.ChangeTextureAtlasTexture("Gen_Icon_Consumable_" + formulaName);
				}
				else
				{
						m_MixingPopup.ChangeState("PerfectState", "Normal");
						amount = 1;
						result = LocaHelper.Tr("text_success", "Success");
						m_MixingResultIcon.ChangeTextureAtlasTexture("Gen_Icon_Consumable_" + formulaName);
				}
				// PerfectState picks the normal or perfect layout, and MixingPopupState opens the
				// popup; MixingDone sets it back to Inactive.
				m_MixingPopup.ChangeState("MixingPopupState", "Mixing");
		
				resultItemName = LocaHelper.Tr("item_" + item.ID + "_name", "not found itemid: " + item.ID);

				m_MixingHeader.Text = result;
				m_MixingResult.Text = resultItemName;
				m_MixingResultValue.Text = "+" + amount.ToString();

				HumanCharacter player = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile);
				// When this call reports the tutorial step as set, the event is tracked and the
				// profile saved again so the tracker entry persists.
				if (InfrastructureComponentContainer.Get<TutorialManager>().CheckToSetTutorialStepDone(player, TutorialStep.fireworks_take_book_to_stibitz, true))
				{
						player.m_StatisticsTracker.Track("tutorial_alchemy_opened", 1);
						player.SaveCurrentSelectedCharacter();
				}
				return true;
		}
		
		public Animation m_Animation;
		public ChainedParticleScript[] m_ParticleChains;
		/// <summary>
		/// Wait in seconds before each chain fires, counted from when the previous chain fired;
		/// needs at least as many entries as m_ParticleChains.
		/// </summary>
		public float[] m_ParticleChainDelay;
		private float m_currentDelay;
		/// <summary>
		/// Starts the sequence that Update runs: index 0 and its delay are loaded, and Update fires
		/// each chain once its delay runs out. With an empty delay array nothing starts and the
		/// index stays as it was.
		/// </summary>
		public void ActivateFireworks()
		{
				if (m_ParticleChainDelay.Length > 0)
				{
						m_particleIndex = 0;
						m_currentDelay = m_ParticleChainDelay[m_particleIndex];
				}
		}
		
		/// <summary>
		/// Written by MixFormula and read by SetResultIcons.
		/// </summary>
		private bool m_lastMixiingResult;
		/// <summary>
		/// Compared by reference in UpdateFormulas to pick the button whose amount label pulses.
		/// </summary>
		private AlchemyItemData m_mixedFormula;
		/// <summary>
		/// Adds 1 of the product, or 2 on a perfect result, using the item's own type and its id
		/// parsed as an int; int.Parse throws if the id is not numeric.
		/// </summary>
		private void AddMixingResultToInventory(AlchemyItemData item, HumanCharacter player, bool perfectResult)
		{
				int amount = 1;
				if (perfectResult)
				{
						amount = 2;
				}
		
				player.m_Inventory.AddItem(item.Name, amount, item.Type, int.Parse(item.ID));
		}
		
		/// <summary>
		/// -1 means no sequence is running; ActivateFireworks sets it to 0 and Update steps it
		/// forward.
		/// </summary>
		private int m_particleIndex = -1;
		/// <summary>
		/// Counts the current delay down by frame time; when it drops below zero the current chain
		/// is enabled and played, then the next delay is loaded, or the index returns to -1 after
		/// the last chain. Example: delays 0.5 and 1.0 fire chain 0 about 0.5 s after the start and
		/// chain 1 about 1.0 s after that. At most one chain fires per frame.
		/// </summary>
		void Update()
		{
				if (m_particleIndex >= 0)
				{
						m_currentDelay -= Time.deltaTime;
						if (m_currentDelay < 0f)
						{
					
								m_ParticleChains[m_particleIndex].gameObject.SetActiveRecursively(true);
								m_ParticleChains[m_particleIndex].Play();
						
								m_particleIndex++;
								if (m_particleIndex >= m_ParticleChains.Length)
								{
										m_particleIndex = -1;
								}
								else
								{
										m_currentDelay = m_ParticleChainDelay[m_particleIndex];
								}
						}
				}
						
		}
		
		/// <summary>
		/// Removes the needed amount for each slot that names an ingredient; MixFormula calls
		/// CheckForRequiredIngredients first, so the stock is known to suffice.
		/// </summary>
		void RemoveIngredientsFromPlayersInventory(AlchemyItemData item, HumanCharacter player)
		{
				if (item.NeededIngredientName[0] != null && !item.NeededIngredientName[0].Equals(string.Empty))
				{
		  			player.m_Inventory.RemoveItem(item.NeededIngredientName[0], item.NeededIngredientAmount[0]);
				}
				if (item.NeededIngredientName[1] != null && !item.NeededIngredientName[1].Equals(string.Empty))
				{
		  			player.m_Inventory.RemoveItem(item.NeededIngredientName[1], item.NeededIngredientAmount[1]);
				}
				if (item.NeededIngredientName[2] != null && !item.NeededIngredientName[2].Equals(string.Empty))
				{
		  			player.m_Inventory.RemoveItem(item.NeededIngredientName[2], item.NeededIngredientAmount[2]);
				}
		}
		
		bool CheckForPerfectMixingResult()
		{
				// Range(0, 100) gives 0 to 99 inclusive, so a balancing value of 10 hits on 10 of
				// the 100 rolls, and 0 never hits.
				int random = Random.Range(0, 100);
				if (random < BalancingMgr.Instance.GetValue("perfect_mixing_chance"))
				{
						return true;
				}
		  	return false;
		}
		
		/// <summary>
		/// Same slot rule as CheckFormulaIngredients but without touching the UI: returns false at
		/// the first named slot that is short of stock; unnamed slots are skipped, so a formula
		/// naming none returns true.
		/// </summary>
		bool CheckForRequiredIngredients(AlchemyItemData item, HumanCharacter player)
		{
		  	if (item.NeededIngredientName[0] != null && !item.NeededIngredientName[0].Equals(string.Empty))
				{
		  			if (player.m_Inventory.GetItemCount(item.NeededIngredientName[0]) < item.NeededIngredientAmount[0])
						{
								return false;
						}
				}
				if (item.NeededIngredientName[1] != null && !item.NeededIngredientName[1].Equals(string.Empty))
				{
		  			if (player.m_Inventory.GetItemCount(item.NeededIngredientName[1]) < item.NeededIngredientAmount[1])
						{
								return false;
						}
				}
				if (item.NeededIngredientName[2] != null && !item.NeededIngredientName[2].Equals(string.Empty))
				{
		  			if (player.m_Inventory.GetItemCount(item.NeededIngredientName[2]) < item.NeededIngredientAmount[2])
						{
								return false;
						}
				}

				return true;
		}
		
		/// <summary>
		/// Runs the tutorial check first, then closes the popup and refreshes both lists; the
		/// formula refresh also plays the amount pulse for m_mixedFormula.
		/// </summary>
		void MixingDone()
		{
				InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile), TutorialStep.querfeldein_stibitz_speech_begin);
				m_MixingPopup.ChangeState("MixingPopupState", "Inactive");
				UpdateIngredients(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile));
				UpdateFormulas(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile));
		}
		}
