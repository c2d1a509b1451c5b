/*
 * Acts as the persistent root controller of the game: one MonoBehaviour, kept across scene loads
 * and reachable through the static Instance, that moves the game between states and additively
 * loads the scenes each state needs. StartLoadingChainAndSwitchGameState records a target state,
 * switches to a loading state and starts GetCurrentChainAfterLoading. That coroutine picks a chain
 * by target: it tears down old root objects, loads scenes one after another, raises
 * LoadingCompleted and finally switches to the target. SwitchGameState always leaves the current
 * state through ResolveOldState before entering the new one, looking components up through
 * DIContainer or InfrastructureComponentContainer. A second path records single async loads in
 * m_loadingStatus, and Update switches state once one of them finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class RootStart : MonoBehaviour
{
    /// <summary>
    /// Backing field for CurrentLevelData; it is only written through that property's setter, which
    /// also updates the player record.
    /// </summary>
    private LevelData m_CurrentLevelData;
    /// <summary>
    /// These component references start null and are not assigned anywhere in this class; several
    /// loading steps test them for null to decide whether a scene still has to be loaded.
    /// </summary>
    internal IngameMenu m_IngameMenu = null;
    internal PopupLevelUp m_LevelupPopup = null;
    internal SpellInfoPopUpScript m_SpellInfoPopUpScript = null;
    internal SquareInfoPopUpScript m_SquareInfoPopUpScript = null;
    internal BoostBoard m_BoostBoard = null;
    internal Battle m_Battle = null;
    internal SpellBook m_Spellbook = null;
    internal StageUnlockScript m_StageUnlockScript = null;

    [SerializeField]
    internal Camera m_guiCam;
    /// <summary>
    /// Each loaded root is replaced by DestroyOldAndCreateNewRootObject when its scenes are torn
    /// down, so a Transform read from these fields before a teardown refers to a destroyed object
    /// afterwards.
    /// </summary>
    public Transform m_LoadedMenuRoot;
    public Transform m_LoadedWorldRoot;
    public Transform m_LoadedBattleRoot;
    public SoundManager m_SoundManager;
    [SerializeField]
    private GameObject m_DebugDisplayGameObject = null;
    public VersionNumberDisplay m_versionScript;
    /// <summary>
    /// Cached result of the lookup in MenuHeroDetails; static, so it is shared by every RootStart.
    /// </summary>
    private static GameObject m_menuHeroDetails = null;
    public WordWizardsGameLogic m_GameLogic;
    /// <summary>
    /// Set in Awake and returned by Instance; the loading coroutines and SwitchGameState reach
    /// shared members through it.
    /// </summary>
    private static RootStart m_instance = null;
    /// <summary>
    /// Target state of the running loading chain. GetCurrentChainAfterLoading reads it to choose a
    /// chain, and most chains switch to it once they finish.
    /// </summary>
    private GameStateEnum m_gameStateAfterLoading;

    private float m_currentVolume = 1.0f;

    public MusicContainer m_MusicContainer;

    public FullscreenCameraControl m_FullscreenControlScript;

    /// <summary>
    /// Starts as Unknown, which ResolveOldState ignores, so the first switch in Awake has no state
    /// to leave.
    /// </summary>
    private GameStateEnum m_currentGameState = GameStateEnum.Unknown;

    /// <summary>
    /// Unknown here means no finished async load is waiting to be handled by
    /// CheckAsyncLoadingOperation.
    /// </summary>
    private GameStateEnum m_gameStateAfterAsyncLoading = GameStateEnum.Unknown;

    /// <summary>
    /// Pending async loads keyed by the state to enter once they finish. Dictionary.Add throws if
    /// the same state is requested again before CheckAsyncLoadingOperation clears the map.
    /// </summary>
    private Dictionary<GameStateEnum, AsyncOperation> m_loadingStatus = new Dictionary<GameStateEnum, AsyncOperation>();
    /// <summary>
    /// Set at the end of the menu chains and reset by the teardown methods that destroy the menu
    /// root; AsyncLoadingMenuChain reads it to enter the target state early.
    /// </summary>
    private bool m_isAsyncLoadingMenuChainLoaded = false;
    /// <summary>
    /// Set once AsyncLoadingWorldMap has finished.
    /// </summary>
    private bool m_isAsyncLoadingWorldChainLoaded = false;
    private bool m_isAsyncLoadingBattleChainLoaded = false;
    private bool m_isAsyncLoadingPopupsChainLoaded = false;

    private static GameObject m_battleRoot = null;

    internal WorldMapLogic WorldMapLogic { get; set; }
    
    internal LevelData CurrentLevelData
    {
        get { return m_CurrentLevelData; }
        // Besides storing the level, the setter copies its stage and zone numbers onto the player
        // for SelectedProfile, so SelectedProfile must resolve to a player and the value must not
        // be null.
        set
        {
            m_CurrentLevelData = value;
            DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(SelectedProfile).m_lastStage = m_CurrentLevelData.LevelNumber;
            DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(SelectedProfile).m_lastZone  = m_CurrentLevelData.ZoneNumber;
        }
    }
    internal int CurrentStageState { get; set; }
    internal bool ListScrollAllowed { get; set; }

    internal DifficultLevel m_CurrentLevelDifficulty { get; set; }

    internal string SelectedProfile { get; set; }

    public bool QA_DataEnabled { get; set; }

    public bool UnlockStageCheat { get; set; }

    public bool m_CheatsEnabled
    {
        get
        {
            // Evaluated on every read: true in the editor, or when the process command line
            // contains the given switch.
            return Application.isEditor || Environment.CommandLine.Contains("-CanIhazcheatburger?");
        }
    }
    
    public static bool m_LoadingChainLoggingEnabled
    {
        // Same test as m_CheatsEnabled but with its own command-line switch.
        get { return Application.isEditor || Environment.CommandLine.Contains("-loadingchainlogging"); }
        
    }

    public static GameObject MenuHeroDetails
    {
        get
        {
            // Unity's overloaded null comparison also treats a destroyed object as null, so the
            // find runs again after the hero details object is destroyed, or while it has not been
            // found yet.
            if (m_menuHeroDetails == null)
            {
                m_menuHeroDetails = GameObject.Find("Root_Menu_Hero_Details");
            }
            return m_menuHeroDetails;
        }
    }

    public static RootStart Instance
    {
        get
        {
            return m_instance;
        }
    }

    internal GameStateEnum CurrentGameState { get { return m_currentGameState; } }
    
    /// <summary>
    /// The order matters: Instance and m_GameLogic are set before initialization runs and before
    /// the first loading chain starts, because the chain's coroutines reach this object through
    /// Instance.
    /// </summary>
    public void Awake()
    {
        LoadMusicClips();
        UnlockStageCheat = false;
        this.QA_DataEnabled = false;
        // Keeps this object and its running coroutines alive when scenes change.
        DontDestroyOnLoad(gameObject);
        m_instance = this;
        m_GameLogic = new WordWizardsGameLogic();
        // Both handlers just forward the message to Debug.Log.
        Log.MessageGenerated += ShowLog;
        Log.BattleMessageGenerated += ShowBattleLog;

        InitializationLogic initializationLogic = new InitializationLogic(m_GameLogic);
        initializationLogic.Initialize();

        // First switch: the current state is Unknown, so the game goes straight to SplashScreen,
        // then GetCurrentChainAfterLoading runs the menu chain because the target is MainMenu.
        StartLoadingChainAndSwitchGameState(GameStateEnum.MainMenu, GameStateEnum.SplashScreen);

        // Clip 0 is also played when the world map is entered in SwitchGameState.
        this.m_SoundManager.PlayMusic(this.m_MusicContainer.m_MusicClips[0]);

        HardwareCursorMgr.InitCursors();

        // Stores the absolute working directory in PlayerPrefs under "WWPath".
        PlayerPrefs.SetString("WWPath", Path.GetFullPath(Environment.CurrentDirectory));
    }

    /// <summary>
    /// Raised with Invoke and no null check by the menu, world map, battle and battle-to-world
    /// chains, so a subscriber must exist before any of them finishes.
    /// </summary>
    internal static event Action<GameStateEnum> LoadingCompleted;

    /// <summary>
    /// Raised from CheckAsyncLoadingOperation after a polled async load has switched the state;
    /// subscribers are optional there.
    /// </summary>
    internal static event Action AsyncLoadingCompleted;

    /// <summary>
    /// The volume is saved before muting so focus return restores it: a volume of 0.7 becomes 0 on
    /// focus loss and 0.7 again on focus gain. If focus is gained without a prior loss, the initial
    /// 1.0 is applied.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            m_currentVolume = AudioListener.volume;
            AudioListener.volume = 0f;
        }
        else
        {
            AudioListener.volume = m_currentVolume;
        }
    }

    public void OnApplicationQuit()
    {
        // Saving happens only with a selected profile and outside the splash, main menu and
        // character creation states; loading states, world map, battle and credits all count as
        // in-game here.
        if (!String.IsNullOrEmpty(this.SelectedProfile) &&
            this.m_currentGameState != GameStateEnum.SplashScreen &&
            this.m_currentGameState != GameStateEnum.MainMenu &&
            this.m_currentGameState != GameStateEnum.CharacterSelection &&
            this.m_currentGameState != GameStateEnum.CharacterSelectionGender &&
            this.m_currentGameState != GameStateEnum.CharacterSelectionName)
        {
            // When a world map control is registered, its loot is destroyed before the selected
            // character is saved.
            if (DIContainer.GetGameComponentService().Get<WorldMapControl>() != null)
            {
                DIContainer.GetGameComponentService().Get<WorldMapControl>().DestroyAllLoot();
            }

            DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(this.SelectedProfile).SaveCurrentSelectedCharacter();
        }

        // The database connection is closed on every quit, whether or not a save ran.
        DIContainer.GetDatabaseService().CloseConnection();
    }

    private void LoadMusicClips()
    {
    }
	
    /// <summary>
    /// These four wrappers need the popup references to be set, which happens only once the popup
    /// scenes are loaded.
    /// </summary>
    public void ShowSpellPopUp(int id)
    {
        m_SpellInfoPopUpScript.ShowPopUp(id);
    }

    public void HideSpellPopUp()
    {
        m_SpellInfoPopUpScript.HidePopUp();
    }

    public void ShowSquarePopUp(Square s)
    {
        m_SquareInfoPopUpScript.ShowPopUp(s);
    }

    public void HideSquarePopUp()
    {
        m_SquareInfoPopUpScript.HidePopUp();
    }
	
    #region Loading Logic
    
    /// <summary>
    /// The target is stored before the coroutine starts because GetCurrentChainAfterLoading reads
    /// it on its first step. Example: Awake passes (MainMenu, SplashScreen), so the splash state is
    /// entered and the menu chain runs.
    /// </summary>
    internal void StartLoadingChainAndSwitchGameState(GameStateEnum gameStateAfterLoading, GameStateEnum loadingState)
    {
        this.m_gameStateAfterLoading = gameStateAfterLoading;
        this.SwitchGameState(this.m_currentGameState, loadingState);
        StartCoroutine(GetCurrentChainAfterLoading());
    }

    /// <summary>
    /// Each popup scene is loaded only when its component is not yet present, so running this after
    /// a partial teardown loads only the missing popups. Yielding each AsyncOperation makes the
    /// scenes load strictly one after another.
    /// </summary>
    private IEnumerator AsyncLoadingPopupsChain()
    {
        AsyncOperation asyncLoad;
        if(m_LevelupPopup == null)
        {
            asyncLoad = WordWizardsApplication.LoadLevelAdditiveAsync(this, "Popup_Levelup");
            yield return asyncLoad;
        }

        if (m_SpellInfoPopUpScript == null)
        {
            asyncLoad = WordWizardsApplication.LoadLevelAdditiveAsync(this, "Popup_SpellInfo");
            yield return asyncLoad;
        }
            
        if (m_SquareInfoPopUpScript == null)
        {
            asyncLoad = WordWizardsApplication.LoadLevelAdditiveAsync(this, "PopUp_SquareInfo");
            yield return asyncLoad;
        }

        if (InfrastructureComponentContainer.Get<BoostErrorPopUpScript>() == null)
        {           
            yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Popup_Boostboard_Error");
        }
        
        if (InfrastructureComponentContainer.Get<BoostUpPopUpScript>() == null)
        {            
            yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Popup_BoostUp");
        }
        
        if (InfrastructureComponentContainer.Get<PopUpLevelUpMultiEntrys>() == null)
        {
            yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Popup_Levelup_Final");
        }
        
        if (InfrastructureComponentContainer.Get<PopUpShopScript>() == null)
        {
            yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Popup_Shop");
        }

        if (InfrastructureComponentContainer.Get<DifficultyRequirementsPopupScript>() == null)
        {
            yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Popup_DifficultyRequirement");
        }
    }

    /// <summary>
    /// The splash scene loads at normal background priority; the remaining scenes load at
    /// below-normal priority.
    /// </summary>
    private IEnumerator AsyncLoadingMenuChain()
    {
        Application.backgroundLoadingPriority = ThreadPriority.Normal;
        yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "SplashScreen");
        // When the menu chain has been loaded before, the target state is entered right after the
        // splash scene instead of at the end; the coroutine then continues after one frame and
        // loads the rest.
        if(this.m_isAsyncLoadingMenuChainLoaded)
        {
            this.SwitchGameState(GameStateEnum.Loading, this.m_gameStateAfterLoading);            
            yield return 0;
        }
        
        // Yielding a started coroutine waits until the whole popup chain has finished.
        yield return StartCoroutine(AsyncLoadingPopupsChain());
        
        if (InfrastructureComponentContainer.Get<BoostBoard>() == null)
        {
            yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_Boost");
        }

        Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;
        yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "LoadingScreen");
        yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "CharacterDialogue");
        yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "OnScreenLog");
        yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_Credits");
        yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "TutorialScreen");
        yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_Main");
        yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_CharacterSelection");
        
        if(InfrastructureComponentContainer.Get<DeleteValidationScript>() == null)
        {            
            yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Popup_DeleteValidation");
        }        
        

        // Listeners are told the menu is ready before the state switch, and the loaded flag is set
        // only after the switch.
        LoadingCompleted.Invoke(GameStateEnum.MainMenu);
        this.SwitchGameState(GameStateEnum.Loading, this.m_gameStateAfterLoading);
        this.m_isAsyncLoadingMenuChainLoaded = true;
    }

    /// <summary>
    /// Used when only the world map was destroyed, so only the main menu and character selection
    /// scenes are loaded again here.
    /// </summary>
    private IEnumerator AsyncLoadingMenuFromWorldMap()
    {
        yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_Main");
        yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_CharacterSelection");

        this.SwitchGameState(GameStateEnum.Loading, this.m_gameStateAfterLoading);
        this.m_isAsyncLoadingMenuChainLoaded = true;
    }

    /// <summary>
    /// The boost board is initialized only while its m_OneTimeInit flag is false, and it is left
    /// inactive afterwards.
    /// </summary>
    private IEnumerator AsyncLoadingWorldMap()
    {
        if (InfrastructureComponentContainer.Get<BoostBoard>() != null)
        {
            if(!m_BoostBoard.m_OneTimeInit)
            {
                m_BoostBoard.InitBoostBoard();
                m_BoostBoard.Active = false;
            }
        }
        else
        {
            Debug.LogWarning("Boost board is null");
        }

        yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "WorldMap");

        // If the world map control is not registered yet, this waits one frame; the next step uses
        // the control to load the world's own scenes.
        if(DIContainer.GetGameComponentService().Get<WorldMapControl>() == null)
        {
            yield return null;
        }

        // The world map control loads its sub-scenes in its own coroutine, and this chain waits
        // for it to finish.
        yield return StartCoroutine(DIContainer.GetGameComponentService().Get<WorldMapControl>().AsyncLoadingWorldScenes());

        LoadingCompleted.Invoke(GameStateEnum.WorldMap);
        this.SwitchGameState(GameStateEnum.Loading, this.m_gameStateAfterLoading);
        m_isAsyncLoadingWorldChainLoaded = true;
    }
    
    /// <summary>
    /// Loads the three battle scenes in order. Unlike the menu and world chains, it sets no loaded
    /// flag.
    /// </summary>
    private IEnumerator AsyncLoadingBattleChain()
    {        
        yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Setup_Battle");
        yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Spellbook");
        yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_Ingame");
        LoadingCompleted.Invoke(GameStateEnum.Battle);
        this.SwitchGameState(GameStateEnum.Loading, this.m_gameStateAfterLoading);
    }
    
    /// <summary>
    /// Reloads credits and popups, then runs the full world map chain, which already switches to
    /// the stored target; this chain's last step then switches to WorldMap.
    /// </summary>
    private IEnumerator AsyncLoadingFromBattleToWorld()
    {
        yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_Credits");
        yield return StartCoroutine(AsyncLoadingPopupsChain());
        yield return StartCoroutine(AsyncLoadingWorldMap());
        LoadingCompleted.Invoke(GameStateEnum.WorldMapFromBattle);
        this.SwitchGameState(GameStateEnum.Loading, GameStateEnum.WorldMap);
    }

    /// <summary>
    /// Ends in Credits, whose case in SwitchGameState does nothing; the credits screen is entered
    /// by GetCurrentChainAfterLoading afterwards.
    /// </summary>
    private IEnumerator AsyncLoadingCredits()
    {
        yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_Credits");
        this.SwitchGameState(GameStateEnum.Loading, GameStateEnum.Credits);
    }
    
    /// <summary>
    /// Tears down the scenes the target state does not need, then waits for the matching chain.
    /// Example: a WorldMap target destroys the battle and menu roots before loading the world map.
    /// A target without a branch starts no chain, and the game stays in the loading state.
    /// </summary>
    private IEnumerator GetCurrentChainAfterLoading()
    {
        if (this.m_gameStateAfterLoading == GameStateEnum.Battle)
        {
            this.DeleteMenuAndWorldScenes();
            yield return StartCoroutine(AsyncLoadingBattleChain());
        }
        else if (this.m_gameStateAfterLoading == GameStateEnum.MainMenu)
        {
            this.DestroyWorldMap();
            yield return StartCoroutine(this.AsyncLoadingMenuChain());
        }
        else if (this.m_gameStateAfterLoading == GameStateEnum.WorldMap)
        {            
            this.DeleteBattleScenes();
            this.DeleteMenuScenes();
            yield return StartCoroutine(AsyncLoadingWorldMap());
        }
        else if (this.m_gameStateAfterLoading == GameStateEnum.WorldMapFromBattle)
        {
            this.DeleteBattleScenes();
            yield return StartCoroutine(AsyncLoadingFromBattleToWorld());
        }
        else if (this.m_gameStateAfterLoading == GameStateEnum.Credits)
        {
            this.DeleteBattleScenes();
            yield return StartCoroutine(AsyncLoadingCredits());
            // Credits are entered directly here because SwitchGameState has nothing to do for
            // Credits.
            InfrastructureComponentContainer.Get<ShowCredits>().Enter();
        }
        else if (this.m_gameStateAfterLoading == GameStateEnum.MainMenuFromWorldMap)
        {
            this.DestroyWorldMap();
            yield return StartCoroutine(AsyncLoadingMenuFromWorldMap());
        }
    }
    
    /// <summary>
    /// Debug button shown only in the main menu with cheats enabled; its label names the data set a
    /// click switches to, and a click flips QA_DataEnabled.
    /// </summary>
    public void OnGUI()
    {
        if(Instance.m_CheatsEnabled && this.CurrentGameState == GameStateEnum.MainMenu)
        {
            string buttonText = "Enable QA Files";
            if(this.QA_DataEnabled)
            {
                buttonText = "Enable Live Files";
            }
            if (GUI.Button(new Rect(10, 10, 150, 50), buttonText))
            {
                this.QA_DataEnabled = !this.QA_DataEnabled;
            }
        }
    }

    /// <summary>
    /// Replaces the battle root and then lets Unity unload assets that nothing references any more.
    /// </summary>
    private void DeleteBattleScenes()
    {
        this.DestroyOldAndCreateNewRootObject(ref m_LoadedBattleRoot);
        Resources.UnloadUnusedAssets();
    }

    public void DestroyWorldMap()
    {
        this.DestroyOldAndCreateNewRootObject(ref m_LoadedWorldRoot);
        Resources.UnloadUnusedAssets();
    }
    
    /// <summary>
    /// Clearing the loaded flag makes the next menu chain load every scene instead of entering its
    /// target early.
    /// </summary>
    private void DeleteMenuAndWorldScenes()
    {
        this.DestroyOldAndCreateNewRootObject(ref m_LoadedMenuRoot);
        this.DestroyOldAndCreateNewRootObject(ref m_LoadedWorldRoot);
        // Components registered by the destroyed scenes are cleared so Get lookups return null and
        // trigger reloads; the menu chain is then loaded again before its state is switched to.
        DIContainer.GetGameComponentService().Clear();
        this.m_isAsyncLoadingMenuChainLoaded = false;
        Resources.UnloadUnusedAssets();
    }
    
    /// <summary>
    /// Like DeleteMenuAndWorldScenes but keeps the world root.
    /// </summary>
    private void DeleteMenuScenes()
    {
        this.DestroyOldAndCreateNewRootObject(ref m_LoadedMenuRoot);        
        DIContainer.GetGameComponentService().Clear();
        this.m_isAsyncLoadingMenuChainLoaded = false;
        Resources.UnloadUnusedAssets();
    }
    
    /// <summary>
    /// The replacement object takes the old root's name and parent before the old one is destroyed,
    /// and the ref parameter writes it back into the caller's field. Unity's Destroy takes effect
    /// at the end of the frame, so both objects exist together until then.
    /// </summary>
    private void DestroyOldAndCreateNewRootObject(ref Transform oldRoot)
    {
        GameObject newRootObj = new GameObject(oldRoot.name);
        newRootObj.transform.parent = oldRoot.parent;
        Destroy(oldRoot.gameObject);
        oldRoot = newRootObj.transform;
    }

    /// <summary>
    /// Starts at most one scene load per call and returns true when it did, so repeated calls walk
    /// the three battle scenes in order; false means all three components are present.
    /// </summary>
    private bool ProcessBattleLoadingChain()
    {
        if (m_Battle == null)
        {
            WordWizardsApplication.LoadLevelAdditiveAsync(this, "Setup_Battle");
            return true;
        }

        if (m_Spellbook == null)
        {
            WordWizardsApplication.LoadLevelAdditiveAsync(this, "Spellbook");
            return true;
        }

        if (m_IngameMenu == null)
        {
            WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_Ingame");
            return true;
        }
        return false;
    }

    /// <summary>
    /// The world map chain is processed only once the menu chain reports nothing left to load.
    /// </summary>
    private bool ProcessMenuAndWorldMapLoadingChain()
    {
        if (ProcessMenuChain()) { return true; }
        if (ProcessWorldMapChain()) { return true; }
        return false;
    }

    /// <summary>
    /// Same one-load-per-call pattern, using the synchronous additive load for the menu scenes and
    /// the three popups.
    /// </summary>
    private bool ProcessMenuChain()
    {
        if (DIContainer.GetGameComponentService().Get<MainMenu>() == null)
        {
            Application.LoadLevelAdditive("Menu_Main");
            return true;
        }
        if (DIContainer.GetGameComponentService().Get<CharacterSelection>() == null)
        {
            Application.LoadLevelAdditive("Menu_CharacterSelection");
            return true;
        }        
        if (m_LevelupPopup == null)
        {
            Application.LoadLevelAdditive("Popup_Levelup");
            return true;
        }
        if (m_SpellInfoPopUpScript == null)
        {
            Application.LoadLevelAdditive("Popup_SpellInfo");
            return true;
        }
        if (m_SquareInfoPopUpScript == null)
        {
            Application.LoadLevelAdditive("PopUp_SquareInfo");
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Loads the world map scene first, then hands further steps to the world map control's own
    /// ProcessLoadingChain until it reports m_AllLoaded.
    /// </summary>
    internal bool ProcessWorldMapChain()
    {
        if (DIContainer.GetGameComponentService().Get<WorldMapControl>() == null)
        {
            Application.LoadLevelAdditive("WorldMap");
            return true;
        }

        if (DIContainer.GetGameComponentService().Get<WorldMapControl>().m_AllLoaded == false)
        {
            if (DIContainer.GetGameComponentService().Get<WorldMapControl>().ProcessLoadingChain())
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    /// <summary>
    /// Unity Start()
    /// </summary>
    private void Start()
    {
        // The debug display stays active only when cheats are enabled.
        m_DebugDisplayGameObject.SetActiveRecursively(m_CheatsEnabled);
        DeleteOldProfileIfNecessary();
    }
    
    private void DeleteOldProfileIfNecessary()
    {
        // Only the key's presence is checked: all PlayerPrefs are wiped and the version is written
        // when no version is stored, and an existing key with a different value leaves prefs
        // unchanged.
        m_versionScript.ParseVersionNumber();
        if (!PlayerPrefs.HasKey("version_number"))
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("version_number", m_versionScript.FullVersionString);
        }
    }
    
    private void Update()
    {
        this.CheckAsyncLoadingOperation();
    }

    /// <summary>
    /// If several loads are done, the one enumerated last wins. After the switch and notification,
    /// the whole map is cleared, including entries still loading. Example: a finished
    /// Menu_CharacterSelectionName load switches to CharacterSelectionName.
    /// </summary>
    private void CheckAsyncLoadingOperation()
    {
        foreach (KeyValuePair<GameStateEnum, AsyncOperation> kvp in m_loadingStatus)
        {
            if (kvp.Value.isDone)
            {
                m_gameStateAfterAsyncLoading = kvp.Key;
            }
        }
        if (m_gameStateAfterAsyncLoading != GameStateEnum.Unknown)
        {
            Instance.SwitchGameState(m_currentGameState, m_gameStateAfterAsyncLoading);

            if (AsyncLoadingCompleted != null)
            {
                AsyncLoadingCompleted();
            }

            m_gameStateAfterAsyncLoading = GameStateEnum.Unknown;

            m_loadingStatus.Clear();
        }
    }
    
    /// <summary>
    /// Both log helpers need the OnScreenLog component, which comes from the menu chain's
    /// OnScreenLog scene.
    /// </summary>
    public void ShowOnScreenLog(bool flag)
    {
        InfrastructureComponentContainer.Get<OnScreenLog>().SetVisible(flag);
    }

    public void ScreenLog(string str)
    {
        InfrastructureComponentContainer.Get<OnScreenLog>().AddText(str);
    }

    public void ShowLog(string m)
    {
        Debug.Log(m);
    }
    
    public void ShowBattleLog(string m)
    {
        Debug.Log(m);
    }

    /// <summary>
    /// The oldGameState argument is not used; the stored current state is left instead. Switching
    /// to the current state returns false with no side effects. Otherwise the old state is left,
    /// the new one entered, and only then recorded. Example: Loading to MainMenu hides the loading
    /// screen, enters the menu and shows the version display.
    /// </summary>
    internal bool SwitchGameState(GameStateEnum oldGameState, GameStateEnum newGameState)
    {
        if (m_currentGameState == newGameState)
        {
            return false;
        }

        ResolveOldState(m_currentGameState);

        switch (newGameState)
        {
            case GameStateEnum.Loading:
                // The loading screen comes from the menu chain, so it may be absent; then only the
                // state changes.
                if (InfrastructureComponentContainer.Get<LoadingScreen>() != null) 
                { 
                    InfrastructureComponentContainer.Get<LoadingScreen>().SetLoadingScreenTexture(0);
                    InfrastructureComponentContainer.Get<LoadingScreen>().Enter();
                    InfrastructureComponentContainer.Get<LoadingScreen>().SetLoadingVisible();
                }
                break;
            case GameStateEnum.LoadingWorldMap:
            case GameStateEnum.LoadingFromBattle:
            case GameStateEnum.LoadingFromWorldToBattle:
                if (InfrastructureComponentContainer.Get<LoadingScreen>() != null) 
                { 
                    InfrastructureComponentContainer.Get<LoadingScreen>().Enter();
                    InfrastructureComponentContainer.Get<LoadingScreen>().SetLoadingVisible();
                }   
                // The version display is hidden in these loading states and shown again by the
                // MainMenu and MainMenuFromWorldMap cases.
                m_versionScript.gameObject.active = false;             
                break;
            case GameStateEnum.SplashScreen:
                if (InfrastructureComponentContainer.Get<SplashScreenScript>() != null) { DIContainer.GetGameComponentService().Get<SplashScreenScript>().Enter(); }
                break;
            case GameStateEnum.MainMenu:
                // No null check here: MainMenu must already be registered, which the menu chains
                // ensure before switching.
                DIContainer.GetGameComponentService().Get<MainMenu>().Enter();
                ScreenLog("Enter Menu");
                m_versionScript.gameObject.active = true;
                break;
            case GameStateEnum.CharacterSelection:
                DIContainer.GetGameComponentService().Get<CharacterSelection>().Enter();
                ScreenLog("Enter Character");
                break;
            case GameStateEnum.CharacterSelectionGender:
                DIContainer.GetGameComponentService().Get<CharacterSelectionGender>().Enter();
                ScreenLog("Enter Character gender selection");
                break;
            case GameStateEnum.CharacterSelectionName:
                DIContainer.GetGameComponentService().Get<CharacterSelectionName>().Enter();
                ScreenLog("Enter Character name selection");
                break;
            case GameStateEnum.WorldMap:
                RootStart.Instance.m_SoundManager.PlayMusic(this.m_MusicContainer.m_MusicClips[0]);
                DIContainer.GetGameComponentService().Get<WorldMapControl>().Enter();                
                ScreenLog("Enter Map");
                break;
            case GameStateEnum.WorldMapFromBattle:
                RootStart.Instance.m_SoundManager.PlayMusic(this.m_MusicContainer.m_MusicClips[0]);
                DIContainer.GetGameComponentService().Get<WorldMapControl>().Enter();                
                ScreenLog("Enter Map");
                break;
            case GameStateEnum.MainMenuFromWorldMap:
                DIContainer.GetGameComponentService().Get<MainMenu>().Enter();
                m_versionScript.gameObject.active = true;
                break;
            // The boost board is initialized on every entry to this state.
            case GameStateEnum.BoostBoard:
                RootStart.Instance.m_BoostBoard.InitBoostBoard();
                break;
            case GameStateEnum.Battle:
                // CurrentLevelData must be set before a battle is entered; its zone is passed as
                // the stage.
                this.PlayBattleMusic(CurrentLevelData.ZoneNumber, CurrentLevelData.LevelNumber);                
                ScreenLog("Enter Battle");
                break;
            case GameStateEnum.Credits:
                break;
            // An unlisted state throws after the old state has already been left, and the current
            // state stays unchanged.
            default:
                Debug.Log(newGameState);
                throw new Exception("unknown gamestate ");
        }

        m_currentGameState = newGameState;

        return true;
    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, level 9 in any stage picks clip 2, as do the
    /// listed stage and level pairs; everything else picks clip 1. Example: stage 3, level 4 gives
    /// clip 2; stage 3, level 6 gives clip 1.
    /// </summary>
    private void PlayBattleMusic(int stage, int level)
    {
        if(level == 9 || stage == 1 && level == 6 || stage == 3 && level == 4 || stage == 4 && level == 6 || stage == 4 && level == 8)
        {
            RootStart.Instance.m_SoundManager.PlayMusic(this.m_MusicContainer.m_MusicClips[2]);
        }
        else
        {
            RootStart.Instance.m_SoundManager.PlayMusic(this.m_MusicContainer.m_MusicClips[1]);
        }
    }

    /// <summary>
    /// Calls Leave on the component owning the old state. States with an empty case or none, such
    /// as BoostBoard and WorldMapFromBattle, need nothing undone.
    /// </summary>
    private void ResolveOldState(GameStateEnum stateToResolve)
    {
        if (stateToResolve == GameStateEnum.Unknown)
        {
            return;
        }
        switch (stateToResolve)
        {
            case GameStateEnum.SplashScreen:
                break;
            case GameStateEnum.Loading:
            case GameStateEnum.LoadingWorldMap:
            case GameStateEnum.LoadingFromBattle:
            case GameStateEnum.LoadingFromWorldToBattle:
                if (InfrastructureComponentContainer.Get<LoadingScreen>() != null) { InfrastructureComponentContainer.Get<LoadingScreen>().Leave(); }
                break;
            case GameStateEnum.MainMenu:
            case GameStateEnum.MainMenuFromWorldMap:
                DIContainer.GetGameComponentService().Get<MainMenu>().Leave();
                break;
            case GameStateEnum.CharacterSelection:
                DIContainer.GetGameComponentService().Get<CharacterSelection>().Leave();
                break;
            case GameStateEnum.CharacterSelectionGender:                
                break;
            case GameStateEnum.CharacterSelectionName:                
                break;
            case GameStateEnum.WorldMap:
                DIContainer.GetGameComponentService().Get<WorldMapControl>().Leave();
                break;
            case GameStateEnum.Credits:
                InfrastructureComponentContainer.Get<ShowCredits>().Leave();
                break;
            case GameStateEnum.Battle:
                // Leaving a battle destroys the objects named Root_Setup_Battle and SpellbookRoot
                // when they can still be found.
                m_battleRoot = GameObject.Find("Root_Setup_Battle");
                if (m_battleRoot != null)
                {
                    Debug.LogError("wtf?");
                    Destroy(m_battleRoot);
                }

                m_battleRoot = GameObject.Find("SpellbookRoot");
                if (m_battleRoot != null)
                {
                    Debug.LogError("wtf?");
                }

                Destroy(m_battleRoot);
                break;
            default:

                break;
        }

    }
    
    /// <summary>
    /// Checks a fixed set of popups. The level-up popup reference is used without a null check, so
    /// its scene must be loaded.
    /// </summary>
    internal bool IsAnyPopUpOpen()
    {
        if (InfrastructureComponentContainer.Get<BoostUpPopUpScript>() != null && InfrastructureComponentContainer.Get<BoostUpPopUpScript>().IsOpen == true) { return true; }
        if (InfrastructureComponentContainer.Get<BoostErrorPopUpScript>() != null && InfrastructureComponentContainer.Get<BoostErrorPopUpScript>().IsOpen == true) { return true; }
        if (m_LevelupPopup.IsOpen) { return true; }
        if (InfrastructureComponentContainer.Get<PopUpLevelUpMultiEntrys>() != null && InfrastructureComponentContainer.Get<PopUpLevelUpMultiEntrys>().IsOpen == true) { return true; }
        if (m_LevelupPopup.IsOpen) { return true; }
        return false;
    }

    /// <summary>
    /// Closes every listed popup that is open, calls Leave on the square and spell popups
    /// unconditionally, and returns false in every case.
    /// </summary>
    internal bool CloseAnyOpenPopUps()
    {
        if (InfrastructureComponentContainer.Get<BoostUpPopUpScript>() != null && InfrastructureComponentContainer.Get<BoostUpPopUpScript>().IsOpen == true) { InfrastructureComponentContainer.Get<BoostUpPopUpScript>().Leave(); }
        if (InfrastructureComponentContainer.Get<BoostErrorPopUpScript>() != null && InfrastructureComponentContainer.Get<BoostErrorPopUpScript>().IsOpen == true) { InfrastructureComponentContainer.Get<BoostErrorPopUpScript>().Leave(); }
        if (m_LevelupPopup.IsOpen) { m_LevelupPopup.Leave(); }
        if (InfrastructureComponentContainer.Get<PopUpLevelUpMultiEntrys>() != null && InfrastructureComponentContainer.Get<PopUpLevelUpMultiEntrys>().IsOpen == true) { InfrastructureComponentContainer.Get<PopUpLevelUpMultiEntrys>().Leave(); }
        if (InfrastructureComponentContainer.Get<BoostErrorPopUpScript>() != null && InfrastructureComponentContainer.Get<BoostErrorPopUpScript>().IsOpen == true) { InfrastructureComponentContainer.Get<BoostErrorPopUpScript>().Leave(); }
        m_SquareInfoPopUpScript.Leave();
        m_SpellInfoPopUpScript.Leave();
        return false;
    }

    /// <summary>
    /// Start an asyncronous loading operation for a defined game state.
    /// </summary>
    /// <param name="gameStateEnum">The state for which loading should start. the corresponding level will be loaded.</param>
    internal void StartAsyncLoading(GameStateEnum gameStateEnum)
    {
        // Only the gender and name selection states start a load; the listed cases and any other
        // state do nothing. The started operation is polled by CheckAsyncLoadingOperation, which
        // switches to that state once it is done.
        switch (gameStateEnum)
        {
            case GameStateEnum.WorldMap:
                break;
            case GameStateEnum.BoostBoard:
                break;
            case GameStateEnum.Battle:
                break;
            case GameStateEnum.MainMenu:
                break;
            case GameStateEnum.CharacterSelection:
                break;
            case GameStateEnum.CharacterSelectionGender:
                m_loadingStatus.Add(gameStateEnum, WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_CharacterSelectionGender"));
                break;
            case GameStateEnum.CharacterSelectionName:
                m_loadingStatus.Add(gameStateEnum, WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_CharacterSelectionName"));
                break;
            default:
                break;
        }
    }
}
