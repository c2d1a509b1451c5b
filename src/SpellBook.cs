/*
 * Runs the battle spellbook panel: opening and closing it for the player or the opponent, filling
 * its header, and rebuilding its list with one row per skill or consumable. Rows are SpellScript
 * clones of a prefab, parented under mainElement and registered with listControl. m_Spells keeps
 * them in display order, so ClearList can destroy them before the next fill. The grid state set by
 * MoveSpellbook decides which character the list methods read. Clicks come back through CastSpell
 * and UseConsumable, which pass the skill index to the battle logic.
 */
using UnityEngine;
using System.Collections.Generic;


public class SpellBook : MonoBehaviour
{
    /// <summary>
    /// Cached in Awake from RootStart, together with m_battleScript; both stay unset when no
    /// RootStart instance exists.
    /// </summary>
    BattleLogic m_battleLogic;
    
    Battle m_battleScript;

    public StateManager stateManager;

    public GameObject mainElement;

    public GameObject spellPrefab;

    public GameObject m_ConsumablePrefab;

    public TextSynchro[] textGUIField;

    public ListControl listControl;

    public StateManager naviButtons;
	
	public StateManager[]m_ButtonStates;

    public Texture2D m_EnemyIconMaterial;

    /// <summary>
    /// Rows currently in the list, in display order; a row's position here is the index given to
    /// its setter.
    /// </summary>
    List<SpellScript> m_Spells = new List<SpellScript>();

    /// <summary>
    /// Set once a consumable has been used, and passed to every consumable row so it can show the
    /// item global cooldown.
    /// </summary>
    public bool m_itemUsed;

	void Awake () 
    {
        if (RootStart.Instance != null)
        {
            RootStart.Instance.m_Spellbook = this;
            transform.parent = RootStart.Instance.m_LoadedBattleRoot;

            m_battleScript = RootStart.Instance.m_Battle;
            m_battleLogic = m_battleScript.m_CurrentBattleLogic;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void AllowScroll(bool allowed) 
    {
        if (allowed)
        {
            RootStart.Instance.ListScrollAllowed = true;
        }
        else 
        {
            RootStart.Instance.ListScrollAllowed = false;
        }
    }

    /// <summary>
    /// Closing reads the grid state before resetting it to Free, because the hero menu buttons are
    /// deactivated only if the player's book was open. Opening for the player also enables and
    /// selects the first tab and disables the second. Opening for the opponent leaves those buttons
    /// alone.
    /// </summary>
    public void MoveSpellbook(bool moveIn, bool player) 
    {
        if (!moveIn)
        {
            stateManager.ChangeState("SpellbookUserStates", "Hidden");
            if (m_battleScript.m_CurrentGridState == GridState.SpellbookPlayer)
            {
                naviButtons.ChangeState("HeroMenuButtonsStates", "Inactive");
            }
            m_battleScript.SetGridState(GridState.Free);
        }
        else 
        {
            if (player)
            {
                stateManager.ChangeState("SpellbookUserStates", "Player");
                naviButtons.ChangeState("HeroMenuButtonsStates", "Active");
                ParsePlayerData();
                m_battleScript.SetGridState(GridState.SpellbookPlayer);
				
				m_ButtonStates[0].ChangeState("DisabledState", "Enabled");
                m_ButtonStates[1].ChangeState("DisabledState", "Disabled");
				
				m_ButtonStates[0].ChangeState("NormalButtonStates", "Selected");
                m_ButtonStates[1].ChangeState("NormalButtonStates", "Normal");
            }
            else 
            {
                stateManager.ChangeState("SpellbookUserStates", "Opponent");
                ParseEnemyData();
                m_battleScript.SetGridState(GridState.SpellbookEnemy);
            }
        }
    }

    public void ParsePlayerData() 
    {
        textGUIField[0].Text = m_battleLogic.PlayerState.Name;
        textGUIField[1].Text = m_battleLogic.PlayerState.CurrentHealth.ToString();
        textGUIField[2].Text = m_battleLogic.PlayerState.CurrentEnergy.ToString();
        // Requires the player state to be a HumanCharacter. ParseEnemyData never writes field 3,
        // so it keeps its last value.
        textGUIField[3].Text = ((HumanCharacter)m_battleLogic.PlayerState).Coins.ToString();
    }

    public void ParseEnemyData()
    {
        // The opponent's name is used as a localization key, with the raw name passed as the
        // second argument.
        textGUIField[0].Text = LocaHelper.Tr(m_battleLogic.AiPlayerState.Name, m_battleLogic.AiPlayerState.Name);
        textGUIField[1].Text = m_battleLogic.AiPlayerState.CurrentHealth.ToString();
        textGUIField[2].Text = m_battleLogic.AiPlayerState.CurrentEnergy.ToString();
    }

    /// <summary>
    /// Refills rows already in m_Spells instead of creating new ones, so m_Spells needs at least
    /// skillPool.Count entries. Rows stack 130 units apart downward: i = 2 lands at y = -260. In
    /// any other grid state energy stays 0, so each costed skill not on cooldown shows as
    /// unaffordable.
    /// </summary>
    public void InitSpellData(List<Skill> skillPool) 
    {
        int currEnergy = 0;
        if (m_battleScript.m_CurrentGridState == GridState.SpellbookPlayer)
        {
            currEnergy = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).CurrentEnergy;
        }
        else if (m_battleScript.m_CurrentGridState == GridState.SpellbookEnemy)
        {
            currEnergy = m_battleLogic.AiPlayerState.CurrentEnergy;
        }
        for (int i = 0; i < skillPool.Count; i++)
        {
            m_Spells[i].GetTransform().localPosition = Vector3.zero;
            m_Spells[i].GetTransform().Translate(new Vector3(0.0f, i * (-130.0f), 0.0f));
            m_Spells[i].SetSpell(skillPool[i], i, currEnergy);
        }


    }

	/// <summary>
	/// The prefab is active only while cloning, so the copies start active and the template stays
	/// hidden afterwards.
	/// </summary>
	public void CreateSpellButtons()
	{
		spellPrefab.SetActiveRecursively(true);
		GameObject spell = null;
        for (int j = 0; j <  DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).SkillPool.Count; j++)
		{
			spell = (GameObject)Instantiate(spellPrefab);
			spell.transform.parent = mainElement.transform;
			spell.transform.localPosition = Vector3.zero;
			
			listControl.AddListElement(spell);
			
            m_Spells.Add((SpellScript)spell.GetComponent(typeof(SpellScript)));
		}
		spellPrefab.SetActiveRecursively(false);
	}


    /// <summary>
    /// Swaps the tab states, clears the old rows and builds fresh ones. Skills come from the
    /// player's pool in SpellbookPlayer and from the AI pool in any other state.
    /// </summary>
    internal void ShowSpellList()
    {
        m_ButtonStates[1].ChangeState("DisabledState", "Disabled");
        m_ButtonStates[0].ChangeState("DisabledState", "Enabled");
        int currEnergy = 0;
        if (m_battleScript.m_CurrentGridState == GridState.SpellbookPlayer)
        {
            currEnergy = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).CurrentEnergy;
        }
        else if (m_battleScript.m_CurrentGridState == GridState.SpellbookEnemy)
        {
            currEnergy = m_battleLogic.AiPlayerState.CurrentEnergy;
        }

        ClearList();
        AllowScroll(true);
        List<Skill> currSkills = null;
        if (m_battleScript.m_CurrentGridState == GridState.SpellbookPlayer)
        {
            currSkills = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).SkillPool;
            Debug.Log("Init Player Spellbook");
        }
        else 
        {
            Debug.Log("Init Enemy Spellbook");
            currSkills = m_battleLogic.AiPlayerState.SkillPool;
        }

        Debug.Log(currSkills.Count + " SpellScript ");

        GameObject spell = null;
        for (int j = 0; j < currSkills.Count; j++)
        {
            spell = (GameObject)Instantiate(spellPrefab);

            spell.SetActiveRecursively(true);
            spell.transform.parent = mainElement.transform;
            spell.transform.localPosition = Vector3.zero;



            SpellScript spellComp = (SpellScript)spell.GetComponent(typeof(SpellScript));

            // Opponent rows switch to the enemy icon texture unless the skill index is 1000. They
            // also lose their InputControl and EventManager, so they can't be clicked.
            if (m_battleScript.m_CurrentGridState == GridState.SpellbookEnemy)
            {
                if (currSkills[j].Index != 1000)
                {
                    spellComp.m_IconSprite.renderer.material.mainTexture = m_EnemyIconMaterial;
                    spellComp.m_IconSprite.ReadTextureAtlasXML();
                }
                Destroy(spell.GetComponentInChildren<InputControl>());
                Destroy(spell.GetComponentInChildren<EventManager>());
            }
            listControl.AddListElement(spell);
            m_Spells.Add(spellComp);
            // The row's index is its position in m_Spells, which equals the number of rows added
            // before it.
            m_Spells[m_Spells.Count - 1].SetSpell(currSkills[j], m_Spells.Count - 1, currEnergy);
        }
    }

    /// <summary>
    /// Walks from the end toward the start, removing each row through listControl. Null rows and
    /// rows without a root are logged and skipped, and the list is emptied either way.
    /// </summary>
    private void ClearList()
    {
        if (m_Spells == null)
        {
            Debug.Log(" spellArray is null");
        }
        else 
        {
            for (int i = m_Spells.Count - 1; i >= 0; i--)
            {
                if (m_Spells[i] == null)
                {
                    Debug.Log("spell " + i + " is null");
                }
                else if (m_Spells[i].m_Root == null)
                {
                    Debug.Log("spell root " + i + " is null");
                }
                else 
                {
                    listControl.RemoveListElementAndDestroy(m_Spells[i].m_Root);
                }
            };
            m_Spells.Clear();
        }
    }

    /// <summary>
    /// Same pattern as ShowSpellList, with the tabs swapped the other way. Each skill is looked up
    /// by inventory item id, and the row index is the item's position in the consumables list.
    /// </summary>
    internal void ShowItemList()
    {
		m_ButtonStates[0].ChangeState("DisabledState", "Disabled");
        m_ButtonStates[1].ChangeState("DisabledState", "Enabled");
        ClearList();
        AllowScroll(true);
        GameObject consumable = null;
        List<InventoryItem> consumables =
            DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.GetConsumableItems();
        Debug.Log(consumables.Count + " consumables");
        for (int j = 0; j < consumables.Count; j++)
        {
            consumable = (GameObject)GameObject.Instantiate(m_ConsumablePrefab);
            consumable.SetActiveRecursively(true);
            consumable.transform.parent = mainElement.transform;
            consumable.transform.localPosition = Vector3.zero;

            listControl.AddListElement(consumable);
            m_Spells.Add((SpellScript)consumable.GetComponent(typeof(SpellScript)));

            Skill skill = m_battleLogic.GameLogic.GetSkill(consumables[j].m_ItemId);
            if (skill == null)
            {
                Debug.LogError("no such item found: " + consumables[j].m_ItemId);
            }
            m_Spells[m_Spells.Count - 1].SetConsumable(skill, j, m_itemUsed);
        }
    }

    /// <summary>
    /// Does nothing while the opponent's book is open. A successful cast sets the turn step to
    /// Spell and closes the book; a refused one shows a screen message and leaves it open.
    /// </summary>
    public void CastSpell(Object o) 
    {
        if (m_battleScript.m_CurrentGridState != GridState.SpellbookEnemy)
        {
            SpellScript spell = (SpellScript)((GameObject)o).GetComponent(typeof(SpellScript));
			
			Debug.Log("Use PlayerSpell " + spell.m_Skill.Index);
			
            if (m_battleLogic.UsePlayerSpell(spell.m_Skill.Index))
            {
                InfrastructureComponentContainer.Get<Battle>().m_turnStep = TurnStep.Spell;
                Debug.Log("Cast Spell");
                MoveSpellbook(false, false);
            }
            else
            {
                RootStart.Instance.ScreenLog("Could not cast Spell " + spell.name);
            }
        }
    }

    /// <summary>
    /// On success, one unit is removed from the inventory. When RemoveItem reports none left, the
    /// skill also leaves the player's consumable pool. Only indices other than 1000 set the turn
    /// step to Spell, but the book closes in both cases.
    /// </summary>
    public void UseConsumable(Object consumableItem) 
    {
        SpellScript ss = ((GameObject)consumableItem).GetComponent<SpellScript>();
        if (m_battleLogic.UsePlayerConsumable(ss.m_Skill.Index))
        {
            m_itemUsed = true;
			
            bool more = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.RemoveItem(ss.m_Skill.Index, 1);
            if (more)
            {
                Debug.Log("Use consumable success and more then 0 potions left");
            }
            else 
            {
                Debug.Log("used last consumable");
                DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).RemoveConsumableFromPool(ss.m_Skill.Index);
            }
            if (ss.m_Skill.Index != 1000)
            {
                InfrastructureComponentContainer.Get<Battle>().m_turnStep = TurnStep.Spell;
            }
            MoveSpellbook(false, false);

        }
        else
        {
            RootStart.Instance.ScreenLog("Could not use consumable item: " + ss.name);
        }
    }
}
