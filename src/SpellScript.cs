/*
 * Fills one spellbook row from a Skill, as a castable spell through SetSpell or as a consumable
 * through SetConsumable. Each setter picks the row's list state (Used, Disabled, Unused or
 * Locked). It also fills the name, the description with [VALUE1] and [VALUE2] replaced, and the
 * resource fields and icons. Awake caches the resource sprites, so it must have run before either
 * setter is called.
 */
using UnityEngine;

public class SpellScript : MonoBehaviour {

    /// <summary>
    /// Set to this object in Awake; SpellBook passes it to listControl to remove and destroy the
    /// row.
    /// </summary>
    public GameObject m_Root;

    internal StateManager stateManager;

    public StateManager m_Resource1StateMgr;
    public StateManager m_Resource2StateMgr;
    public StateManager m_Resource3StateMgr;

    public TextSynchro name;
    public TextSynchro description;
    public TextSynchro m_AvailableAmount;
    public TextSynchro m_Resource1;
    public TextSynchro m_Resource2;
    public TextSynchro m_Resource3;

    public TextSynchro unavaible;

    internal Sprite m_Resource1Sprite;
    internal Sprite m_Resource2Sprite;
    internal Sprite m_Resource3Sprite;

	public Sprite m_IconSprite;

    internal AlchemyItemData alchemyItem;

    internal InventoryItem m_ConsumableItem;

    internal Skill m_Skill;
	
	private int m_Index;

	/// <summary>
	/// Each resource state manager's object needs a Sprite, because the setters change those icons.
	/// </summary>
	void Awake () 
    {
        m_Root = gameObject;
        stateManager = (StateManager)gameObject.GetComponent(typeof(StateManager));

        m_Resource1Sprite = (Sprite)m_Resource1StateMgr.gameObject.GetComponent(typeof(Sprite));
        m_Resource2Sprite = (Sprite)m_Resource2StateMgr.gameObject.GetComponent(typeof(Sprite));
        m_Resource3Sprite = (Sprite)m_Resource3StateMgr.gameObject.GetComponent(typeof(Sprite));

	}

    void Update () {
		
	}

    /// <summary>
    /// index is the row's list position, and currentEnergy is the caster's energy for the
    /// affordability check.
    /// </summary>
    public void SetSpell(Skill s, int index, int currentEnergy)
    {


        m_Skill = s;
        m_Index = index;
        m_IconSprite.ChangeTextureAtlasTexture(s.Image);
		
		m_AvailableAmount.Text = string.Empty;
		
        // A skill on cooldown shows as Used with the remaining turns, using the singular text for
        // exactly one turn.
        if (s.ActualCooldown > 0)
        {
            stateManager.ChangeState("SpellbookListElementStates", "Used");
            if (s.ActualCooldown == 1) 
            {

                unavaible.Text = LocaHelper.Tr("sb_description_cooldown_singular").Replace("[VALUE]", s.ActualCooldown.ToString());
            }
            else
            {
                unavaible.Text = LocaHelper.Tr("sb_description_cooldown").Replace("[VALUE]", s.ActualCooldown.ToString());
            }
            description.Text = s.Description;
            description.Text = description.Text.Replace("[VALUE1]", s.Value1.ToString());
            description.Text = description.Text.Replace("[VALUE2]", s.Value2.ToString());
            name.Text = s.Name;
            m_Resource2.Text = s.Cost.ToString();
            // Shows one less than Cooldown, clamped at zero: Cooldown 3 shows 2, and Cooldown 0
            // shows 0.
            int cool = s.Cooldown - 1;
            if (cool < 0)
            {
                cool = 0;
            }
            m_Resource1.Text = string.Empty;
            m_Resource3.Text = cool.ToString();
            name.Text = s.Name;
            m_Resource2Sprite.ChangeTextureAtlasTexture("Gen_Icon_Energy");
        }
        else
        {
            m_Resource2.Text = s.Cost.ToString();
            int cool = s.Cooldown - 1;
            if (cool < 0)
            {
                cool = 0;
            }
            m_Resource1.Text = string.Empty;
            m_Resource3.Text = cool.ToString();
            name.Text = s.Name;
            // A skill with no cost and no cooldown counts as passive, except index 1000. It gets
            // the passive suffix, and both resource fields and icons are blanked.
            if (s.Cooldown == 0 && s.Cost == 0 && s.Index != 1000)
            {
                m_Resource2.Text = string.Empty;
                m_Resource3.Text = string.Empty;
                name.Text += " - " + LocaHelper.Tr("desc_spell_passive", "Passive");
                m_Resource3Sprite.ChangeTextureAtlasTexture("empty");
                m_Resource2Sprite.ChangeTextureAtlasTexture("empty");
            }
            else {
                // Cost 4 against energy 3 disables the row and marks the energy resource
                // Unavailable; cost 3 against 3 leaves it usable.
                if (s.Cost > currentEnergy)
                {
                    stateManager.ChangeState("SpellbookListElementStates", "Disabled");
                    unavaible.Text = string.Empty;
                    m_Resource2StateMgr.ChangeState("Ressource02States", "Unavailable");
                    m_Resource3Sprite.ChangeTextureAtlasTexture("Gen_Icon_Time");
                    m_Resource2Sprite.ChangeTextureAtlasTexture("Gen_Icon_Energy");
                }
                else
                {
                    stateManager.ChangeState("SpellbookListElementStates", "Unused");
                    m_Resource3Sprite.ChangeTextureAtlasTexture("Gen_Icon_Time");
                    m_Resource2Sprite.ChangeTextureAtlasTexture("Gen_Icon_Energy");
                    m_Resource2StateMgr.ChangeState("Ressource02States", "Available");
                }
            }
            description.Text = s.Description;
            description.Text = description.Text.Replace("[VALUE1]", s.Value1.ToString());
            description.Text = description.Text.Replace("[VALUE2]", s.Value2.ToString());

        }
    }

    /// <summary>
    /// Consumable rows show the owned count from the player's inventory and blank the first two
    /// resource fields. The third field shows the full Cooldown, without the minus one used for
    /// spells.
    /// </summary>
    internal void SetConsumable(Skill skill, int index, bool itemUsed)
    {
        m_Index = index;
        m_IconSprite.ChangeTextureAtlasTexture(skill.Image);
        m_Skill = skill;
        int itemCount = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).
            m_Inventory.GetItemCount(m_Skill.Index);

        // This is only the starting state. A running cooldown switches it to Used, and so does an
        // earlier item use while items remain.
        if (itemCount <= 0)
        {
            stateManager.ChangeState("SpellbookListElementStates", "Locked");
        }
        else
        {
            stateManager.ChangeState("SpellbookListElementStates", "Unused");
        }
        m_AvailableAmount.Text = itemCount.ToString();
        if (m_Skill.ActualCooldown > 0)
        {
            stateManager.ChangeState("SpellbookListElementStates", "Used");
            if (m_Skill.ActualCooldown == 1)
            {
                unavaible.Text = LocaHelper.Tr("sb_description_cooldown_singular").Replace("[VALUE]", m_Skill.ActualCooldown.ToString());
            }
            else 
            {
                unavaible.Text = LocaHelper.Tr("sb_description_cooldown").Replace("[VALUE]", m_Skill.ActualCooldown.ToString());
            }
            description.Text = skill.Description;
            description.Text = description.Text.Replace("[VALUE1]", skill.Value1.ToString());
            description.Text = description.Text.Replace("[VALUE2]", skill.Value2.ToString());
            name.Text = skill.Name;
            m_Resource1.Text = string.Empty;
            m_Resource2.Text = string.Empty;

            m_Resource2Sprite.ChangeTextureAtlasTexture("empty");

            m_Resource3.Text = m_Skill.Cooldown.ToString();
        }
        else if (itemUsed)
        {
            description.Text = skill.Description;
            description.Text = description.Text.Replace("[VALUE1]", skill.Value1.ToString());
            description.Text = description.Text.Replace("[VALUE2]", skill.Value2.ToString());
            name.Text = skill.Name;
            m_Resource1.Text = string.Empty;
            m_Resource2.Text = string.Empty;

            m_Resource2Sprite.ChangeTextureAtlasTexture("empty");

            m_Resource3.Text = m_Skill.Cooldown.ToString();
            if (itemCount > 0)
            {
                stateManager.ChangeState("SpellbookListElementStates", "Used");
                unavaible.Text = LocaHelper.Tr("sb_description_item_global_cooldown");
            }
        }
        else 
        {
            Debug.Log("Get Item count for item " + m_Skill.Name + " with index " + m_Skill.Index + " and spellbook index " + m_Index);
            description.Text = skill.Description;
            description.Text = description.Text.Replace("[VALUE1]", skill.Value1.ToString());
            description.Text = description.Text.Replace("[VALUE2]", skill.Value2.ToString());
            name.Text = m_Skill.Name;
            m_Resource1.Text = string.Empty;
            m_Resource2.Text = string.Empty;

            m_Resource2Sprite.ChangeTextureAtlasTexture("empty");

            m_Resource3.Text = m_Skill.Cooldown.ToString();
        }
    }

    public int GetIndex() 
    {
        return m_Index;
    }

	public Transform GetTransform ()
    {
        return transform;
	}
}
