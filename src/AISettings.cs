/// <summary>
/// Holds AI tuning values for one difficulty level, read from config lines when the object is
/// built. The constructor sets the word-length defaults first. LoadSettings then overwrites any
/// value whose key appears inside the section named after the difficulty. Keys missing from that
/// section keep their default, or zero for the plain fields.
/// </summary>
public class AISettings
{
    public int m_iMaxWordChance;
    public int m_iMaxWordPower;
    public int m_iCoins;
    public int m_iIngredientsMax;
    public int m_iIngredientsMin;
    public int m_iSpecialRule;
    public AISettings(string[] strConfig, DifficultLevel diff)
    {
        // These defaults stay only if the section has no MinWordLength or MaxWordLength line.
        MinWordLength = 2;
        MaxWordLength = 7;
        LoadSettings(strConfig, diff);
    }

    public int Commoness { get; set; }
    public int MinWordLength { get; set; }
    public int MaxWordLength { get; set; }

    private void LoadSettings(string[] strConfig, DifficultLevel diff)
    {
        bool bEndReached = false;
        bool bStartevaluating = false;
        int iTimeOut = 0;

        // Each pass scans the whole array, and another pass starts only while no end marker has
        // been seen.
        while (!bEndReached)
        {

            // For a level whose ToString gives Easy, the section runs from the line [KI_Easy] to
            // [/KI_Easy]; matching is exact and case-sensitive, so a marker with trailing spaces
            // is not found.
            string strStart = "[KI_" + diff.ToString() + "]";
            string strEnd = "[/KI_" + diff.ToString() + "]";

            foreach (string strLine in strConfig)
            {
                if (strLine.Equals(strStart))
                {
                    bStartevaluating = true;
                }
                else if (strLine.Equals(strEnd))
                {
                    bEndReached = true;
                    bStartevaluating = false;
                }

                // The start marker line itself reaches this check but matches no key, while the
                // end marker line is skipped because the flag was just cleared.
                if (bStartevaluating)
                {
                    char[] cEqual = { '=' };
                    if (strLine.StartsWith("MaxWordPower="))
                    {
                        string[] strSplit = strLine.Split(cEqual);
                        this.m_iMaxWordPower = System.Convert.ToInt32(strSplit[1]);
                    }
                    else if (strLine.StartsWith("MaxWordChance="))
                    {
                        string[] strSplit = strLine.Split(cEqual);
                        this.m_iMaxWordChance = System.Convert.ToInt32(strSplit[1]);
                    }
                    else if (strLine.StartsWith("Coins="))
                    {
                        // Example: Coins=50 splits into Coins and 50, giving 50; a non-numeric
                        // value makes Convert.ToInt32 throw, and a key repeated in the section
                        // keeps its last value.
                        string[] strSplit = strLine.Split(cEqual);
                        this.m_iCoins = System.Convert.ToInt32(strSplit[1]);
                    }
                    else if (strLine.StartsWith("Ingredients_Min="))
                    {
                        string[] strSplit = strLine.Split(cEqual);
                        this.m_iIngredientsMin = System.Convert.ToInt32(strSplit[1]);
                    }
                    else if (strLine.StartsWith("Ingredients_Max="))
                    {
                        string[] strSplit = strLine.Split(cEqual);
                        this.m_iIngredientsMax = System.Convert.ToInt32(strSplit[1]);
                    }
                    else if (strLine.StartsWith("SpecialRule="))
                    {
                        string[] strSplit = strLine.Split(cEqual);
                        this.m_iSpecialRule = System.Convert.ToInt32(strSplit[1]);
                    }
                    else if (strLine.StartsWith("Commoness="))
                    {
                        string[] strSplit = strLine.Split(cEqual);
                        this.Commoness = System.Convert.ToInt32(strSplit[1]);
                    }
                    else if (strLine.StartsWith("MinWordLength="))
                    {
                        string[] strSplit = strLine.Split(cEqual);
                        this.MinWordLength = System.Convert.ToInt32(strSplit[1]);
                    }
                    else if (strLine.StartsWith("MaxWordLength="))
                    {
                        string[] strSplit = strLine.Split(cEqual);
                        this.MaxWordLength = System.Convert.ToInt32(strSplit[1]);
                    
                    }
                }
            }
            // With no end marker, each pass repeats the same parsing, so after 1001 passes the
            // method logs and returns with whatever it already parsed.
            iTimeOut++;
            if (iTimeOut > 1000)
            {
                Log.Write("sec error!");
                return;
            }
            
        }

    }
    

}
