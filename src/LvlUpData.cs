/*
 * Loads four text resources of "number=text" or "key=number" lines into arrays, then answers
 * queries about star thresholds, level rewards, boost board rewards and key IDs from them. One
 * shared instance is built on the first read of m_Instance, and its constructor loads the tables
 * in a fixed order. Reward strings that start with "h" or "e" carry a number after the letter.
 * Summarize folds these into one total each, so query results list other rewards first, then at
 * most one "h" and one "e" entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

internal class LvlUpData
{
    /// <summary>
    /// Static because the static m_Instance getter has to pass it to the constructor.
    /// </summary>
    private static string m_Level2StarsTXTFileName = "Level2Exp";
    private string m_LevelRewardsTXTFileName = "LevelRewards";
    private string m_BoostBoardRewardsTXTFileName = "BoostBoardRewards";
    private string m_KeyIDPairTXTFileName = "KeyToID";

    private static LvlUpData _Instance;

    /// <summary>
    /// Index i holds the stars needed for level i + 1; the length comes from the MaxLevel line.
    /// </summary>
    public int[] m_Level2Stars;
    public Reward[] m_LevelRewards;
    /// <summary>
    /// Each m_Value is a boost power threshold, and m_Reward is what reaching it grants.
    /// </summary>
    public Reward[] m_BoostBoardRewards;
    public KeyToID[] m_KeyIDPairs;

    /// <summary>
    /// Built on the first read; every later read returns that same object.
    /// </summary>
    internal static LvlUpData m_Instance
    {
        get
        {
            if (_Instance == null) { _Instance = new LvlUpData(m_Level2StarsTXTFileName); }
            return _Instance;
        }
    }

    /// <summary>
    /// The argument is used as the resource name of the star table.
    /// </summary>
    internal LvlUpData(string characterClass)
    {
        InitializeLevelUpData(characterClass);
        InitializeLevelRewards();
        InitializeBoostBoardRewards();
        InitializeKeyIdPairs();
    }

    /// <summary>
    /// Reloads all four tables in constructor order, replacing the arrays.
    /// </summary>
    [ContextMenu("LoadAll")]
    public void InitializeAll()
    {
        InitializeLevelUpData(m_Level2StarsTXTFileName);
        InitializeLevelRewards();
        InitializeBoostBoardRewards();
        InitializeKeyIdPairs();
    }

    /// <summary>
    /// Takes every entry for exactly this level. For example, 5=h2, 5=h3 and 5=f7 give ["f7",
    /// "h5"].
    /// </summary>
    public string[] GetLevelRewards(int Level)
    {
        List<string> lts = new List<string>();
        for (int i = 0; i < m_LevelRewards.Length; i++)
        {
            if (m_LevelRewards[i].m_Value == Level)
            {
                lts.Add(m_LevelRewards[i].m_Reward);
            }
        }
        // Summarize changes lts in place, so its return value is not needed.
        Summarize(lts);
        string[] ret = new string[lts.Count];
        lts.CopyTo(ret);
        return ret;
    }

    /// <summary>
    /// The first entry whose reward matches wins; 0 means no level lists it.
    /// </summary>
    public int GetLevelForFormula(string formulaId) {
        for (int i = 0; i < m_LevelRewards.Length; i++)
        {
            if (m_LevelRewards[i].m_Reward.Equals(formulaId))
            {
                return m_LevelRewards[i].m_Value;
            }
        }
        return 0;
    }

    /// <summary>
    /// Thresholds in the half-open range (old, new] count, so a reward at exactly oldValue is not
    /// granted twice. The swap makes the argument order irrelevant.
    /// </summary>
    public string[] GetBBRewards(int oldValue, int newValue)
    {
        List<string> lts = new List<string>();
        if (oldValue > newValue)
        {
            int z = oldValue;
            oldValue = newValue;
            newValue = z;
        }
        for (int i = 0; i < m_BoostBoardRewards.Length; i++)
        {
            if (m_BoostBoardRewards[i].m_Value > oldValue && m_BoostBoardRewards[i].m_Value <= newValue)
            {
                lts.Add(m_BoostBoardRewards[i].m_Reward);
            }
        }

        // Past 200, each full 10 points adds h1 or e1, alternating by step index counted from 200.
        // For old 195 and new 235, From is -5/10 = 0 and To is 3, which gives h1, e1, h1 and then
        // h2, e1 after Summarize.
        if (newValue > 200)
        {
            int RewardLvlFrom = (oldValue - 200) / 10;
            int RewardLvlTo = (newValue - 200) / 10;
            // Integer division truncates toward zero, so only an oldValue of 190 or below yields a
            // negative start here. An oldValue of 150 gives -5, which is clamped to 0.
            if (RewardLvlFrom < 0) { RewardLvlFrom = 0; }

            for (int i = RewardLvlFrom; i < RewardLvlTo; i++)
            {
                if (i % 2 == 0)
                {
                    lts.Add("h1");
                }
                else
                {
                    lts.Add("e1");
                }
            }
        }

        Summarize(lts);

        string[] ret = new string[lts.Count];
        lts.CopyTo(ret);
        return ret;
    }

    /// <summary>
    /// Finds the smallest threshold above current. The large start value lets the first match
    /// replace it.
    /// </summary>
    public int GetNeedBoostPowerToLevelUp(int current)
    {
        int ret = 999999999;
        bool gotHit = false;
        for (int i = 0; i < m_BoostBoardRewards.Length; i++)
        {
            if (m_BoostBoardRewards[i].m_Value > current && m_BoostBoardRewards[i].m_Value <= ret)
            {
                ret = m_BoostBoardRewards[i].m_Value;
                gotHit = true;
            }
        }
        // With no threshold left, the next multiple of 10 strictly above current is used: 237
        // gives 240, and 240 gives 250.
        if (!gotHit)
        {
            ret = (current / 10 + 1) * 10;
        }
        return ret;
    }

    /// <summary>
    /// Levels are 1-based; 0, negatives or levels past the table give 0.
    /// </summary>
    public int GetNeededStarsForLevel(int Level)
    {
        if (Level > 0 && m_Level2Stars.Length >= Level)
        {
            return m_Level2Stars[Level - 1];
        }
        else
        {
            return 0;
        }
    }

    public int GetLevelByStarAmount(int Stars)
    {
        int ret = 0;
        for (int i = 0; i < m_Level2Stars.Length; i++)
        {
            // The last match wins, so this returns the highest level whose star entry is at most
            // the given amount, or 0 if none is.
            if (m_Level2Stars[i] <= Stars)
            {
                ret = i + 1;
            }
        }
        return ret;
    }

    /// <summary>
    /// Key must be non-empty. "h" and "e" keys return their number, so "h12" gives 12. Other keys
    /// return their ID from the table, or -1 if absent.
    /// </summary>
    public int KeyToValue(string Key)
    {
        if (Key.Substring(0, 1) == "h" || Key.Substring(0, 1) == "e")
        {
            return int.Parse(Key.Substring(1, Key.Length - 1));
        }
        else
        {
            for (int i = 0; i < m_KeyIDPairs.Length; i++)
            {
                if (m_KeyIDPairs[i].m_Key == Key)
                {
                    return m_KeyIDPairs[i].m_ID;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift items not yet visited. A total of zero is not
    /// re-added, so "h0" vanishes.
    /// </summary>
    private List<string> Summarize(List<string> lts)
    {
        int HealthySum = 0;
        int EnduranceSum = 0;
        for (int i = lts.Count - 1; i >= 0; i--)
        {
            if (lts[i].Substring(0, 1) == "h")
            {
                HealthySum += int.Parse(lts[i].Substring(1, lts[i].Length - 1));
                lts.RemoveAt(i);
            }
            else if (lts[i].Substring(0, 1) == "e")
            {
                EnduranceSum += int.Parse(lts[i].Substring(1, lts[i].Length - 1));
                lts.RemoveAt(i);
            }
        }
        if (HealthySum > 0)
        {
            lts.Add("h" + HealthySum);
        }
        if (EnduranceSum > 0)
        {
            lts.Add("e" + EnduranceSum);
        }
        return lts;
    }

    [ContextMenu("LoadLevel2Stars")]
    private void InitializeLevelUpData(string characterClass)
    {
        // Lines starting with "//" are skipped, and any other non-empty line needs at least two
        // characters. Entries before the MaxLevel line are ignored.
        string txtFileName = characterClass;
        TextAsset t = Resources.Load(txtFileName) as TextAsset;
        string txt = t.text.Replace("\r", "");
        char[] chars = new char[1];
        chars[0] = '\n';
        // Windows line ends lose their '\r' above, so lines are split on '\n' only.
        string[] lines = txt.Split(chars);
        bool gotMaxLvl = false;
        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].Length > 0)
            {
                if (lines[i].Substring(0, 2) != "//")
                {
                    // The lines are already split, so reusing the array with '=' only affects the
                    // split of each line.
                    chars[0] = '=';
                    string[] parts = lines[i].Split(chars);
                    if (parts[0] == "MaxLevel"){
                        gotMaxLvl = true;
                        // A second MaxLevel line replaces the array, which drops earlier entries.
                        m_Level2Stars = new int[int.Parse(parts[1])];
                    }else if (gotMaxLvl){
                        // A level above MaxLevel logs an error and is skipped.
                        if (m_Level2Stars.Length > int.Parse(parts[0]) - 1)
                        {
                            m_Level2Stars[int.Parse(parts[0]) - 1] = int.Parse(parts[1]);
                        }
                        else
                        {
                            Debug.LogError("MaxLevel in " + txtFileName + ".txt is not definded correctly!");
                        }
                    }
                }
            }
        }
        if (!gotMaxLvl)
        {
            Debug.LogError("MaxLevel ist not defined! -> No Level 2 Stars Data Loaded!");
        }
    }

    [ContextMenu("LoadLevelUpRewards")]
    private void InitializeLevelRewards()
    {
        // Lines are "level=reward". A level may appear on several lines, and GetLevelRewards
        // gathers them all.
        string txtFileName = m_LevelRewardsTXTFileName;
        TextAsset t = Resources.Load(txtFileName) as TextAsset;
        string txt = t.text.Replace("\r", "");
        char[] chars = new char[1];
        chars[0] = '\n';
        string[] lines = txt.Split(chars);
        List<Reward> rewards = new List<Reward>();
        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].Length > 0)
            {
                if (lines[i].Substring(0, 2) != "//")
                {
                    chars[0] = '=';
                    string[] parts = lines[i].Split(chars);
                    // Only the first two parts are read, so "3=a=b" stores "a".
                    rewards.Add(new Reward(int.Parse(parts[0]), parts[1]));
                }
            }
        }
        // The array is sized exactly to the parsed entries.
        m_LevelRewards = new Reward[rewards.Count];
        rewards.CopyTo(m_LevelRewards);
    }

    [ContextMenu("LoadBoostBoardRewards")]
    private void InitializeBoostBoardRewards()
    {
        // Lines are "threshold=reward" and are kept in file order. The queries scan the whole
        // array, so the order does not matter.
        string txtFileName = m_BoostBoardRewardsTXTFileName;
        TextAsset t = Resources.Load(txtFileName) as TextAsset;
        string txt = t.text.Replace("\r", "");
        char[] chars = new char[1];
        chars[0] = '\n';
        string[] lines = txt.Split(chars);
        List<Reward> rewards = new List<Reward>();
        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].Length > 0)
            {
                if (lines[i].Substring(0, 2) != "//")
                {
                    chars[0] = '=';
                    string[] parts = lines[i].Split(chars);
                    rewards.Add(new Reward(int.Parse(parts[0]), parts[1]));
                }
            }
        }
        m_BoostBoardRewards = new Reward[rewards.Count];
        rewards.CopyTo(m_BoostBoardRewards);
    }

    [ContextMenu("LoadKeyIDPairs")]
    private void InitializeKeyIdPairs()
    {
        // Lines are "key=id"; if a key is repeated, KeyToValue returns the first one.
        string txtFileName = m_KeyIDPairTXTFileName;
        TextAsset t = Resources.Load(txtFileName) as TextAsset;
        string txt = t.text.Replace("\r", "");
        char[] chars = new char[1];
        chars[0] = '\n';
        string[] lines = txt.Split(chars);
        List<KeyToID> pairs = new List<KeyToID>();
        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].Length > 0)
            {
                if (lines[i].Substring(0, 2) != "//")
                {
                    chars[0] = '=';
                    string[] parts = lines[i].Split(chars);
                    pairs.Add(new KeyToID(parts[0], int.Parse(parts[1])));
                }
            }
        }
        m_KeyIDPairs = new KeyToID[pairs.Count];
        pairs.CopyTo(m_KeyIDPairs);
    }
}

/// <summary>
/// Pairs a number with a reward string; the number is a level or a boost threshold depending on the
/// table.
/// </summary>
[Serializable]
public class Reward
{
    public int m_Value;
    public string m_Reward;

    public Reward(int Value, string Reward)
    {
        m_Value = Value;
        m_Reward = Reward;
    }
}

/// <summary>
/// Maps a reward key to the integer ID that KeyToValue returns.
/// </summary>
[Serializable]
public class KeyToID
{
    public string m_Key;
    public int m_ID;

    public KeyToID(string Key, int ID)
    {
        m_Key = Key;
        m_ID = ID;
    }
}
