/*
 * Loads story dialogue steps from a semicolon-separated text resource into a static dictionary
 * keyed by id and hands them out to CharacterDialogueMgr. Each step is one CharacterDialogueData
 * row; m_CurrentActiveDialogueData holds the step the manager has on screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Mono.Data.Sqlite;

/// <summary>
/// One row of the config: left and right portrait names, target positions and bubble types, text
/// idents, the right speaker's name ident, and whether the dialogue ends after this step.
/// </summary>
class CharacterDialogueData
{
    internal int m_Id = 0;
    internal string m_LeftCharacterTextureName;
    internal float m_LeftCharacterPositionX = 0;
    internal float m_LeftCharacterPositionY = 0;
    internal BubbleType m_LeftCharacterBubbleType;
    internal string m_LeftTextIdent;
    internal string m_RightCharacterTextureName;
    internal string m_RightCharacterNameIdent;
    internal float m_RightCharacterPositionX = 0;
    internal float m_RightCharacterPositionY = 0;
    internal BubbleType m_RightCharacterBubbleType;
    internal string m_RightTextIdent;
    internal bool m_DialogueEnds = false;
}

class DialogueDataService
{
    /// <summary>
    /// Step currently shown; ShowCharacterDialogue sets it and NextDialogueStep reads its id and
    /// end flag.
    /// </summary>
    internal static CharacterDialogueData m_CurrentActiveDialogueData;
    internal static Dictionary<int, CharacterDialogueData> m_CharacterDialogues { get; private set; }

    static DialogueDataService()
    {
        m_CharacterDialogues = new Dictionary<int, CharacterDialogueData>();
    }

    /// <summary>
    /// Logs an error and loads nothing when the resource is missing or not a TextAsset.
    /// </summary>
    internal static void InitializeDataService(string pathToConfigfile)
    {
        TextAsset configFile = Resources.Load(pathToConfigfile) as TextAsset;
        if (configFile != null)
        {
            InitializeDataService(configFile);
        }
        else
        {
            Debug.LogError("couldn't find/read story config file at: " + pathToConfigfile);
        }
    }

    public static void InitializeDataService(TextAsset configFile)
    {
        string[] lines = configFile.text.Split('\n');

        // Starts at 1, skipping the header row. Rows need at least 13 ';'-separated fields;
        // shorter ones, such as an empty last line, are skipped.
        for (int i = 1; i < lines.Length; i++)
        {
            string[] lineData = lines[i].Split(';');
            if (lineData.Length < 13)
            {
                //last line is sometimes empty, this check prevents a crash
                continue;
            }
            CharacterDialogueData characterDialogueData = new CharacterDialogueData();

            // A failed TryParse leaves the field at its default: id 0, position 0, or
            // m_DialogueEnds false, so the dialogue continues to the next id.
            int.TryParse(lineData[0], out characterDialogueData.m_Id);
            characterDialogueData.m_LeftCharacterTextureName = lineData[1];
            float.TryParse(lineData[2], out characterDialogueData.m_LeftCharacterPositionX);
            float.TryParse(lineData[3], out characterDialogueData.m_LeftCharacterPositionY);
            // Only "speech" and "shout" give a bubble; any other text, including empty, means this
            // side does not speak.
            switch (lineData[4])
            {
                case "speech":
                    characterDialogueData.m_LeftCharacterBubbleType = BubbleType.SpeechBubble;
                    break;
                case "shout":
                    characterDialogueData.m_LeftCharacterBubbleType = BubbleType.ShoutBubble;
                    break;
                default:
                    characterDialogueData.m_LeftCharacterBubbleType = BubbleType.None;
                    break;
            }
            characterDialogueData.m_LeftTextIdent = lineData[5];
            characterDialogueData.m_RightCharacterTextureName = lineData[6];
            characterDialogueData.m_RightCharacterNameIdent = lineData[7];
            float.TryParse(lineData[8], out characterDialogueData.m_RightCharacterPositionX);
            float.TryParse(lineData[9], out characterDialogueData.m_RightCharacterPositionY);
            switch (lineData[10])
            {
                case "speech":
                    characterDialogueData.m_RightCharacterBubbleType = BubbleType.SpeechBubble;
                    break;
                case "shout":
                    characterDialogueData.m_RightCharacterBubbleType = BubbleType.ShoutBubble;
                    break;
                default:
                    characterDialogueData.m_RightCharacterBubbleType = BubbleType.None;
                    break;
            }
            characterDialogueData.m_RightTextIdent = lineData[11];
            bool.TryParse(lineData[12], out characterDialogueData.m_DialogueEnds);

            // Dictionary.Add throws on a duplicate id, whether within one file or from loading it
            // again.
            m_CharacterDialogues.Add(characterDialogueData.m_Id, characterDialogueData);
        }
    }

    /// <summary>
    /// Returns null and logs an error when the id is unknown.
    /// </summary>
    internal static CharacterDialogueData GetCharacterDialogue(int dialogueId)
    {
        CharacterDialogueData characterDialogueData = null;
        if (!m_CharacterDialogues.TryGetValue(dialogueId, out characterDialogueData))
        {
            Debug.LogError("didnt found dialogue id: " + dialogueId);
        }
        return characterDialogueData;
    }
}
