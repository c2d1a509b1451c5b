/*
 * Base class for a battle board GUI. It builds a grid of square objects from logic squares and
 * lets the player drag letters from a letter bar onto those squares. While dragging, Update moves
 * the letter with the mouse and highlights the square it would land on, found by raycasts against
 * layer 8. When nothing is dragged, hovering a special square shows an info popup after a short
 * delay. SetDragLetter starts a drag and ReleaseDragLetter ends it. Both share m_draggedLetter,
 * m_lastHighlight and the m_letters/m_unusedLetters pair with Update, and SetGridState switches
 * buttons and side containers for each phase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Bellanor.WordWizards.GameLogic.GamePlay;

public abstract class BaseGuiGrid : InfrastructureComponentMonoBehaviour
{
    /// <summary>
    /// Read by SetDragLetter to reset every stage square after a false placement, and nulled in
    /// OnDestroy.
    /// </summary>
    protected GridBasedLogic m_currentGridBasedLogic;
    /// <summary>
    /// Letters currently in the bar. Placing a bar letter on the grid moves it from here to
    /// m_unusedLetters, and ResetToStartPosition moves one back.
    /// </summary>
    public List<LetterScript> m_letters = new List<LetterScript>();
    public GameObject gridRoot;
    public GameObject letterRoot;
    public GameObject gridPrefab;
    public GameObject letterPrefab;
    /// <summary>
    /// Bar slots whose letter sits on the grid. When this is empty after a release, the grid
    /// returns to the Free state.
    /// </summary>
    protected List<LetterScript> m_unusedLetters = new List<LetterScript>();
    /// <summary>
    /// Filled by CreateGrid. The first index runs over gridSizeX and the second over gridSizeY.
    /// </summary>
    [SerializeField]
    public GridScript[][] m_GridSquares;

    /// <summary>
    /// Non-null only while a letter is being dragged. SetDragLetter ignores new picks while it is
    /// set, and ReleaseDragLetter clears it.
    /// </summary>
    protected GameObject m_draggedLetter;
    /// <summary>
    /// The square currently shown as the drop target. ResolveLastHighlight puts it back to Active
    /// and forgets it.
    /// </summary>
    protected GridScript m_lastHighlight;

    /// <summary>
    /// Mouse position of the previous frame, so the dragged letter moves by the per-frame mouse
    /// delta.
    /// </summary>
    protected Vector3 m_oldPos;

    public TextSynchro[] playerStatusText;
    public TextSynchro[] enemyStatusText;

    public StateManager menuButton;
    public StateManager leftButton;
    public StateManager rightButton;

    /// <summary>
    /// When true, the next SetDragLetter resets all stage squares to normal and clears this flag.
    /// </summary>
    protected bool m_falsePlacement;

    /// <summary>
    /// Special square under the cursor that is waiting for its popup. It is cleared once the popup
    /// is shown or the cursor leaves.
    /// </summary>
    public Square m_PopUpInfoSquare;

	protected int m_letterSize = 104;

    /// <summary>
    /// Counts down from m_ShowPopUpMaxDelay (0.3 seconds) while a popup candidate is hovered. The
    /// popup appears once it drops below zero.
    /// </summary>
    private float m_ShowPopUpDelay;
    private float m_ShowPopUpMaxDelay = 0.3f;

    /// <summary>
    /// Squares whose MagicCircle is Requirement, collected by CreateGrid and animated green or red
    /// during a drag.
    /// </summary>
    public List<GridScript> m_RequirementSquareList = new List<GridScript>();


    public abstract void Start();

    protected abstract void CreateGrid();

    protected BaseGuiGrid()
    {
    }

    public override void OnAwake() {}

    /// <summary>
    /// OnDestroy is called when game object is destroyed
    /// </summary>
    public override void OnDestroy()
    {
        // Drops the logic reference before the base class tears the component down.
        m_currentGridBasedLogic = null;
        base.OnDestroy();
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    public virtual void Update()
    {
        //focus action
        if(m_PopUpInfoSquare != null && (!m_draggedLetter) && m_CurrentGridState == GridState.Off)
        {
            // The popup countdown only runs when no letter is dragged, the grid is in the Off
            // state and the in-game menu is absent or closed.
            if(RootStart.Instance.m_IngameMenu == null || !RootStart.Instance.m_IngameMenu.m_IsOpen)
            {
                m_ShowPopUpDelay -= Time.deltaTime;
                if(m_ShowPopUpDelay < 0)
                {
                    // After the popup is shown, the candidate is cleared and the delay refilled,
                    // so the next candidate waits the full 0.3 seconds again.
                    RootStart.Instance.ShowSquarePopUp(m_PopUpInfoSquare);
                    m_PopUpInfoSquare = null;
                    m_ShowPopUpDelay = m_ShowPopUpMaxDelay;
                }
            }
        }
        
        //letter action

        if (m_draggedLetter)
        {
            // Dragging cancels any pending popup.
            m_PopUpInfoSquare = null;

            // The letter follows the mouse delta since the last frame. For example, a move from
            // (100,200) to (110,195) shifts it by (10,-5,0), and z is unchanged because mouse
            // positions have z 0.
            Vector3 pos = m_draggedLetter.transform.position;
            pos += (Input.mousePosition - m_oldPos);
            m_draggedLetter.transform.position = pos;
            m_oldPos = Input.mousePosition;

            RaycastHit hit;

            // Only colliders on layer 8 are hit. ReleaseDragLetter uses the same layer number on a
            // letter's parent to tell a letter already on the grid from a bar letter.
            const int layerMask = 1 << 8;

            // Casts along +z from the letter, which SetDragLetter lifted to z -250, so it reaches
            // the square underneath.
            if (Physics.Raycast(m_draggedLetter.transform.position, Vector3.forward, out hit, Mathf.Infinity, layerMask))
            {
                GridScript hitGrid = hit.transform.gameObject.GetComponent(typeof(GridScript)) as GridScript;

                // Still over the same square as last frame, so the highlight stays and the rest of
                // Update is skipped.
                if (hitGrid == m_lastHighlight)
                {
                    return;
                }

                //Highlight and Dehighlight
                LetterScript ls = m_draggedLetter.GetComponent(typeof(LetterScript)) as LetterScript;

                // A valid target is empty, neither Blocked nor Invisible, and, if it is a
                // Requirement square, matches the letter or receives the wildcard '?'. For
                // example, a Requirement square with RegLetter "A" accepts 'A' or '?' but not 'B'.
                // A missing GridScript also lands in the else branch.
                if (hitGrid != null && hitGrid.square.Letter == null &&
                    hitGrid.square.MagicCircle != SquareAttribute.Blocked && hitGrid.square.MagicCircle != SquareAttribute.Invisible &&
                    (hitGrid.square.MagicCircle != SquareAttribute.Requirement || hitGrid.square.RegLetter == ls.GetLetter().Character.ToString() || ls.GetLetter().Character == '?') &&
                    (hitGrid.square.Letter == null))
                {
                    // The previous target drops back to Active before the new one is marked
                    // Highlight.
                    if (m_lastHighlight != null)
                    {
                        m_lastHighlight.square.SetHighlightState(HighlightState.Active);
                    }

                    m_lastHighlight = hitGrid;
                    m_lastHighlight.square.SetHighlightState(HighlightState.Highlight);
                }
                else
                {
                    // Over an unacceptable square, any highlight is removed.
                    ResolveLastHighlight();
                    m_lastHighlight = null;
                }
            }
            else
            {
                // The ray missed every square, so the highlight is cleared.
                ResolveLastHighlight();
            }
        }
        else
        {
            RaycastHit hit;
            
            const int layerMask = 1 << 8;

            // Not dragging: a ray from the main camera through the cursor finds the hovered
            // square.
            Ray ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
            {
                GridScript hitGrid = hit.transform.gameObject.GetComponent(typeof(GridScript)) as GridScript;

                // Non-grid hits and squares that already hold a letter hide the popup and stop
                // here.
                if(hitGrid == null || hitGrid.square.Letter != null)
                {
                    m_PopUpInfoSquare = null;
                    RootStart.Instance.HideSquarePopUp();
                    return;
                }
                
                // Only visible squares with a special MagicCircle (not None or Invisible) become
                // popup candidates.
                if(hitGrid.square.MagicCircle != SquareAttribute.None && hitGrid.square.MagicCircle != SquareAttribute.Invisible &&
                    hit.transform.renderer.isVisible)
                {
                    // The delay restarts only when there was no candidate before. Moving from one
                    // special square to another keeps the remaining time, so after 0.2 seconds on
                    // A, B's popup shows about 0.1 seconds later.
                    if(m_PopUpInfoSquare != hitGrid.square)
                    {
                        if(m_PopUpInfoSquare == null)
                        {
                            m_ShowPopUpDelay = m_ShowPopUpMaxDelay;
                        }
                        m_PopUpInfoSquare = hitGrid.square;
                    }
                }
                else
                {
                // An ordinary square hides the popup.
                RootStart.Instance.HideSquarePopUp();
                m_PopUpInfoSquare = null;
                }
            }
            else
            {
                RootStart.Instance.HideSquarePopUp();
                m_PopUpInfoSquare = null;
            }
        }
    }

    /// <summary>
    /// Hook for subclasses. It does nothing here and is called with true when entering Free while
    /// m_PlayerHighlightActive is set, and with false otherwise.
    /// </summary>
    public virtual void SetPlayerButtonHighlight(bool flag)
    {

    }

	/// <summary>
	/// Starts as Off, the only state in which Update counts down the popup. SetGridState has no Off
	/// case, so switching to Off stores the state and then logs the default warning.
	/// </summary>
	internal GridState m_CurrentGridState = GridState.Off;
    /// <summary>
    /// Remembers whether the player button highlight should come back on entering Free. Entering
    /// SpellbookPlayer clears it.
    /// </summary>
    protected bool m_PlayerHighlightActive;

    /// <summary>
    /// Does nothing when the state is unchanged. Otherwise it first undoes the old state's
    /// container changes, then sets the buttons and containers for the new state.
    /// </summary>
    public void SetGridState(GridState newState)
    {
        if(m_CurrentGridState == newState)
        {
            return;
        }

        // Must run before the assignment because ResolveOldGridState switches on the old
        // m_CurrentGridState.
        ResolveOldGridState();

        m_CurrentGridState = newState;

        switch (m_CurrentGridState)
        {
            // Free shows the Spellbook label on both side buttons.
            case GridState.Free:
                if(m_PlayerHighlightActive)
                {
                    SetPlayerButtonHighlight(true);
                }

        		if(leftButton != null)
        			leftButton.ChangeState("ButtonStates", "Spellbook");

        		if(rightButton != null)
        			rightButton.ChangeState("ButtonStates", "Spellbook");
                break;
            // Placement turns the player highlight off and offers Cancel and Accept.
            case GridState.Placement:
                SetPlayerButtonHighlight(false);

        		if(leftButton != null)
        			leftButton.ChangeState("ButtonStates", "Cancel");

        		if(rightButton != null)
        			rightButton.ChangeState("ButtonStates", "Accept");
                break;
            // The containers are looked up by name with GameObject.Find, which only finds active
            // objects, so they must be present and active. Only the left button changes, to Back.
            case GridState.SpellbookPlayer:
                SetPlayerButtonHighlight(false);

                m_PlayerHighlightActive = false;

                {
        		    GameObject go = GameObject.Find("Container_LetterBox");
        		    StateManager sm = go.GetComponent(typeof(StateManager)) as StateManager;
                    sm.ChangeState("ContainerLetterBoxStates", "Inactive");
                }

                {
    				GameObject go = GameObject.Find("Container_Opponent");
    				StateManager sm = go.GetComponent(typeof(StateManager)) as StateManager;
                    sm.ChangeState("ContainerOpponent", "Inactive");
                }

        		if(leftButton != null)
        			leftButton.ChangeState("ButtonStates", "Back");
                break;
            // Mirrors SpellbookPlayer but hides the hero side, changes only the right button, and
            // leaves m_PlayerHighlightActive untouched.
            case GridState.SpellbookEnemy:
                {
        		    GameObject go = GameObject.Find("Container_LetterBox");
        		    StateManager sm = go.GetComponent(typeof(StateManager)) as StateManager;
                    sm.ChangeState("ContainerLetterBoxStates", "Inactive");
                }

                {
    				GameObject go = GameObject.Find("Container_Hero");
                    StateManager sm = go.GetComponent(typeof(StateManager)) as StateManager;
                    sm.ChangeState("ContainerHero", "Inactive");
                }

        		if(rightButton != null)
        			rightButton.ChangeState("ButtonStates", "Back");
                break;
            default:
                UnityEngine.Debug.LogWarning("Unhandled GridPhase");
                break;
        }
    }

    /// <summary>
    /// Reactivates the letter box and the side container that a Spellbook state hid. Free and
    /// Placement have nothing to undo.
    /// </summary>
    private void ResolveOldGridState()
    {
        switch (m_CurrentGridState)
        {
            case GridState.Free:
                break;
            case GridState.Placement:
                break;
            case GridState.SpellbookPlayer:
                {
                    GameObject go = GameObject.Find("Container_LetterBox");
                    StateManager sm = go.GetComponent(typeof(StateManager)) as StateManager;
                    sm.ChangeState("ContainerLetterBoxStates", "Active");
                }

                {
                    GameObject go = GameObject.Find("Container_Opponent");
                    StateManager sm = go.GetComponent(typeof(StateManager)) as StateManager;
                    sm.ChangeState("ContainerOpponent", "Active");
                }
                break;
            case GridState.SpellbookEnemy:
                {
                    GameObject go = GameObject.Find("Container_LetterBox");
                    StateManager sm = go.GetComponent(typeof(StateManager)) as StateManager;
                    sm.ChangeState("ContainerLetterBoxStates", "Active");
                }

                {
                    GameObject go = GameObject.Find("Container_Hero");
                    StateManager sm = go.GetComponent(typeof(StateManager)) as StateManager;
                    sm.ChangeState("ContainerHero", "Active");
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Instantiates gridPrefab once per cell and binds each copy to its logic square. The
    /// BattleLetter object is parented to gridPrefab before any cloning, so every cloned square
    /// carries its own copy of it at z -25 with scale 0.7.
    /// </summary>
    protected void CreateGrid(int gridSizeX, int gridSizeY, float squareSize, Vector3 offset, Square[] logicSquares, ParticleEmitter emitter = null)
    {
        GameObject go = null;

        go = (GameObject)Instantiate(letterPrefab);

        go.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
        go.transform.parent = gridPrefab.transform;
        go.transform.localPosition = new Vector3(0, 0, -25);
        go.name = "BattleLetter";

        //make new gridsquares
        m_GridSquares = new GridScript[gridSizeX][];

        // Centres the grid on the root. With gridSizeX 5, squareSize 100 and offset.x 0, start_x
        // is 200, so columns sit at -200 to 200. Rows start at +start_y and go down, and offset
        // shifts the grid left by offset.x and up by offset.y.
        float start_x = ((gridSizeX - 1) / 2.0f) * squareSize + offset.x;
        float start_y = ((gridSizeY - 1) / 2.0f) * squareSize + offset.y;

        Vector3 startpos = new Vector3(start_x, -start_y, 0);


        for (int a = 0; a < gridSizeX; a++)
        {
            m_GridSquares[a] = new GridScript[gridSizeY];

            for (int b = 0; b < gridSizeY; b++)
            {
                go = (GameObject)Instantiate(gridPrefab);

                m_GridSquares[a][b] = go.GetComponent(typeof(GridScript)) as GridScript;
                m_GridSquares[a][b].Root.transform.parent = gridRoot.transform;
                
                m_GridSquares[a][b].Root.transform.localPosition = new Vector3(a * squareSize, -b * squareSize, 0) - startpos;

                // logicSquares is read row by row, at index a + b * gridSizeX (5 wide, a=2, b=1
                // gives 7), so it needs at least gridSizeX * gridSizeY entries.
                m_GridSquares[a][b].SetSquare(logicSquares[a + b * gridSizeX], emitter);
            }
        }

        // Deactivates the template and its BattleLetter child so only the clones remain visible.
        gridPrefab.SetActiveRecursively(false);

        // Runs after every SetSquare call, because the square data it checks is assigned there.
        for (int x = 0; x < m_GridSquares.Length; x++)
        {
            for (int y = 0; y < m_GridSquares[x].Length; y++)
            {
                if (m_GridSquares[x][y].square.MagicCircle == SquareAttribute.Requirement)
                {
                    m_RequirementSquareList.Add(m_GridSquares[x][y]);
                }
            }
        }

        // UV2 is calculated once all squares are children of gridRoot.
        SetUV2ForBattleBoardGrid(gridRoot);
    }

    /// <summary>
    /// Reuses a SpriteUV2Calculator already on the root or adds one, then recalculates over all
    /// children with aspect ratio kept.
    /// </summary>
    private void SetUV2ForBattleBoardGrid(GameObject goGridRoot)
    {
        SpriteUV2Calculator uv2Calc = goGridRoot.GetComponent<SpriteUV2Calculator>(); 

        if( uv2Calc == null)
        {
            uv2Calc = goGridRoot.AddComponent<SpriteUV2Calculator>();
        }

        uv2Calc.m_bKeepAspectRatio = true;

        uv2Calc.AddAllChildsAndCalculate();

    }

    public abstract void ReplaceLetterBar();

    protected abstract void CancelPlacement();

    public abstract void CreateLetters();

    public virtual void SetDragLetter(UnityEngine.Object o)
    {
        // Only one letter can be dragged at a time. Later picks return before anything changes.
        if (m_draggedLetter != null)
        {
            return;
        }

        // The pick-up sound plays before the Blocked check, so blocked letters also make the
        // sound.
        SoundManager.Instance.PlaySound(Resources.Load("SFX/sfx_letter_pick_up") as AudioClip);

        LetterScript ls = (o as GameObject).GetComponent(typeof(LetterScript)) as LetterScript;

        // Blocked letters cannot be picked up, and m_draggedLetter stays null.
        if (ls.letter.HighlightState == HighlightState.Blocked)
        {
            return;
        }

        // Colours each requirement square green or red for this letter. ReleaseDragLetter reverses
        // this with the same character.
        HighlightRequirementSquares(ls.letter.Character.ToString());

        UnityEngine.Debug.Log("set drag letter for highlight state " + ls.letter.HighlightState.ToString());

        if (ls.GetLetter().HighlightState == HighlightState.False)
        {
            ls.GetLetter().SetHighlightState(HighlightState.Active);
        }

        // Starting from the current mouse position keeps the first Update frame from jumping the
        // letter.
        m_oldPos = Input.mousePosition;

        m_draggedLetter = o as GameObject;

        //Move it up a little so it won't cover the placed letter
        m_draggedLetter.transform.Translate(new Vector3(0, 0, -250));

        if (m_falsePlacement == true)
        {
            m_currentGridBasedLogic.m_stage.SetAllSquaresToNormal();
            
            m_falsePlacement = false;
        }

        // Entering Placement switches the side buttons to Cancel and Accept.
        SetGridState(GridState.Placement);
    }

    /// <summary>
    /// Green for squares that accept c, red for the rest. c "?" turns every square green, and c "T"
    /// turns only RegLetter "T" squares green.
    /// </summary>
    protected void HighlightRequirementSquares(string c)
    {
        foreach(var item in m_RequirementSquareList)
        {
            if (c == "?" || item.square.RegLetter == c)
            {
                item.StartSpecialSquareAnimation("Battle_SpecialSquare_WhiteToGreen");
            }
            else
            {
                item.StartSpecialSquareAnimation("Battle_SpecialSquare_WhiteToRed");
            }
        }
    }

    /// <summary>
    /// Plays the reverse animation under the same rule, so each square fades back from the colour
    /// HighlightRequirementSquares gave it.
    /// </summary>
    protected void RemoveHighlightRequirementSquares(string c)
    {
        foreach (var item in m_RequirementSquareList)
        {
            if(c == "?" || item.square.RegLetter == c)
            {
                item.StartSpecialSquareAnimation("Battle_SpecialSquare_GreenToWhite");
            }
            else
            {
                item.StartSpecialSquareAnimation("Battle_SpecialSquare_RedToWhite");
            }
        }
    }

    /// <summary>
    /// Drops the dragged letter. It lands on an accepting square, goes back to where it came from,
    /// or, when dropped off the board, returns a grid letter to the bar.
    /// </summary>
    public virtual void ReleaseDragLetter(string param)
    {
        if (m_draggedLetter == null)
        {
            return;
        }

        SoundManager.Instance.PlaySound(Resources.Load("SFX/sfx_letter_put_down") as AudioClip);

        RaycastHit hit;

        const int layerMask = 1 << 8;

        LetterScript ls = m_draggedLetter.GetComponent(typeof(LetterScript)) as LetterScript;
        // Requirement colours are reset before the drop is decided, whatever the outcome.
        RemoveHighlightRequirementSquares(ls.letter.Character.ToString());

        if (Physics.Raycast(m_draggedLetter.transform.position, Vector3.forward, out hit, Mathf.Infinity, layerMask))
        {
            GameObject go = hit.transform.gameObject;

            GridScript gs = go.GetComponent(typeof(GridScript)) as GridScript;

            // Acceptance uses the same rules as the Update highlight. The square counts as empty
            // when its own letter object is inactive.
            if (gs.GetLetterScript().active == false 
                && gs.square.MagicCircle != SquareAttribute.Blocked && gs.square.MagicCircle != SquareAttribute.Invisible
                && (gs.square.MagicCircle != SquareAttribute.Requirement || gs.square.RegLetter == ls.GetLetter().Character.ToString() || ls.GetLetter().Character == '?'))
            {
                UnityEngine.Debug.Log("Release Secial Square: " + gs.square.MagicCircle.ToString());
                {
                    // Writes the letter into the logic square found through the hit square's
                    // RowIndex and ColumnIndex.
                    m_GridSquares[gs.square.RowIndex][gs.square.ColumnIndex].square.SetLetter(ls.GetLetter());

                  
                    // A parent not on layer 8 means the letter came from the bar. A parent on
                    // layer 8 means it was moved from another square, which is emptied.
                    if (m_draggedLetter.transform.parent.gameObject.layer != 8)
                    {
                        // When the tutorial is active and the step 3 check for the selected
                        // profile's player succeeds, the step 4 check runs.
                        if(TutorialManager.IsTutorialActive &&
						   InfrastructureComponentContainer.Get<TutorialManager>().CheckToSetTutorialStepDone( DIContainer.GetPlayerService().GetPlayer<HumanCharacter>( RootStart.Instance.SelectedProfile ), TutorialManager.CONST_TUTORIAL_STEP3_EXCHANGE_LETTERS, false))
                        {
                            InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep( DIContainer.GetPlayerService().GetPlayer<HumanCharacter>( RootStart.Instance.SelectedProfile ), TutorialManager.CONST_TUTORIAL_STEP4_BUY_LETTERS);
                        }
                        

                        // The bar slot moves to m_unusedLetters and the bar is rebuilt without it.
                        m_letters.Remove(ls);
                        m_unusedLetters.Add(ls);
                     
                        ReplaceLetterBar();
                    }
                    else
                    {
                        ls.ResetToStartPossition();

                        GridScript oldPosGS = m_draggedLetter.transform.parent.gameObject.GetComponent(typeof(GridScript)) as GridScript;
                        oldPosGS.square.SetLetter(null);
                    }


                    // The dragged object is marked inactive, and the placed letter now lives in
                    // the target square.
                    ls.active = false;

                    ResolveLastHighlight();

                }
                
            }
            else
            {
                if (gs.GetLetterScript().active == true)
                {
                    Debug.Log("active lettr");
                }
                // Rejected drop: the letter snaps back and the bar is rebuilt.
                ls.ResetToStartPossition();
                ReplaceLetterBar();
            }
        }
        else
        {

            // Dropped off the board. ResetToStartPosition returns a grid letter's values to a bar
            // slot or snaps a bar letter back.
            ResetToStartPosition();
            ReplaceLetterBar();

            //if an old position exists, reset the square
            if (m_draggedLetter.transform.parent.gameObject.layer == 8)
            {

                // A letter taken from the grid also clears its old square. The log reads that
                // square's letter before SetLetter(null) removes it.
                ls.ResetToStartPossition();
                GridScript oldPosGS = m_draggedLetter.transform.parent.gameObject.GetComponent(typeof(GridScript)) as GridScript;

                UnityEngine.Debug.Log("set square letter to null at " + oldPosGS.square.RowIndex + "/" + oldPosGS.square.ColumnIndex + " with character " + oldPosGS.square.Letter.Character);
                oldPosGS.square.SetLetter(null);
            }
        }

        // With no bar slots left out, no letter is placed, so the grid goes back to Free.
        // Otherwise Placement continues.
        if (m_unusedLetters.Count == 0)
        {
            SetGridState(GridState.Free);
        }

        // Every path past the initial null check ends the drag here.
        m_draggedLetter = null;
    }

    /// <summary>
    /// Copies character, damage, energy, quality and magic values from l into ls's letter and marks
    /// ls active.
    /// </summary>
    protected void SetLetterAttributesInLetterScript(Letter l, LetterScript ls, bool isActive)
    {
        ls.letter.Reinitialize(l.Character, l.Damage, l.Energy, l.Quality);
        ls.letter.SetMagicAttributes(l.MagicDamage, l.MagicDamage);
        ls.active = true;
    }

    /// <summary>
    /// For a letter coming from a grid square, the dragged object is deactivated and the first
    /// unused bar slot takes its values and rejoins m_letters. With m_unusedLetters [L1,L2], L1
    /// returns and [L2] remains. An empty list throws ArgumentOutOfRangeException at the index.
    /// </summary>
    protected void ResetToStartPosition()
    {
        LetterScript ls = m_draggedLetter.GetComponent(typeof(LetterScript)) as LetterScript;

        ResolveLastHighlight();

        if (m_draggedLetter.transform.parent.gameObject.layer == 8)
        {
            //if letter is from deactivated deck, return to deactivated
            
            ls.active = false;

            SetLetterAttributesInLetterScript(ls.GetLetter(), m_unusedLetters[0], true);
            m_letters.Add(m_unusedLetters[0]);
            m_unusedLetters.RemoveAt(0);

            ReplaceLetterBar();
        }
        else
        {
            ls.ResetToStartPossition();
        }
    }


    /// <summary>
    /// Returns the previous drop target to Active, and only clears the field when there is none.
    /// </summary>
    protected void ResolveLastHighlight()
    {
        if (m_lastHighlight != null)
        {
            m_lastHighlight.square.SetHighlightState(HighlightState.Active);
        }
        
        m_lastHighlight = null;
    }

    public abstract void ExitState(bool abort);


    /// <summary>
    /// Shows the won or lost popup. A win also sets LootGenerator.m_GenerateLevelReward.
    /// </summary>
    public virtual void OnBattleFinishedHandler(object sender, BattleFinishedEventArgs args)
    {
        // Show win or loose popup
        PopupLevelUp popup = RootStart.Instance.m_LevelupPopup;

		popup.gameObject.SetActiveRecursively(true);

        if (args.playerWins)
        {
            popup.ShowLevelUpPopup("Won", "Congratulation!\nYou have defeated\nthe Enemy ", string.Empty, "empty");
			LootGenerator.m_GenerateLevelReward = true;
        }
        else
        {
            popup.ShowLevelUpPopup("Lost", "You have lost\nthe Battle!", string.Empty, "empty");
        }

        // The state is exited only when the game has already left the Battle state.
        if(RootStart.Instance.CurrentGameState != GameStateEnum.Battle)
        {
            ExitState(false);
        }
    }
}
