/*
 * Base for inventory items: subclasses supply UseItem, while the shared code maps a numeric item
 * id to a sprite name and plays a random coin sound. The string overloads parse the id with
 * Convert.ToInt32 and pass it to the static int switch, so the parameterless GetItemTexture
 * resolves the texture from the item's own ID property. An id with no matching case gives an empty
 * string.
 */
using UnityEngine;
using System;

public abstract class AbstractItem : IItem {
    #region Items

    private const int Item_A_Add_Health_S = 2001;
    private const int Item_A_Add_Health_M = 2002;
    private const int Item_A_Add_Health_L = 2003;

    private const int Item_A_Add_Energy_S = 2004;
    private const int Item_A_Add_Energy_M = 2005;
    private const int Item_A_Add_Energy_L = 2006;

    private const int Item_B_Explosive_S = 2007;
    private const int Item_B_Explosive_M = 2008;
    private const int Item_B_Explosive_L = 2009;

    private const int Item_B_ElixirOfCombat = 2010;
    #endregion

    public abstract bool UseItem();    

    public string ID { get; set; }
    public string Image { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public int MinLevel { get; set; }

    /// <summary>
    /// Convert.ToInt32 throws FormatException on non-numeric text and returns 0 for null, which
    /// falls to the default case and yields an empty name.
    /// </summary>
    public string GetItemTexture(string id)
    {
        return GetItemTexture(Convert.ToInt32(id));
    }

    public string GetItemTexture()
    {
        return GetItemTexture(ID);
    }

    public static string GetItemTexture(int id)
    {
        string name = string.Empty;

        switch (id)
        {
            // An id of -1 is accepted alongside the 2000-range item ids and gets the coin icon.
            case -1: name = "Gen_Icon_Coins"; break;
            case Item_A_Add_Health_S: name = "WM_Loot_Healthpotion_S"; break;
            case Item_A_Add_Health_M: name = "WM_Loot_Healthpotion_M"; break;
            case Item_A_Add_Health_L: name = "WM_Loot_Healthpotion_L"; break;
            case Item_A_Add_Energy_S: name = "WM_Loot_Energypotion_S"; break;
            case Item_A_Add_Energy_M: name = "WM_Loot_Energypotion_M"; break;
            case Item_A_Add_Energy_L: name = "WM_Loot_Energypotion_L"; break;

            case Item_B_Explosive_S: name = "WM_Loot_Orangesquib"; break;
            case Item_B_Explosive_M: name = "WM_Loot_Orangegranade"; break;
            case Item_B_Explosive_L: name = "WM_Loot_Orangebomb"; break;
            case Item_B_ElixirOfCombat: name = "WM_Loot_Elixir"; break;

            case 2011: name = "WM_Loot_Rattle_S"; break;
            case 2012: name = "WM_Loot_Rattle_L"; break;
            case 2013: name = "WM_Loot_Fortunecookie"; break;
            case 2014: name = "WM_Loot_Midaspotion"; break;
            // 2015 still returns its sprite name but also logs an error, so callers get a texture
            // even for this id.
            case 2015:
                Debug.LogError("this item does not exist!");
                name = "WM_Loot_Superpotion";
                break;
            case 2016: name = "WM_Loot_Strawberry"; break;
            case 2017: name = "WM_Loot_Banana"; break;
            case 2018: name = "WM_Loot_Orange"; break;
            case 2019: name = "WM_Loot_Fruitsalad"; break;
            case 2020: name = "WM_Loot_Holywater"; break;
            case 2021: name = "WM_Loot_Crystalphial"; break;
            // Ids 2022 to 2024 and 2501 to 2503 share cases in pairs, so each pair resolves to the
            // same sprite; for example 2501 and 2022 both give the seeds name.
            case 2022:
            case 2501: name = "WM_Loot_Seeds"; break;
            case 2023:
            case 2502: name = "WM_Loot_Water"; break;
            case 2024:
            case 2503: name = "WM_Loot_Vial"; break;
            // Unknown ids leave name at string.Empty, so the method returns an empty string, never
            // null.
            default: break;
        }

        return name;
    }

    protected void PlayingSound()
    {
        // Random.Range with int arguments excludes the maximum, so randomSfx is 1 to 5 and the
        // clip loaded is one of sfx_buy_with_coins_01 through sfx_buy_with_coins_05.
        int randomSfx = UnityEngine.Random.Range(1, 6);
        AudioClip clip = Resources.Load("SFX/sfx_buy_with_coins_0" + randomSfx) as AudioClip;
        SoundManager.Instance.m_SfxPlayer.PlayOneShot(clip);
    }
}
