/*
 * Tests the battle rules by building real levels through a Battles helper and then driving them.
 * The helper takes a level name and a difficulty, places letters from "x,y,letter" strings and
 * exposes the recorded turn steps, casts, words and health changes for the assertions to read.
 * View scripts are built by Scene and World with their private fields set by reflection. The tests
 * then feed them a Battles model and check both the model and what the views show. Several tests
 * also go through static entry points such as RootStart.Instance, the dictionary service and
 * PlayerPrefs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle's logic, driven as the battle view drives it.
/// </summary>
public class BattleTests
{
    [Fact]
    public void StartBuildsBoardHandsOpponentAndStartWord()
    {
        // Level2-2 on EASY; the HARD battle at the end of this test shows that difficulty changes
        // only the hand size checked here, from 7 letters to 5.
        Battles battle = new Battles("Level2-2", DifficultLevel.EASY);

        Assert.Equal(SquareAttribute.MagicWord2, battle.At(3, 2).MagicCircle);
        Assert.Equal(SquareAttribute.MagicLetter2, battle.At(6, 6).MagicCircle);
        Assert.Equal(SquareAttribute.CoinMedium, battle.At(2, 6).MagicCircle);
        Assert.Equal(SquareAttribute.Blocked, battle.At(7, 1).MagicCircle);
        Assert.Equal(SquareAttribute.Invisible, battle.At(8, 8).MagicCircle);
        // The Requirement square also carries the letter it asks for, read back through RegLetter.
        Assert.Equal(SquareAttribute.Requirement, battle.At(6, 5).MagicCircle);
        Assert.Equal("U", battle.At(6, 5).RegLetter);
        Assert.Equal(7, battle.Hero.LetterPool.Count);

        AICharacter enemy = (AICharacter)battle.Logic.AiPlayerState;
        Assert.Equal(new[] { 1000, 1007, 1001 }, enemy.SkillPool.Select(skill => skill.Index).ToArray());
        Assert.Equal(28, enemy.MaxHealth);
        Assert.Equal(2, enemy.GetCommoness());

        // The start word is drawn at random, so only its length, its presence in the dictionary
        // and its placement are checked. It lies along row 4 from x = 2, so with four letters
        // (5,4) holds its last one, which is expected to show as blocked.
        string start = battle.Stage.CurrentWord.WordString;
        Assert.Equal(4, start.Length);
        Assert.True(DIContainer.GetDictionaryService().CheckWord(start));
        Assert.Equal(start[0], battle.At(2, 4).Letter.Character);
        Assert.Equal(HighlightState.Blocked, battle.At(5, 4).Letter.HighlightState);

        Assert.Equal(5, new Battles("Level2-2", DifficultLevel.HARD).Hero.LetterPool.Count);
    }

    [Fact]
    public void SquareInfoPopupNamesAndDescribesTheSquare()
    {
        Battles battle = new Battles("Level2-2", DifficultLevel.EASY);
        SquareInfoPopUpScript popup = Scene.Make<SquareInfoPopUpScript>(p =>
        {
            Scene.Set(p, "m_Icon", Scene.Make<Sprite>());
            Scene.Set(p, "m_NameText", Scene.Text());
            Scene.Set(p, "m_DescriptionText", Scene.Text());
        });

        // (6,6) is Level2-2's MagicLetter2 square, as the first test shows, so the popup must give
        // the letter circle's name and its "2 times" text.
        RootStart.Instance.ShowSquarePopUp(battle.At(6, 6));
        Assert.Equal("Letter circle", ((TextSynchro)Scene.Get(popup, "m_NameText")).Text);
        Assert.Equal("A letter laid here counts 2 times.", ((TextSynchro)Scene.Get(popup, "m_DescriptionText")).Text);
        RootStart.Instance.HideSquarePopUp();
    }

    [Fact]
    public void ValidWordDownAColumnIsScoredWithEveryWordItMakes()
    {
        Battles battle = new Battles("Level1-1", DifficultLevel.EASY);
        battle.StartWord("HAT");

        // ARC down column 1; its C also makes CHAT with the start word.
        Assert.Equal(0, battle.Lay("1,2,A", "1,3,R", "1,4,C"));

        // Word letters are read back from the board after laying, because the Letter objects carry
        // the damage and energy values the sums below need.
        Letter[] arc = { battle.At(1, 2).Letter, battle.At(1, 3).Letter, battle.At(1, 4).Letter };
        Letter[] chat = { battle.At(1, 4).Letter, battle.At(2, 4).Letter, battle.At(3, 4).Letter, battle.At(4, 4).Letter };
        // Single also asserts that laying one word records exactly one turn step.
        TurnStepChanged step = battle.Steps.Single();
        Assert.Equal(TurnStep.WordEffect, step.step);
        // The C at (1,4) belongs to both ARC and CHAT, so its damage and energy are counted once
        // for each word.
        Assert.Equal(arc.Concat(chat).Sum(l => l.Damage), step.m_damage.Count);
        Assert.Equal(arc.Concat(chat).Sum(l => l.Energy), step.m_energy.Count);
        // The board's current word becomes the word that was laid, not the cross word CHAT it also
        // formed.
        Assert.Equal("ARC", battle.Stage.CurrentWord.WordString);
    }

    [Fact]
    public void LetterAndWordMultipliersAndCoins()
    {
        Battles battle = new Battles("Level1-1", DifficultLevel.EASY);
        battle.StartWord("CATS");
        int coins = 0;
        // The handler subtracts every reported Coins value. Ending at 10 therefore means the
        // events for the small coin square report Coins summing to -10.
        battle.Hero.PlayerStateChanged += (sender, args) => coins -= args.Coins;

        // HAT up to the T of CATS: H on the word doubler at (4,2), A on the small coin at (4,3).
        Assert.Equal(0, battle.Lay("4,2,H", "4,3,A"));
        Letter h = battle.At(4, 2).Letter, a = battle.At(4, 3).Letter, t = battle.At(4, 4).Letter;
        // The word doubler under H doubles the whole of HAT, including the T that was already on
        // the board.
        Assert.Equal(2 * (h.Damage + a.Damage + t.Damage), battle.Steps.Single().m_damage.Count);
        Assert.Equal(10, coins);

        // SON down from the S of CATS, its N on the letter doubler at (5,6).
        battle = new Battles("Level1-1", DifficultLevel.EASY);
        battle.StartWord("CATS");
        Assert.Equal(0, battle.Lay("5,5,O", "5,6,N"));
        Letter s = battle.At(5, 4).Letter, o = battle.At(5, 5).Letter, n = battle.At(5, 6).Letter;
        // The letter doubler doubles N alone, while S and O count once.
        Assert.Equal(s.Damage + o.Damage + 2 * n.Damage, battle.Steps.Single().m_damage.Count);
    }

    [Fact]
    public void BadPlacementsAreRefusedWithTheirErrorBit()
    {
        Battles battle = new Battles("Level1-1", DifficultLevel.EASY);
        battle.StartWord("CATS");
        // A gap between two new letters in a row.
        Assert.Equal(2, battle.Lay("2,5,O", "4,5,O") & 2);
        // The refused letters stay on the board until removed. Clearing them makes each case start
        // again from the bare CATS board.
        battle.Stage.RemovePlacedLetters();
        // Not in one line.
        Assert.Equal(2, battle.Lay("5,5,O", "6,6,N") & 2);
        battle.Stage.RemovePlacedLetters();
        // Touching nothing.
        Assert.Equal(1, battle.Lay("0,8,G", "1,8,O") & 1);
        battle.Stage.RemovePlacedLetters();
        // Not in the dictionary.
        Assert.Equal(4, battle.Lay("5,5,X", "5,6,Q") & 4);
        battle.Stage.RemovePlacedLetters();
        // Two jokers.
        Assert.Equal(8, battle.Lay("5,5,?", "5,6,?"));
        battle.Stage.RemovePlacedLetters();
        // A '*' joker with no match.
        Assert.Equal(4, battle.Lay("5,5,O", "5,6,*") & 4);
        battle.Stage.RemovePlacedLetters();
        // None of the refused placements produced a turn step.
        Assert.Empty(battle.Steps);

        // With no word on the board, no played letter is used.
        for (int x = 0; x < battle.Stage.SizeX; x++)
        {
            battle.At(x, 4).SetLetter(null);
        }
        // Laying no letters on an empty board is refused with exactly bit 1.
        Assert.Equal(1, battle.Lay());
    }

    [Fact]
    public void OpponentPlacesADictionaryWordWithinItsSettingsAndScoresIt()
    {
        Battles battle = new Battles("Level1-1", DifficultLevel.EASY);
        for (int turn = 0; turn < 5; turn++)
        {
            // Each round hands the turn to the opponent, lets it cast a spell and then place a
            // word. The test then clears its placed letters and gives the turn back.
            battle.Stage.NextPlayerTurn();
            Assert.False(battle.Logic.PlayerTurn);
            battle.Stage.EnemyCastSpell();
            // Steps is cleared after the spell so that the single-step check below counts only the
            // word's effect.
            battle.Steps.Clear();
            bool placed = battle.Stage.EnemyPlaceWord();
            if (placed)
            {
                // A placed word must be 2 to 4 letters long, appear in the dictionary, be accepted
                // by LayAIWord and give one word-effect step.
                Word word = battle.AIWords.Last();
                Assert.InRange(word.WordString.Length, 2, 4);
                Assert.True(DIContainer.GetDictionaryService().CheckWord(word.WordString));
                Assert.True(battle.LayAIWord(word));
                Assert.Equal(TurnStep.WordEffect, battle.Steps.Single().step);
            }
            else
            {
                // No word: the opponent passed by exchanging its letters.
                Assert.Equal(1000, battle.Casts.Last().Index);
            }
            battle.Stage.RemoveObsolteLetters();
            battle.Stage.NextPlayerTurn();
        }
        // Passing is allowed in any single round, but across five rounds the opponent must have
        // placed at least one word.
        Assert.NotEmpty(battle.AIWords);

        // The opponent weighs a word by its squares: HAT across the word doubler at (4,2), and ART
        // down over the letter doubler at (5,6), which doubles the R alone.
        battle = new Battles("Level1-1", DifficultLevel.EASY);
        int size = battle.Stage.SizeX;
        // Word positions are flat square indices, x + y * SizeX. So HAT starts at (3,2) and runs
        // right over the word doubler at (4,2), and ART starts at (5,5) and runs down over (5,6).
        List<Word> words = new List<Word> { new Word(3 + 2 * size, Directions.Right, "HAT", battle.Stage), new Word(5 + 5 * size, Directions.Down, "ART", battle.Stage) };
        object[] arguments = { words, new List<int>(), battle.Stage };
        // CalculateWordPower is private, so it is called by reflection. It fills the list passed
        // as the second argument, which the test then reads back from the argument array.
        typeof(AICharacter).GetMethod("CalculateWordPower", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(battle.Logic.AiPlayerState, arguments);
        int hat = 2 * (LetterHelper.GetCharacterPower('H') + LetterHelper.GetCharacterPower('A') + LetterHelper.GetCharacterPower('T'));
        int art = LetterHelper.GetCharacterPower('A') + 2 * LetterHelper.GetCharacterPower('R') + LetterHelper.GetCharacterPower('T');
        // Each weight is the word's square-adjusted score squared. A word scoring 10 would weigh
        // 100.
        Assert.Equal(new[] { hat * hat, art * art }, ((List<int>)arguments[1]).ToArray());
    }

    [Fact]
    public void ALetterTileListensOnceAndOnlyToItsCurrentLetter()
    {
        new Battles("Level1-1", DifficultLevel.EASY);
        LetterScript tile = Scene.Letter();
        Letter first = LetterHelper.GetLetter('A'), second = LetterHelper.GetLetter('B');
        tile.SetLetter(first);
        // Setting the same letter again must not subscribe a second handler, so LetterChanged
        // still holds one.
        tile.SetLetter(first);
        Assert.Single(((System.Delegate)Scene.Get(first, "LetterChanged")).GetInvocationList());
        // Switching letters unsubscribes both of the tile's handlers from the old letter, so its
        // two events become null.
        tile.SetLetter(second);
        Assert.Null(Scene.Get(first, "LetterChanged"));
        Assert.Null(Scene.Get(first, "LetterExchanged"));
        // The new letter's change reaches the tile's text, showing the tile now listens to it.
        second.SetCharacter('C');
        Assert.Equal("C", tile.letterText.Text);
    }

    [Fact]
    public void StatChangesThatCancelOutLeaveNothingToCountDown()
    {
        Battles battle = new Battles("Level1-1", DifficultLevel.EASY);
        PlayerGUIScript display = Scene.Make<PlayerGUIScript>(gui =>
        {
            Scene.Set(gui, "m_playerStats", new[] { Scene.Text(), Scene.Text(), Scene.Text() });
            gui.m_playerStatsDelta = new[] { Scene.Text(), Scene.Text(), Scene.Text() };
            gui.m_GUI_FX = Enumerable.Range(0, 6).Select(i => new GameObject("FX")).ToArray();
        });
        display.SetCharacter(battle.Hero);
        // One frame lets the display take up the hero before any stat changes arrive.
        Scene.Frames(1);

        // 3 damage and 3 healing come in before the count-down starts.
        display.SetStat(0, 3);
        display.SetStat(0, -3);
        display.StartStatAnimations();
        Scene.Frames(2);
        // +3 and -3 on the same stat net to zero. So after the count-down starts, nothing animates
        // and the stat's delta text stays hidden.
        Assert.False(display.IsAnimating());
        Assert.False(display.m_playerStatsDelta[0].gameObject.active);
    }

    [Fact]
    public void SpellsAndConsumablesAreCheckedThenTakeEffect()
    {
        Battles battle = new Battles("Level1-1", DifficultLevel.EASY);
        List<int> heroEnergy = new List<int>();
        battle.Hero.PlayerStateChanged += (sender, args) => heroEnergy.Add(args.Energy);
        battle.Hero.AddSpell(100);
        battle.Hero.AddSpell(1011);

        // The spell book's row for Raid shows its energy unavailable below 3 and available again
        // once the hero has it.
        SpellScript row = World.SpellRow();
        Skill raid = battle.Hero.SkillPool.Single(skill => skill.Index == 100);
        // The last argument is the energy offered to the row: 2 is below Raid's cost of 3 and 7 is
        // above it.
        row.SetSpell(raid, 0, 2);
        Assert.True(row.m_Resource2StateMgr.IsCurrentStateActive("Ressource02States", "Unavailable"));
        row.SetSpell(raid, 0, 7);
        Assert.True(row.m_Resource2StateMgr.IsCurrentStateActive("Ressource02States", "Available"));

        // Raid: 6 damage for 3 energy, then two turns of cooldown.
        Assert.True(battle.Logic.UsePlayerSpell(100));
        battle.Stage.UseSpellEffects(true, battle.Casts.Last());
        Assert.Equal(6, battle.EnemyHealthChanges.Last());
        Assert.Equal(3, heroEnergy.Last());
        // The spell is refused while it is cooling down after its first cast.
        Assert.False(battle.Logic.UsePlayerSpell(100));

        // Firestorm costs 6: refused once the view has taken Raid's 3 of the hero's 7.
        battle.Hero.SetCurrentEnergyWithoutAnimation(-3);
        Assert.False(battle.Logic.UsePlayerSpell(1011));

        // A healing potion from the inventory heals 10 and is used up, as the spell book does.
        battle.Hero.m_Inventory.AddItem("healingpotion", 1, ItemType.Consumable, 2002);
        Assert.True(battle.Logic.UsePlayerConsumable(2002));
        // The potion is already gone from the inventory once UsePlayerConsumable accepts it,
        // before its effect is applied.
        Assert.False(battle.Hero.m_Inventory.RemoveItem(2002, 1));
        battle.Stage.UseSpellEffects(true, battle.Casts.Last());
        // Health changes are recorded as damage, so Raid's 6 damage on the opponent appears as 6
        // and the potion's 10 healing appears as -10.
        Assert.Equal(-10, battle.HeroHealthChanges.Last());
        Assert.Equal(0, battle.Hero.m_Inventory.GetItemCount(2002));

        // Exchange Letters draws every letter of the hand anew.
        int exchanged = 0;
        foreach (Letter letter in battle.Hero.LetterPool)
        {
            letter.LetterExchanged += (sender, args) => exchanged++;
        }
        Assert.True(battle.Logic.UsePlayerSpell(BattleLogic.CONST_FREE_SKILL_INDEX));
        battle.Stage.UseSpellEffects(true, battle.Casts.Last());
        // Each of the hand's 7 letters raises LetterExchanged exactly once.
        Assert.Equal(7, exchanged);

        // The boost board's spells: Lionheart gives three letters magic, Trap lays three traps,
        // Joker shortens the opponent's next word and lets it pass by chance.
        foreach (int spell in new[] { 102, 103, 105 })
        {
            battle.Hero.AddSpell(spell);
            // Energy is raised by 10 before each cast so that cost never blocks these three
            // spells.
            battle.Hero.SetCurrentEnergyWithoutAnimation(10);
            Assert.True(battle.Logic.UsePlayerSpell(spell));
            battle.Stage.UseSpellEffects(true, battle.Casts.Last());
        }
        Assert.Equal(3, battle.Hero.LetterPool.Count(letter => letter.MagicDamage == 2));
        Assert.Equal(3, battle.Stage.Squares.Count(square => square.MagicCircle == SquareAttribute.TempMagicWord0));
        AICharacter enemy = (AICharacter)battle.Logic.AiPlayerState;
        Assert.Equal(3, enemy.TempMaxWordLength);
        Assert.Equal(50, enemy.TempPassChance);
    }

    [Fact]
    public void WinRecordsProgressAndLevelsUpOnceDefeatGivesNothing()
    {
        PopUpLevelUpMultiEntrys popup = World.LevelUpPopup();
        // The rewards list is cleared first so that only this win's entries are compared.
        popup.LevelUpRewards.Clear();
        Battles won = new Battles("Level1-2", DifficultLevel.EASY);
        won.Hero.SetLevelProgression(0, 0, DifficultLevel.EASY);
        int health = won.Hero.MaxHealth;
        int wins = 0;
        won.Logic.BattleFinished += (sender, args) => wins++;

        // Dropping the opponent's health far below zero ends the battle at once as a player win.
        won.Logic.AiPlayerState.SetCurrentHealthWithoutAnimation(-100);
        Assert.Equal(1, wins);
        Assert.Equal(WinnerSide.Player, won.Logic.m_WinnerSide);
        // Level1-2 is checked as progression (0, 1), where SetLevelProgression had marked (0, 0)
        // beforehand.
        Assert.True(won.Hero.GetLevelProgression(0, 1, DifficultLevel.EASY));
        Assert.Equal(2, won.Hero.Stars);
        Assert.Equal(2, won.Hero.CharacterLevel);
        Assert.Equal(health + 2, won.Hero.MaxHealth);
        Assert.Equal(new[] { "h2", "e1" }, popup.LevelUpRewards.ToArray());
        // The win also saves the profile, and its PlayerPrefs text must hold the new character
        // level.
        Assert.Contains("CharacterLevel;2;", PlayerPrefs.GetString("Profile_2_profile"));

        // The battle is left as the view leaves it; then the hero falls in the next one.
        won.Logic.SwitchFromBattleToWorld();
        RootStart.Instance.StopAllCoroutines();
        TextAsset file = (TextAsset)Resources.Load("StageConfig/Live/Level1-3");
        LevelData level = new WorldMapLogic(RootStart.Instance.m_GameLogic).LoadLevelData(file.text, 0);
        // The second battle is built straight from Level1-3's stage file, with its own
        // BattleLogic.
        BattleLogic lost = new BattleLogic(RootStart.Instance.m_GameLogic, level, DifficultLevel.EASY);
        lost.Initialize();
        won.Hero.SetCurrentHealthWithoutAnimation(-100);

        // Level1-3 is progression (0, 2), which stays unset after the loss, and the character
        // level is unchanged.
        Assert.Equal(WinnerSide.Enemy, lost.m_WinnerSide);
        Assert.False(won.Hero.GetLevelProgression(0, 2, DifficultLevel.EASY));
        Assert.Equal(2, won.Hero.CharacterLevel);
        // wins stays at 1 because the handler hangs on the first battle's logic only. The loss in
        // the new battle does not reach it, and the first battle does not finish a second time.
        Assert.Equal(1, wins);
    }
}
