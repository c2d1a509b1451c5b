/*
 * Parses a level from an array of "Key=Value" lines into board size, tile rows, starting word
 * placement, enemy data, dialogue ids, AI skill chances, health-based story triggers and three AI
 * difficulty settings. Every value is looked up by scanning the whole array for its key. Absent
 * integer keys read as -1, and the indexed lists (AISkillNumber1, Skill1Chance, …;
 * HealthStoryTrigger1, StoryIndex1, …; L0, L1, …) rely on that or on null to find their end. The
 * constructor does all parsing at once, and the object is read through fields and properties
 * afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Repräsentiert ein Level
///
/// - Laden der Daten
/// - in Array verwandeln
/// </summary>
public class LevelData
{

    /// <summary>
    /// Indexed as [row][column]: m_iSizeY rows of m_iSizeX cells, filled from the L0, L1, …
    /// entries. Cells with no value in their row stay null.
    /// </summary>
    internal string[][] m_LevelLines;

    public int m_iSizeX;
    public int m_iSizeY;

    public string m_strStartingWord;

    public int m_iStartingWordLength;

    public int m_iStartingWordX;
    public int m_iStartingWordY;
    public int m_iStartingWordDirection;

    public Dictionary<int, int> SkillList { get; set; }

    public Dictionary<int, int> StoryTriggerList { get; set; }

    private int m_iLevelNumber;
    private int m_iZoneNumber;

    public int LetterChangeChance
    {
        get { return m_iLetterChangeChance; }
    }

    private string m_strEnemyName;
    private string m_strEnemyTextureName;

    private int m_iAIHealth;
    private int m_iAIEnergy;

    private int m_iLetterChangeChance;

    public int m_DialogueId;
    public int m_BattleEndDialogueId;
    public int m_BattleDialogueIdForPosition;

    public int Health
    {
        get { return m_iAIHealth; }
    }
    public int Energy
    {
        get { return m_iAIEnergy; }
    }


    public string EnemyName
    {
        get { return m_strEnemyName; }
    }

    public string EnemyTextureName
    {
        get { return m_strEnemyTextureName; }
    }


    /// <summary>
    /// The three difficulty getters read slots 0, 1 and 2, which the constructor fills last.
    /// </summary>
    internal AISettings EasyAI
    {
        get { return m_KISettings[0]; }
    }
    internal AISettings MediumAI
    {
        get { return m_KISettings[1]; }
    }
    internal AISettings HardAI
    {
        get { return m_KISettings[2]; }
    }
    public AISettings[] AI
    {
        get { return m_KISettings; }
    }

    public string AIName
    {
        get
        {
            return EnemyName;
        }
    }
    AISettings[] m_KISettings = new AISettings[3];

    public LevelData(string[] levelConfig)
    {
        SkillList = new Dictionary<int, int>();
        StoryTriggerList = new Dictionary<int, int>();
        // The size must be parsed before LoadLevelLines, because the row arrays are allocated from
        // m_iSizeX and m_iSizeY.
        SetLevelSize(GetStringFromConfig(levelConfig, "LevelSize"));
        LoadLevelLines(levelConfig);

        m_iStartingWordLength = GetIntFromConfig(levelConfig, "StartingWordLength");
        m_iStartingWordX = GetIntFromConfig(levelConfig, "StartingWordX");
        m_iStartingWordY = GetIntFromConfig(levelConfig, "StartingWordY");
        m_iStartingWordDirection = GetIntFromConfig(levelConfig, "StartingDirection");
        m_strEnemyName = GetStringFromConfig(levelConfig, "EnemyName");
        m_strEnemyTextureName = GetStringFromConfig(levelConfig, "EnemyTextureName");
        m_iAIHealth = GetIntFromConfig(levelConfig, "AIHealth");
        m_iAIEnergy = GetIntFromConfig(levelConfig, "AIEnergy");
        // Level and zone are stored zero-based: "LevelNumber=3" becomes 2, and a missing key
        // becomes -1 - 1 = -2.
        m_iLevelNumber = GetIntFromConfig(levelConfig, "LevelNumber") - 1;
        m_iZoneNumber = GetIntFromConfig(levelConfig, "ZoneNumber") - 1;
        m_DialogueId = GetIntFromConfig(levelConfig, "DialogueId");
        m_BattleEndDialogueId = GetIntFromConfig(levelConfig, "BattleEndDialogueId");
        m_BattleDialogueIdForPosition = GetIntFromConfig(levelConfig, "BattleDialogueIdForPosition");

        int skillNumber = -1;
        int skillChance = -1;
        int n = 1;
        // Key 1000 with chance 0 is put in before any configured skill.
        SkillList.Add(1000, 0);
        // Reads AISkillNumber1/Skill1Chance, AISkillNumber2/Skill2Chance and so on. The pair is
        // stored before the loop test, so the first pair with a negative value is stored too. If
        // AISkillNumber3 is absent, for example, key -1 is added and reading stops.
        do
        {
            skillNumber = GetIntFromConfig(levelConfig, "AISkillNumber" + n);
            skillChance = GetIntFromConfig(levelConfig, "Skill" + n + "Chance");
            if (!SkillList.ContainsKey(skillNumber))
            {
                SkillList.Add(skillNumber, skillChance);
            }
            else
            {
                // A repeated skill number logs a warning and stops reading. Skills stored before
                // it are kept.
                Debug.LogWarning("double skills in config");
                break;
            }
            n++;
        }
        while (skillNumber >= 0 && skillChance >= 0);
        int triggerHealth = -1;
        int textIndex = -1;

        n = 1;
        // Only pairs where both values are non-negative are stored, mapping a health value to a
        // story index. A repeated health value keeps the first entry and reading goes on. Reading
        // ends at the first pair with a negative value.
        do
        {
            triggerHealth = GetIntFromConfig(levelConfig, "HealthStoryTrigger" + n);
            textIndex = GetIntFromConfig(levelConfig, "StoryIndex" + n);

            if (triggerHealth >= 0 && textIndex >= 0)
            {
                if (StoryTriggerList.ContainsKey(triggerHealth))
                {
                    Debug.LogWarning("Double StroyTrigger Health Event");
                }
                else
                {
                    StoryTriggerList.Add(triggerHealth, textIndex);
                }
            }

            n++;
        }
        while (triggerHealth >= 0 && textIndex >= 0);

        m_iLetterChangeChance = GetIntFromConfig(levelConfig, "LetterChangeChance");

        m_KISettings[0] = new AISettings(levelConfig, DifficultLevel.EASY);
        m_KISettings[1] = new AISettings(levelConfig, DifficultLevel.MEDIUM);
        m_KISettings[2] = new AISettings(levelConfig, DifficultLevel.HARD);
    }

    private void SetLevelSize(string str)
    {
        // Expects "X,Y": "15,10" gives 15 columns and 10 rows.
        char[] charArray = { ',' };
        string[] sizeArray = str.Split(charArray);

        m_iSizeX = Convert.ToInt32(sizeArray[0]);
        m_iSizeY = Convert.ToInt32(sizeArray[1]);
    }

    private void LoadLevelLines(string[] levelConfig)
    {
        string tileLine;
        int lineNumber = 0;
        bool isComplete = false;
        m_LevelLines = new string[this.m_iSizeY][];
        for (int i = 0; i < m_LevelLines.Length; i++)
        {
            m_LevelLines[i] = new string[m_iSizeX];
        }

        // Reads L0, L1, … until the first absent key. Each row is split on commas, and the cells
        // are stored at their column positions.
        while (!isComplete)
        {
            tileLine = GetStringFromConfig(levelConfig, "L" + lineNumber.ToString());
            if (tileLine != null)
            {
                char[] charArray = { ',' };
                string[] lineArray = tileLine.Split(charArray);

                for (int i = 0; i < lineArray.Length; i++)
                {
                    m_LevelLines[lineNumber][i] = lineArray[i];
                }
                lineNumber++;
            }
            else
            {
                isComplete = true;
            }

            // ------ INFINITE LOOP:: Fallback bei falschen Level-Daten
            if (lineNumber > 1000)
            {
                return;
            }
        }
    }

    internal string[][] LevelLines { get { return m_LevelLines; } }
    internal int LevelNumber { get { return m_iLevelNumber; } set { m_iLevelNumber = value; } }
    internal int ZoneNumber { get { return m_iZoneNumber; } set { m_iZoneNumber = value; } }

    private string GetStringFromConfig(string[] strLevelConfig, string strPamater)
    {
        char[] charArray = { '=' };
        string[] lineArray;
        foreach (string str in strLevelConfig)
        {
            // The appended '=' keeps "L1" from matching a "L10=" line. The first matching line
            // wins, and its text between the first and second '=' is returned, so "EnemyName=Orc"
            // gives "Orc". A missing key returns null.
            if (str.StartsWith(strPamater + "="))
            {
                lineArray = str.Split(charArray);
                return lineArray[1];
            }
        }

        return null;
    }

    private int GetIntFromConfig(string[] strLevelConfig, string strPamater)
    {
        char[] charArray = { '=' };
        string[] lineArray;
        int ret = -1;
        foreach (string str in strLevelConfig)
        {
            if (str.StartsWith(strPamater + "="))
            {
                lineArray = str.Split(charArray);
                // When parsing fails, TryParse sets ret to 0, so "AIHealth=abc" yields 0 rather
                // than -1. Only an absent key yields -1.
                if (!int.TryParse(lineArray[1], out ret))
                {
                    Debug.Log("couldnt parse: " + lineArray[1]);
                }
                return ret;
            }
        }

        return -1;
    }
}
