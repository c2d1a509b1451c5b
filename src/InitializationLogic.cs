/*
 * Loads startup data when Initialize runs, in this order: the English dictionary, the skill list
 * asset parsed into Skill objects for the game logic's skill pool, the letter order asset split on
 * newlines, then the formula manager and the treasure config parser. Skill parsing is a small
 * line-based reader private to this class.
 */
using System;

using UnityEngine;
using Bellanor.WordWizards.GameLogic.Collections;
using Bellanor.WordWizards.GameLogic.GamePlay;

public class InitializationLogic : StateLogic
{
    internal InitializationLogic(WordWizardsGameLogic gameLogic)
        : base(gameLogic)
    {

    }

    internal override void Initialize()
    {
        DIContainer.GetDictionaryService().Init("english");

        TextAsset text = (Resources.Load("skilllist") as TextAsset);
        InitalizeSkills(text.text);

        text = Resources.Load("Letters/export_en_letterorder") as TextAsset;
        LetterHelper.InitalizeLetterOrder(text.text, '\n');    
		
        FormulaManager.m_Instance.Init();

        TreasureConfigCSVParser.Init();
    }

    /// <summary>
    /// Reads blocks of the form [skill] ... [/skill] one line at a time. The header starts a fresh
    /// Skill, each key=value line sets one field, and the closing line adds the current Skill to
    /// the pool. Lines that match no key are ignored. Values are parts[1] after splitting on '=',
    /// so a value containing '=' is cut there; for example, name=A=B gives A.
    /// </summary>
    private void InitalizeSkills(string str)
    {
        char[] charsToSplit = new char[1];
        charsToSplit[0] = '\n';
        string[] results = str.Split(charsToSplit);
        // Key lines before the first header write into this placeholder, which is dropped when the
        // header arrives. A block that is never closed is never added.
        Skill skill = new Skill();
        charsToSplit[0] = '=';

        // A bad line, such as a non-numeric id or a key line with no '=', throws out of the loop.
        // Skills already added stay in the pool, the rest of the text is skipped and the error is
        // only logged.
        try
        {
            foreach (string line in results)
            {
                if (line.StartsWith("[skill]"))
                {
                    skill = new Skill();
                }
                else if (line.StartsWith("[/skill]"))
                {
                    GameLogic.SkillPool.Add(skill);
                }
                else if (line.StartsWith("id="))
                {
                    String[] parts = line.Split(charsToSplit);
                    skill.Index = Convert.ToInt32(parts[1]);
                }
                else if (line.StartsWith("name="))
                {
                    String[] parts = line.Split(charsToSplit);
                    skill.Name = parts[1];
                }
                else if (line.StartsWith("desc="))
                {
                    String[] parts = line.Split(charsToSplit);
                    skill.Description = parts[1];
                }
                else if (line.StartsWith("shortdesc="))
                {
                    String[] parts = line.Split(charsToSplit);
                    skill.ShortDescription = parts[1];
                }
                else if (line.StartsWith("cost"))
                {
                    // Matched by prefix without '=', so any line beginning with cost sets Cost;
                    // cooldown below works the same way.
                    String[] parts = line.Split(charsToSplit);
                    skill.Cost = Convert.ToInt32(parts[1]);
                }
                else if (line.StartsWith("cooldown"))
                {
                    String[] parts = line.Split(charsToSplit);
                    skill.Cooldown = Convert.ToInt32(parts[1]);
                }
                else if (line.StartsWith("value1="))
                {
                    String[] parts = line.Split(charsToSplit);
                    skill.Value1 = Convert.ToInt32(parts[1]);
                }
                else if (line.StartsWith("value2="))
                {
                    String[] parts = line.Split(charsToSplit);
                    skill.Value2 = Convert.ToInt32(parts[1]);
                }
                else if (line.StartsWith("boostpower="))
                {
                    String[] parts = line.Split(charsToSplit);
                    skill.BoostPower = Convert.ToInt32(parts[1]);
                }
                else if (line.StartsWith("image="))
                {
                    String[] parts = line.Split(charsToSplit);
                    skill.Image = parts[1];
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
    }

}
