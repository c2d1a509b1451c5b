/*
 * Describes one castable skill: name, description texts with [VALUE1]/[VALUE2] placeholders, cost,
 * cooldown, index, two numeric values, boost power and image. Cooldown is the configured length,
 * and ActualCooldown counts the turns still remaining. SetCooldownForSkillActivation starts that
 * count and DecreaseCooldown steps it down to zero. GenerateSkill produces an independent copy for
 * a player with the placeholders already filled in. Text assigned to the name and description
 * setters is passed through LocaHelper.Tr before being stored.
 */
using System;
using System.Linq;
using UnityEngine;

public class Skill
{
    private string m_Name;
    private string m_Description = string.Empty;
    private string m_ShortDescription = string.Empty;
    private int m_Cooldown;
    private int m_Cost;
    private int m_Index;
    private int m_Value1;
    private int m_Value2;
    private int boostPower;

    private string image;

    private int m_ActualCooldown;

    public Skill()
    {
        this.m_Cooldown = ActualCooldown = 0;
    }

    /// <summary>
    /// Only the name and item are taken from the inventory item. The descriptions stay empty, and
    /// cost, cooldown and values stay 0.
    /// </summary>
    public Skill(InventoryItem inventoryItem)
    {
        m_InventoryItem = inventoryItem;
        this.Name = inventoryItem.m_Name;
        ActualCooldown = 0;

    }

    /// <summary>
    /// The copy gets the substituted descriptions through its setters, so that text passes through
    /// LocaHelper.Tr again. It has no inventory item, because that read-only field is set only by
    /// the other constructor.
    /// </summary>
    public Skill GenerateSkill()
    {
        Skill generatedSkill = new Skill();
        generatedSkill.Name = this.Name;
        string genDescription = m_Description.Replace("[VALUE1]", Value1.ToString());
        genDescription = genDescription.Replace("[VALUE2]", Value2.ToString()); ;
        generatedSkill.Description = genDescription;

        genDescription = m_ShortDescription.Replace("[VALUE1]", Value1.ToString());
        genDescription = genDescription.Replace("[VALUE2]", Value2.ToString()); ;
        generatedSkill.ShortDescription = genDescription;

        generatedSkill.Value1 = Value1;
        generatedSkill.Value2 = Value2;

        generatedSkill.Index = Index;
        generatedSkill.m_Cost = m_Cost;
        generatedSkill.m_Cooldown = m_Cooldown;
        generatedSkill.ActualCooldown = 0;
        generatedSkill.boostPower = boostPower;
        generatedSkill.image = image;
        return generatedSkill;
    }

    /// <summary>
    /// The description getters substitute Value1 and Value2 on every read. A description holding
    /// "[VALUE1] damage" with Value1 = 4 reads as "4 damage".
    /// </summary>
    public string Name { get { return m_Name; } set { m_Name = LocaHelper.Tr(value, value); } }
    public string Description { get { string desc = m_Description.Replace("[VALUE1]", Value1.ToString()); return desc.Replace("[VALUE2]", Value2.ToString()); } set { m_Description = LocaHelper.Tr(value, value); } }
    /// <summary>
    /// After translation, a literal backslash-n sequence in the short description is turned into a
    /// real line break.
    /// </summary>
    public string ShortDescription { get { string str = m_ShortDescription.Replace("[VALUE1]", Value1.ToString()); return str.Replace("[VALUE2]", Value2.ToString()); } set { m_ShortDescription = LocaHelper.Tr(value, value); m_ShortDescription = m_ShortDescription.Replace("\\n", "\n"); } }

    public int Cooldown { get { return m_Cooldown; } set { m_Cooldown = value; } }
    /// <summary>
    /// Starts the countdown: with Cooldown 3 the skill needs three DecreaseCooldown calls to get
    /// back to 0.
    /// </summary>
    public void SetCooldownForSkillActivation()
    {
        m_ActualCooldown = Cooldown;
    }
    public int Cost { get { return m_Cost; } set { m_Cost = value; } }
    public int ActualCooldown { get { return m_ActualCooldown; } set { m_ActualCooldown = value; } }
    public int Index { get { return m_Index; } set { m_Index = value; } }
    public int Value1 { get { return m_Value1; } set { m_Value1 = value; } }
    public int Value2 { get { return m_Value2; } set { m_Value2 = value; } }
    public int BoostPower { get { return boostPower; } set { boostPower = value; } }

    public string Image
    {
        get { return image; }
        set { image = value; }
    }

    internal readonly InventoryItem m_InventoryItem;

    /// <summary>
    /// Counts down by one per call and stops at 0, logging each reduction.
    /// </summary>
    public void DecreaseCooldown()
    {
        if (m_ActualCooldown > 0)
        {
            Debug.Log("reduce Cooldown of " + this.Name + " from " + m_ActualCooldown);
            m_ActualCooldown--;
        }
    }
}
