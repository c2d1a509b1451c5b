/*
 * Drives the profile-selection menu over three save slots keyed "Profile_0" to "Profile_2" in
 * PlayerPrefs. Enter refreshes each ProfileButton from stored data and moves the menu into view,
 * and Leave pushes it off to x 2000. Choosing a slot either loads the existing profile and heads
 * to the world map, or starts the gender screen for a new one. Deletion is split in two:
 * DeleteProfile remembers the slot and shows a confirmation popup, and DeletionConfirmed or
 * DeletionCanceled consume that remembered slot. While the world map loads, Update polls
 * WorldMapControl until it reports everything loaded, then finishes the state switch.
 */
using System;
using UnityEngine;

public class CharacterSelection : GameComponentMonoBehaviour
{
    [SerializeField]
    private Camera m_sceneCam;
    public ProfileButton[] m_ProfileButtons;
    private bool m_waitForWorldMapLoadFinished;

    public override void OnAwake()
    {

        // Only when RootStart exists is the scene camera disabled and the menu reparented under
        // the shared menu root; otherwise both stay as set in the scene.
        if (RootStart.Instance != null)
        {
            if (m_sceneCam != null)
                m_sceneCam.enabled = false;

            // set the parrent for RootStart.Instance.m_LoadedMenuRoot
            transform.parent = RootStart.Instance.m_LoadedMenuRoot;

        }

    }

    internal void InitScene()
    {
        // Three slots are hard-coded, so m_ProfileButtons needs at least three entries or indexing
        // throws.
        for (int i = 0; i < 3; i++)
        {
            string profileIdentExtension = "Profile_" + i;

            // A slot counts as existing only if its "_profile" key is present; its player data is
            // loaded before the button reads name, level and stars from it.
            if (PlayerPrefs.HasKey(profileIdentExtension + "_profile"))
            {
                HumanCharacter player = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(profileIdentExtension);
                player.LoadPlayerData(profileIdentExtension);

                m_ProfileButtons[i].SetExistingProfileState(profileIdentExtension);
            }
            else
            {
                m_ProfileButtons[i].SetNewProfileState();
            }
        }
    }

    public override void Enter()
    {
        InitScene();

        // A local z of -490 brings the menu into view; Leave moves it aside by world position
        // instead.
        transform.localPosition = new Vector3(0, 0, -490);
    }

    public override void Leave()
    {
        transform.position = new Vector3(2000, 0, 0);
    }

    /// <summary>
    /// Reloads the selected profile's data and switches straight to the world map without the
    /// loading-world-map wait; it always returns true.
    /// </summary>
    internal bool LoadCharacter()
    {
        string selectedProfile = RootStart.Instance.SelectedProfile;
        HumanCharacter currentPlayer = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(selectedProfile);
        currentPlayer.LoadPlayerData(selectedProfile);

        RootStart.Instance.SwitchGameState(GameStateEnum.CharacterSelection, GameStateEnum.WorldMap);

        return true;
    }

    /// <summary>
    /// Order matters: SelectedProfile is set first because the player lookup and later scenes read
    /// it. The state goes to LoadingWorldMap, and if no WorldMapControl is registered yet a loading
    /// chain for the world map is started. Setting the flag last lets Update finish the switch once
    /// the map reports it is loaded.
    /// </summary>
    internal void LoadAndSelectProfile(string profileName)
    {
        //set the current selected profile name in the RootStart, so that other modue/scene always know which character to use
        RootStart.Instance.SelectedProfile = profileName;

        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).SetLastLevelData();

        // do the proper switching between levels now (are we transiting through loading screen or not
        RootStart.Instance.SwitchGameState(GameStateEnum.CharacterSelection, GameStateEnum.LoadingWorldMap);

        if (DIContainer.GetGameComponentService().Get<WorldMapControl>() == null)
        {
            RootStart.Instance.StartLoadingChainAndSwitchGameState(GameStateEnum.WorldMap, GameStateEnum.Loading);
        }

        m_waitForWorldMapLoadFinished = true;



    }

    /// <summary>
    /// param is the slot index as text, so "1" gives "Profile_1"; SelectedProfile is set in both
    /// branches so the gender and name screens fill the right player.
    /// </summary>
    public void ProfileSelected(string param)
    {
        string profileName = "Profile_" + param;
        RootStart.Instance.SelectedProfile = profileName;

        if (PlayerPrefs.HasKey(profileName + "_profile"))
        {
            LoadAndSelectProfile(profileName);
        }
        else
        {
            // load the name input for profile name and gender (no cancel button)
            RootStart.Instance.StartAsyncLoading(GameStateEnum.CharacterSelectionGender);
        }


    }
    

    /// <summary>
    /// Holds the slot suffix between DeleteProfile and the popup's answer; empty means no deletion
    /// is pending.
    /// </summary>
    private string deleteProfileString = String.Empty;

    public void DeletionConfirmed()
    {
        // Removes the inventory, statistics and profile keys for the slot; with "_profile" gone
        // the slot reads as new, so after the player pool is reset InitScene redraws that button
        // in its new-profile state.
        PlayerPrefs.DeleteKey("Profile_" + deleteProfileString + "_inventory");
        PlayerPrefs.DeleteKey("Profile_" + deleteProfileString + "_Statistics");
        PlayerPrefs.DeleteKey("Profile_" + deleteProfileString + "_profile");
        deleteProfileString = String.Empty;

        DIContainer.GetPlayerService().ResetPlayerPool();

        InitScene();
    }

    public void DeletionCanceled()
    {
        deleteProfileString = String.Empty;
    }

    public void DeleteProfile(string param)
    {


        // param is the bare slot suffix, the same value ProfileSelected receives;
        // DeletionConfirmed adds the "Profile_" prefix itself.
        deleteProfileString = param;


        string headline = LocaHelper.Tr("delete_profile_validation_header", "**Delete Profile?**");
        string text = LocaHelper.Tr("delete_profile_validation_text", "**Do you really want to delete your profile?**");
        InfrastructureComponentContainer.Get<DeleteValidationScript>().ShowPopup(headline, text);
    }

    /// <summary>
    /// Adds two stacks of three consumables, item ids 2001 and 2009, to the character's inventory.
    /// </summary>
    private static void AddDummyInventory(HumanCharacter character)
    {
        character.m_Inventory.AddItem("healingpotion_S", 3, ItemType.Consumable, 2001);
        character.m_Inventory.AddItem("elixir", 3, ItemType.Consumable, 2009);
    }

    public void BackButtonPressed(string param)
    {
        // do the proper switching between levels now (are we transiting through loading screen or not
        RootStart.Instance.SwitchGameState(GameStateEnum.CharacterSelection, GameStateEnum.MainMenu);
    }

    /// <summary>
    /// Polls only while the flag is set; clearing it before the switch makes the LoadingWorldMap to
    /// WorldMap switch happen once.
    /// </summary>
    public void Update()
    {
        if (m_waitForWorldMapLoadFinished)
        {
            if (DIContainer.GetGameComponentService().Get<WorldMapControl>() != null &&
                DIContainer.GetGameComponentService().Get<WorldMapControl>().m_AllLoaded)
            {
                m_waitForWorldMapLoadFinished = false;
                RootStart.Instance.SwitchGameState(GameStateEnum.LoadingWorldMap, GameStateEnum.WorldMap);

            }
        }
    }
}
