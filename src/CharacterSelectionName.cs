/*
 * Lets the player type a name for a new character and saves it to the selected profile. Enter
 * shows the picture matching the stored gender and resets the input; OnGUI then handles key-down
 * events only while active, appending letters, handling Backspace and Return, and enabling or
 * disabling the accept and cancel buttons from IsNameValid. CreateCharacter validates again,
 * grants skill 1000, stores the name and saves, then returns to character selection and destroys
 * this object. The back button starts the async load of the gender screen and destroys this object
 * once that load completes.
 */
using System;
using System.Linq;
using UnityEngine;

public class CharacterSelectionName : GameComponentMonoBehaviour {
    public GameObject[] m_GenderPictures;

    public TextSynchro m_InputDisplayText;
    public StateManager m_AcceptButtonManager;

    private string m_currentInput = String.Empty;
    /// <summary>
    /// Set by Enter and cleared by Leave, so key input is ignored while the screen is not shown.
    /// </summary>
    bool isActive;

    /// <summary>
    /// Remembers the last validity so the buttons are re-enabled only on the change from invalid to
    /// valid; Enter sets it true so the first valid name enables them.
    /// </summary>
    bool wasInvalidName;
    
    public override void OnAwake() {

        if (RootStart.Instance != null)
        {
            transform.parent = RootStart.Instance.m_LoadedMenuRoot;
        }

    }
    public override void Enter()
    {
        transform.localPosition = new Vector3(0, 0, -450);
        int gender = (int)DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).Gender;

        for (int i = 0; i < m_GenderPictures.Length; i++)
        {
            // Picture index must equal the GenderEnum value; for example gender 1 leaves only
            // m_GenderPictures[1] active.
            m_GenderPictures[i].active = (i == gender);
        }

        // reset the name display
        m_currentInput = String.Empty;
        wasInvalidName = true;
        isActive = true;
        SetInputDisplayText();
    }

    public override void Leave()
    {
        isActive = false;

        transform.localPosition = new UnityEngine.Vector3(2000, 0, 0);
    }

    public void OnGUI() {
        if (!isActive) return;

        Event e = Event.current;

        if (e.type == EventType.KeyDown) {
            if (e.keyCode == KeyCode.Backspace) {
                if (m_currentInput.Length > 0)
                    m_currentInput = m_currentInput.Substring(0, m_currentInput.Length - 1);
            }
            else if (e.keyCode == KeyCode.Return) {
                // Return attempts creation; the positive sound plays even when the name is invalid
                // and nothing is created.
                CreateCharacter();
                //play OK sfx
                SoundManager.Instance.PlaySound(Resources.Load("SFX/sfx_button_positive") as AudioClip);
            }
            else {
                // Space and function keys are ignored, anything but an ASCII letter is dropped,
                // and input stops growing at 10 characters.
                if (!e.functionKey && e.character != ' ') {
                    if (!CheckForValidInput(e.character))
                        return;

                    if (m_currentInput.Length >= 10)
                        return;

                    Debug.Log("add character " + e.character);
                    m_currentInput += e.character;

                }
            }

            // check for disabling the Start button
            if (!IsNameValid())
            {
                // This runs after every key-down, so the button states always follow the current
                // text.
                wasInvalidName = true;
                m_AcceptButtonManager.ChangeState("DisabledState", "Disabled");
                m_AcceptButtonManager.ChangeState("CancelButtonStates", "Disabled");

            }
            else
            {
                if (wasInvalidName)
                {
                    m_AcceptButtonManager.ChangeState("DisabledState", "Enabled");
                    m_AcceptButtonManager.ChangeState("CancelButtonStates", "Normal");
                    wasInvalidName = false;
                }
            }
            SetInputDisplayText();

        }

    }

    private bool IsNameValid()
    {
        if (m_currentInput.Length == 0)
            return false;

        if (m_currentInput.Length > 10)
            return false;

        // check if the name has been made up already
        for (int i = 0; i < 3; i++)
        {
            // Names in every existing slot are compared exactly and case-sensitively, so "Tom"
            // blocks "Tom" but not "tom".
            string profileIdentExtension = "Profile_" + i;
            if (PlayerPrefs.HasKey(profileIdentExtension + "_profile"))
            {
                Debug.Log(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(profileIdentExtension).Name + "     " + m_currentInput);
                if (DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(profileIdentExtension).Name == m_currentInput)
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Only ASCII letters pass; digits, accented letters and punctuation return false.
    /// </summary>
    private bool CheckForValidInput(char c)
    {
        if (c >= 'a' && c <= 'z')
            return true;

        if (c >= 'A' && c <= 'Z')
            return true;



        return false;
    }

    public void SetInputDisplayText()
    {
        // Below the 10-character limit an underscore cursor is appended, for example "Ann_"; at
        // the limit the text shows without it.
        if (m_currentInput.Length < 10)
        {
            m_InputDisplayText.Text = m_currentInput + "_";
        }
        else
        {
            m_InputDisplayText.Text = m_currentInput;
        }
    }

    private void CreateCharacter()
    {
        // character name may not be empty
        if (!IsNameValid()) return;

        // Skill ids granted to a new character; each is looked up in the game logic and a
        // generated instance is added to the player's skill pool.
        int[] playerSkills = new int[] { 1000 };

        foreach (int skillID in playerSkills)
        {
            DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).SkillPool.Add(RootStart.Instance.m_GameLogic.GetSkill(skillID).GenerateSkill());
        }

        // set character name
        Debug.Log("set character name to " + m_currentInput + " display text = " + this.m_InputDisplayText.Text);
        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).Name = m_currentInput;
        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).SaveCurrentSelectedCharacter();

        // we are going back to the character selection from here, we need an immediate switch
        RootStart.Instance.SwitchGameState(GameStateEnum.CharacterSelectionName, GameStateEnum.CharacterSelection);

        // destroy this game object - after the state switch - all destroys are called upon the next MonoBehaviour::Update() - thus will be asynchronous
        Destroy(this.gameObject);

    }

    /// <summary>
    /// The completion handler unsubscribes itself, so one finished load destroys this screen once.
    /// </summary>
    public void BackButtonPressed(string param)
    {
        // reload gender name 
        RootStart.AsyncLoadingCompleted += RootStart_AsyncLoadingCompleted;
        RootStart.Instance.StartAsyncLoading(GameStateEnum.CharacterSelectionGender);
    }

    private void RootStart_AsyncLoadingCompleted()
    {
        RootStart.AsyncLoadingCompleted -= RootStart_AsyncLoadingCompleted;

        Destroy(this.gameObject);
    }

    public void Update()
    {
    }
}
