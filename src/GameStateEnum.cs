using UnityEngine;

/// <summary>
/// The basic game's state the game can switch to.
/// </summary>
public enum GameStateEnum
{
    /// <summary>
    /// Several values are transition states, such as LoadingFromBattle and MainMenuFromWorldMap,
    /// used between the main screens.
    /// </summary>
    WorldMap, BoostBoard, Battle, MainMenu, CharacterSelection, CharacterSelectionGender,
    CharacterSelectionName, Unknown, Loading, LoadingWorldMap, LoadingFromBattle, SplashScreen, Credits, WorldMapFromBattle, MainMenuFromWorldMap,
        LoadingFromWorldToBattle
}
