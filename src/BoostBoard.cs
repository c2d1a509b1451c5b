/*
 * Runs a 15 by 15 letter board on which the player drags letters from an on-screen keyboard onto
 * grid squares, then validates the words, scores them as boost power and grants or withdraws
 * health, energy and spell rewards when that power changes. Awake binds the scene's grid field
 * objects, and InitBoostBoard must run next: it builds the logic and stage, binds squares, reads
 * the square layout resource, spawns the keyboard letters and rebuilds the board from the player's
 * saved string. Letters on the board are subtracted from the player's current letter counts, and
 * every pick-up or release keeps those counts in step. Update works through the popups queued in
 * errorCode and m_rewardList before it handles grid dragging and base letter dragging.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Bellanor.WordWizards.GameLogic;
using Random = System.Random;

 
    
/// <summary>
/// Keeps a grid view, m_GridSquares from the base class indexed [x][y], in step with a
/// BoostBoardStage whose squares are numbered y * 15 + x. The player object is fetched from the
/// player service on each use and holds the saved board string, letter counts, letter qualities and
/// boost power.
/// </summary>
public class BoostBoard : BaseGuiGrid, IComponentElement
{
    public StateManager m_StateMgr;
    private const int TRASHHOLD = -10;
    /// <summary>
    /// Margin for the drag clamp in Update; because it is negative, the board's far edge may stop
    /// up to 136 units inside the container's half-size rather than reaching it.
    /// </summary>
    private const int TRASHHOLD2 = -136;
    /// <summary>
    /// Used only to draw letters for requirement squares that have no stored letter yet.
    /// </summary>
    private Random rand = new Random();
    public TextSynchro powerText;
    public TextSynchro nextText;
    public TextSynchro nextBonusText;

    public StateManager keyboardStateManager;
    public StateManager placementButtons;
    public StateManager showKeyboardButton;

    public GameObject keyboardLetterPrefab;
    /// <summary>
    /// True while the whole grid follows the pointer; while it is set, base Update is skipped, so
    /// letters cannot be dragged at the same time.
    /// </summary>
    private bool m_dragGrid;
    /// <summary>
    /// Mirrors the state set by SetKeyboardVisible; letters can be picked up only while it is true.
    /// </summary>
    private bool m_keyboardVisible;
    /// <summary>
    /// Together with m_gridInit, guards CreateLetters and the first binding pass of CreateGrid
    /// against repeat calls to InitBoostBoard.
    /// </summary>
    private bool m_letterInit;
    private bool m_gridInit;
    private bool m_logFlag;
    /// <summary>
    /// Boost power that was saved on the player before the latest CalculateBoostBoardPower;
    /// CheckBoostUp and the boost-up popup compare it with the new power.
    /// </summary>
    private int m_oldBoostValue;
    /// <summary>
    /// Extent of the board on each axis used by the grid drag clamp; set in InitBoostBoard.
    /// </summary>
    private Vector3 m_boostSize;
    private BoostBoardLogic m_boostBoardLogic;
    private ContainerControler m_contiScript;
    /// <summary>
    /// Queue of reward codes, each a letter e, h or s followed by a number, filled by CheckBoostUp
    /// and drained by ShowBoostUpWindow from Update.
    /// </summary>
    List<string> m_rewardList = new List<string>();
    private BoostBoardStage m_stage;
    private GameObject m_originLetter;
    private PopupLevelUp m_popUpScript;
    /// <summary>
    /// Planes covering locked board areas, shown or hidden by UpdateBoostBoardLevel.
    /// </summary>
    public GameObject[] boostBlockPlanes;
    public GameObject m_BoostBoard;
    /// <summary>
    /// Captured in ReadConfigFile, so SetBoostBaordPosition and ResetBoostBoardPosition only give
    /// sensible results after InitBoostBoard has run.
    /// </summary>
    private Vector3 m_boostBoardStartPosition;
    public Sprite rewardIconSprite;
    /// <summary>
    /// Sum of flags 1, 2 and 4 returned by CheckBoostBoardWordArray; ShowErrorPopUp removes one
    /// flag per popup and Update keeps calling it while any flag remains.
    /// </summary>
    private int errorCode = 0;
    public TextSynchro[] m_BlockerTexts;
    /// <summary>
    /// Set to true once InitBoostBoard has finished.
    /// </summary>
    public bool m_OneTimeInit;
    // START
    bool m_active = true;
    /// <summary>
    /// Empty override, so the base Start does not run; all setup happens in Awake and
    /// InitBoostBoard.
    /// </summary>
    public override void Start()
    { }
    /// <summary>
    /// Setting the value activates or deactivates the whole object hierarchy, but only when the
    /// value actually changes.
    /// </summary>
    public bool Active
    {
        get
        {
            return m_active;
        }
        set
        {
            if (m_active != value)
            {
                m_active = value;
                gameObject.SetActiveRecursively(value);
            }
        }
    }
    /// <summary>
    /// Lays out square attributes from the BoostBoardConfig text resource, one line per board row
    /// in the form LineN=token,token,..., where N counts from 1 and the k-th token sets the square
    /// in column k of row N - 1. For example Line3=B,,R gives a blocked square at [0][2], a plain
    /// square at [1][2] and a requirement square at [2][2]. Requirement squares are numbered in
    /// file order by reqCount, and each takes its letter from the player's
    /// BoostBoardRequirmentFields entry with that number.
    /// </summary>
    private void ReadConfigFile(ref string[][] gridSquareType)
    {
        m_boostBoardStartPosition = m_BoostBoard.transform.position;
        TextAsset info = (TextAsset)Resources.Load("BoostBoardConfig");
        string[] lineSplitters1 = info.text.Split('\n');

        // One separator array is reused: it is switched to ',' for the square list and back to '='
        // so that the next line again splits on '='.
        char[] split = new char[] { '=' };
        int reqCount = 0; // 0 - 17 on full board!!!
        foreach (string lineSplitter1 in lineSplitters1)
        {
            if (lineSplitter1.StartsWith("Line"))
            {
                string[] value = lineSplitter1.Split(split);
                // value[0] is the line number
                // value[1] is the square attribute
                int lineNumber = Int32.Parse(value[0].Substring(4, value[0].Length - 4)) - 1;
                split[0] = ',';
                string[] squares = value[1].Split(split);
                split[0] = '=';
                SquareAttribute squareAttribute = SquareAttribute.None;
                string letter = string.Empty;
                for (int squareCounter = 0; squareCounter < squares.Length; squareCounter++)
                {
                    switch (squares[squareCounter])
                    {
                        case "MW0":
                            squareAttribute = SquareAttribute.MagicWord0;
                            break;
                        case "MW1":
                            squareAttribute = SquareAttribute.MagicWord1;
                            break;
                        case "MW2":
                            squareAttribute = SquareAttribute.MagicWord2;
                            break;
                        case "MW3":
                            squareAttribute = SquareAttribute.MagicWord3;
                            break;
                        case "MW4":
                            squareAttribute = SquareAttribute.MagicWord4;
                            break;
                        case "MW5":
                            squareAttribute = SquareAttribute.MagicWord5;
                            break;
                        case "MW6":
                            squareAttribute = SquareAttribute.MagicWord6;
                            break;
                        case "MW7":
                            squareAttribute = SquareAttribute.MagicWord7;
                            break;
                        case "MW8":
                            squareAttribute = SquareAttribute.MagicWord8;
                            break;
                        case "MW9":
                            squareAttribute = SquareAttribute.MagicWord9;
                            break;
                        case "ML0":
                            squareAttribute = SquareAttribute.MagicLetter0;
                            break;
                        case "ML1":
                            squareAttribute = SquareAttribute.MagicLetter1;
                            break;
                        case "ML2":
                            squareAttribute = SquareAttribute.MagicLetter2;
                            break;
                        case "ML3":
                            squareAttribute = SquareAttribute.MagicLetter3;
                            break;
                        case "ML4":
                            squareAttribute = SquareAttribute.MagicLetter4;
                            break;
                        case "ML5":
                            squareAttribute = SquareAttribute.MagicLetter5;
                            break;
                        case "ML6":
                            squareAttribute = SquareAttribute.MagicLetter6;
                            break;
                        case "ML7":
                            squareAttribute = SquareAttribute.MagicLetter7;
                            break;
                        case "ML8":
                            squareAttribute = SquareAttribute.MagicLetter8;
                            break;
                        case "ML9":
                            squareAttribute = SquareAttribute.MagicLetter9;
                            break;
                        case "C1":
                            squareAttribute = SquareAttribute.CoinSmall;
                            break;
                        case "C2":
                            squareAttribute = SquareAttribute.CoinMedium;
                            break;
                        case "C3":
                            squareAttribute = SquareAttribute.CoinLarge;
                            break;
                        case "B":
                            squareAttribute = SquareAttribute.Blocked;
                            break;
                        case "I":
                            squareAttribute = SquareAttribute.Invisible;
                            break;
                        // An entry of ' ' means no letter has been chosen yet: a random letter in
                        // the alphabet range is drawn, stored in that entry and the profile saved,
                        // so later loads reuse the same letter.
                        case "R":
                            squareAttribute = SquareAttribute.Requirement; //requirement
                            if (DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).BoostBoardRequirmentFields[reqCount] == ' ')
                            {
                                letter = ((char)(rand.Next(0, LetterHelper.m_AlphabetLength) + LetterHelper.m_AlphabetOffset)).ToString();
                                DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).BoostBoardRequirmentFields[reqCount] = letter[0];
                                DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).SaveCurrentSelectedCharacter();
                            }
                            else
                                letter = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).BoostBoardRequirmentFields[reqCount].ToString();
                            // The count runs across the whole file, so the order of requirement
                            // squares in the file fixes which stored letter each one gets.
                            reqCount++;
                            
                            break;
                        // Unknown or empty tokens clear both the attribute and the letter.
                        default:
                            letter = string.Empty;
                            squareAttribute = SquareAttribute.None;
                            break;
                    }
                    // Written as [column][row]. The square objects exist only after CreateGrid has
                    // bound them, which is why InitBoostBoard reads this file after CreateGrid.
                    base.m_GridSquares[squareCounter][lineNumber].square.RegLetter = letter;
                    base.m_GridSquares[squareCounter][lineNumber].square.SetMagicCircle(squareAttribute);
                }
            }
        }
    }

    /// <summary>
    /// Offsets the board from the position captured in ReadConfigFile.
    /// </summary>
    public void SetBoostBaordPosition(Vector3 newPos)
    {
        m_BoostBoard.transform.position = m_boostBoardStartPosition + newPos;
    }

    public void ResetBoostBoardPosition()
    {
        m_BoostBoard.transform.position = m_boostBoardStartPosition;
    }
    /// <summary>
    /// Registers the component, attaches it to RootStart and binds the 225 scene objects named
    /// GridField_x_y into m_GridSquares[x][y]; every one of those objects must exist and carry a
    /// GridScript.
    /// </summary>
    public void Awake()
    {
        InfrastructureComponentContainer.Add(this);
        OnAwake();
        transform.parent = RootStart.Instance.transform;

        if (RootStart.Instance != null)
        {
            RootStart.Instance.m_BoostBoard = this;
        }
        m_letterSize = 60;

        m_GridSquares = new GridScript[15][];
        for (int x = 0; x < m_GridSquares.Length; x++)
        {
            m_GridSquares[x] = new GridScript[15];
            for (int y = 0; y < m_GridSquares[x].Length; y++)
            {
                GameObject child = GameObject.Find("GridField_" + x + "_" + y);
                m_GridSquares[x][y] = (GridScript)child.GetComponent(typeof(GridScript));
            }
        }
        
    }
    /// <summary>
    /// The order of steps matters here. The logic must be set as m_currentGridBasedLogic before
    /// CreateGrid reads its squares, the squares must be bound before ReadConfigFile writes
    /// attributes into them, and the keyboard letters must exist before SetBoard calls
    /// UpdateLetterBar.
    /// </summary>
    public void InitBoostBoard()
    {
        m_CurrentGridState = GridState.Free;
        if (m_popUpScript == null)
        {

            m_popUpScript = RootStart.Instance.m_LevelupPopup;
        }
        // A new logic object is built on every init, but the stage from the first init is reused
        // and bound to it by SetStage.
        m_boostBoardLogic = new BoostBoardLogic(RootStart.Instance.m_GameLogic);
        m_currentGridBasedLogic = m_boostBoardLogic;
        if (m_stage == null)
        {
            m_stage = new BoostBoardStage(m_boostBoardLogic);
        }
        // Set on every init, so the board holds the profile selected now.
        m_stage.PlayerState = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile);

        // 555 is the board extent used by the drag clamp in Update.
        m_boostSize = new Vector3(555f, 555f, 0);
        m_boostBoardLogic.SetStage(m_stage);
        CreateGrid();

        string[][] gridSquareType = null;

        ReadConfigFile(ref gridSquareType);

        CreateLetters();
        gridRoot.transform.localPosition = Vector3.zero;
        // Labels the four blocker texts with a localized word plus a number from 1 to 4;
        // m_BlockerTexts must hold at least four entries.
        for (int i = 0; i < 4; i++)
            m_BlockerTexts[i].Text = LocaHelper.Tr("boost_board_locked_area", "Level") + " " + (i + 1);
        SetHeaderInfo();
        SetBoard();
        // The square at [7][7] is the middle of the 15 by 15 board.
        m_GridSquares[7][7].AttributeStateManager.ChangeState("SpecialSquareStates", "Center");
        UpdateBoostBoardLevel();

        m_OneTimeInit = true;
    }

    /// <summary>
    /// Rebuilds the board from the player's BoostBoardString, which holds rows separated by '|',
    /// one character per column, with '_' for an empty square. Letter counts are reset first and
    /// each placed letter takes one from its count, so the keyboard shows only the letters still in
    /// hand. The string must hold at least 15 rows of at least 15 characters.
    /// </summary>
    public void SetBoard()
    {
        char[] split = new char[1];
        split[0] = '|';

        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).ResetCurrentLetterCount();

        string[] letters = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).BoostBoardString.Split(split);

        for (int i = 0; i < m_GridSquares.Length; i++)
        {
            for (int j = 0; j < m_GridSquares[i].Length; j++)
            {
                if (letters[i][j] == '_')
                {
                    // Row i, column j maps to stage index j + i * 15 and to grid script [j][i];
                    // for example row 2, column 3 is index 33 and m_GridSquares[3][2].
                    m_stage.SetLetterOnSquare(j + i * m_GridSquares.Length, null);
                    m_GridSquares[j][i].GetLetterScript().active = false;
                }
                else
                {
                    
                    char letter = letters[i][j];
                    
                    DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).AddLetterCountCurrent(letter, -1);
                    
                    m_stage.SetLetterOnSquare(j + i * m_GridSquares.Length, LetterHelper.GetLetter(letter));
                }
            }
        }
        // Recalculating here also moves the stored power into m_oldBoostValue and refreshes the
        // header.
        CalculateBoostBoardPower();
        UpdateLetterBar();
    }

    /// <summary>
    /// Toggles the keyboard. When the tutorial manager reports the select_purple_upgrade step as
    /// done, the select_purple_upgrade_2 step is checked first.
    /// </summary>
    public void ShowLetterBar(string param)
    {
        // if tut is running, show that word wizard as well
        if (InfrastructureComponentContainer.Get<TutorialManager>().CheckToSetTutorialStepDone(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile), TutorialStep.select_purple_upgrade, false))
        {
            InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile), TutorialStep.select_purple_upgrade_2);
        }
        SetKeyboardVisible(!m_keyboardVisible);
    }
    /// <summary>
    /// Shows one popup for the highest flag still set in errorCode and clears that flag. With
    /// errorCode 6, the first popup uses text key suffix 4 and leaves 2; the next popup, raised by
    /// Update once the first one closes, uses suffix 2 and leaves 0.
    /// </summary>
    private void ShowErrorPopUp()
    {
        int number = 0;
        if (errorCode >= 4)
        {
            number = 4;
            errorCode -= 4;
        }
        else if (errorCode >= 2)
        {
            number = 2;
            errorCode -= 2;
        }
        else if (errorCode >= 1)
        {
            number = 1;
            errorCode -= 1;
        }
        string titelText = LocaHelper.Tr("desc_boostboard_error_title", "*Error*");
        string mainText = LocaHelper.Tr("desc_boostboard_error_maintext_" + number, "*Error Description Code:" + number + "*");
        
        InfrastructureComponentContainer.Get<BoostErrorPopUpScript>().ShowPopup(titelText, mainText, "empty");
    }

    /// <summary>
    /// Validates every word on the board. A nonzero result is kept in errorCode and shown as
    /// popups, while zero commits the board. SaveGridAndPlayer must run before CheckBoostUp,
    /// because its power recalculation moves the previously saved power into m_oldBoostValue and
    /// stores the new power that CheckBoostUp compares against it.
    /// </summary>
    public void PlaceWords()
    {
        
        
        Word[] words = m_boostBoardLogic.Stage.GetAllWords();
        RootStart.Instance.ScreenLog("Found " + words.Length + " Words");
        foreach (Word word in words)
        {
            RootStart.Instance.ScreenLog(word.WordString);
        }
        errorCode = m_boostBoardLogic.Stage.CheckBoostBoardWordArray(words);

        if (errorCode > 0)
        {
            ShowErrorPopUp();
            RootStart.Instance.ScreenLog("some Words are wrong");
        }
        else
        {
            // Stops any grid drag, so Update does not move the board after the commit.
            m_dragGrid = false;
            EndBoostBoardTutorial();
            SetLettersToNormalState();
            SetKeyboardVisible(false);
            SaveGridAndPlayer();
            
            CheckBoostUp();
        }
    }

    /// <summary>
    /// Gives every square that holds a letter the visual state of the player's quality for that
    /// letter.
    /// </summary>
    private void SetLettersToNormalState()
    {
        for (int i = 0; i < m_GridSquares.Length; i++)
        {
            for (int j = 0; j < m_GridSquares[i].Length; j++)
            {
                if (m_GridSquares[i][j].GetLetterScript().letter != null)
                {
                    m_GridSquares[i][j].GetLetterScript().SetQualityState(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).GetLetterQuality(m_GridSquares[i][j].GetLetterScript().letter.Character));
                }
            }
        }
    }

    /// <summary>
    /// Marks the second tutorial step done, records a statistic and saves; both commit and cancel
    /// call it.
    /// </summary>
    private static void EndBoostBoardTutorial()
    {
        HumanCharacter player = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile);
        // CheckTutorialStep
        InfrastructureComponentContainer.Get<TutorialManager>().CheckToSetTutorialStepDone(player, TutorialStep.select_purple_upgrade_2, true);
        // Statistics tracking
        player.m_StatisticsTracker.Track("tutorial_boostboard_opened", 1, true);
        player.SaveCurrentSelectedCharacter();
    }

    #region PowerUpStuff
    /// <summary>
    /// Applies the rewards that LvlUpData lists between the previous and the current boost power.
    /// When power rose, each reward is queued for the popup and applied: e adds max energy, h adds
    /// max health, and s adds the spell numbered 100 plus its digits, so s2 adds spell 102.
    /// Otherwise each reward is reversed by subtracting or removing it, and the profile is saved
    /// afterwards.
    /// </summary>
    public void CheckBoostUp()
    {
        string[] rewards = LvlUpData.m_Instance.GetBBRewards(m_oldBoostValue, DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).BoostPower);
        // Equal power counts the same as a drop, so any listed rewards are reversed and nothing is
        // queued.
        bool gainFlag = m_oldBoostValue < DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).BoostPower;
        foreach (string reward in rewards)
        {
            if (gainFlag)
                m_rewardList.Add(reward);
            if (reward.StartsWith("e"))
            {
                int value = Convert.ToInt32(reward.Substring(1, reward.Length - 1));
                if (gainFlag)
                    DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).MaxEnergy += value;
                else
                    DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).MaxEnergy -= value;
            }
            else if (reward.StartsWith("h"))
            {
                int value = Convert.ToInt32(reward.Substring(1, reward.Length - 1));
                if (gainFlag)
                    DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).MaxHealth += value;
                else
                    DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).MaxHealth -= value;
            }
            else if (reward.StartsWith("s"))
            {
                int spellNumber = Convert.ToInt32(reward.Substring(1, reward.Length - 1))+100;
                if (gainFlag)
                    DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).AddSpell(spellNumber);
                else
                    DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).RemoveSpell(spellNumber);
            }
        }
        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).SaveCurrentSelectedCharacter();
        
    }

    /// <summary>
    /// Called from Update while rewards are queued. All health and energy rewards go into one
    /// popup; when none are left, a single remaining reward is shown, so spells get one popup each.
    /// For example, a queue of h5, s1, e3 gives one popup with e3 and h5, then one with s1.
    /// </summary>
    private void ShowBoostUpWindow()
    {
        if (m_rewardList.Count == 0) return;

        List<String> arguments = GetHealthAndEnergyRewards(ref m_rewardList);
        if (arguments.Count == 0)
        {
            arguments.Add(m_rewardList[0]);
            m_rewardList.RemoveAt(0);
        }

        BoostUpPopUpScript boostupScript = InfrastructureComponentContainer.Get<BoostUpPopUpScript>();

        string titelText = LocaHelper.Tr("desc_boostboard_boostup_popup_titel", "*Boost Up*");
        string mainText = LocaHelper.Tr("desc_boostboard_boostup_popup_maintext", "Gratulation!\nYou have Reached\n a new Boost Level");
        // The localized text may carry [Value1] and [Value2] placeholders for the old and the new
        // power.
        mainText = mainText.Replace("[Value1]", m_oldBoostValue.ToString());
        mainText = mainText.Replace("[Value2]", DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).BoostPower.ToString());
        
        boostupScript.ShowPopup(titelText, mainText, arguments);
    }

    /// <summary>
    /// Moves every h or e reward out of rewardList into the returned list. Walking backwards keeps
    /// the unvisited indices valid after RemoveAt, and the returned list comes out in reverse queue
    /// order.
    /// </summary>
    private List<string> GetHealthAndEnergyRewards(ref List<string> rewardList)
    {
        List<string> retList = new List<string>();
        for (int i = rewardList.Count - 1; i >= 0; i--)
        {
            if(rewardList[i].StartsWith("h") || rewardList[i].StartsWith("e"))
            {
                retList.Add(rewardList[i]);
                rewardList.RemoveAt(i);
            }
        }
        return retList;
    }
    /// <summary>
    /// Maps a reward code to an icon name and a display value: h25 gives the life icon and +25, e10
    /// the energy icon and +10. A spell code picks an icon by its second character, 0 to 5, and has
    /// an empty value. Any other code, or a spell digit outside that range, leaves the icon as
    /// empty. Spell codes must have at least two characters.
    /// </summary>
    public static void GetBoostBoardIconAndRewardStrings(string reward,out string iconString, out string valueString)
    {
        iconString = "empty";
        valueString = string.Empty;
        if (reward.StartsWith("h"))
        {
            iconString = "Gen_Icon_Life";
            valueString = "+" + reward.Substring(1, reward.Length - 1);
        }
        else if (reward.StartsWith("e"))
        {
            iconString = "Gen_Icon_Energy";
            valueString = "+" + reward.Substring(1, reward.Length - 1);
            
        }
        else if (reward.StartsWith("s"))
        {
            valueString = string.Empty;
            if (reward[1] == '0')//nr 100
            {
                iconString = "Gen_Icon_Spell_Raid";
            }
            if (reward[1] == '1')//nr 101
            {
                iconString = "Gen_Icon_Spell_Greed";
            }
            if (reward[1] == '2')//nr 102
            {
                iconString = "Gen_Icon_Spell_Lionheart";
            }
            if (reward[1] == '3')//nr 103
            {
                iconString = "Gen_Icon_Spell_Trap";
            }
            if (reward[1] == '4')//nr 104
            {
                iconString = "Gen_Icon_Spell_Midastouch";
            }
            if (reward[1] == '5')//nr 105
            {
                iconString = "Gen_Icon_Spell_Blind";
            }
        }
    }
    #endregion
    /// <summary>
    /// Recalculates power, stores the stage's grid string on the player and saves; that string is
    /// what SetBoard reads back.
    /// </summary>
    public void SaveGridAndPlayer()
    {
        CalculateBoostBoardPower();

        string boardString = m_stage.GetGridString();
        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).BoostBoardString = boardString;
        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).SaveCurrentSelectedCharacter();
    }

    #region PowerStuff
    /// <summary>
    /// Sums the power of all words on the stage. Before storing the new total it copies the saved
    /// power into m_oldBoostValue, so a call followed directly by CheckBoostUp sees the change this
    /// board made.
    /// </summary>
    private void CalculateBoostBoardPower()
    {
        m_oldBoostValue = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).BoostPower;
        Word[] words = m_boostBoardLogic.Stage.GetAllWords();
        int power = 0;
        foreach (Word w in words)
        {
            power = power + CalculateWordPower(w);
        }
        RootStart.Instance.ScreenLog("BoostBoard got " + power + " power");
        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).BoostPower = power;
        SetHeaderInfo();

    }

    /// <summary>
    /// Each letter scores its character power plus the player's quality for it, times the square's
    /// letter factor, which is 0 to 9 on MagicLetter squares and 1 elsewhere. Word squares set a
    /// multiplier: the first one above 1 replaces the starting 1, later ones add to it, MagicWord1
    /// changes nothing and MagicWord0 forces 0 for good. Example: three letters of power 2 and
    /// quality 1, one of them on a MagicLetter3 square, give 9 + 3 + 3 = 15; with a MagicWord2 and
    /// a MagicWord3 square the multiplier goes to 2, then 5, for a total of 75.
    /// </summary>
    private int CalculateWordPower(Word w)
    {
        int wordPower = 0;
        int wordMultiplier = 1;
        int temp = 1;
        foreach (Square s in w.Squares)
        {
            temp = 1;
            switch (s.MagicCircle)
            {
                case SquareAttribute.MagicLetter0:
                    temp = 0;
                    break;
                case SquareAttribute.MagicLetter1:
                    temp = 1;
                    break;
                case SquareAttribute.MagicLetter2:
                    temp = 2;
                    break;
                case SquareAttribute.MagicLetter3:
                    temp = 3;
                    break;
                case SquareAttribute.MagicLetter4:
                    temp = 4;
                    break;
                case SquareAttribute.MagicLetter5:
                    temp = 5;
                    break;
                case SquareAttribute.MagicLetter6:
                    temp = 6;
                    break;
                case SquareAttribute.MagicLetter7:
                    temp = 7;
                    break;
                case SquareAttribute.MagicLetter8:
                    temp = 8;
                    break;
                case SquareAttribute.MagicLetter9:
                    temp = 9;
                    break;
                case SquareAttribute.MagicWord0:
                    wordMultiplier = 0;
                    break;
                case SquareAttribute.MagicWord1:
                    break;
                case SquareAttribute.MagicWord2:
                    if (wordMultiplier != 0)
                    {
                        if (wordMultiplier == 1)
                        {
                            wordMultiplier = 2;
                        }
                        else
                        {
                            wordMultiplier += 2;
                        }
                    }
                    break;
                case SquareAttribute.MagicWord3:
                    if (wordMultiplier != 0)
                    {
                        if (wordMultiplier == 1)
                        {
                            wordMultiplier = 3;
                        }
                        else
                        {
                            wordMultiplier += 3;
                        }
                    }
                    break;
                case SquareAttribute.MagicWord4:
                    if (wordMultiplier != 0)
                    {
                        if (wordMultiplier == 1)
                        {
                            wordMultiplier = 4;
                        }
                        else
                        {
                            wordMultiplier += 4;
                        }
                    }
                    break;
                case SquareAttribute.MagicWord5:
                    if (wordMultiplier != 0)
                    {
                        if (wordMultiplier == 1)
                        {
                            wordMultiplier = 5;
                        }
                        else
                        {
                            wordMultiplier += 5;
                        }
                    }
                    break;
                case SquareAttribute.MagicWord6:
                    if (wordMultiplier != 0)
                    {
                        if (wordMultiplier == 1)
                        {
                            wordMultiplier = 6;
                        }
                        else
                        {
                            wordMultiplier += 6;
                        }
                    }
                    break;
                case SquareAttribute.MagicWord7:
                    if (wordMultiplier != 0)
                    {
                        if (wordMultiplier == 1)
                        {
                            wordMultiplier = 7;
                        }
                        else
                        {
                            wordMultiplier += 7;
                        }
                    }
                    break;
                case SquareAttribute.MagicWord8:
                    if (wordMultiplier != 0)
                    {
                        if (wordMultiplier == 1)
                        {
                            wordMultiplier = 8;
                        }
                        else
                        {
                            wordMultiplier += 8;
                        }
                    }
                    break;
                case SquareAttribute.MagicWord9:
                    if (wordMultiplier != 0)
                    {
                        if (wordMultiplier == 1)
                        {
                            wordMultiplier = 9;
                        }
                        else
                        {
                            wordMultiplier += 9;
                        }
                    }
                    break;
				case SquareAttribute.Requirement:
					break;
				default:
                    break;
            }
            // Every square of a word must hold a letter here, because its character is read.
            wordPower += (LetterHelper.GetCharacterPower(s.Letter.Character) + DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).GetLetterQuality(s.Letter.Character)) * temp;
        }
        RootStart.Instance.ScreenLog("Word " + w.WordString + " with " + wordPower + " power");
        return wordPower * wordMultiplier;
    }
    #endregion

    /// <summary>
    /// Drops unsaved placements by clearing the squares and rebuilding from the saved string, which
    /// also restores the letter counts.
    /// </summary>
    protected override void CancelPlacement()
    {
        EndBoostBoardTutorial();
        ClearBoard();
        SetBoard();
        SetKeyboardVisible(false);
    }

	/// <summary>
	/// Shows the current power, the power needed for the next level, and the icon and value of the
	/// first reward LvlUpData lists between those two; that list must not be empty.
	/// </summary>
	public void SetHeaderInfo()
    {
        powerText.Text = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).BoostPower.ToString();
        int neededPowerForNextLevel = LvlUpData.m_Instance.GetNeedBoostPowerToLevelUp(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).BoostPower);
        nextText.Text = neededPowerForNextLevel.ToString();

        string[]rewards = LvlUpData.m_Instance.GetBBRewards(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).BoostPower, neededPowerForNextLevel);
        string path, tempString;
        GetBoostBoardIconAndRewardStrings(rewards[0], out path, out tempString);
        nextBonusText.Text = tempString;
        rewardIconSprite.ChangeTextureAtlasTexture(path);
    }

    /// <summary>
    /// Debug buttons, drawn only on the world map while it is in the BoostBoard state and cheats
    /// are on.
    /// </summary>
    public void OnGUI()
    {
        if (RootStart.Instance.CurrentGameState != GameStateEnum.WorldMap) return;
        if (RootStart.Instance.m_CheatsEnabled &&
            DIContainer.GetGameComponentService().Get<WorldMapControl>().m_worldMapState == WorldMapState.BoostBoard)
        {
            if (GUI.Button(new Rect(40, 340, 100, 50), "Buy Boost Lvl"))
            {
                if (DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).BoostLevel < BoostItemData.MAX_BOOST_LEVEL)
                {
                    DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).BoostLevel++;
                    UpdateBoostBoardLevel();
                    SetHeaderInfo();
                    DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).SaveCurrentSelectedCharacter();
                }
            }
            if (GUI.Button(new Rect(40, 400, 100, 50), "Buy Letter"))
            {
                // Adds one permanent copy of each letter of the alphabet.
                for (int i = 0; i < LetterHelper.m_AlphabetLength; i++)
                {
                    DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).AddPermanentLetter((char)(i + LetterHelper.m_AlphabetOffset));
                    DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).SaveCurrentSelectedCharacter();
                }
                DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).SaveCurrentSelectedCharacter();
                UpdateLetterBar();
            }

            if (GUI.Button(new Rect(40, 470, 100, 50), "Upgrade"))
            {
                // Tries random letters until three upgrades succeed, with i-- repeating an attempt
                // that failed; tempCounter stops the loop after 5000 attempts in total if upgrades
                // keep failing.
                int tempCounter = 0;
                for (int i = 0; i < 3; i++)
                {
                    tempCounter++;
                    if (tempCounter >= 5000) break;
                    int rnd = UnityEngine.Random.Range(0, LetterHelper.m_AlphabetLength);
                    if (!DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).UpgradeLetterQuality((char)(rnd + LetterHelper.m_AlphabetOffset)))
                        i--;
                }
                // SetBoard recalculates power, CheckBoostUp then compares it with the previous
                // value, and only after that are the grid and player saved.
                SetBoard();
                UpdateLetterBar();
                CheckBoostUp();
                SaveGridAndPlayer();              
            }
            if (GUI.Button(new Rect(40, 530, 100, 50), "Show Log"))
            {
                m_logFlag = !m_logFlag;
                RootStart.Instance.ShowOnScreenLog(m_logFlag);
            }
        }
    }

    /// <summary>
    /// Takes all letters off the board and refreshes the keyboard while leaving the stored boost
    /// power unchanged; m_oldBoostValue ends up holding that stored power.
    /// </summary>
    public void ResetBoard()
    {
        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).ResetCurrentLetterCount();
        ClearBoard();
        // The saved power stays until a new board is placed, which then compares against it.
        int tempOldValue = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).BoostPower;
        CalculateBoostBoardPower();
        UpdateLetterBar();
        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).BoostPower = tempOldValue;
    }

    /// <summary>
    /// Sets every square whose letter script is active to no letter; letter counts are left alone.
    /// </summary>
    public void ClearBoard()
    {
        for (int i = 0; i < m_GridSquares.Length; i++)
        {
            for (int j = 0; j < m_GridSquares[i].Length; j++)
            {
                if (m_GridSquares[i][j].GetLetterScript().active)
                {
                    m_GridSquares[i][j].square.SetLetter(null);
                }
            }
        }
    }


    /// <summary>
    /// Shows blocker plane i while BoostLevel is below i + 2; at BoostLevel 3, planes 0 and 1 are
    /// hidden and the rest stay visible.
    /// </summary>
    public void UpdateBoostBoardLevel()
    {
        for (int i = 0; i < boostBlockPlanes.Length; i++)
        {
            boostBlockPlanes[i].SetActiveRecursively(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).BoostLevel < (i + 2));
        }
    }
    
	/// <summary>
	/// Each frame this finds the container once, waits while an error or boost-up popup is open,
	/// raises the next pending error or reward popup, and then handles dragging of the whole grid.
	/// Letter dragging in base Update runs only when the grid is not being dragged.
	/// </summary>
	public override void Update()
	{
        if (m_contiScript == null)
		{
			GameObject rootGrid = GameObject.Find("BoostBoardContainer");
			m_contiScript = (ContainerControler)rootGrid.GetComponent(typeof(ContainerControler));
		}
        if (InfrastructureComponentContainer.Get<BoostErrorPopUpScript>() != null && InfrastructureComponentContainer.Get<BoostErrorPopUpScript>().IsOpen) return;
        if (InfrastructureComponentContainer.Get<BoostUpPopUpScript>() != null && InfrastructureComponentContainer.Get<BoostUpPopUpScript>().IsOpen) return;
        if (errorCode > 0 && !InfrastructureComponentContainer.Get<BoostErrorPopUpScript>().IsOpen)
        {
            ShowErrorPopUp();
        }
        // Returning after a reward popup is shown skips input handling for that frame.
        if (m_rewardList.Count > 0 && !InfrastructureComponentContainer.Get<BoostUpPopUpScript>().IsOpen && !RootStart.Instance.m_LevelupPopup.IsOpen)
        {
            ShowBoostUpWindow();
            return;
        }
        // if no letter is dragged and a raycast hit the grid
        if (m_draggedLetter == null  && !m_dragGrid)
        {
            // A press on an object in layer 8 starts a grid drag and records the pointer position.
            if (Input.GetMouseButton(0))
            {
                Ray screenRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(screenRay, out hit))
                {
                    if (hit.transform.gameObject.layer == 8) //gridLayer = 8
                    {
                        // if yes, remeber it (so we can chnage the dragging logic later
                        m_dragGrid = true;
                        m_oldPos = Input.mousePosition;
                    }
                }
            }
        }
        // if a aletter is not dragged, but the grid should be dragged
        else if(m_dragGrid)
        {
                // Any open popups are closed while the grid moves.
                RootStart.Instance.CloseAnyOpenPopUps();

            Vector3 delta = Input.mousePosition - m_oldPos;
            m_oldPos = Input.mousePosition;
            // Applies the pointer delta to the grid; the clamp below then corrects the position.
            Vector3 newPos = gridRoot.transform.localPosition += delta;

            GameObject rootGrid = gridRoot.transform.parent.gameObject;
            ContainerControler tmpScript = (ContainerControler)rootGrid.GetComponent(typeof(ContainerControler));
            Vector3 contSize = tmpScript.m_Size / 2;
                // The grid is clamped so that its extent of 555 leaves at most 136 units of gap
                // inside the container's half-size. With a container width of 600 (half 300), x
                // stays between -391 and 391, that is -555 + 300 - 136 and 555 - 300 + 136.
                if (newPos.x + m_boostSize.x < contSize.x + TRASHHOLD2)
                {
                    newPos.x = -m_boostSize.x + contSize.x + TRASHHOLD2;
                }
                else if (newPos.x - m_boostSize.x > -contSize.x - TRASHHOLD2)
                {
                    newPos.x = m_boostSize.x - contSize.x -  TRASHHOLD2;
                }
                // y is clamped with the same bounds as x.
                if (!m_keyboardVisible)
                {
                    if (newPos.y + m_boostSize.y < contSize.y + TRASHHOLD2)
                    {
                        newPos.y = -m_boostSize.y + contSize.y + TRASHHOLD2;
                    }
                    else if (newPos.y - m_boostSize.y > -contSize.y - TRASHHOLD2)
                    {
                        newPos.y = m_boostSize.y - contSize.y - TRASHHOLD2;
                    }
                }
                else
                {
                    if (newPos.y + m_boostSize.y < contSize.y + TRASHHOLD2)
                    {
                        newPos.y = -m_boostSize.y + contSize.y + TRASHHOLD2;
                    }
                    else if (newPos.y - m_boostSize.y > -contSize.y - TRASHHOLD2)
                    {
                        newPos.y = m_boostSize.y - contSize.y - TRASHHOLD2;
                    }
                }
            gridRoot.transform.localPosition = newPos;
            // The drag ends when the button is released, after this frame's move has been applied.
            if (!Input.GetMouseButton(0))
            {
                m_dragGrid = false;
            }
         }
        if(!m_dragGrid)
            base.Update();
        
    }

    /// <summary>
    /// Turning the keyboard on hides the hero menu and the show-letters button and shows the
    /// keyboard and the accept/cancel buttons; turning it off reverses this. Repeated calls with
    /// the same value do nothing.
    /// </summary>
    public void SetKeyboardVisible(bool flag)
    {
        if (m_keyboardVisible == flag)
            return;
        m_keyboardVisible = flag;
        if (flag)
        {
            DIContainer.GetGameComponentService().Get<WorldMapControl>().GetComponentElement<MenuHero>("MenuHero").m_StateMgr.ChangeState("MenuHeroStates", "Inactive");
            showKeyboardButton.ChangeState("CheckLettersStates", "Inactive");
            keyboardStateManager.ChangeState("BoostKeyboardStates", "Active");
            placementButtons.ChangeState("AcceptCancelStates", "Active");
        }
        else
        {
            DIContainer.GetGameComponentService().Get<WorldMapControl>().GetComponentElement<MenuHero>("MenuHero").m_StateMgr.ChangeState("MenuHeroStates", "Active");
            showKeyboardButton.ChangeState("CheckLettersStates", "Active");
            
            keyboardStateManager.ChangeState("BoostKeyboardStates", "Inactive");
            placementButtons.ChangeState("AcceptCancelStates", "Inactive");
        }
    }

    /// <summary>
    /// Turns the grid off and hands control from the BoostBoard game state back to the world map.
    /// </summary>
    public override void ExitState(bool aborted)
    {
        m_CurrentGridState = GridState.Off;
        RootStart.Instance.SwitchGameState(GameStateEnum.BoostBoard, GameStateEnum.WorldMap);
    }

	/// <summary>
	/// On the first call, grid script [i][j] is bound to logic square j * 15 + i and its letter is
	/// cleared, so [3][2] gets square 33. Every call then adds each square whose attribute is
	/// Requirement to m_RequirementSquareList.
	/// </summary>
	protected override void CreateGrid()
	{
        if (!m_gridInit)
        {
            for (int i = 0; i < m_GridSquares.Length; i++)
            {
                for (int j = 0; j < m_GridSquares[i].Length; j++)
                {
                    m_GridSquares[i][j].SetSquare(m_currentGridBasedLogic.Squares[j * 15 + i], null);
                    m_GridSquares[i][j].GetLetterScript().SetLetter(null, false);
                }
            }
        }
        for (int i = 0; i < m_GridSquares.Length; i++)
        {
            for (int j = 0; j < m_GridSquares[i].Length; j++)
            {
                if(m_GridSquares[i][j].square.MagicCircle == SquareAttribute.Requirement)
                {
                    m_RequirementSquareList.Add(m_GridSquares[i][j]);
                }
            }
        }
        m_gridInit = true;
		
	}

    /// <summary>
    /// Spawns one keyboard letter per alphabet entry from the prefab, only once, in rows of 13, and
    /// marks a letter Blocked when the player has none of it left. With 72-unit letters, x starts
    /// at -432 and rises in steps of 72, and the first three rows sit at y 44, -42 and -128.
    /// </summary>
    public override void CreateLetters()
    {
        if (m_letterInit) return;

        float size = 72f;
        GameObject newLetter = null;
        for (int i = 0; i < LetterHelper.m_AlphabetLength; i++)
        {
            newLetter = (GameObject)Instantiate(keyboardLetterPrefab);
            newLetter.transform.parent = letterRoot.transform;
            float tmp = 6.0f * (size);
            newLetter.transform.localPosition = new Vector3(-tmp + (i % 13) * (size), (1 - i / 13)*(size+14) - size + 30, -50);
            LetterScript letterscript = (LetterScript)newLetter.GetComponent(typeof(LetterScript));
            Letter letter = LetterHelper.GetLetter((char)(i + LetterHelper.m_AlphabetOffset));
            if (((HumanCharacter)m_stage.PlayerState).GetLetterCountCurrent(letter.Character) == 0)
            {
                letter.SetHighlightState(HighlightState.Blocked);
            }
            else
            {
                letter.SetHighlightState(HighlightState.Active);
            }
            letterscript.SetLetter(letter, false);
            letterscript.SetStartPosition(letterscript.Root.transform.localPosition);
            m_letters.Add(letterscript);
        }

        // Hack to replace the instances in the MainGame scene with the fresh spawned onces
        
        keyboardLetterPrefab.SetActiveRecursively(false);
        m_letterInit = true;

    }

    /// <summary>
    /// Repacks the remaining keyboard letters into the same 13-per-row layout after one has been
    /// removed from m_letters.
    /// </summary>
    public override void ReplaceLetterBar()
    {
        m_letterSize = 72;
        for (int i = 0; i < m_letters.Count; i++)
        {
            float tmp = 6.0f * (m_letterSize);
            m_letters[i].Root.transform.localPosition = new Vector3(-tmp + (i % 13) * (m_letterSize), (1 - i / 13) * (m_letterSize + 14) - m_letterSize + 30, -50);
        }
    }

    /// <summary>
    /// Updates the current letter table according to data provided by the Character
    /// </summary>
    public void UpdateLetterBar()
    {
        // Walks m_letters by alphabet position, so entry i must still be the letter at that
        // position. Letters with a count of zero or less are blocked, and the rest show the
        // player's quality for them.
        for (int i = 0; i < LetterHelper.m_AlphabetLength; i++)
        {
            m_letters[i].SetLetterAttributes();
            if (DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).GetLetterCountCurrent(m_letters[i].GetLetter().Character) <= 0)
            {
                m_letters[i].GetLetter().SetHighlightState(HighlightState.Blocked);
            }
            else
            {
                m_letters[i].GetLetter().SetHighlightState(HighlightState.Active);
                m_letters[i].SetQualityState(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).GetLetterQuality(m_letters[i].GetLetter().Character));
            }
        }
    }


    /// <summary>
    /// Will be called by the UIButton on the GridLetter
    /// </summary>
    /// <param name="o"></param>
    public override void SetDragLetter(UnityEngine.Object o)
    {
        // Ignored while the keyboard is hidden or while a drag is already running.
        if (!m_keyboardVisible) return;
        if (m_draggedLetter != null) return;
        SoundManager.Instance.PlaySound(Resources.Load("SFX/sfx_letter_pick_up") as AudioClip);
        LetterScript ls = (LetterScript)((GameObject)o).GetComponent(typeof(LetterScript));
        // Blocked letters, those with none left in hand, cannot be picked up.
        if (ls.GetLetter().HighlightState == HighlightState.Blocked) return;
        HighlightRequirementSquares(ls.letter.Character.ToString());
        m_oldPos = Input.mousePosition;
        // A letter whose parent is on layer 8 already lies on the grid, so its own object is
        // dragged and taken out of clipping. A keyboard letter is instead copied into the shared
        // letterPrefab, which becomes the dragged object, and one is taken from its count right
        // away.
        if (ls.Root.transform.parent.gameObject.layer == 8) //gridLayer = 8)
        {

            m_draggedLetter = (GameObject)o;
            // move it a bit back
            m_draggedLetter.transform.Translate(new Vector3(0, 0, -250));
            m_contiScript.RemoveClipObject(m_draggedLetter);
        }
        else
        {
            m_draggedLetter = letterPrefab;
            LetterScript newls = (LetterScript)letterPrefab.GetComponent(typeof(LetterScript));
            newls.SetLetter(new Letter(ls.GetLetter()), false);
            newls.active = true;
            m_draggedLetter.transform.position = ls.Root.transform.position;
            m_draggedLetter.transform.Translate(new Vector3(0, 0, -50));
        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).AddLetterCountCurrent(ls.GetLetter().Character, -1);
        UpdateLetterBar();
        }
        m_dragGrid = false;
        SetGridState(GridState.Placement);
    }

    /// <summary>
    /// Will be called by the UITap on the dragged Letter
    /// </summary>
    /// <param name="param"></param>
    public override void ReleaseDragLetter(string param)
    {
        if (m_draggedLetter == null)
        {
            return;
        }
        
        SoundManager.Instance.PlaySound(Resources.Load("SFX/sfx_letter_put_down") as AudioClip);

        RaycastHit[] hit = new RaycastHit[3];
        // Restricts the forward ray cast from the letter to objects on layer 8.
        int layerMask = 1 << 8;
        LetterScript ls = (LetterScript)m_draggedLetter.GetComponent(typeof(LetterScript));
        RemoveHighlightRequirementSquares(ls.letter.Character.ToString());
        Ray letterRay = new Ray(m_draggedLetter.transform.position, Vector3.forward);
        // raycast to see if the mouse hits something
        if (Physics.Raycast(letterRay, out hit[0], float.PositiveInfinity, layerMask))
        {
            // if yes, get the gameobject the ray hit
            GameObject impactObject = hit[0].transform.gameObject;
            // get the GridScript behavour of the object
            GridScript gridScript = (GridScript)impactObject.GetComponent(typeof(GridScript));
            // if we got a Gridscript do, the "Game Logic"
            if (gridScript != null && gridScript.GetLetterScript().active == false && gridScript.square.MagicCircle != SquareAttribute.Blocked && 
                (gridScript.square.MagicCircle != SquareAttribute.Requirement || gridScript.square.RegLetter == ls.GetLetter().Character.ToString()))
            {

                
                GameObject rootCircle = gridRoot.transform.parent.gameObject;
                ContainerControler contScript = (ContainerControler)rootCircle.GetComponent(typeof(ContainerControler));
                Vector3 contSize = contScript.m_Size / 2;

                Vector3 contPos = gridRoot.transform.parent.position;
                Vector3 letterPos = m_draggedLetter.transform.position;

                // The letter's centre must lie within the container's half-size plus 36 units on
                // both axes; with the container centred at x 0 and a half width of 300, x must be
                // strictly between -336 and 336. Otherwise the drop is undone and a keyboard
                // letter gets its count back.
                float letterTrash = 36f;
                if (!(contPos.x + contSize.x > letterPos.x - letterTrash && contPos.x - contSize.x < letterPos.x + letterTrash))
                {
                    ls.ResetToStartPossition();
                    // a keyboard letter gets its count back
                    if (m_draggedLetter.transform.parent.gameObject.layer != 8)
                        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).AddLetterCountCurrent(ls.GetLetter().Character, 1);
                    UpdateLetterBar();
                    m_draggedLetter = null;
                    return;
                }
                if (!(contPos.y + contSize.y > letterPos.y - letterTrash && contPos.y - contSize.y < letterPos.y + letterTrash))
                {
                    ls.ResetToStartPossition();
                    // a keyboard letter gets its count back
                    if (m_draggedLetter.transform.parent.gameObject.layer != 8)
                        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).AddLetterCountCurrent(ls.GetLetter().Character, 1);
                    UpdateLetterBar();
                    m_draggedLetter = null;
                    return;
                }

                // and set it on the new square
                m_GridSquares[gridScript.square.RowIndex][gridScript.square.ColumnIndex].square.SetLetter(ls.GetLetter());
                m_contiScript.AddClipObjectWithoutHirachyChange(m_GridSquares[gridScript.square.RowIndex][gridScript.square.ColumnIndex].GetLetterScript().gameObject);

                // remove letter from the reachable letter to prevent using the same letter twice
                if (m_draggedLetter.transform.parent.gameObject.layer != 8)
                {
                    m_letters.Remove(ls);
                    ReplaceLetterBar();
                }
                else
                {
                    GridScript old = (GridScript)m_draggedLetter.transform.parent.gameObject.GetComponent(typeof(GridScript));
                    m_contiScript.AddClipObjectWithoutHirachyChange(old.GetLetterScript().gameObject);
                    old.square.SetLetter(null);
                }
                ls.active = false;
                
                ResolveLastHighlight();
                gridRoot.transform.localPosition = gridRoot.transform.localPosition; // trigger recalculation of leter positions
            }
            else
            {
                // if we are on the grid or the keyboard, reset letter to the letterbar
                
                ls.ResetToStartPossition();
                // highlight it again
                m_letters[(ls.GetLetter().Character - 'A')].GetLetter().SetHighlightState(HighlightState.Active);
                // if the letter was from the grid now
                if (m_draggedLetter.transform.parent.gameObject.layer != 8)
                {
                    // readd the letter to it's lettertable
                    DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).AddLetterCountCurrent(ls.GetLetter().Character, 1);
                }
                // if the letter was from the grid or board
                else if (hit[0].transform.gameObject.name == "BoostKeyBoard")
                {
                    DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).AddLetterCountCurrent(ls.GetLetter().Character, 1);
                    // readd letter to keyboard
                    GridScript old = (GridScript)m_draggedLetter.transform.parent.gameObject.GetComponent(typeof(GridScript));
                    old.square.SetLetter(null);
                }
                else
                {
                    m_contiScript.AddClipObjectWithoutHirachyChange(m_draggedLetter);
                }

                UpdateLetterBar();
                
            }
        }
        else
        {
            // When the ray hits nothing, a grid letter is taken off its square and a keyboard
            // letter is reset. In both cases the count for the letter's displayed character is
            // restored.
            if (m_draggedLetter.transform.parent.gameObject.layer == 8)
            {
                GridScript old = (GridScript)m_draggedLetter.transform.parent.gameObject.GetComponent(typeof(GridScript));
                old.square.SetLetter(null);
                m_contiScript.AddClipObjectWithoutHirachyChange(m_draggedLetter);
            }
            else
            {
                ResetToStartPosition();
            }
            DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).AddLetterCountCurrent(ls.letterText.Text[0], 1);
            UpdateLetterBar();
        }
        // The grid returns to the Free state once the base class list of unused letters is empty.
        if (m_unusedLetters.Count == 0)
        {
            SetGridState(GridState.Free);
        }
        m_draggedLetter = null;
        // The container's clipping and offsets are refreshed after every release.
        m_contiScript.UpdateClip();
        m_contiScript.UpdateOffset();
    }
    #region Interface Methods
    /// <summary>
    /// Exposes m_StateMgr through IComponentElement.
    /// </summary>
    public StateManager GetStateManager
    {
        get
        {
            return m_StateMgr;
        }
        set
        {
            m_StateMgr = value;
        }
    }
    #endregion
}
