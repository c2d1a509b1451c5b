/*
 * Runs the world map screen. Start sets up vertical swipe scrolling, and each Update moves the map
 * layers, horizon, parallax layers and loot container from the swipe value. A named registry of
 * menu elements tells the loading chain which menu scenes still need to be loaded additively.
 * SwitchMapState runs an exit step for the current state and then an entry step for the new one,
 * toggling the shop, hero, boost board, alchemy and map menus and calling into the tutorial
 * manager. Loot from a finished stage becomes coin and item visuals around its stage button; it
 * waits while a popup is open and is collected by a mouse-up in range. Player statistics act as
 * presence flags that pick which welcome dialogue or tutorial step to show on entering the map.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using System.Collections;


/// <summary>
/// Contains the logic for the world map
/// </summary>
public class WorldMapControl : GameComponentMonoBehaviour
{
	

	/// <summary>
	/// The start id builds the "dialogue_" + id + "_started" statistic that decides whether the
	/// welcome dialogue is shown. When the dialogue with the end id finishes, the start id is
	/// tracked and saved.
	/// </summary>
	const int WELCOME_DIALOGUE_ID_START = 1;
	const int WELCOME_DIALOGUE_ID_END = 5;
	
	
	
	//Public
	
	public SwipeControlXY swipeControlXY;
	/// <summary>
	/// Lower end of the scroll range. With swipe value 0 the loot container and the first map layer
	/// sit exactly at this y.
	/// </summary>
	public float minYPos;
	
	/// <summary>
	/// Map layers stacked upward a quarter of m_yDist apart. Their count also sets the swipe range,
	/// because Start assigns maxValue.y = obj.Length - 1.
	/// </summary>
	public Transform[] obj = new Transform[0];
	/// <summary>
	/// Copied into the swipe control's maxSpeed.y in Start only.
	/// </summary>
	public float maxYSpeed = 5f;
	/// <summary>
	/// Upper end of the scroll range; m_yDist = maxYPos - minYPos.
	/// </summary>
	public float maxYPos = 150f;
	
	/// <summary>
	/// Moved by the full m_yDist span times horizontScrollSpeed, instead of the quarter span used
	/// for the map layers, and offset by horizontYPos.
	/// </summary>
	public Transform horizont;
	public float horizontYPos;
	public float horizontScrollSpeed;
	public GameObject lootPrefab;
	
	/// <summary>
	/// Each layer's objects move by the quarter span times m_ParallaxSpeed from m_PosY. Layers with
	/// a positive m_TextureScrollSpeed also slide their texture sideways.
	/// </summary>
	public ParallaxLayer[] parallaxLayers;
	
	/// <summary>
	/// Cleared in Start and set by ProcessLoadingChain once no menu scene is missing.
	/// </summary>
	public bool m_AllLoaded = false;
	
	/// <summary>
	/// Update returns at once until this is set, by either AsyncLoadingWorldScenes or
	/// ProcessLoadingChain.
	/// </summary>
	internal bool m_PreloadingChainWorldMapDone = false;
	
	
	/// <summary>
	/// SwitchMapState reads this to choose the exit step and writes the new state only after the
	/// entry step has run.
	/// </summary>
	internal WorldMapState m_worldMapState;
	
	/// <summary>
	/// Handed to the swipe control once in Start; changes made later are not passed on.
	/// </summary>
	public float m_DragDistanceToScroll = 10;
	
	//Private
	
	public ParticleEmitter m_LootParticleEmitter;
	
    /// <summary>
    /// Parent of every loot visual. Scrolling moves it, so loot travels with the map.
    /// DestroyAllLoot and CollectLootInRange walk its direct children.
    /// </summary>
    [SerializeField]
    private Transform m_lootContainer;

    /// <summary>
    /// Gets its stage setup from LoadingCompleted and from the "Unlock Stages" cheat.
    /// </summary>
    [SerializeField]
    private StageFollowUpUnlockScript m_firstStageButton;
	
	/// <summary>
	/// Menu elements by name. The first element registered under a name is kept.
	/// </summary>
	private Dictionary<string, IComponentElement> m_componentElementsList = new Dictionary<string, IComponentElement>();
	
	/// <summary>
	/// Full scroll span, computed once in Start from minYPos and maxYPos.
	/// </summary>
	private float m_yDist;
	
	public StateManager m_menuStateMgr;

	/// <summary>
	/// Label showing the floor number; rewritten only when the rounded floor changes.
	/// </summary>
	public TextSynchro m_CurrentFloor = null;
	/// <summary>
	/// A double because it is compared with the result of Math.Round. It starts at 0, so the first
	/// nonzero floor writes the label.
	/// </summary>
	internal double m_CurrentFloorId = 0;
	
	/// <summary>
	/// Supplies the random scale and spread angle of each loot visual.
	/// </summary>
	private System.Random rand = new System.Random();
	
	/// <summary>
	/// Receives the out value of GetStatistic. The checks here only use the bool result, that is,
	/// whether a statistic exists.
	/// </summary>
	private ulong m_trackerValue = 0;
    /// <summary>
    /// Chest whose loot is granted directly in the second loot tutorial branch.
    /// </summary>
    [SerializeField]
    private Transform m_firstChest;
	
	/// <summary>
	/// Set when loading completes while a popup is open. Update then calls GenerateLoot once no
	/// popup is open, and GenerateLoot clears it.
	/// </summary>
	private bool m_delayedLoot = false;
	
	
    //Methods
    // Use this for initialization
    void Start()
    {

		// Both flags are reset so that Update stays idle until the loading chain reports
		// completion.
		m_AllLoaded = false;
		
		m_PreloadingChainWorldMapDone = false;
		
		// Runs only the exit step of the current state, because Unknown has no entry step, and
		// leaves the state at Unknown until Enter switches to WorldMap.
		SwitchMapState ( WorldMapState.Unknown );
		
		if(RootStart.Instance != null)
		{
			// A new WorldMapLogic is built each time the map starts, from the root's shared game
			// logic.
			RootStart.Instance.WorldMapLogic = new WorldMapLogic(RootStart.Instance.m_GameLogic);
			
			//Root anbinden um Low FPS Exception (Externe Assets ist die Root -> Root ist Parent -> Löschen vor MapToWorld)
			transform.parent = RootStart.Instance.m_LoadedWorldRoot;
		}



        // Example: minYPos 0 and maxYPos 150 give 150, so map layers sit 37.5 apart.
        m_yDist = maxYPos - minYPos;



        // A swipe control is added at runtime when none was assigned in the inspector.
        if (!swipeControlXY)
        {
            swipeControlXY = (SwipeControlXY)gameObject.AddComponent(typeof(SwipeControlXY));
        }

        // Auto setup is turned off so that every field below is set before the explicit Setup()
        // call; Setup must stay after them.
        swipeControlXY.skipAutoSetup = true;
        swipeControlXY.clickEdgeToSwitch = false;
        // Input covers the full screen here; HandleMapScrolling narrows it to a zero rect whenever
        // scrolling is blocked.
        swipeControlXY.SetActiveArea(new Rect(0, 0, Screen.width, Screen.height));

        // One swipe step per gap between map layers: five layers give a maximum of 4.
        swipeControlXY.maxValue.y = obj.Length - 1;
        swipeControlXY.currentValue.y = 1;

		// When level data exists, the swipe starts at the zone just played.
		if (RootStart.Instance != null && RootStart.Instance.CurrentLevelData != null) {
	       	swipeControlXY.startValue.y = RootStart.Instance.CurrentLevelData.ZoneNumber;	
		}
        

        swipeControlXY.maxSpeed.y = maxYSpeed;

        // Negative, so dragging maps the other way. Example: a screen 1024 wide with a maximum of
        // 4 gives -256 pixels per step.
        swipeControlXY.pxDistBetweenValues.y = -(Screen.width / swipeControlXY.maxValue.y);

		swipeControlXY.m_DragDistanceToScroll = m_DragDistanceToScroll;
		
        swipeControlXY.Setup();

        // Read once, after Setup. Scrolling multiplies the live smoothValue.y by this factor, so
        // the offsets are measured against this value.
        m_swipeSmoothFactor = 1f / swipeControlXY.smoothValue.y;

        // Static events; the handlers stay attached until OnDestroy removes them.
        CharacterDialogueMgr.DialogueFinished += CharacterDialogueMgr_DialogueFinished;

        RootStart.LoadingCompleted += LoadingCompleted;

        // The loading cursor stays until Enter switches it back to the arrow.
        HardwareCursorMgr.SetCursor(HardwareCursorTypes.Loading);
		
		InfrastructureComponentContainer.Get<CharacterDialogueMgr>().SetCharactersZIndexForDialogue();
		
		
    }

    private Rect r_Zero = new Rect(0, 0, 0, 0);

    private float m_swipeSmoothFactor = 1f;

    /// <summary>
    /// Handles the end of a loading phase. The stage buttons are set up differently when arriving
    /// at the world map than when returning from another state, and then the pending stage loot is
    /// generated.
    /// </summary>
    private void LoadingCompleted(GameStateEnum newGameState)
    {
        if (newGameState == GameStateEnum.WorldMap)
        {
            m_firstStageButton.SetStageAfterMainMenu();
        }
        else
        {
            m_firstStageButton.SetStageAfterBattle();
        }

        // While a popup is open, loot is deferred to Update.
        if (RootStart.Instance != null && RootStart.Instance.IsAnyPopUpOpen())
        {
            // Update picks this up and calls GenerateLoot as soon as IsAnyPopUpOpen turns false.
            m_delayedLoot = true;
            return;
        }

        GenerateLoot();
    }

    /// <summary>
    /// Runs only while the game is in the WorldMap state. It restores the world map menus after any
    /// dialogue and, in the WorldMap map state, may close the second loot tutorial before moving
    /// the characters out.
    /// </summary>
    private void CharacterDialogueMgr_DialogueFinished(System.Object sender, EventArgs e)
    {
        if (RootStart.Instance != null && RootStart.Instance.CurrentGameState == GameStateEnum.WorldMap)
        {
            CharacterDialogueMgr characterDialogueMgr = InfrastructureComponentContainer.Get<CharacterDialogueMgr>();
            HumanCharacter player = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile);

			// Welcome end dialogue
			if (CharacterDialogueMgr.CurrentDialogueID == WELCOME_DIALOGUE_ID_END) 
			{

				// Finishing the last welcome dialogue records the first one, so the welcome check
				// finds its "started" statistic and does not show the sequence again.
				characterDialogueMgr.TrackAndSaveDialogue(player, WELCOME_DIALOGUE_ID_START);
				
			}
			
			// Saved before the GUI is reactivated, so progress from the dialogue is persisted even
			// if the map state is not WorldMap.
			player.SaveCurrentSelectedCharacter();

            ActivateWorldMapGuiOnDialogueEnd();

            if (m_worldMapState == WorldMapState.WorldMap)
            {
                // Closes the second loot tutorial only when neither tutorial check returns true
                // and the "collected loot two" statistic exists. The end statistic is then tracked
                // and saved.
                if (!InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(player, TutorialStep.first_loot_stage) &&
                    !InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(player, TutorialStep.lab_seek_instructions) &&
                    player.m_StatisticsTracker.GetStatistic("tutorial_collected_loot_two", out m_trackerValue))
                {
                    InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(player, TutorialStep.loottutorial_two_coins_pressed);
                    player.m_StatisticsTracker.Track("tutorial_second_loottutorial_end", 1, true);
                    player.SaveCurrentSelectedCharacter();
                }

                characterDialogueMgr.MoveCharactersOut(-1);
            }
        }
    }

    /// <summary>
    /// Switches the dialogue state off and the world map menu and its buttons on. The buttons are
    /// skipped when no "WorldMapMenu" element is registered.
    /// </summary>
    private void ActivateWorldMapGuiOnDialogueEnd()
    {
        m_StateMgr.ChangeState("DialogueState", "Off");
        m_menuStateMgr.ChangeState("WorldMapMenuStates", "Active");
        WorldMapMenu worldMapMenu = GetComponentElement<WorldMapMenu>("WorldMapMenu");
        if (worldMapMenu != null)
        {
            worldMapMenu.m_ButtonStateMgr.ChangeState("MapMenuButtonsStaes", "Active");
        }
    }

    /// <summary>
    /// Registers the element only if its name has no entry yet. It returns the earlier element cast
    /// to T, or null when this call did the registering or the earlier element is not a T.
    /// </summary>
    public T AddComponentElement<T>(string name, IComponentElement element) where T : class,IComponentElement, new()
	{
		IComponentElement componentElement;
		m_componentElementsList.TryGetValue(name, out componentElement);
		if(componentElement == null)
		{
			m_componentElementsList.Add(name, element);
		}
		return componentElement as T;
	}
	
	/// <summary>
	/// Moves the shared emitter to the position before emitting, so every burst comes from the one
	/// emitter.
	/// </summary>
	public void EmitLoot(Vector3 pos)
	{
		m_LootParticleEmitter.transform.position = pos;
		m_LootParticleEmitter.Emit();
	}
		
	
	/// <summary>
	/// Returns null when the name is unknown or the registered element is not a T, because of the
	/// as cast.
	/// </summary>
	public T GetComponentElement<T>(string name) where T : class,IComponentElement, new()
	{
		IComponentElement componentElement;
		m_componentElementsList.TryGetValue(name, out componentElement);
		if(componentElement != null)
		{
			return componentElement as T;
		}
		return null;
	}


	   #region Loading Chain

	/// <summary>
	/// Coroutine form of the loading chain. Each menu scene whose element is not yet registered is
	/// loaded additively and awaited in turn; after the last one the preloading flag is set and
	/// Update begins.
	/// </summary>
	internal IEnumerator AsyncLoadingWorldScenes()
	{
		
		if(GetComponentElement<StageDetails>("StageDetails") == null)
		yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_Stage" );
		
		
		if(GetComponentElement<HeroDetails>("HeroDetails") == null)
		yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_Hero_Details");
		
		if(GetComponentElement<ShopControl>("ShopControl") == null)
		yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_ShopControl");
		
		if(GetComponentElement<ItemShopLogic>("ItemShopLogic") == null)
		yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_Shop");
		
		if(InfrastructureComponentContainer.Get<BoostBoard>() == null)
		yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_Boost");
		
		if(GetComponentElement<Alchemy>("Alchemy") == null)
		yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_Alchemy");
		
		if(GetComponentElement<MenuHero>("MenuHero") == null)
		yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_Hero");
		
		if(GetComponentElement<IngameMapMenu>("IngameMapMenu") == null)
		yield return WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_MapMenu");

		m_PreloadingChainWorldMapDone = true;

	}


 	/// <summary>
 	/// Frame-by-frame form of the loading chain, driven by ProcessLoadingChain. Each call starts at
 	/// most one additive menu load, for the first element still missing, and returns true. A scene
 	/// counts as loaded only once a later call finds its element.
 	/// </summary>
 	internal bool IsPreloadingChainWorldMap()
	{
		
		// Set on every call so that background loading stays at low priority while the chain runs.
		Application.backgroundLoadingPriority = ThreadPriority.Low; 

		#region Popup_StageDetails
		if (GetComponentElement<StageDetails>("StageDetails") == null)
		{
			WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_Stage");
			return true;
		}
		#endregion
		
		#region Popup_Hero_Details
		
		if(GetComponentElement<HeroDetails>("HeroDetails") == null)
		{
			WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_Hero_Details");
			return true;
		}
		#endregion
		#region ShopScrenes
		if(GetComponentElement<ShopControl>("ShopControl") == null)
		{
			WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_ShopControl");
			return true;
		}
		
		if(GetComponentElement<ItemShopLogic>("ItemShopLogic") == null)
		{
			WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_Shop");
			return true;
		}
		
		if(InfrastructureComponentContainer.Get<BoostBoard>() == null)
		{
			WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_Boost");
			return true;
		}
		#endregion
		
		#region Popup_Menu_Alchemy
		
		if(GetComponentElement<Alchemy>("Alchemy") == null)
		{
			WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_Alchemy");
			return true;
		}
		#endregion
		
		#region Character
		if(GetComponentElement<MenuHero>("MenuHero") == null)
		{
			WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_Hero");
			return true;
		}
		#endregion
		#region Ingame Map Menu
        if (GetComponentElement<IngameMapMenu>("IngameMapMenu") == null)
		{
			WordWizardsApplication.LoadLevelAdditiveAsync(this, "Menu_MapMenu");
			return true;
		}
		#endregion	

		// These three popups are requested only after every menu element above is present. They
		// are loaded without waiting and do not hold up the false result.
		if (InfrastructureComponentContainer.Get<BoostErrorPopUpScript>() == null)
		{

			Application.LoadLevelAdditive("Popup_Boostboard_Error");

		}
		
		if (InfrastructureComponentContainer.Get<BoostUpPopUpScript>() == null)
		{

			Application.LoadLevelAdditive("Popup_BoostUp");

		}

		if (InfrastructureComponentContainer.Get<PopUpLevelUpMultiEntrys>() == null)
		{

			Application.LoadLevelAdditive("Popup_Levelup_Final");

		}


		// False tells ProcessLoadingChain that nothing is left to start.
		return false;		
	}


	#endregion   
	
	
	
	
	/*switch between worldmaps*/
	internal bool SwitchMapState(WorldMapState newWorldMapState)
	{

		// Exit step for the state being left. Leaving the map collects all loot, and leaving
		// Alchemy may open a character dialogue when the tutorial manager's check returns true.
		switch(m_worldMapState)
		{
			
			case WorldMapState.Unknown:
				break;
			
			case WorldMapState.WorldMap:
				DestroyAllLoot();
				break;
			
			case WorldMapState.ShopItems:
				break;
			
			case WorldMapState.ShopBoosts:
				break;
				
			case WorldMapState.HeroDetail:
				break;
				
			case WorldMapState.BoostBoard:
				break;

			case WorldMapState.Alchemy:
				HumanCharacter player = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile);
				if (InfrastructureComponentContainer.Get<TutorialManager>().CheckToSetTutorialStepDone(player, TutorialStep.querfeldein_stibitz_speech_begin, true))
				{
					InfrastructureComponentContainer.Get<CharacterDialogueMgr>().ShowCharacterDialogue(10001);
				}
				break;

			case WorldMapState.Stage:
				break;
			
			case WorldMapState.IngameMapMenu:
				break;
			
			case WorldMapState.OffFocus:
				break;
			
			default :
				break;
			
		}
		
		
		
		
		// Entry step for the new state. Each case shows its own panels and hides the world map
		// menu, except the WorldMap case, which reactivates it.
		switch(newWorldMapState)
		{
			
			case WorldMapState.WorldMap:
			
				
				// The swipe start value is fixed to 3 on every entry to the map.
				swipeControlXY.startValue.y=3;
				
				// Runs before the menus are reactivated, so a welcome dialogue can switch the
				// dialogue state on first.
				CheckForWelcomeDialogueAndTutorialSteps();

				GetComponentElement<WorldMapMenu>("WorldMapMenu").m_ButtonStateMgr.ChangeState("MapMenuButtonsStaes","Active");
				m_menuStateMgr.ChangeState("WorldMapMenuStates","Active");
				
				
				break;
			
			case WorldMapState.ShopItems:
				
				
				GetComponentElement<ItemShopLogic>("ItemShopLogic").UpdateItemShopList();
				GetComponentElement<ItemShopLogic>("ItemShopLogic").UpdateBoostShopList();
				// Both shop states enable the boost button and disable the item button. ShopBoosts
				// differs only by also calling BoostBoardSelected with an empty name.
				GetComponentElement<ShopControl>("ShopControl").m_BoostButtonStateManager.ChangeState("DisabledState","Enabled");
				GetComponentElement<ShopControl>("ShopControl").m_ItemButtonStateManager.ChangeState("DisabledState","Disabled");
				GetComponentElement<ItemShopLogic>("ItemShopLogic").m_StateMgr.ChangeState("MenuShopStates","Active");
				GetComponentElement<WorldMapMenu>("WorldMapMenu").m_ButtonStateMgr.ChangeState("MapMenuButtonsStaes","Inactive");
				GetComponentElement<ShopControl>("ShopControl").m_StateMgr.ChangeState("MenuShopControlStates","Active");
				m_menuStateMgr.ChangeState("WorldMapMenuStates","Inactive");
				
				break;
			
			case WorldMapState.ShopBoosts:


				GetComponentElement<ItemShopLogic>("ItemShopLogic").UpdateItemShopList();
				GetComponentElement<ItemShopLogic>("ItemShopLogic").UpdateBoostShopList();
				GetComponentElement<ShopControl>("ShopControl").m_BoostButtonStateManager.ChangeState("DisabledState","Enabled");
				GetComponentElement<ShopControl>("ShopControl").m_ItemButtonStateManager.ChangeState("DisabledState","Disabled");
				GetComponentElement<ShopControl>("ShopControl").BoostBoardSelected(string.Empty);
				GetComponentElement<ItemShopLogic>("ItemShopLogic").m_StateMgr.ChangeState("MenuShopStates","Active");
				GetComponentElement<WorldMapMenu>("WorldMapMenu").m_ButtonStateMgr.ChangeState("MapMenuButtonsStaes","Inactive");
				GetComponentElement<ShopControl>("ShopControl").m_StateMgr.ChangeState("MenuShopControlStates","Active");
				m_menuStateMgr.ChangeState("WorldMapMenuStates","Inactive");
				
				break;
			
			case WorldMapState.HeroDetail:
				
			
				// The item shop is closed first if it is active, so that it is not left open under
				// hero details.
				if(GetComponentElement<ItemShopLogic>("ItemShopLogic").m_StateMgr.IsCurrentStateActive("MenuShopStates","Active"))
				{
					GetComponentElement<ItemShopLogic>("ItemShopLogic").m_StateMgr.ChangeState("MenuShopStates","Inactive");	
				}
				GetComponentElement<HeroDetails>("HeroDetails").Enter();
				GetComponentElement<HeroDetails>("HeroDetails").m_StateMgr.ChangeState("HeroDetailsStates","Active");
				GetComponentElement<MenuHero>("MenuHero").m_StateMgr.ChangeState("MenuHeroStates","Active");
				GetComponentElement<WorldMapMenu>("WorldMapMenu").m_ButtonStateMgr.ChangeState("MapMenuButtonsStaes","Inactive");
				m_menuStateMgr.ChangeState("WorldMapMenuStates","Inactive");

				
				break;
			
			case WorldMapState.BoostBoard:
				
				// The boost board is fetched from the infrastructure container, not from the
				// element registry.
				InfrastructureComponentContainer.Get<BoostBoard>().InitBoostBoard();
				m_menuStateMgr.ChangeState("WorldMapMenuStates","Inactive");

				// The two purple upgrade steps are checked only when the purple basic spell step
				// is confirmed done.
				if (InfrastructureComponentContainer.Get<TutorialManager>().CheckToSetTutorialStepDone(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile), TutorialStep.select_purple_basic_spell))
				{
					InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile), TutorialStep.select_purple_upgrade);
					InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile), TutorialStep.select_purple_upgrade_2);
				}
				
				break;
			
			case WorldMapState.Alchemy:
				HumanCharacter player = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile);
				if (InfrastructureComponentContainer.Get<TutorialManager>().CheckToSetTutorialStepDone(player, TutorialStep.fireworks_look_at_book))
				{
					InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile), TutorialStep.fireworks_take_book_to_stibitz);
				}
				break;
			
			case WorldMapState.Stage:
				m_menuStateMgr.ChangeState("WorldMapMenuStates","Inactive");
				// Entering a stage marks the first loot stage step done, with false as the third
				// argument, and then checks the mixing description step.
				InfrastructureComponentContainer.Get<TutorialManager>().CheckToSetTutorialStepDone(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile), TutorialStep.first_loot_stage, false);
				InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile), TutorialStep.mixing_full_screen_desc);
				
				break;
			
			case WorldMapState.IngameMapMenu:
				
				// Only Enter is called here; the world map menu states are left unchanged.
				IngameMapMenu ingameMapMenu = GetComponentElement<IngameMapMenu>("IngameMapMenu");
				ingameMapMenu.Enter();
				
				break;
			
			case WorldMapState.OffFocus:
				
				// Hides the world map menu and its buttons without opening any other panel.
				GetComponentElement<WorldMapMenu>("WorldMapMenu").m_ButtonStateMgr.ChangeState("MapMenuButtonsStaes","Inactive");
				m_menuStateMgr.ChangeState("WorldMapMenuStates","Inactive");
				break;
			
			default :
				break;
		}
		// Written last, so the exit and entry steps above still see the previous state. The method
		// returns true for every state.
		m_worldMapState = newWorldMapState;
		return true;
	}


    /// <summary>
    /// Picks one welcome or tutorial action on entering the map. The branches are checked in order
    /// and only the first match runs. Each test uses the existence of player statistics as flags.
    /// </summary>
    private void CheckForWelcomeDialogueAndTutorialSteps()
    {
        HumanCharacter mainPlayer = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile);
        Tracker mainPlayerMTracker = mainPlayer.m_StatisticsTracker;


        // Show Welcome dialogues when
        if (!mainPlayerMTracker.GetStatistic("dialogue_" + WELCOME_DIALOGUE_ID_START + "_started", out m_trackerValue))
        {
            // A player with no "started" statistic for the first welcome dialogue gets the welcome
            // sequence, and the dialogue state switches on.
            InfrastructureComponentContainer.Get<CharacterDialogueMgr>().ShowCharacterDialogue(WELCOME_DIALOGUE_ID_START);
            m_StateMgr.ChangeState("DialogueState", "On");
        }
        else if (!InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(mainPlayer, TutorialStep.first_loot_stage))
        {
            // First loot tutorial started but not ended: the fixed first-stage loot is spawned
            // again around the first stage button so it can be collected.
            if (mainPlayerMTracker.GetStatistic("tutorial_first_loottutorial_started", out m_trackerValue) && !mainPlayerMTracker.GetStatistic("tutorial_first_loottutorial_end", out m_trackerValue))
            {
                mainPlayerMTracker.Track("collect_first_loot", 1);

                InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(mainPlayer, TutorialStep.loottutorial_one_coins);

                List<Loot> lootList = new List<Loot>();


                // Clears the list and fills it with three fixed items, one unit each.
                GenerateFirstStageLoot(lootList);

                // Zone 0, level 0 is the first stage button; its LootPositionScript, if any,
                // limits the spread angles.
                Vector3 basePos = GetButtonPosition(0, 0).transform.position;
                LootPositionScript lootPositionScript = GetButtonPosition(0, 0).gameObject.GetComponent(typeof(LootPositionScript)) as LootPositionScript;


                foreach (Loot itr in lootList)
				{
                    SoundManager.Instance.PlaySound(Resources.Load("SFX/sfx_loot_appears") as AudioClip);
					
					if(itr.ID >= 0)
					{
                        LootItemData itemData = DIContainer.GetItemRepositoryService().GetItem<LootItemData>(itr.ID.ToString());
						
						// Each unit becomes its own visual with a count of 1, so an item with
						// Count 3 shows three pickups.
						for(int j = 0; j < itr.Count; ++j)
						{

                            // One visual is created per unit, and each carries one.
                            CreateWorldMapVisualLoot(itemData, 1, '\0', itemData.GetItemTexture(itemData.ID), basePos, lootPositionScript);
							
						}//end for j
						
					}//end if
				
				}// foreach itr's in lootList

            }
            else if (mainPlayerMTracker.GetStatistic("tutorial_mixing_started", out m_trackerValue) && !mainPlayerMTracker.GetStatistic("tutorial_alchemy_opened", out m_trackerValue))
            {
                // Mixing tutorial started but the alchemy screen never opened: the lab
                // instructions step is shown.
                InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(mainPlayer, TutorialStep.lab_seek_instructions);
            }
            else if (mainPlayer.m_StatisticsTracker.GetStatistic("tutorial_second_loottutorial_started", out m_trackerValue) && !mainPlayer.m_StatisticsTracker.GetStatistic("tutorial_lootchest_opened", out m_trackerValue))
            {
                // Second loot tutorial started but the chest not yet opened: the treasure
                // description step is shown.
                InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(mainPlayer, TutorialStep.second_loot_stage_treasure_desc);
            }
            else if (mainPlayer.m_StatisticsTracker.GetStatistic("tutorial_second_loottutorial_started", out m_trackerValue) && !mainPlayer.m_StatisticsTracker.GetStatistic("tutorial_collected_loot_two", out m_trackerValue))
            {

                // Second tutorial started but its loot not collected: all three statistics are
                // tracked at once, chest 1 is looted at m_firstChest, everything in the loot
                // container is collected straight away, and the player is saved.
                InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(mainPlayer, TutorialStep.loottutorial_two_coins_pressed);

                mainPlayer.m_StatisticsTracker.Track("tutorial_second_loottutorial_started", 1, true);
                mainPlayer.m_StatisticsTracker.Track("tutorial_second_loottutorial_end", 1, true);
                mainPlayer.m_StatisticsTracker.Track("tutorial_collected_loot_two", 1, true);

                TreasureData treasureData = DIContainer.GetTreasureRepositoryService().GetItem(1);

                treasureData.LootChest(m_firstChest);

                DestroyAllLoot();

                mainPlayer.SaveCurrentSelectedCharacter();
            }
            else if (mainPlayer.m_StatisticsTracker.GetStatistic("tutorial_second_loottutorial_started", out m_trackerValue) && mainPlayer.m_StatisticsTracker.GetStatistic("tutorial_collected_loot_two", out m_trackerValue) && !mainPlayer.m_StatisticsTracker.GetStatistic("tutorial_second_loottutorial_end", out m_trackerValue))
            {
                // Loot collected but the tutorial not marked ended: only the end statistic is
                // tracked and saved.
                InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(mainPlayer, TutorialStep.loottutorial_two_coins_pressed);

                mainPlayer.m_StatisticsTracker.Track("tutorial_second_loottutorial_end", 1, true);

                mainPlayer.SaveCurrentSelectedCharacter();

            }
            else if (mainPlayer.m_StatisticsTracker.GetStatistic("tutorial_go_to_boostboard", out m_trackerValue) && !mainPlayer.m_StatisticsTracker.GetStatistic("tutorial_boostboard_opened", out m_trackerValue))
            {
                // Sent to the boost board but never opened it: the same coins-pressed step is
                // checked again.
                InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(mainPlayer, TutorialStep.loottutorial_two_coins_pressed);
            }
        }
    }


    /// <summary>
    /// Opens the ingame map menu.
    /// </summary>
    void OpenIngameMapMenu()
    {		
		SwitchMapState(WorldMapState.IngameMapMenu);
    }

	
	void SetSpellsForPlayer(List<int> spellList)
	{
		// The skill pool is emptied first, so the list replaces the player's spells instead of
		// adding to them.
		DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).SkillPool.Clear();

		foreach (int itr in spellList)
        {
            DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).AddSpell(itr);
        }
	}


    #region Loot Methods

    /// <summary>
    /// Draws cheat buttons when cheats are on and turns every mouse-up into a loot collection
    /// around the pointer.
    /// </summary>
    public void OnGUI()
    {
        if (RootStart.Instance != null && RootStart.Instance.m_CheatsEnabled && m_worldMapState == WorldMapState.WorldMap)
        {
            if (GUI.Button(new Rect(10, 400, 100, 50), "Loot"))
            {
                // Only sets the flag. GenerateLoot runs it at the next LoadingCompleted, or
                // through the delayed path, which needs m_delayedLoot.
                LootGenerator.m_GenerateLevelReward = true;
            }

            if (GUI.Button(new Rect(10, 460, 100, 50), "Unlock Stages"))
            {
                // The cheat flag is set before the stage buttons are set up again, so that setup
                // can see it.
                RootStart.Instance.UnlockStageCheat = true;
                m_firstStageButton.SetStageAfterMainMenu();
            }

            if (GUI.Button(new Rect(10, 540, 100, 50), "Enemy Spells"))
            {

                // Replaces the player's skill pool with this fixed list of ids.
                List<int> spellList = new List<int>()
                {
                    1000,
                    1001,
                    1002,
                    1003,
                    1004,
                    1005,
                    1006,
                    1007,
                    1008,
                    1009,
                    1010,
                    1011,
                    1012,
                    1013,
                    1014,
                    1015,
                    1016,
                    1017,
                    1018,
                    1019,
                    1021,
                    1022,
                    1023,
                    1024,
                    1025
                };

                SetSpellsForPlayer(spellList);

            }


            if (GUI.Button(new Rect(10, 600, 100, 50), "Player Spells"))
            {

                List<int> spellList = new List<int>()
                {
                    1000,
                    100,
                    101,
                    102,
                    103,
                    104,
                    105
                };


                SetSpellsForPlayer(spellList);
            }

            if (GUI.Button(new Rect(200, 10, 100, 50), "Difficulty1"))
            {
                // Queued reward codes; Update shows them in the level-up popup once it is closed
                // and then clears the queue.
                InfrastructureComponentContainer.Get<PopUpLevelUpMultiEntrys>().LevelUpRewards.Add("h1");
                InfrastructureComponentContainer.Get<PopUpLevelUpMultiEntrys>().LevelUpRewards.Add("e1");
                InfrastructureComponentContainer.Get<PopUpLevelUpMultiEntrys>().LevelUpRewards.Add("d1"); ;
            }

            if (GUI.Button(new Rect(200, 70, 100, 50), "Difficulty2"))
            {
                InfrastructureComponentContainer.Get<PopUpLevelUpMultiEntrys>().LevelUpRewards.Add("h1");
                InfrastructureComponentContainer.Get<PopUpLevelUpMultiEntrys>().LevelUpRewards.Add("e1");
                InfrastructureComponentContainer.Get<PopUpLevelUpMultiEntrys>().LevelUpRewards.Add("d2"); ;
            }

            if (GUI.Button(new Rect(300, 10, 100, 50), "Loot Chest 1"))
            {

                // Looks the chest up by scene name. Chest 1's treasure data is looted at its
                // transform.
                GameObject chest = GameObject.Find("Prefab_TreasureChest_01");
                TreasureData treasureData = DIContainer.GetTreasureRepositoryService().GetItem(1);

                treasureData.LootChest(chest.transform);

            }

            if (GUI.Button(new Rect(300, 70, 100, 50), "Collect Loot"))
            {
                DestroyAllLoot();

            }
        }

        // Shop cheats apply only while one of the two shop states is active.
        if (RootStart.Instance != null && RootStart.Instance.m_CheatsEnabled && RootStart.Instance.m_CheatsEnabled)
        {
            if (m_worldMapState == WorldMapState.ShopItems || m_worldMapState == WorldMapState.ShopBoosts)
            {
                if (GUI.Button(new Rect(10, 480, 100, 50), "Give me money!"))
                {
                    // The gold is set to 5000, then both shop lists are rebuilt so they reflect
                    // the new amount.
                    DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).SetCurrentGoldWithoutAnimation(5000);
                    GetComponentElement<ItemShopLogic>("ItemShopLogic").UpdateItemShopList();
                    GetComponentElement<ItemShopLogic>("ItemShopLogic").UpdateBoostShopList();
                }
            }
        }

        Event e = Event.current;
        // Input.mousePosition is used rather than the event's position because it is in screen
        // pixels with a bottom-left origin, which ScreenToWorldPoint expects.
        if (e.type == EventType.MouseUp)
        {
            CollectLootInRange(Input.mousePosition, 100);
        }
    }

    /// <summary>
    /// Calls ItemArrived on the CollectLootItem under each child of the loot container.
    /// </summary>
    internal void DestroyAllLoot()
    {
        // Collect all loot
        foreach (Transform itr in m_lootContainer)
        {
            CollectLootItem lootItem = itr.GetComponentInChildren<CollectLootItem>();
            lootItem.ItemArrived();
        }
    }

    /// <summary>
    /// Collects all loot objects in a radius around position
    /// </summary>
    /// <param name="position"></param>
    /// <param name="range"></param>
    public void CollectLootInRange(Vector3 position, float range)
    {
        // Range is in world units. The screen point is projected at each item's own depth and its
        // z is forced to match, so only the x/y distance counts. OnGUI passes 100.
        foreach (Transform itr in m_lootContainer)
        {
            CollectLootItem lootItem = itr.GetComponentInChildren<CollectLootItem>();
            Vector3 touchPos = Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, lootItem.transform.position.z));
            touchPos.z = lootItem.transform.position.z;
            if (Vector3.Distance(touchPos, lootItem.transform.position) <= range)
            {
                lootItem.CollectLoot(string.Empty);
            }
        }
    }

    #endregion

    /// <summary>
    /// Zones 0 to 4 map to the Zone1 to Zone5 stage arrays of the StageUnlockScript on this object,
    /// and the level is an index into that array. Any other zone logs a warning.
    /// </summary>
    private GameObject GetButtonPosition(int zone, int level)
    {
        StageUnlockScript sus = gameObject.GetComponent<StageUnlockScript>();
        StateManager[] stages = null;
        switch (zone)
        {
            case 0:
                stages = sus.Zone1Stages;
                break;
            case 1:
                stages = sus.Zone2Stages;
                break;
            case 2:
                stages = sus.Zone3Stages;
                break;
            case 3:
                stages = sus.Zone4Stages;
                break;
            case 4:
                stages = sus.Zone5Stages;
                break;
            default:
                Debug.LogWarning("unhandled case " + zone);
                break;
        }
        return stages[level].gameObject;
    }


    #region Chests

    /// <summary>
    /// Loots the clicked chest. The chest id is the third underscore-separated part of the object
    /// name, so "Prefab_TreasureChest_01" splits into Prefab, TreasureChest and 01 and gives chest
    /// 1.
    /// </summary>
    public void LootTreasureMap(UnityEngine.Object o)
    {
        EventManager eventManager = (o as GameObject).GetComponent<EventManager>();
        if (eventManager != null)
        {
            // The lootable event is stopped and the sound plays before the looted check, so both
            // happen even for a chest already looted.
            eventManager.GetEventByName("ChestLootable").StopEvent();
        }

        AudioClip loot = Resources.Load("SFX/sfx_open_chest") as AudioClip; ;
        SoundManager.Instance.PlaySound(loot);

        Debug.Log(o.name);
        string[] splitted = o.name.Split('_');
        Debug.Log(splitted[2]);

        // int.Parse throws when that part is missing from the name or is not a number.
        int chestID = int.Parse(splitted[2]);
        HumanCharacter player = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile);
        if (player.IsTreasureChestLooted(chestID))
        {
            return;
        }

        TreasureData treasureData = DIContainer.GetTreasureRepositoryService().GetItem(chestID);
        treasureData.LootChest(((GameObject)o).transform);

        if (InfrastructureComponentContainer.Get<TutorialManager>().CheckToSetTutorialStepDone(player, TutorialStep.second_loot_stage_treasure_desc))
        {
            InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(player, TutorialStep.loottutorial_chest_pressed);
        }

        // The chest-opened statistic is tracked only during the second loot tutorial, and it moves
        // CheckForWelcomeDialogueAndTutorialSteps past its chest branch.
        if (player.m_StatisticsTracker.GetStatistic("tutorial_second_loottutorial_started", out m_trackerValue))
        {
            player.m_StatisticsTracker.Track("tutorial_lootchest_opened", 1, true);
            player.SaveCurrentSelectedCharacter();
        }
    }

    #endregion

    /// <summary>
    /// Call repeatedly; it returns true while a menu scene is still being started. On the first
    /// false call it sets both done flags, and Update then runs in full.
    /// </summary>
    internal bool ProcessLoadingChain()
    {
        if (IsPreloadingChainWorldMap())
        {
            return true;
        }

        m_AllLoaded = true;
        m_PreloadingChainWorldMapDone = true;
        return false;
    }
	
	// Update is called once per frame
    void Update()
    {
		// Nothing below runs until loading has finished.
		if(!m_PreloadingChainWorldMapDone)
		{
			return;
		}

        if (InfrastructureComponentContainer.Get<PopUpLevelUpMultiEntrys>() != null)
        {
            // Rewards queued in LevelUpRewards are shown in one popup only while it is closed. The
            // list is cleared after ShowPopup, so later additions wait for the next closed frame.
            if (InfrastructureComponentContainer.Get<PopUpLevelUpMultiEntrys>().LevelUpRewards.Count > 0)
            {
                if (!InfrastructureComponentContainer.Get<PopUpLevelUpMultiEntrys>().IsOpen)
                {

                    string title = LocaHelper.Tr("desc_level_up_reward_titel", "Level Up");

                    InfrastructureComponentContainer.Get<PopUpLevelUpMultiEntrys>().ShowPopup(title, InfrastructureComponentContainer.Get<PopUpLevelUpMultiEntrys>().LevelUpRewards);
                    InfrastructureComponentContainer.Get<PopUpLevelUpMultiEntrys>().LevelUpRewards.Clear();

                }

            }

        }

        // Check if loot should be generated
        if (RootStart.Instance.IsAnyPopUpOpen() == false && m_delayedLoot)
        {
            // Runs the loot deferred by LoadingCompleted. GenerateLoot clears m_delayedLoot, so
            // this happens once.
            GenerateLoot();
        }

        // Runs every frame, after the popup and loot handling.
        HandleMapScrolling();
        

    }
	
	/// <summary>
	/// Turns swipe input on or off, then places every scrolling layer from the swipe's smoothed
	/// value, then updates the floor label.
	/// </summary>
	private void HandleMapScrolling()
    {

        // Input is shut off by a zero-size active area whenever the map is not in the WorldMap
        // state or a tutorial, dialogue or popup is up.
        if (m_worldMapState != WorldMapState.WorldMap || TutorialManager.IsTutorialActive || CharacterDialogueMgr.IsDialogueActive || RootStart.Instance.IsAnyPopUpOpen())
        {
            swipeControlXY.SetActiveArea(r_Zero);
        }
        else
        {
            swipeControlXY.SetActiveArea(new Rect(0, 0, Screen.width, Screen.height));
        }
	
		//Map Scrolling Speed Zoom in/out
        #region Map Scrollings
        m_lootContainer.position = new Vector3 (0, minYPos - swipeControlXY.smoothValue.y * m_swipeSmoothFactor*m_yDist/4f, m_lootContainer.position.z); 
		
        // Layer i sits at minYPos + i * q - s * q, where q is a quarter of m_yDist times the
        // factor and s is smoothValue.y. Example: with minYPos 0, m_yDist 150, factor 1 and s 2,
        // layer 0 is at -75 and layer 3 at 37.5. The loot container uses the layer-0 formula.
        for (int i = 0; i < obj.Length; i++)
        {
			
			obj[i].position = new Vector3 (0, minYPos + (i) * ((m_yDist/4f )*m_swipeSmoothFactor) - swipeControlXY.smoothValue.y * m_swipeSmoothFactor*m_yDist/4f, obj[i].position.z);
			
        }
		
        // The horizon is at horizontYPos when smoothValue.y times the factor reaches 1. Example:
        // with m_yDist 150, speed 0.5 and a scaled value of 0, it is 75 above horizontYPos.
        horizont.position = new Vector3 (0, ((m_yDist*m_swipeSmoothFactor)-swipeControlXY.smoothValue.y * m_swipeSmoothFactor*m_yDist)*horizontScrollSpeed +horizontYPos, horizont.position.z);


       
        foreach(ParallaxLayer parallaxLayer in parallaxLayers)
        {
            foreach(Transform child in parallaxLayer.LayerObjects)
            {

                // Children are placed at x 0 and keep their own z. Every child of a layer gets the
                // same y.
                child.position = new Vector3(0, (m_yDist / 4f * m_swipeSmoothFactor - swipeControlXY.smoothValue.y * m_swipeSmoothFactor * m_yDist / 4f) * parallaxLayer.m_ParallaxSpeed + parallaxLayer.m_PosY, child.position.z);

                if(parallaxLayer.m_TextureScrollSpeed > 0)
                {
                    
                    // The x offset decreases by speed times frame time, and y is reset to 0 each
                    // frame.
                    Vector2 currentTexOffset = child.renderer.material.GetTextureOffset("_MainTex");
                    currentTexOffset.x -= Time.deltaTime * parallaxLayer.m_TextureScrollSpeed;

                     child.renderer.material.SetTextureOffset("_MainTex", new Vector2(currentTexOffset.x, 0));

                }

            }
        }
		
		#endregion
		
		
		
        // The floor is the swipe value plus one, rounded. Example: 2.4 gives 3, and 1.5 gives 2,
        // because Math.Round rounds a halfway value to the even number.
        double curFloor = Math.Round(swipeControlXY.currentValue.y + 1);
        if(m_CurrentFloorId != curFloor)
        {
            m_CurrentFloorId = curFloor;
            m_CurrentFloor.Text = m_CurrentFloorId.ToString();
        }
    }
	
	
	/// <summary>
	/// Turns the pending stage reward into visuals around the played stage's button. It runs only
	/// while LootGenerator.m_GenerateLevelReward is set, and it always clears m_delayedLoot.
	/// </summary>
	private void GenerateLoot()
	{
		// Check if generate loot is enabled
		if (LootGenerator.m_GenerateLevelReward == true)
		{
			
			// Fallback if no level data is set, used for debugging only
			if(RootStart.Instance.CurrentLevelData == null)
			{
				
				// The resource text has its carriage returns stripped and is split into lines for
				// LevelData, and difficulty is set to EASY.
				TextAsset txtAssetDebug = Resources.Load("StageConfig/Live/Level1-1") as TextAsset;
				string txtDebug = txtAssetDebug.text.Replace("\r", string.Empty);
				
				string[] linesDebug = txtDebug.Split('\n');
				
				RootStart.Instance.CurrentLevelData = new LevelData(linesDebug);
				RootStart.Instance.m_CurrentLevelDifficulty = DifficultLevel.EASY;
			}
			
			// Get AI settings for current level difficulty to get reward data
			AISettings ai = null;
			
			// Coin and ingredient amounts come from the AI settings of the current difficulty.
			if (RootStart.Instance.m_CurrentLevelDifficulty == DifficultLevel.EASY) 
			{
				ai = RootStart.Instance.CurrentLevelData.EasyAI;
			} 
			else if (RootStart.Instance.m_CurrentLevelDifficulty == DifficultLevel.MEDIUM) 
			{
				ai = RootStart.Instance.CurrentLevelData.MediumAI;
			}
			else if (RootStart.Instance.m_CurrentLevelDifficulty == DifficultLevel.HARD)
			{
				ai = RootStart.Instance.CurrentLevelData.HardAI;
			}
			
			// Generate loot
			List<Loot> lootList = LootGenerator.GenerateLoot(ai.m_iCoins, ai.m_iIngredientsMin, ai.m_iIngredientsMax, 0, 0);


			// The first loot ever generated for a profile is replaced by the fixed first-stage
			// list, and "first_loot" is tracked so this happens once.
			ulong unimportantValue;
			if (!DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_StatisticsTracker.GetStatistic("first_loot", out unimportantValue))
			{
				DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_StatisticsTracker.Track("first_loot", 1, true);
				GenerateFirstStageLoot(lootList);
			}

            int lootNumber = 0;

			
            // Valid loot items generated
            {

                // Every visual in this batch starts at the button of the zone and level just
                // played.
                Vector3 basePos = GetButtonPosition(RootStart.Instance.CurrentLevelData.ZoneNumber, RootStart.Instance.CurrentLevelData.LevelNumber).transform.position;
                LootPositionScript lootPositionScript = GetButtonPosition(RootStart.Instance.CurrentLevelData.ZoneNumber, RootStart.Instance.CurrentLevelData.LevelNumber).GetComponent(typeof(LootPositionScript)) as LootPositionScript;


                foreach (Loot itr in lootList)
                {
                    lootNumber++;
                    // The appear sound plays once per loot entry, not once per unit or coin stack.
                    SoundManager.Instance.PlaySound(Resources.Load("SFX/sfx_loot_appears") as AudioClip);

                    // Ids of 0 and above are items, one visual per unit. Negative ids are gold,
                    // with Count holding the amount.
                    if (itr.ID >= 0)
                    {
                        LootItemData itemData = DIContainer.GetItemRepositoryService().GetItem<LootItemData>(itr.ID.ToString());

                        for (int j = 0; j < itr.Count; ++j)
                        {

                            CreateWorldMapVisualLoot(itemData, 1, '\0', itemData.GetItemTexture(itemData.ID), basePos, lootPositionScript);

                        }//end for j

                    }//end if
                    else
                    {
                        int curVal = itr.Count;
                        int valSmall = BalancingMgr.Instance.GetValue("gold_per_loot_stack_small");
                        int valMedium = BalancingMgr.Instance.GetValue("gold_per_loot_stack_medium");
                        int valBig = BalancingMgr.Instance.GetValue("gold_per_loot_stack_large");

						// The stack thresholds of 300 and 90 are fixed in code, while the value of
						// each stack comes from balancing.
						int selCoinValue = valSmall;
			            string iconName = string.Empty;

                        // Splits the gold amount into visual coin stacks, picking large, medium or
                        // small by the remaining amount. Example with stack values 100, 30, 10:
                        // 350 gives L(100) leaving 250, then M(30) down to 70, then S(10) seven
                        // times. The last stack carries only what is left.
                        do
                        {
                            if (curVal >= 300)
                            {
								selCoinValue = valBig;
								iconName = "WM_Loot_Gold_L";
                                
                            }
                            else if (curVal >= 90)
                            {
								selCoinValue = valMedium;
								iconName = "WM_Loot_Gold_M";
                            }
                            else
                            {
								selCoinValue = valSmall;
								iconName = "WM_Loot_Gold_S";
                               
                            }
                            // A zero stack value would never reduce curVal, so generation of this
                            // entry stops with an error.
                            if (selCoinValue == 0)
                            {
                                Debug.LogError("Current VAlue in Loot Gold generation is 0 - break to prevent endless loop");
                                break;
                            }

                            // Example with stack values 100, 30 and 10: an amount of 95 gives a
                            // medium stack of 30, then six small stacks of 10, then a final stack
                            // of 5, eight visuals in all.
                            int stackValue = Mathf.Min(selCoinValue, curVal);
                            curVal -= stackValue;

							// Coin stacks use the item with id "-1" and carry their gold in
							// lootCount.
							CreateWorldMapVisualLoot( DIContainer.GetItemRepositoryService().GetItem<LootItemData>("-1"), stackValue, '\0', iconName, basePos, lootPositionScript);

                        } while (curVal > 0);
                    }

                    
                }

                // Cleared after the batch, so the reward is spawned once.
                LootGenerator.m_GenerateLevelReward = false;

				HumanCharacter humanPlayer = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile);

				// Zone 0, level 0 starts the first loot tutorial and saves the player. Zone 0,
				// level 1 starts the second one, without saving here.
				if(RootStart.Instance.CurrentLevelData.LevelNumber == 0 && RootStart.Instance.CurrentLevelData.ZoneNumber == 0)
				{
					humanPlayer.m_StatisticsTracker.Track("tutorial_first_loottutorial_started", 1, true);
					humanPlayer.SaveCurrentSelectedCharacter();

					InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(humanPlayer, TutorialStep.loottutorial_one_coins);
				}
                else if (RootStart.Instance.CurrentLevelData.LevelNumber == 1 && RootStart.Instance.CurrentLevelData.ZoneNumber == 0)
                {

                    InfrastructureComponentContainer.Get<TutorialManager>().CheckForTutorialStep(humanPlayer, TutorialStep.second_loot_stage_treasure_desc);
                    humanPlayer.m_StatisticsTracker.Track("tutorial_second_loottutorial_started", 1, true);
                }
			}
		}
		
		// Cleared whether or not loot was generated, so a deferred call never repeats.
		m_delayedLoot = false;
	}

    /// <summary>
    /// Overwrites whatever the list held with the three fixed first-stage items.
    /// </summary>
    void GenerateFirstStageLoot(List<Loot> lootList)
    {
        lootList.Clear();
        lootList.Add(new Loot(2016, 1));
        lootList.Add(new Loot(2502, 1));
        lootList.Add(new Loot(2503, 1));
    }

	

	/// <summary>
	/// Spawns one loot visual under the loot container with the given item, count, letter and icon.
	/// The visual is placed at a random scale and angle around targetPos, while the pickup itself
	/// stays upright and at its own size.
	/// </summary>
	public void CreateWorldMapVisualLoot(LootItemData itemData, int lootCount, char magicLetter, string iconName, Vector3 targetPos, LootPositionScript lootPositionScript, float degree = -1)
	{

		GameObject loot = (GameObject)Instantiate(lootPrefab);
        // Parented before positioning, so the scrolling of the container moves the new loot too.
        loot.transform.parent = m_lootContainer;
		
		
		Sprite lootSpriteIcon = loot.GetComponentInChildren<Sprite>();
		lootSpriteIcon.ChangeTextureAtlasTexture(iconName); 
	

		// Placed at the target, offset by -100 on z.
		loot.transform.position = targetPos + new Vector3(0, 0, -100);
		
        EmitLoot(loot.transform.position);
		
		// The pickup and letter are found by fixed child paths inside the prefab.
		Transform lootItem = loot.transform.Find("AnimObject/LootItem");
		Transform magicLetterPrefab = loot.transform.Find("AnimObject/Prefab_MagicLetter");
		// Add loot data
        CollectLootItem collectLootItem = lootItem.GetComponent<CollectLootItem>();
        collectLootItem.ItemData = itemData;
		collectLootItem.MagicLetterCharacter = magicLetter;
        collectLootItem.LootCount = lootCount;
		
        // Random scale: rand.Next(0, 500) gives 0 to 499, so the factor ranges from 0.5 to 0.999.
        float zoomFactor = rand.Next(0, 500) / 1000f + 0.5f;
		// A negative degree means pick one. Despite the name, the value is in radians once
		// converted with Deg2Rad.
		if (degree < 0)
		{
            if (lootPositionScript != null)
            {
                // The angle comes from the stage button's start-to-end range, with the end
                // excluded.
                degree = Mathf.Deg2Rad * rand.Next(lootPositionScript.m_StartAngel, lootPositionScript.m_EndAngle);
            }
            else
            {
                degree = Mathf.Deg2Rad * (rand.Next(0, 360));
            }

		}

		// The parent is rotated and scaled while the pickup gets the opposite rotation and the
		// inverse scale. The pickup keeps its orientation and size, and only its placement around
		// the parent is affected.
		loot.transform.RotateAroundLocal(Vector3.forward, degree);
		lootItem.RotateAroundLocal(Vector3.forward, -degree);
		loot.transform.localScale = new Vector3 (zoomFactor, zoomFactor, 1);
		lootItem.localScale = new Vector3(1f/zoomFactor, 1f/zoomFactor, 1);
		
		if (magicLetterPrefab != null) 
		{
			// The letter is counter-rotated too. Its inverse scale is multiplied by 0.75, so it
			// ends up three quarters of its size.
			magicLetterPrefab.RotateAroundLocal(Vector3.forward, -degree);
			magicLetterPrefab.localScale = new Vector3 (1f/zoomFactor * 0.75f, 1f/zoomFactor * 0.75f, 1);
		}
	}

    public override void OnAwake()
    {
    }

    /// <summary>
    /// Stage unlocks are initialised before the WorldMap entry step runs, and then the cursor
    /// returns from the loading cursor set in Start.
    /// </summary>
    public override void Enter()
    {
        RootStart.Instance.m_StageUnlockScript.Init();

		SwitchMapState(WorldMapState.WorldMap);
        HardwareCursorMgr.SetCursor(HardwareCursorTypes.Arrow);
    }

    public override void Leave()
    {
    }

    /// <summary>
    /// Removes the handlers attached in Start from the static events and empties the element
    /// registry.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        CharacterDialogueMgr.DialogueFinished -= CharacterDialogueMgr_DialogueFinished;
        RootStart.LoadingCompleted -= LoadingCompleted;

        m_componentElementsList.Clear();
    }

}
