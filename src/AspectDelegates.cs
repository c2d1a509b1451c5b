/*
 * Delegate types used across the program: asset-lookup callbacks for converting between paths and
 * GUIDs, loading by type and getting an asset's path, and handler signatures for letter, message,
 * magic circle, character stats, energy, letter exchange and player death events. Three of them
 * are the callbacks that ISpriteAggregator.Aggregate receives.
 */
using UnityEngine;

public delegate string GUIDFromPathDelegate( string guid );
public delegate string PathFromGUIDDelegate(string path);
public delegate UnityEngine.Object LoadAssetDelegate(string path, System.Type type);
public delegate string GetAssetPathDelegate(UnityEngine.Object asset);
public delegate void LetterChangedHandler(object sender, LetterChangedEventArgs e);
public delegate void MessageGeneratedEventHandler(string message);
public delegate void MagicCircleSpawnHandler(object sender, MagicCircleSpawnEventArgs e);
public delegate void CharacterStatsChangedHandler(object sender, CharacterStatsChangedEventArgs e);
public delegate void CharacterEnergyChangedHandler(object sender, CharacterEnergyChangedEventArgs e);
public delegate void LetterExchangedHandler(object sender, LetterExchangeEventArgs e);
/// <summary>
/// Unlike the other handlers here, this one carries only plain System.EventArgs.
/// </summary>
public delegate void PlayerDied(object sender, System.EventArgs args);
