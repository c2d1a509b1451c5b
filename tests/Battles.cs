using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A battle's logic as the battle view joins it: the level from its file, the logic initialized,
/// the view's events recorded.
/// </summary>
internal class Battles
{
    internal BattleLogic Logic;
    internal BattleStage Stage;
    internal HumanCharacter Hero;
    internal List<TurnStepChanged> Steps = new List<TurnStepChanged>();
    internal List<Word> AIWords = new List<Word>();
    internal List<Skill> Casts = new List<Skill>();
    internal List<int> HeroHealthChanges = new List<int>();
    internal List<int> EnemyHealthChanges = new List<int>();

    internal Battles(string levelName, DifficultLevel difficulty)
    {
        Hero = World.Hero();
        Scene.Set(RootStart.Instance, "m_currentGameState", GameStateEnum.Battle);
        TextAsset file = (TextAsset)Resources.Load("StageConfig/Live/" + levelName);
        LevelData level = new WorldMapLogic(RootStart.Instance.m_GameLogic).LoadLevelData(file.text, 0);
        RootStart.Instance.CurrentLevelData = level;
        RootStart.Instance.m_CurrentLevelDifficulty = difficulty;
        Logic = new BattleLogic(RootStart.Instance.m_GameLogic, level, difficulty);
        Logic.Initialize();
        Stage = Logic.Stage;
        Stage.SendTurnStepChanged += step => Steps.Add(step);
        Stage.SendTurnOwnerChanged += owner => { };
        Stage.AIPlacedWord += (sender, args) => AIWords.Add(args.m_Word);
        Stage.SpellCasted += args => Casts.Add(args.m_Spell);
        Hero.PlayerStateChanged += (sender, args) => HeroHealthChanges.Add(args.Health);
        Logic.AiPlayerState.PlayerStateChanged += (sender, args) => EnemyHealthChanges.Add(args.Health);
    }

    internal Square At(int x, int y)
    {
        return Stage.Squares[x + y * Stage.SizeX];
    }

    /// <summary>
    /// Lays a known start word over the random one, row 4 from x 2, as the battle lays its own.
    /// </summary>
    internal void StartWord(string word)
    {
        for (int x = 0; x < Stage.SizeX; x++)
        {
            At(x, 4).SetLetter(null);
        }
        new Word(2 + 4 * Stage.SizeX, Directions.Right, word, Stage);
        for (int x = 2; x < 2 + word.Length; x++)
        {
            At(x, 4).Letter.SetHighlightState(HighlightState.Blocked);
        }
    }

    /// <summary>
    /// Puts letters on squares ("x,y,C" each) and confirms them as the battle view does.
    /// </summary>
    internal int Lay(params string[] letters)
    {
        foreach (string entry in letters)
        {
            string[] parts = entry.Split(',');
            Stage.SetLetterOnSquare(int.Parse(parts[0]) + int.Parse(parts[1]) * Stage.SizeX, LetterHelper.GetLetter(parts[2][0]));
        }
        return Stage.PlaceAllWordsOnGrid(Stage.GetAllWords());
    }

    /// <summary>
    /// Lays the opponent's word letter by letter, as the battle view does.
    /// </summary>
    internal bool LayAIWord(Word word)
    {
        int index = 0;
        while (word.GetNextSquare(ref index) != null)
        {
            index++;
        }
        return word.PlaceWord();
    }
}
