/*
 * Runs two-character story dialogues. ShowCharacterDialogue loads a step from DialogueDataService,
 * swaps portraits and starts both characters' MoveCharacter translations; when the left move
 * finishes, a handler fills the speech or shout bubble for CurrentDialogueID. NextDialogueStep is
 * ignored until that move is done, then shows the next page of text beyond four lines, advances to
 * the next consecutive id, or ends the dialogue and raises DialogueFinished. Other methods place
 * the portraits for dialogue (GUI layer, z 0) or battle (Default layer, z 1050) and record seen
 * dialogues in player statistics.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mono.Data.Sqlite;

public class CharacterDialogueMgr : InfrastructureComponentMonoBehaviour
{

    /// <summary>
    /// Raised by EndDialogue with this manager as sender and empty EventArgs, after the bubble is
    /// hidden but before the background is deactivated.
    /// </summary>
    public static event DialogueFinishedHandler DialogueFinished;

    /// <summary>
    /// Static, so every instance and caller share it; set true by ShowCharacterDialogue and false
    /// by EndDialogue and by MoveCharactersOut.
    /// </summary>
    internal static bool IsDialogueActive { get; set; }
    /// <summary>
    /// Id of the step being shown; the left move handler reads it to build the bubble, and
    /// TrackAndSaveDialogue sets it to -1 so later move completions show no bubble.
    /// </summary>
    internal static int CurrentDialogueID { get; set; }

    private static BubbleType CurrentBubbleType { get; set; }


    /// <summary>
    /// dont show more than four lines in a text bubble
    /// if it is, then wait until player continues
    /// </summary>
    private const int MAX_LINES = 4;
    /// <summary>
    /// Lines past the first MAX_LINES of the current bubble text, filled by ShowSpeechBubble,
    /// drained page by page by DisplayDelayedTextLines and cleared by EndDialogue.
    /// </summary>
    private List<string> m_textLinesNotShownYet = new List<string>();

    [SerializeField]
    private StateManager m_LeftCharacterStateMgr = null;

    [SerializeField]
    private EventManager m_LeftCharacterEventMgr = null;

    [SerializeField]
    private Sprite m_LeftCharacterSprite = null;

    [SerializeField]
    private StateManager m_RightCharacterStateMgr = null;

    [SerializeField]
    private EventManager m_RightCharacterEventMgr = null;

    [SerializeField]
    private Sprite m_RightCharacterSprite = null;

    internal Translate m_LeftCharacterMoveAction = null;
    internal Translate m_rightCharacterMoveAction = null;

    [SerializeField]
    private StateManager m_BubbleStateMgr = null;

    [SerializeField]
    private TextSynchro m_speechBubbleText = null;

    [SerializeField]
    private TextSynchro m_shoutBubbleText = null;

    [SerializeField]
    private TextSynchro m_speechNameText = null;

    [SerializeField]
    private TextSynchro m_shoutNameText = null;

    [SerializeField]
    private GameObject m_speechArrow = null;

    [SerializeField]
    private GameObject m_shoutArrow = null;

    /// <summary>
    /// Moved to (0, 0, -500) while a dialogue runs with inputMaskAndBubbles set, and to (0, 2000,
    /// 0) by EndDialogue.
    /// </summary>
    [SerializeField]
    private Transform m_InputMask = null;

    [SerializeField]
    private GameObject m_Background = null;

    [SerializeField]
    private GameObject m_SpeechBubble = null;

    [SerializeField]
    private GameObject m_ShoutBubble = null;

    public Animation m_LeftCharacterAnimation = null;
    public Animation m_RightCharacterAnimation = null;

    /// <summary>
    /// b/c battle scene is booted up already when character scene loads, we need this little hack
    /// </summary>
    private bool m_charactersInForegroundForDialogue = false;

    private ulong m_trackerValue = 0;

    /// <summary>
    /// Runs from Awake after registration in InfrastructureComponentContainer. The actions must be
    /// resolved before the subscription at the end, which dereferences the left one, and the config
    /// must load before any dialogue id is looked up.
    /// </summary>
    public override void OnAwake()
    {
        if (RootStart.Instance != null)
        {
            this.transform.parent = RootStart.Instance.transform;
        }
        IsDialogueActive = false;
        if (m_LeftCharacterMoveAction == null)
        {
            ActionEvent leftCharacterMoveActionEvent = m_LeftCharacterEventMgr.GetEventByName("MoveCharacter");
            m_LeftCharacterMoveAction = (Translate)leftCharacterMoveActionEvent.GetActionByName("MoveCharacter");
        }
        if (m_rightCharacterMoveAction == null)
        {
            ActionEvent rightCharacterMoveActionEvent = m_RightCharacterEventMgr.GetEventByName("MoveCharacter");
            m_rightCharacterMoveAction = (Translate)rightCharacterMoveActionEvent.GetActionByName("MoveCharacter");
        }
        // Each call adds the config's rows to the shared dictionary, so ids already loaded make
        // Dictionary.Add throw.
        DialogueDataService.InitializeDataService("StoryDialogues/StorydialogueConfig");

        // The bubble for each step is shown only after the left character's move finishes, through
        // this handler.
        m_LeftCharacterMoveAction.ActionFinished += new Action<StateActionFinishedArgs>(m_LeftCharacterMoveAction_ActionFinished);
    }

    void OnDestroy()
    {
        // A new delegate for the same method and target compares equal, so this removes the
        // OnAwake subscription.
        m_LeftCharacterMoveAction.ActionFinished -= new Action<StateActionFinishedArgs>(m_LeftCharacterMoveAction_ActionFinished);
    }

    /// <summary>
    /// When the id is unknown only the background is activated and false is returned. Otherwise the
    /// bubble is reset and the moves start; the text appears later from the move-finished handler
    /// using CurrentDialogueID set here. With inputMaskAndBubbles false the mask stays where it is.
    /// </summary>
    internal bool ShowCharacterDialogue(int dialogueId, bool inputMaskAndBubbles = true)
    {
        CharacterDialogueData dialogue = DialogueDataService.GetCharacterDialogue(dialogueId);
        m_Background.SetActiveRecursively(true);
        if (dialogue != null)
        {
            Animation speechBubbleAnim = m_SpeechBubble.GetComponent<Animation>();
            Animation shoutBubbleAnim = m_ShoutBubble.GetComponent<Animation>();

            speechBubbleAnim.Stop();
            shoutBubbleAnim.Stop();

            m_LeftCharacterSprite.gameObject.layer = LayerMask.NameToLayer("GUI");
            m_RightCharacterSprite.gameObject.layer = LayerMask.NameToLayer("GUI");
            SetDialogueCharacterPortraits(dialogue);
            MoveCharacters(dialogue);
            //trigger first the bubble control so it gets reset
            ShowSpeechBubble(DialogueSide.None, BubbleType.None, string.Empty, string.Empty);
            DialogueDataService.m_CurrentActiveDialogueData = dialogue;
            if (inputMaskAndBubbles)
            {
                m_InputMask.localPosition = new Vector3(0, 0, -500f);
            }
            IsDialogueActive = true;
            CurrentDialogueID = dialogueId;
            return true;
        }
        return false;
    }

    internal void NextDialogueStep()
    {
        // While the left character is still moving, this step's bubble is not shown yet, so input
        // is ignored.
        if (!m_LeftCharacterMoveAction.m_Done)
        {
            return;
        }
        // Remaining pages of the current text come before advancing to another step.
        if (m_textLinesNotShownYet.Count > 0)
        {
            DisplayDelayedTextLines(ref m_textLinesNotShownYet);
            return;
        }
        // Steps chain by consecutive ids: after step 10 with m_DialogueEnds false, step 11 is
        // shown; a step marked as ending, or no active step, ends the dialogue.
        if (DialogueDataService.m_CurrentActiveDialogueData != null && !DialogueDataService.m_CurrentActiveDialogueData.m_DialogueEnds)
        {
            ShowCharacterDialogue(DialogueDataService.m_CurrentActiveDialogueData.m_Id + 1, true);
        }
        else
        {
            EndDialogue();
        }
    }

    /// <summary>
    /// Shows the next page of pending lines, each followed by a newline, in both bubbles. Example:
    /// 6 pending lines shows the first 4 and leaves 2; the next call shows those 2 and clears the
    /// list. Exactly 4 pending counts as the last page.
    /// </summary>
    private void DisplayDelayedTextLines(ref List<string> textLinesNotShownYet)
    {
        string allLines = string.Empty;
        int textLinesToShowTillEnd = 0;
        bool endOfList = false;
        if (textLinesNotShownYet.Count > MAX_LINES)
        {
            //more than max lines, show only max lines
            textLinesToShowTillEnd = MAX_LINES;
        }
        else
        {
            //less than max lines left, show all
            textLinesToShowTillEnd = textLinesNotShownYet.Count;
            endOfList = true;
        }

        for (int i = 0; i < textLinesToShowTillEnd; i++)
        {
            allLines = allLines + textLinesNotShownYet[i] + "\n";
        }
        m_speechBubbleText.Text = allLines;
        m_shoutBubbleText.Text = allLines;
        if (!endOfList)
        {
            // Removing from the highest index down keeps lower indices valid while the shown lines
            // are taken off the front.
            for (int i = textLinesToShowTillEnd - 1; i >= 0; i--)
            {
                textLinesNotShownYet.RemoveAt(i);
            }
        }
        else
        {
            textLinesNotShownYet.Clear();
        }
    }

    /// <summary>
    /// Uses the current level's m_BattleDialogueIdForPosition as the characters' resting positions
    /// when a level is set; -1 sends them off-screen.
    /// </summary>
    private void EndDialogue()
    {
        if (RootStart.Instance.CurrentLevelData != null)
        {
            MoveCharactersOut(RootStart.Instance.CurrentLevelData.m_BattleDialogueIdForPosition);
        }
        else
        {
            MoveCharactersOut(-1);
        }

        ShowSpeechBubble(DialogueSide.None, BubbleType.None, string.Empty, string.Empty);
        // Moves the input mask to y 2000, reversing the placement made in ShowCharacterDialogue.
        m_InputMask.localPosition = new Vector3(0, 2000f, 0f);
        if (DialogueFinished != null)
        {
            DialogueFinished(this, new EventArgs());
        }
        m_Background.SetActiveRecursively(false);
        m_textLinesNotShownYet.Clear();
        IsDialogueActive = false;
    }

    /// <summary>
    /// Left side wins when both sides have a bubble type: its name is the selected profile's player
    /// name, while the right side's name comes from LocaHelper.Tr of m_RightCharacterNameIdent.
    /// With neither side set, side None makes ShowSpeechBubble only reset the bubble state.
    /// </summary>
    private void SetDialogueSpeechBubble(CharacterDialogueData dialogue)
    {
        //set speech bubble
        DialogueSide side = DialogueSide.None;
        BubbleType bubbleType = BubbleType.None;
        string textIdent = string.Empty;
        string name = string.Empty;
        if (dialogue.m_LeftCharacterBubbleType != BubbleType.None)
        {
            side = DialogueSide.Left;
            bubbleType = dialogue.m_LeftCharacterBubbleType;
            textIdent = dialogue.m_LeftTextIdent;
            name = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).Name;
        }
        else if (dialogue.m_RightCharacterBubbleType != BubbleType.None)
        {
            side = DialogueSide.Right;
            bubbleType = dialogue.m_RightCharacterBubbleType;
            textIdent = dialogue.m_RightTextIdent;
            name = LocaHelper.Tr(dialogue.m_RightCharacterNameIdent,"Enemy");
        }

        CurrentBubbleType = bubbleType;
        ShowSpeechBubble(side, bubbleType, textIdent, name);
    }

    /// <summary>
    /// A portrait is replaced only when its name is non-empty and the texture loads; otherwise the
    /// sprite keeps the texture of the previous step.
    /// </summary>
    private void SetDialogueCharacterPortraits(CharacterDialogueData dialogue)
    {
        if (dialogue.m_LeftCharacterTextureName != null && !dialogue.m_LeftCharacterTextureName.Equals(string.Empty))
        {
            Texture newTexture = GetCharacterPortrait(dialogue.m_LeftCharacterTextureName);
            if (newTexture != null)
            {
                m_LeftCharacterSprite.renderer.material.mainTexture = newTexture;
            }
        }

        if (dialogue.m_RightCharacterTextureName != null && !dialogue.m_RightCharacterTextureName.Equals(string.Empty))
        {
            Texture newTexture = GetCharacterPortrait(dialogue.m_RightCharacterTextureName);
            if (newTexture != null)
            {
                m_RightCharacterSprite.renderer.material.mainTexture = newTexture;
            }
        }
    }

    /// <summary>
    /// "hero" maps to one of two textures chosen by the player's gender; any other name loads
    /// BB_Enemy_ plus that name, e.g. "orc" gives Textures/PC/Characters/BB_Enemy_orc. Returns null
    /// when the resource is missing or not a Texture.
    /// </summary>
    private Texture GetCharacterPortrait(string textureName)
    {
        Texture textureToReturn = null;
        if (textureName.Equals("hero"))
        {
            if (DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).Gender == GenderEnum.Female)
            {
                textureToReturn = Resources.Load("Textures/PC/Characters/BB_Hero_Diebin") as Texture;
            }
            else
            {
                textureToReturn = Resources.Load("Textures/PC/Characters/BB_Hero_Prince") as Texture;
            }
        }
        else
        {
            textureToReturn = Resources.Load("Textures/PC/Characters/BB_Enemy_" + textureName) as Texture;
        }

        return textureToReturn;
    }

    /// <summary>
    /// Sets both Translate targets to the step's x and y, keeping each character's current z from
    /// its state manager, then fires both MoveCharacter events; the left move's completion later
    /// triggers the bubble.
    /// </summary>
    private void MoveCharacters(CharacterDialogueData dialogue)
    {
        m_LeftCharacterMoveAction.m_bTo = true;
        m_LeftCharacterMoveAction.m_v3To = new Vector3(dialogue.m_LeftCharacterPositionX, dialogue.m_LeftCharacterPositionY, m_LeftCharacterStateMgr.transform.localPosition.z);
        m_rightCharacterMoveAction.m_bTo = true;
        m_rightCharacterMoveAction.m_v3To = new Vector3(dialogue.m_RightCharacterPositionX, dialogue.m_RightCharacterPositionY, m_RightCharacterStateMgr.transform.localPosition.z);

        m_LeftCharacterEventMgr.TriggerEvent("MoveCharacter");
        m_RightCharacterEventMgr.TriggerEvent("MoveCharacter");

    }

    /// <summary>
    /// Looks up CurrentDialogueID again rather than keeping the step from ShowCharacterDialogue; a
    /// negative id skips the bubble.
    /// </summary>
    private void m_LeftCharacterMoveAction_ActionFinished(StateActionFinishedArgs obj)
    {
        if (CurrentDialogueID >= 0)
        {
            CharacterDialogueData dialogue = DialogueDataService.GetCharacterDialogue(CurrentDialogueID);
            SetDialogueSpeechBubble(dialogue);
        }
    }

    /// <summary>
    /// Ids above zero move characters to that step's positions, so 0 and negatives both take the
    /// off-screen path. That path first brings both sprites to the GUI layer at z 0, then targets x
    /// -1024 and 1024 keeping y and z. Both paths clear IsDialogueActive.
    /// </summary>
    internal void MoveCharactersOut(int dialogueIdPosition)
    {
        if (dialogueIdPosition > 0)
        {
            //move charas to specific position
            CharacterDialogueData dialogue = DialogueDataService.GetCharacterDialogue(dialogueIdPosition);
            if (dialogue != null)
            {
                MoveCharacters(dialogue);
            }
            else
            {
                Debug.LogError("error with finding the moveout dialogue id: " + dialogueIdPosition);
            }
        }
        else
        {
            Vector3 localPosition = m_LeftCharacterSprite.transform.localPosition;
            m_LeftCharacterSprite.gameObject.layer = LayerMask.NameToLayer("GUI");
            localPosition.z = 0f;
            m_LeftCharacterSprite.transform.localPosition = localPosition;

            localPosition = m_RightCharacterSprite.transform.localPosition;
            m_RightCharacterSprite.gameObject.layer = LayerMask.NameToLayer("GUI");
            localPosition.z = 0f;
            m_RightCharacterSprite.transform.localPosition = localPosition;

            if (m_LeftCharacterMoveAction == null)
            {
                ActionEvent leftCharacterMoveActionEvent = m_LeftCharacterEventMgr.GetEventByName("MoveCharacter");
                m_LeftCharacterMoveAction = (Translate)leftCharacterMoveActionEvent.GetActionByName("MoveCharacter");
            }
            if (m_rightCharacterMoveAction == null)
            {
                ActionEvent rightCharacterMoveActionEvent = m_RightCharacterEventMgr.GetEventByName("MoveCharacter");
                m_rightCharacterMoveAction = (Translate)rightCharacterMoveActionEvent.GetActionByName("MoveCharacter");
            }
            m_LeftCharacterMoveAction.m_bTo = true;
            m_LeftCharacterMoveAction.m_v3To = new Vector3(-1024f, m_LeftCharacterStateMgr.transform.localPosition.y, m_LeftCharacterStateMgr.transform.localPosition.z);
            m_rightCharacterMoveAction.m_bTo = true;
            m_rightCharacterMoveAction.m_v3To = new Vector3(1024f, m_RightCharacterStateMgr.transform.localPosition.y, m_RightCharacterStateMgr.transform.localPosition.z);

            m_LeftCharacterEventMgr.TriggerEvent("MoveCharacter");
            m_RightCharacterEventMgr.TriggerEvent("MoveCharacter");
        }
        IsDialogueActive = false;
    }

    /// <summary>
    /// Activates both bubble objects and sets Side and BubbleType states; Left and Right also lay
    /// out both grids and texts and play a sound, Both only changes states, and None sets only
    /// BubbleType and returns before animation or text changes. Text is then translated and split
    /// into pages.
    /// </summary>
    private void ShowSpeechBubble(DialogueSide side, BubbleType bubbleType, string textIdent, string speakerName)
    {
        m_SpeechBubble.active = true;
        m_ShoutBubble.active = true;
        SpriteGridCreator speechGrid = m_SpeechBubble.GetComponent<SpriteGridCreator>();
        SpriteGridCreator shoutGrid = m_ShoutBubble.GetComponent<SpriteGridCreator>();
        switch (side)
        {
            case DialogueSide.Left:
                // Arguments: anchor index, bubble x and y, text x and y; the right side mirrors
                // the bubble x and uses anchor 8.
                SetBubbleGridParameters(speechGrid, 6, -260, 61, m_speechBubbleText, 35, 220);
                SetBubbleGridParameters(shoutGrid, 6, -280, 61, m_shoutBubbleText, 60, 240);
                m_BubbleStateMgr.ChangeState("Side", side.ToString());
                m_BubbleStateMgr.ChangeState("BubbleType", bubbleType.ToString());
                PlayDialogBubbleSound(bubbleType);
                break;
            case DialogueSide.Right:
                SetBubbleGridParameters(speechGrid, 8, 260, 61, m_speechBubbleText, -495, 220);
                SetBubbleGridParameters(shoutGrid, 8, 280, 61, m_shoutBubbleText, -500, 240);
                m_BubbleStateMgr.ChangeState("Side", side.ToString());
                m_BubbleStateMgr.ChangeState("BubbleType", bubbleType.ToString());
                PlayDialogBubbleSound(bubbleType);
                break;
            case DialogueSide.Both:
                m_BubbleStateMgr.ChangeState("Side", side.ToString());
                m_BubbleStateMgr.ChangeState("BubbleType", bubbleType.ToString());
                break;
            case DialogueSide.None:
                m_BubbleStateMgr.ChangeState("BubbleType", bubbleType.ToString());
                return;
            default:
                break;
        }

        Animation speechBubbleAnim = m_SpeechBubble.GetComponent<Animation>();
        Animation shoutBubbleAnim = m_ShoutBubble.GetComponent<Animation>();

        speechBubbleAnim.Play();
        shoutBubbleAnim.Play();
        iTween.FadeTo(m_speechArrow, iTween.Hash("time", 1, "alpha", 1, "looptype", "pingpong"));
        iTween.FadeTo(m_shoutArrow, iTween.Hash("time", 1, "alpha", 1, "looptype", "pingpong"));
        if (textIdent != null && !textIdent.Equals(string.Empty))
        {
            string textToShow = GetTranslatedAndReplacedTextFromIdent(textIdent);
            m_speechNameText.Text = speakerName;
            m_shoutNameText.Text = speakerName;

            m_speechBubbleText.Text = textToShow;
            m_shoutBubbleText.Text = textToShow;

            //now we need to check if there are more than 4 lines to the text
            //if yes we need to wait till player continues and then show next lines
            SpriteText spriteText = m_speechBubbleText.GetComponent<SpriteText>();
            // Cleared before each new text so leftover pages of an earlier step are dropped.
            m_textLinesNotShownYet.Clear();
            if (spriteText.lines != null && spriteText.lines.Length > MAX_LINES)
            {
                //save not shown lines
                for (int i = MAX_LINES; i < spriteText.lines.Length; i++)
                {
                    m_textLinesNotShownYet.Add(spriteText.lines[i]);
                }
                //show the first 4 lines
                string first4Lines = string.Empty;
                for (int i = 0; i < MAX_LINES; i++)
                {
                    first4Lines = first4Lines + spriteText.lines[i] + "\n";
                }

                m_speechBubbleText.Text = first4Lines;
                m_shoutBubbleText.Text = first4Lines;
            }
        }
        else
        {
            // No text ident clears both bubble texts; the name labels keep their previous values.
            m_speechBubbleText.Text = string.Empty;
            m_shoutBubbleText.Text = string.Empty;
        }
    }

    /// <summary>
    /// Only x and y change; each object's z is kept. UpdateCells is called last, after the anchor
    /// and positions are set.
    /// </summary>
    private void SetBubbleGridParameters(SpriteGridCreator speechGrid, int anchorIndex, int xPosBubble, int yPosBubble, TextSynchro text, int xPosText, int yPosText)
    {
        speechGrid.m_iAnchorPoint = anchorIndex;
        Vector3 localPosition = speechGrid.transform.localPosition;
        localPosition.x = xPosBubble;
        localPosition.y = yPosBubble;
        speechGrid.transform.localPosition = localPosition;
        localPosition = text.transform.localPosition;
        localPosition.x = xPosText;
        localPosition.y = yPosText;
        text.transform.localPosition = localPosition;
        speechGrid.UpdateCells();
    }

    /// <summary>
    /// Translates the ident with "dummytext" as second argument and replaces every {heroname} with
    /// the selected profile's player name.
    /// </summary>
    private string GetTranslatedAndReplacedTextFromIdent(string textIdent)
    {
        string textToReturn = LocaHelper.Tr(textIdent,"dummytext");

        textToReturn = textToReturn.Replace("{heroname}", DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).Name);
       
        return textToReturn;
    }

    /// <summary>
    /// Starts the level's opening dialogue and returns its m_DialogueEnds, so true means that first
    /// step is also the last; false also comes back, with an error log, when the id is unknown.
    /// </summary>
    internal bool SetBattleCharactersAndMoveInAndCheckForDialogue(LevelData levelData)
    {

        if (!ShowCharacterDialogue(levelData.m_DialogueId, true))
        {
            Debug.LogError("couldnt start battle characters for: " + levelData.m_DialogueId);
            return false;
        }
        return DialogueDataService.m_CurrentActiveDialogueData.m_DialogueEnds;

    }

    /// <summary>
    /// True only the first time for a battle-end dialogue: when GetStatistic reports false for key
    /// dialogue_&lt;id&gt;_started (id 5 gives dialogue_5_started), the key is tracked with 1 and
    /// true is returned. Negative ids give false.
    /// </summary>
    internal bool LeaveAfterBattleEndDialogue(LevelData levelData)
    {
        HumanCharacter humanPlayer = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile);
        if (levelData.m_BattleEndDialogueId >= 0 && !humanPlayer.m_StatisticsTracker.GetStatistic("dialogue_" + levelData.m_BattleEndDialogueId + "_started", out m_trackerValue))
        {
            humanPlayer.m_StatisticsTracker.Track("dialogue_" + levelData.m_BattleEndDialogueId + "_started", 1, true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Puts both portrait sprites on the Default layer at z 1050 and clears the foreground flag,
    /// which lets PlayCharacterAnimationIfPossible run the animations again.
    /// </summary>
    internal void CorrectCharactersZIndexForBattle()
    {
        m_charactersInForegroundForDialogue = false;
        Vector3 localPosition = m_LeftCharacterSprite.transform.localPosition;
        m_LeftCharacterSprite.gameObject.layer = LayerMask.NameToLayer("Default");
        localPosition.z = 1050f;
        m_LeftCharacterSprite.transform.localPosition = localPosition;
        localPosition = m_RightCharacterSprite.transform.localPosition;
        m_RightCharacterSprite.gameObject.layer = LayerMask.NameToLayer("Default");
        localPosition.z = 1050f;
        m_RightCharacterSprite.transform.localPosition = localPosition;
    }

    /// <summary>
    /// Sets the flag that blocks PlayCharacterAnimationIfPossible and moves both sprites to the GUI
    /// layer at z 0.
    /// </summary>
    internal void SetCharactersZIndexForDialogue()
    {
        m_charactersInForegroundForDialogue = true;
        //character sprite are above "background" but below character animation
        //during sitting all have alpha so we need to make sure it's opaque now

        m_RightCharacterAnimation.renderer.material.color = Color.white;
        m_LeftCharacterAnimation.renderer.material.color = Color.white;
        m_RightCharacterAnimation.Stop();
        m_LeftCharacterAnimation.Stop();

        Vector3 localPosition = m_LeftCharacterSprite.transform.localPosition;
        m_LeftCharacterSprite.gameObject.layer = LayerMask.NameToLayer("GUI");
        localPosition.z = 0f;
        m_LeftCharacterSprite.transform.localPosition = localPosition;
        localPosition = m_RightCharacterSprite.transform.localPosition;
        m_RightCharacterSprite.gameObject.layer = LayerMask.NameToLayer("GUI");
        localPosition.z = 0f;
        m_RightCharacterSprite.transform.localPosition = localPosition;
    }

    private void PlayDialogBubbleSound(BubbleType bubbleType)
    {
        if (bubbleType == BubbleType.SpeechBubble)
        {
            SoundManager.Instance.PlaySound(Resources.Load("SFX/sfx_text_continue_speaking") as AudioClip);
        }
        else if (bubbleType == BubbleType.ShoutBubble)
        {
            SoundManager.Instance.PlaySound(Resources.Load("SFX/sfx_text_continue_shouting") as AudioClip);
        }
    }

    /// <summary>
    /// after dialogue finish we set the cuurent dialogue id in tracker for this character but save for that we use the currently selected profile
    /// so we make it variable
    /// </summary>
    internal void TrackAndSaveDialogue(HumanCharacter humanCharacter, int dialogueId)
    {
        // Writes the same key LeaveAfterBattleEndDialogue checks; CurrentDialogueID -1 stops the
        // move-finished handler from showing a bubble.
        humanCharacter.m_StatisticsTracker.Track("dialogue_" + dialogueId.ToString() + "_started", 1, true);
        humanCharacter.SaveCurrentSelectedCharacter();
        CurrentDialogueID = -1;
    }

    /// <summary>
    /// Does nothing while the portraits are in the dialogue foreground. Left is the player
    /// character, right the other; each animation starts only when not already playing, and it is
    /// reached through the container's registered instance.
    /// </summary>
    internal void PlayCharacterAnimationIfPossible(bool playerCharacter)
    {
        if (m_charactersInForegroundForDialogue)
        {
            return;
        }
        if (playerCharacter)
        {
            if (!InfrastructureComponentContainer.Get<CharacterDialogueMgr>().m_LeftCharacterAnimation.isPlaying)
            {
                InfrastructureComponentContainer.Get<CharacterDialogueMgr>().m_LeftCharacterAnimation.Play();
            }
        }
        else
        {
            if (!InfrastructureComponentContainer.Get<CharacterDialogueMgr>().m_RightCharacterAnimation.isPlaying)
            {
                InfrastructureComponentContainer.Get<CharacterDialogueMgr>().m_RightCharacterAnimation.Play();
            }
        }
    }
}
