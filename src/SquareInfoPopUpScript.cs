/*
 * Fills the info popup for a board square. The square's attribute picks a localization key and an
 * atlas icon name; the key plus "_name" gives the title, and the bare key gives the description
 * with [VALUE] replaced by the digit that ends magic letter and word names. GetTextureName and
 * GetLocaString are static, so the attribute-to-name mapping is usable without an instance.
 * Showing and hiding move the transform between (0, 0, -650) and x 2000.
 */
using UnityEngine;

public class SquareInfoPopUpScript : MonoBehaviour
{
    [SerializeField]
    private Sprite m_Icon;

    [SerializeField]
    private TextSynchro m_NameText;

    [SerializeField]
    private TextSynchro m_DescriptionText;
    [SerializeField]
    private TextSynchro m_IconMultiplierText;
    [SerializeField]
    private TextSynchro m_IconRequirementText;

    public void Awake()
    {
        // Needs RootStart.Instance to exist when Awake runs; the popup registers itself there and
        // starts hidden.
        RootStart.Instance.m_SquareInfoPopUpScript = this;
        this.transform.parent = RootStart.Instance.transform;
        Leave();
    }

    public void ShowPopUp(Square square)
    {
        Enter();
        // For MagicWord4 the key is "desc_squares_magicword", so the title comes from
        // "desc_squares_magicword_name"; for None both lookups use "Empty" and "Empty_name".
        string locaEntry = GetLocaString(square.MagicCircle);
        string desc = LocaHelper.Tr(locaEntry + "_name");
        if (desc != m_NameText.Text)
        {
            m_NameText.Text = desc;
        }

        desc = LocaHelper.Tr(locaEntry);
        // The placeholder is filled before the comparison, so an unchanged final text is not
        // rewritten.
        ReplacePlaceholders(square, ref desc);
        if (desc != m_DescriptionText.Text)
        {
            m_DescriptionText.Text = desc;
        }

        string iconStr = GetTextureName(square.MagicCircle);
        m_Icon.ChangeTextureAtlasTexture(iconStr);
    }

    private void ReplacePlaceholders(Square square, ref string desc)
    {
        // Works on the enum member's name, not its numeric value.
        string sAttribute = square.MagicCircle.ToString();

        int value = 0;
        // Among the attributes handled in this file, every name containing "Word" or "Letter" ends
        // in one digit, e.g. "TempMagicLetter7" gives 7; coins, Requirement and the rest fill
        // [VALUE] with 0.
        if (sAttribute.Contains("Word") || sAttribute.Contains("Letter"))
        {
            // Only the last character is read, so a two-digit suffix would yield its last digit
            // alone.
            value = System.Convert.ToInt32(sAttribute.Substring(sAttribute.Length - 1, 1));
        }
        // A text without [VALUE] passes through unchanged.
        desc = desc.Replace("[VALUE]", value.ToString());
    }

    internal void Enter()
    {
        this.transform.position = new Vector3(0, 0, -650);
    }


    internal void Leave()
    {
        this.transform.position = new Vector3(2000, 0, 0);
    }

    public void HidePopUp()
    {
        Leave();
    }

    /// <summary>
    /// Icons depend only on the family, not the digit: all ten magic letters and the ten temporary
    /// ones share the letter circle icon, and magic and temporary words share the word circle icon.
    /// None and unhandled values both return "Empty", the latter after logging an error.
    /// </summary>
    public static string GetTextureName(SquareAttribute attrib)
    {
        string attribString = string.Empty;

        switch (attrib)
        {
            case SquareAttribute.None:
                attribString = "Empty";
                break;
            //Letter
            case SquareAttribute.MagicLetter0:
            case SquareAttribute.MagicLetter1:
            case SquareAttribute.MagicLetter2:
            case SquareAttribute.MagicLetter3:
            case SquareAttribute.MagicLetter4:
            case SquareAttribute.MagicLetter5:
            case SquareAttribute.MagicLetter6:
            case SquareAttribute.MagicLetter7:
            case SquareAttribute.MagicLetter8:
            case SquareAttribute.MagicLetter9:
                attribString = "BB_Icon_MagicCircle_L";
                break;
            //Word
            case SquareAttribute.MagicWord0:
            case SquareAttribute.MagicWord1:
            case SquareAttribute.MagicWord2:
            case SquareAttribute.MagicWord3:
            case SquareAttribute.MagicWord4:
            case SquareAttribute.MagicWord5:
            case SquareAttribute.MagicWord6:
            case SquareAttribute.MagicWord7:
            case SquareAttribute.MagicWord8:
            case SquareAttribute.MagicWord9:
                attribString = "BB_Icon_MagicCircle_W";
                break;
            //Coins
            case SquareAttribute.CoinSmall:
                attribString = "Gen_Icon_Gold_S";
                break;
            case SquareAttribute.CoinMedium:
                attribString = "Gen_Icon_Gold_M";
                break;
            case SquareAttribute.CoinLarge:
                attribString = "Gen_Icon_Gold_L";
                break;
            //Heal Coins
            case SquareAttribute.HealCoinSmall:
                attribString = "Gen_Icon_Gold_S";
                break;
            case SquareAttribute.HealCoinMedium:
                attribString = "Gen_Icon_Gold_M";
                break;
            case SquareAttribute.HealCoinLarge:
                attribString = "Gen_Icon_Gold_L";
                break;
            //Dmg Coins
            case SquareAttribute.DmgCoinSmall:
                attribString = "Gen_Icon_Gold_S";
                break;
            case SquareAttribute.DmgCoinMedium:
                attribString = "Gen_Icon_Gold_M";
                break;
            case SquareAttribute.DmgCoinLarge:
                attribString = "Gen_Icon_Gold_L";
                break;
            //DmgHeal Coins
            case SquareAttribute.DmgHealCoinSmall:
                attribString = "Gen_Icon_Gold_S";
                break;
            case SquareAttribute.DmgHealCoinMedium:
                attribString = "Gen_Icon_Gold_M";
                break;
            case SquareAttribute.DmgHealCoinLarge:
                attribString = "Gen_Icon_Gold_L";
                break;
            //Other
            case SquareAttribute.Blocked:
                // Blocked and Requirement squares use lock icons; Invisible maps to the texture
                // name "Invisible".
                attribString = "BB_Icon_Locked_2";
                break;
            case SquareAttribute.Invisible:
                attribString = "Invisible";
                break;
            //Tmp Letter
            case SquareAttribute.TempMagicLetter0:
            case SquareAttribute.TempMagicLetter1:
            case SquareAttribute.TempMagicLetter2:
            case SquareAttribute.TempMagicLetter3:
            case SquareAttribute.TempMagicLetter4:
            case SquareAttribute.TempMagicLetter5:
            case SquareAttribute.TempMagicLetter6:
            case SquareAttribute.TempMagicLetter7:
            case SquareAttribute.TempMagicLetter8:
            case SquareAttribute.TempMagicLetter9:
                attribString = "BB_Icon_MagicCircle_L";
                break;
            //Tmp Word
            case SquareAttribute.TempMagicWord0:
            case SquareAttribute.TempMagicWord1:
            case SquareAttribute.TempMagicWord2:
            case SquareAttribute.TempMagicWord3:
            case SquareAttribute.TempMagicWord4:
            case SquareAttribute.TempMagicWord5:
            case SquareAttribute.TempMagicWord6:
            case SquareAttribute.TempMagicWord7:
            case SquareAttribute.TempMagicWord8:
            case SquareAttribute.TempMagicWord9:
                attribString = "BB_Icon_MagicCircle_W";
                break;
            //Requirement
            case SquareAttribute.Requirement:
                attribString = "BB_Icon_LockedLetter_2";
                break;

            // Reached by any attribute not listed, including values outside the enum's named
            // members.
            default:
                Debug.LogError("Unhandled Square Attribute in GridScript.cs");
                attribString = "Empty";
                break;
        }

        return attribString;
    }

    /// <summary>
    /// Builds a localization key by appending a family suffix to "desc_squares_", e.g. CoinLarge
    /// gives "desc_squares_coin". Sizes and digits 1 to 9 share a key, so the number reaches the
    /// text only through [VALUE].
    /// </summary>
    public static string GetLocaString(SquareAttribute attrib)
    {
        string locaString = "desc_squares_";

        switch (attrib)
        {
            // None and unhandled values replace the whole key with "Empty", dropping the prefix.
            case SquareAttribute.None:
                locaString = "Empty";
                break;
            //Letter
            case SquareAttribute.MagicLetter0:
            case SquareAttribute.MagicLetter1:
            case SquareAttribute.MagicLetter2:
            case SquareAttribute.MagicLetter3:
            case SquareAttribute.MagicLetter4:
            case SquareAttribute.MagicLetter5:
            case SquareAttribute.MagicLetter6:
            case SquareAttribute.MagicLetter7:
            case SquareAttribute.MagicLetter8:
            case SquareAttribute.MagicLetter9:
                locaString += "magicletter";
                break;
            //Word
            case SquareAttribute.MagicWord0:
                locaString += "trap";
                break;
            case SquareAttribute.MagicWord1:
            case SquareAttribute.MagicWord2:
            case SquareAttribute.MagicWord3:
            case SquareAttribute.MagicWord4:
            case SquareAttribute.MagicWord5:
            case SquareAttribute.MagicWord6:
            case SquareAttribute.MagicWord7:
            case SquareAttribute.MagicWord8:
            case SquareAttribute.MagicWord9:
                locaString += "magicword";
                break;
            //Coins
            case SquareAttribute.CoinSmall:
            case SquareAttribute.CoinMedium:
            case SquareAttribute.CoinLarge:
                locaString += "coin"; 
                break;
            //Heal Coins
            case SquareAttribute.HealCoinSmall:
            case SquareAttribute.HealCoinMedium:
            case SquareAttribute.HealCoinLarge:
                locaString += "healcoin"; 
                break;
            //Dmg Coins
            case SquareAttribute.DmgCoinSmall:
            case SquareAttribute.DmgCoinMedium:
            case SquareAttribute.DmgCoinLarge:
                locaString += "dmgcoin"; 
                break;
            //DmgHeal Coins
            case SquareAttribute.DmgHealCoinSmall:
            case SquareAttribute.DmgHealCoinMedium:
            case SquareAttribute.DmgHealCoinLarge:
                locaString += "dmghealcoin"; 
                break;
            //Other
            case SquareAttribute.Blocked:
                locaString += "blocked"; 
                break;
            case SquareAttribute.Invisible:
                locaString += "Invisible"; 
                break;
            //Tmp Letter
            case SquareAttribute.TempMagicLetter0:
            case SquareAttribute.TempMagicLetter1:
            case SquareAttribute.TempMagicLetter2:
            case SquareAttribute.TempMagicLetter3:
            case SquareAttribute.TempMagicLetter4:
            case SquareAttribute.TempMagicLetter5:
            case SquareAttribute.TempMagicLetter6:
            case SquareAttribute.TempMagicLetter7:
            case SquareAttribute.TempMagicLetter8:
            case SquareAttribute.TempMagicLetter9:
                // Temporary letters get their own key, "desc_squares_tempmagicletter", though
                // their icon is shared with permanent ones.
                locaString += "tempmagicletter"; 
                break;
            //Tmp Word
            case SquareAttribute.TempMagicWord0:
                locaString += "trap";
                break;
            case SquareAttribute.TempMagicWord1:
            case SquareAttribute.TempMagicWord2:
            case SquareAttribute.TempMagicWord3:
            case SquareAttribute.TempMagicWord4:
            case SquareAttribute.TempMagicWord5:
            case SquareAttribute.TempMagicWord6:
            case SquareAttribute.TempMagicWord7:
            case SquareAttribute.TempMagicWord8:
            case SquareAttribute.TempMagicWord9:
                locaString += "tempmagicword"; 
                break;
            //Requirement
            case SquareAttribute.Requirement:
                // Requirement squares get "desc_squares_requirement"; their [VALUE] resolves to 0
                // because the name contains neither "Word" nor "Letter".
                locaString += "requirement";
                break;

            default:
                Debug.LogError("Unhandled Square Attribute in GridScript.cs");
                locaString = "Empty";
                break;
        }

        return locaString;
    }
}
