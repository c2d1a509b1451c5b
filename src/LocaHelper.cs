using System;
using System.Collections.Generic;
using UnityEngine;

// CAUTION!!!! loca keys are case sensitive!!!

// This class is just a helper to get Localisation text
// The text can be stored to an internal memory

class LocaHelper
{
	internal static bool alreadyInitalized;
	
	/// <summary>
	/// Holds key-to-text pairs. Stays null if the file failed to load.
	/// </summary>
	private static Dictionary<string,string> locaDict;


	// returns the localized text with the given identifier
	internal static string Tr( string ident )
	{
		// load the textfile, if it's not already loaded
        return GetLocaText(ident);
	}

	// returns the localized text with the given identifier, and
	// if it's not in the loca table, return the given dummy string
	internal static string Tr( string ident, string dummytext )
	{
		// load the textfile, if it's not already loaded
		string retText = GetLocaText( ident );

		if ( retText == null )
		{
			retText = dummytext;
		}
  				
		return retText;			
	}
	

	/// <summary>
	/// Loads the table on first use. Returns null for an unknown key.
	/// </summary>
	private static string GetLocaText( string ident )
	{
		// check if the textfile is already loaded
		if ( !alreadyInitalized )
		{
			LoadLocaFile();
		}

		string retText = null;

		if( locaDict != null && locaDict.ContainsKey( ident ) )
		{
			retText = locaDict[ident];
		}
		
		if(retText != null){ return retText.Replace("//n", "/n"); }
		
		return retText;
	}
	
	
	// loads the loca table for the language stored in the Player Prefs
	public static void LoadLocaFile () 
	{
		// The resource name is "loca_" plus the language stored in PlayerPrefs, which defaults to
		// "eng".
		string localizationFileName = "loca_" + PlayerPrefs.GetString("language", "eng");
		TextAsset locaTextRes = (TextAsset)Resources.Load(localizationFileName);
		
		if(locaTextRes == null)
		{
			Debug.LogError("Could not load loca file : " + localizationFileName);
			// Marked as initialized even on failure, so a missing file is only logged once and
			// every lookup after that returns null.
			alreadyInitalized = true;
			return;
		}

		// split by lines
		string[] lines = locaTextRes.text.Split('\n');

		// create new dictionary for filling
		locaDict = new Dictionary<string,string>();

		// split by =
		char[] splitter = { '=' };
				
		// Check if we have UTF-8 "\xEF\xBB\xBF" at the beginning, remove it if that's the case.
		if (lines.Length > 0 && lines[0].Length > 0)
		{
			// 65279 is the byte order mark character, which would otherwise become part of the
			// first key.
			if (lines[0][0] == 65279)
			{
				lines[0] = lines[0].Substring(1, lines[0].Length - 1);
			}
		}
		else
		{
			Debug.LogError("loca file is empty!");
			// An empty file leaves alreadyInitalized false, so the next lookup tries to load it
			// again.
			return;
		}
		
		// fill the loca list
		foreach ( string line in lines )
		{
			string[] splitbuffer = line.Split( splitter );
			// Only lines with exactly one '=' are kept, so values can't contain '='. Keys aren't
			// trimmed, and a "\r" from CRLF files stays on the value. A duplicate key takes the
			// later value.
			if ( splitbuffer.Length == 2 )
			{
				locaDict[splitbuffer[0]] = splitbuffer[1].Replace("\\n", "\n");
			}
		}				
		
		// now we are initialized
		alreadyInitalized = true;
	}
	

	/// <summary>
	/// Reloads the localized text of all LocalizedTextMeshScript objects below the given root.
	/// </summary>
	public static void ReloadLocalizedTextMeshes (Transform gameRoot) {
		
		object[] allObjects = gameRoot.GetComponentsInChildren(typeof(LocalizedTextMeshScript)); 
		foreach (LocalizedTextMeshScript scriptToRefresh in allObjects) {
			scriptToRefresh.ReloadLoca();
		}
		
	}
	
}
