using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player profile: letter counts, spell and consumable pools, coins, boost board and per-zone stage
/// progress. It is saved to PlayerPrefs as a ';'-joined list of alternating keys and values.
/// </summary>
public class HumanCharacter : Character, ICharacter
{
		/// <summary>
		/// Do all the initialisation stuff in the constructor. it is only called once.
		/// </summary>
		public HumanCharacter (): base ()
		{
		}
  
		#region PersistingMetadata
		//Savegame variables
		private static int ZONECNT = 5;
		/// <summary>
		/// The progress grid is ZONECNT by LEVELCNT. CreateCharacter and GetLastZoneAndStageNumber
		/// also loop over the literal bounds 5 and 10, so those loops must change together with
		/// these values.
		/// </summary>
		private static int LEVELCNT = 10;

		/// <summary>
		/// ToStringArray writes each key directly before its value, and LoadPlayerData matches keys
		/// by exact string. Renaming a key stops existing saves from loading that value.
		/// </summary>
		private static string PLAYERNAME = "PlayerName";
		private static string PLAYERHEALTH = "PlayerHealth";
		private static string PLAYERENERGY = "PlayerEnergy";
		private static string PLAYERCOINS = "PlayerCoins";
		private static string BOOSTBOARD = "BoostBoard";
		private static string BOOSTBOARDPOWER = "BoostBoardPower";
		private static string BOOSTBOARDLEVEL = "BoostBoardLevel";
		private static string LETTERCOUNT = "LetterCount";
		private static string LETTERCOUNTCURRENT = "LetterCountCurrent";
		private static string LETTERQUALITY = "LetterQuality";
		/// <summary>
		/// The zone index is appended after the '_'. The loader splits this key on '_' and reads
		/// part 1 as the index, so the prefix must hold no other '_'.
		/// </summary>
		private static string LEVELPROGRESS = "LevelProgress_";
		private static string CHARACTERLEVEL = "CharacterLevel";
		private static string CHARACTERSTARS = "CharacterStars";
		/// <summary>
		/// Although it ends in '_', this key is saved with nothing appended and is matched with
		/// Equals on load.
		/// </summary>
		private static string SPELLS = "Spells_";
		private static string LOOTED_TREASURE_CHESTS = "Looted_Tresure_Chests";
		private static string LAST_STAGE = "last_stage";
		private static string LAST_ZONE = "last_zone";
		private static string BOOSTBOARD_REQ_LETTERS = "BoostBoardReqLetter";
		#endregion
	
		#region EF&F
		#region Gender
		/// <summary>
		/// represents gender as male or female. use it wise!
		/// </summary>
		public GenderEnum Gender {
			get;
			set;	
		}

		private static string GENDER = "gender";
		#endregion
		#endregion
	
		/// <summary>
		/// Use this method if you need to setup a new hero from ground
		/// 
		/// </summary>
		/// <param name="name">
		/// A <see cref="System.String"/>
		/// </param>
		public override void CreateCharacter (string name)
		{
				base.CreateCharacter (name);
				//set the name
				Name = name;
				
				//the boost board level defines when (excluding letterqualtity) the player gets a new words  or better words for the next words (1-9)
				m_boostLevel = 1;
				//the boost power defines the letterqualiyt of the boostboardupgrade (0-2)
				m_boostPower = 0;
				m_characterLevel = 1;
				
				// Writes into BoostBoardRequirmentFields, which the field initialiser allocates
				// with 12 slots.
				GenerateRequirementFields ();
				
				// Letters are indexed as char minus 'A' (65), so 26 slots cover 'A' to 'Z' only.
				m_letterCountArray = new int[LetterHelper.m_AlphabetLength];
				m_letterCountCurrentArray = new int[LetterHelper.m_AlphabetLength];
				m_letterQualityArray = new int[LetterHelper.m_AlphabetLength];
				//fill all letters with 0
				for (int i = 0; i < LetterHelper.m_AlphabetLength; i++) {
						m_letterCountCurrentArray [i] = 0;
						m_letterCountArray [i] = 0;
						m_letterQualityArray [i] = 0;
				}
	
				// Every zone and level slot gets an object, so CalcStars and the progress getters
				// never meet null.
				m_progress = new LevelProgressData[ZONECNT][];
				for (int i = 0; i < 5; i++) {
						m_progress [i] = new LevelProgressData[LEVELCNT];
						for (int j = 0; j < 10; j++) {
								m_progress [i] [j] = new LevelProgressData ();
						}
				}
		}

		/// <summary>
		/// Fills the 12 requirement slots: the five vowels first, then random letters that are
		/// distinct from every earlier slot, then shuffles the whole array.
		/// </summary>
		private void GenerateRequirementFields ()
		{
				//These are the letters which are needed for the next spells in the boardboard
			
				//in the first row there will always be the vocals and the other letters are random
				BoostBoardRequirmentFields [0] = 'A';
				BoostBoardRequirmentFields [1] = 'E';
				BoostBoardRequirmentFields [2] = 'I';
				BoostBoardRequirmentFields [3] = 'O';
				BoostBoardRequirmentFields [4] = 'U';
				//now fill the rest of the table with other random letters
				for (int i = 5; i < BoostBoardRequirmentFields.Length; i++) { 
						char letter = LetterHelper.GetRandomCharacter ();
						BoostBoardRequirmentFields [i] = letter;
						//make sure there are no duplicates
						for (int j = 0; j < i; j++) {
								//funny...we can do a backward step in a foreach (because a dupicata was found and this letter wasn't riemed yet)
								if (BoostBoardRequirmentFields [j] == letter) {
										// On a duplicate the outer index steps back, so the same
										// slot is drawn again. The index only moves on once the
										// slot's letter is unique among the earlier slots.
										i--;
								}
						}
				}
				//shuffle all entries, so that the vocals won't be all in the first row
				ShuffleArray (ref BoostBoardRequirmentFields);
				//generate the string for debug purpose
				string requirementString = string.Empty;
				foreach (char c in BoostBoardRequirmentFields) {
						requirementString += c.ToString ();
				}
		}

		/// <summary>
		/// This will shuffle all fields within the array many times
		/// </summary>
		/// <param name="array">
		/// A <see cref="System.Char"/>
		/// </param>
		private void ShuffleArray (ref char[] array)
		{
				// Makes 100 swaps of two distinct positions. b is redrawn until it differs from a,
				// so the array needs at least two entries.
				for (int i = 0; i < 100; i++) {
						int a = UnityEngine.Random.Range (0, array.Length);
						int b;
						for (b = UnityEngine.Random.Range (0, array.Length); a == b; b = UnityEngine.Random.Range (0, array.Length)) {
								;
						}
						char tmp = array [a];
						array [a] = array [b];
						array [b] = tmp;
				}
		}

		/// <param name="id">
		/// A <see cref="System.Int32"/>
		/// </param>
		public void AddSpell (int id)
		{
				// Does nothing if a spell with this Index is already pooled, so each Index appears
				// at most once.
				foreach (Skill sp in this.SkillPool) {
						if (sp.Index == id) {
								return;
						}
				}
				this.SkillPool.Add (RootStart.Instance.m_GameLogic.GetSkill (id));
		}

		/// <param name="id">
		/// A <see cref="System.Int32"/>
		/// </param>
		public void RemoveSpell (int id)
		{
				// Removes only the first match, then stops.
				for (int i = 0; i < this.SkillPool.Count; i++) {
						if (SkillPool [i].Index == id) {
								this.SkillPool.RemoveAt (i);
								return;
						}
				}
		}

		/// <param name="id">
		/// A <see cref="System.Int32"/>
		/// </param>
		public void AddConsumable (int id)
		{
				int index = id;
				if (m_ConsumablePool == null) {
						Debug.LogError ("consumable pool is null!");
				}
				// Uses the same duplicate guard as AddSpell, keyed on Index.
				foreach (Skill sp in m_ConsumablePool) {
						if (sp.Index == index) {
								return;
						}
				}
				Skill con = RootStart.Instance.m_GameLogic.GetConsumable (index);
				if (con == null) {
						Debug.LogError ("consuamble is null with id: " + index);
				}	
				m_ConsumablePool.Add (con);
		}

		/// <param name="id">
		/// A <see cref="System.Int32"/>
		/// </param>
		/// <returns>
		/// A <see cref="Skill"/>
		/// </returns>
		public Skill GetConsumable (int id)
		{
				for (int i = 0; i < m_ConsumablePool.Count; i++) {
						if (m_ConsumablePool [i].Index == id) {
								return m_ConsumablePool [i];
						}
				}
				return null;
		}

		#region Money
		/// <summary>
		/// Returns the cash
		/// </summary>
		/// <returns>
		/// The coins
		/// </returns>
		public int Coins {
				get { return m_coins; }
		}

		/// <param name="id">
		/// A <see cref="System.Int32"/>
		/// </param>
		/// <returns>
		/// A <see cref="System.Boolean"/>
		/// </returns>
		public bool IsTreasureChestLooted (int id)
		{
				// The looted state is the presence of "lootedChest" + id in the statistics
				// tracker. Only the return value is used.
				return m_StatisticsTracker.GetStatistic ("lootedChest" + id.ToString (), out m_trackerValue);
		}

		/// <param name="id">
		/// A <see cref="System.Int32"/>
		/// </param>
		public void SetTreasureChestLooted (int id)
		{
				// Tracks the chest only when it is absent, so repeated calls add no second entry.
				if (!m_StatisticsTracker.GetStatistic ("lootedChest" + id.ToString (), out m_trackerValue)) {
						m_StatisticsTracker.Track ("lootedChest" + id.ToString (), 1, true);
				}
		}

		/// <summary>
		/// Adds cash to his wallet
		/// </summary>
		/// <param name="value">
		/// can be positive or negative.
		/// </param>
		/// <returns>
		/// Always returns true
		/// </returns>
		public override bool AddCoins (int value)
		{
				// Passes the value, negated, as the third argument.
				OnPlayerStateChanged (0, 0, -value);
				return true;
		}

		/// <summary>
		/// Manually sets gold without countdown
		/// </summary>
		/// <param name="value">
		/// A <see cref="System.Int32"/>
		/// </param>
		/// <returns>
		/// A <see cref="System.Boolean"/>
		/// </returns>
		public bool SetCurrentGoldWithoutAnimation (int value)
		{
				// Rejects any change that would leave coins below zero. With 30 coins, a value of
				// -50 returns false and coins stay at 30.
				if (m_coins + value < 0) {
						return false;
				}
				m_coins += value;
				return true;
		}



		#endregion


		/// <param name="value">
		/// A <see cref="System.Int32"/>
		/// </param>
		public void ResetPlayerLetterCount (int value)
		{
				// Replaces the pool: afterwards it holds exactly value fresh letters, or none when
				// value is 0 or less.
				LetterPool.Clear ();
				for (int i = 0; i < value; i++) {
						this.LetterPool.Add (LetterHelper.GetLetter ());
				}
		}

		#region Characterlevel

		/// <summary>
		/// Gets or sets the stars. Stars are used for the character level values
		/// </summary>
		/// <value>
		/// The stars.
		/// </value>
		public int Stars {
				get { return m_stars; }
				set { m_stars = value; }
		}

		/// <summary>
		/// Gets or sets the character level. most Rpg like stats are based upon the character level!
		/// </summary>
		/// <value>
		/// The character level.
		/// </value>
		public int CharacterLevel {
				get { return m_characterLevel; }
				set { m_characterLevel = value; }
		}
		#endregion

		#region BoostBoardLevel

		/// <summary>
		/// Gets or sets the power of the boostboard. this defines the quality of the letterupgrade on the boostboard
		/// (0-2) 2 is only given when the upgrade is used four times
		/// </summary>
		/// <value>
		/// The power.
		/// </value>
		public int BoostPower {
				get { return m_boostPower; }
				set { m_boostPower = value; }
		}
		
		/// <summary>
		/// Gets or sets the boost level, this is represents the progress of the boostboard. from 1 till 9 word completions
		/// Only if the fields are holding an empty field
		/// </summary>
		/// <value>
		/// The level.
		/// </value>
		public int BoostLevel {
				get { return m_boostLevel; }
				set { m_boostLevel = value; }
		}
		#endregion

		#region Letters

		/// <summary>
		/// Returns the amount of letters C the player has in his wordwizards
		/// </summary>
		/// <param name="c">
		/// A <see cref="System.Char"/>
		/// </param>
		/// <returns>
		/// A <see cref="System.Int32"/>
		/// </returns>
		public int GetLetterCount (char c)
		{
				// c - 65 maps 'A'..'Z' to 0..25. Any other char falls outside the array.
				return m_letterCountArray [c - LetterHelper.m_AlphabetOffset];
		}
		
		/// <param name="c">
		/// A <see cref="System.Char"/>
		/// </param>
		/// <returns>
		/// A <see cref="System.Int32"/>
		/// </returns>
		public int GetLetterCountCurrent (char c)
		{
				return m_letterCountCurrentArray [c - LetterHelper.m_AlphabetOffset];
		}
		
		/// <summary>
		/// letters get consumed within a battle. this is the reset function (normaly only used after a retry or direct VictoryScreen)
		/// </summary>
		public void ResetCurrentLetterCount ()
		{
				for (int i = 0; i < LetterHelper.m_AlphabetLength; i++) {
						m_letterCountCurrentArray [i] = m_letterCountArray [i];
				}
		}

		/// <summary>
		/// Adds letters to the consumable pool!
		/// </summary>
		/// <param name="c">
		/// A <see cref="System.Char"/>
		/// </param>
		public void AddLetterCountCurrent (char c, int value = 1)
		{
				// Only the per-battle count changes here. ResetCurrentLetterCount later restores
				// it from the permanent count.
				m_letterCountCurrentArray [c - LetterHelper.m_AlphabetOffset] += value;
		}
		
		/// <param name="c">
		/// A <see cref="System.Char"/>
		/// </param>
		public void AddPermanentLetter (char c)
		{
				// Raises both counts, so the letter survives the next ResetCurrentLetterCount.
				m_letterCountCurrentArray [c - LetterHelper.m_AlphabetOffset]++;
				m_letterCountArray [c - LetterHelper.m_AlphabetOffset]++;
		}
		#endregion
		#region Letter Quality

		/// <param name="c">
		/// A <see cref="System.Char"/>
		/// </param>
		/// <returns>
		/// A <see cref="System.Int32"/>
		/// </returns>
		public int GetLetterQuality (char c)
		{
				// The wildcards '*' and '?' always report top quality 2 and have no array slot.
				if (c == '*' || c == '?') {
						return 2;
				}
				return m_letterQualityArray [c - LetterHelper.m_AlphabetOffset];
		}
	
		
		/// <summary>
		/// Contains letterquality per letter (0-2) 
		/// </summary>
		/// <param name="c">
		/// A <see cref="System.Char"/>
		/// </param>
		/// <returns>
		/// A <see cref="System.Boolean"/>
		/// </returns>
		public bool UpgradeLetterQuality (char c)
		{
				// Quality stops at 2. Once there, the call returns false and leaves the value
				// unchanged.
				if (m_letterQualityArray [c - LetterHelper.m_AlphabetOffset] < 2) {
						m_letterQualityArray [c - LetterHelper.m_AlphabetOffset]++;
						return true;
				}
				return false;
		}
		#endregion
		#region LevelProgression
		
		/// <summary>
		/// Gets or sets the boost board string.
		/// This represents the current enchantments on the SpellExtensionOverlay
		/// </summary>
		/// <value>
		/// The boost board string.
		/// </value>
		public string BoostBoardString {
				get { return m_boostBoardString; }
				set { m_boostBoardString = value; }
		}

		/// <summary>
		/// Increases the level progression and saves the profile!
		/// </summary>
		/// <param name="zone">zone number</param>
		/// <param name="level">level number</param>
		public void SetLevelProgression (int zone, int level, DifficultLevel diff)
		{
				// Saves only when SetDifficulty reports true. Stars are recomputed either way.
				if (m_progress [zone] [level].SetDifficulty (diff)) {
						//this saves his exact progress. 
						//like zone 0, level 0, wonDifficulty HARD, wonWithAllStars EASY
						SaveCurrentSelectedCharacter ();
				}
				CalcStars ();
		}
		
		private void CalcStars ()
		{
				// One star per solved difficulty per level, so a 5 x 10 grid gives at most 3 * 50
				// = 150 stars.
				int stars = 0;
			
				for (int i = 0; i < m_progress.Length; i++) {
						for (int j = 0; j < m_progress[i].Length; j++) {
								if (m_progress [i] [j].IsDifficultySolved (DifficultLevel.EASY)) {
										stars++;
								}
								if (m_progress [i] [j].IsDifficultySolved (DifficultLevel.MEDIUM)) {
										stars++;
								}
								if (m_progress [i] [j].IsDifficultySolved (DifficultLevel.HARD)) {
										stars++;
								}
						}
				}
				m_stars = stars;
		}
		
		/// <param name="zone">
		/// A <see cref="System.Int32"/>
		/// </param>
		/// <param name="level">
		/// A <see cref="System.Int32"/>
		/// </param>
		/// <returns>
		/// A <see cref="System.Boolean"/>
		/// </returns>
		public bool GetLevelProgression (int zone, int level, DifficultLevel diff)
		{
				return m_progress [zone] [level].IsDifficultySolved (diff);
		}
		
		/// <param name="zone">
		/// A <see cref="System.Int32"/>
		/// </param>
		/// <param name="level">
		/// A <see cref="System.Int32"/>
		/// </param>
		/// <returns>
		/// A <see cref="System.Int32"/>
		/// </returns>
		public int GetLevelProgressionSummary (int zone, int level)
		{
				return m_progress [zone] [level].GetSummaryValue ();
		}
		
		/// <returns>
		/// A <see cref="System.String[]"/>
		/// </returns>
		private string[] ToStringArray ()
		{
				// The output alternates key and value. SaveCharacter joins it with ';', and the
				// loader reads each value at key index + 1, so every key Add must be followed by
				// exactly one value Add.
				Bellanor.WordWizards.GameLogic.Collections.StringCollection sb = new Bellanor.WordWizards.GameLogic.Collections.StringCollection ();
			
				//PlayerData
			
				sb.Add (PLAYERNAME);
				sb.Add (Name);
				sb.Add (PLAYERHEALTH);
				sb.Add (MaxHealth + "");
				sb.Add (PLAYERENERGY);
				sb.Add (MaxEnergy + "");
				sb.Add (PLAYERCOINS);
				sb.Add (Coins + "");
				sb.Add (BOOSTBOARD);
				// No value may contain ';', because ';' separates the entries. The default board
				// string uses only '_' and '|'.
				sb.Add (m_boostBoardString);
			
				sb.Add (LAST_STAGE);
				sb.Add (m_lastStage + "");
			
				sb.Add (LAST_ZONE);
				sb.Add (m_lastZone + "");
			
				//Gender
				sb.Add (GENDER);
				sb.Add (((int)Gender) + "");
			
				//BoostBoardFields
				string reqFiels = string.Empty;
				sb.Add (BOOSTBOARD_REQ_LETTERS);
				foreach (char c in BoostBoardRequirmentFields) {
						reqFiels += c.ToString ();
				}
				sb.Add (reqFiels);
			
			
			
				//LetterData
				reqFiels = string.Empty;
				sb.Add (LETTERCOUNT);
				// Written as 26 '_'-joined numbers, such as "0_3_0_...". All three letter loops
				// use m_letterCountArray.Length, and all three arrays have 26 entries.
				for (int i = 0; i < m_letterCountArray.Length; i++) {
						if (i > 0) {
								reqFiels += "_"; 
						}
						reqFiels += m_letterCountArray [i] + "";
				}	
				sb.Add (reqFiels);
			
				reqFiels = string.Empty;
				sb.Add (LETTERCOUNTCURRENT);
				for (int i = 0; i < m_letterCountArray.Length; i++) {
						if (i > 0) {
								reqFiels += "_"; 
						}
						reqFiels += m_letterCountCurrentArray [i] + "";
				}	
				sb.Add (reqFiels);
			
				reqFiels = string.Empty;
				sb.Add (LETTERQUALITY);
				for (int i = 0; i < m_letterCountArray.Length; i++) {
						if (i > 0) {
								reqFiels += "_"; 
						}
						reqFiels += m_letterQualityArray [i] + "";
				}	
				sb.Add (reqFiels);
			
				sb.Add (BOOSTBOARDPOWER);
				sb.Add (BoostPower + "");
			
				sb.Add (BOOSTBOARDLEVEL);
				sb.Add (BoostLevel + "");

				sb.Add (CHARACTERLEVEL);
				sb.Add (m_characterLevel + "");
			
				sb.Add (CHARACTERSTARS);
				sb.Add (m_stars + "");
			
				reqFiels = string.Empty;
				// An empty spell pool gives an empty value string.
				for (int i = 0; i < SkillPool.Count; i++) {
						if (i > 0) {
								reqFiels += "_";
						}
						reqFiels += SkillPool [i].Index + "";
				}
				sb.Add (SPELLS);
				sb.Add (reqFiels);

				// One key per zone: "LevelProgress_0" up to "LevelProgress_4".
				for (int i = 0; i < m_progress.Length; i++) {
						sb.Add (LEVELPROGRESS + i);
						sb.Add (GenerateZoneProgressString (m_progress [i]));
				}

				return sb.ToArray ();
		}
		
		/// <param name="data">
		/// A <see cref="LevelProgressData[]"/>
		/// </param>
		/// <returns>
		/// A <see cref="System.String"/>
		/// </returns>
		private string GenerateZoneProgressString (LevelProgressData[] data)
		{
				// Appends each level's summary value followed by '_', then trims the last '_'.
				// Values 1, 0, 3 give "1_0_3". data must be non-empty for the trim to work.
				string progress = string.Empty;
				foreach (LevelProgressData entry in data) {
						progress += entry.GetSummaryValue () + "_";
				}	
				progress = progress.Substring (0, progress.Length - 1);
				return progress;
		}
		
		/// <param name="data">
		/// A <see cref="System.String"/>
		/// </param>
		/// <param name="zoneIndex">
		/// A <see cref="System.Int32"/>
		/// </param>
		private void ParseLevelData (string data, int zoneIndex)
		{
				char[] c = {
						'_'
				};
				// Each part becomes one level. The part count must not exceed the zone's LEVELCNT
				// slots.
				string[] splittedString = data.Split (c);
			
	
				for (int i = 0; i < splittedString.Length; i++) {
						m_progress [zoneIndex] [i] = new LevelProgressData (Convert.ToInt32 (splittedString [i]));
				}
		}
		#endregion
	
		/// <summary>
		/// Set player vars here, loaded from file strings
		/// </summary>
		/// <param name="strSavegame">
		/// A <see cref="System.String[]"/>
		/// </param>
		private void LoadPlayerData (string[] strSavegame)
		{
				// Keys are compared at every position, including value positions, and each value
				// is read at i + 1. The split of a saved profile ends with an empty entry after
				// the trailing ';'.
				for (int i = 0; i < strSavegame.Length; i++) {
				
						if (strSavegame [i].Equals (PLAYERNAME)) {
								Name = strSavegame [i + 1];
						}
						if (strSavegame [i].Equals (PLAYERHEALTH)) {
								MaxHealth = Int32.Parse (strSavegame [i + 1]);
						}
						if (strSavegame [i].Equals (PLAYERENERGY)) {
								MaxEnergy = Int32.Parse (strSavegame [i + 1]);
						}
						if (strSavegame [i].Equals (PLAYERCOINS)) {
								m_coins = (Int32.Parse (strSavegame [i + 1]));
						}
						if (strSavegame [i].Equals (BOOSTBOARD)) {
								m_boostBoardString = strSavegame [i + 1];
						}
				
				
						if (strSavegame [i].Equals (CHARACTERLEVEL)) {
								m_characterLevel = Int32.Parse (strSavegame [i + 1]);
						}
						if (strSavegame [i].Equals (CHARACTERSTARS)) {
								m_stars = Int32.Parse (strSavegame [i + 1]);
						}
				
						if (strSavegame [i].Equals (GENDER)) {
								Gender = (GenderEnum)Int32.Parse (strSavegame [i + 1]);
						}
				
						if (strSavegame [i].Equals (BOOSTBOARDPOWER)) {
								BoostPower = Int32.Parse (strSavegame [i + 1]);
						}
						if (strSavegame [i].Equals (BOOSTBOARDLEVEL)) {
								BoostLevel = Int32.Parse (strSavegame [i + 1]);
						}
				
						if (strSavegame [i].Equals (LAST_STAGE)) {
								m_lastStage = Int32.Parse (strSavegame [i + 1]);
						}
						if (strSavegame [i].Equals (LAST_ZONE)) {
								m_lastZone = Int32.Parse (strSavegame [i + 1]);
						}
						if (strSavegame [i].Equals (BOOSTBOARD_REQ_LETTERS)) {
								// Copies character by character into the 12-slot array, so the
								// stored string must be at most 12 long.
								for (int j = 0; j < strSavegame [i + 1].Length; j++) {
										BoostBoardRequirmentFields [j] = strSavegame [i + 1] [j];
								}
						}
				
				
				
				
						if (strSavegame [i].Equals (LETTERCOUNT)) {
								char[] c = {
										'_'
								};
								string[] splittedString = strSavegame [i + 1].Split (c);
								for (int j = 0; j < splittedString.Length; j++) {
										m_letterCountArray [j] = Convert.ToInt32 (splittedString [j]);
								}	
						}
						if (strSavegame [i].Equals (LETTERCOUNTCURRENT)) {
								char[] c = {
										'_'
								};
								string[] splittedString = strSavegame [i + 1].Split (c);
								for (int j = 0; j < splittedString.Length; j++) {
										m_letterCountCurrentArray [j] = Convert.ToInt32 (splittedString [j]);
								}	
						}
						if (strSavegame [i].Equals (LETTERQUALITY)) {
								char[] c = {
										'_'
								};
								string[] splittedString = strSavegame [i + 1].Split (c);
								for (int j = 0; j < splittedString.Length; j++) {
										m_letterQualityArray [j] = Convert.ToInt32 (splittedString [j]);
								}	
						}
						//zonevectors get copied by reference, so we ensure for new vector
						if (strSavegame [i].Contains (LEVELPROGRESS)) {
								char[] c = {
										'_'
								};
								string[] splittedString = strSavegame [i].Split (c);
								int zoneIndex = Convert.ToInt32 (splittedString [1]);
								ParseLevelData (strSavegame [i + 1], zoneIndex);	
						}
						if (strSavegame [i].Equals (SPELLS)) {
								char[] c = {
										'_'
								};
								string[] splittedString = strSavegame [i + 1].Split (c, StringSplitOptions.RemoveEmptyEntries);

								for (int j = 0; j < splittedString.Length; j++) {
										int id = Convert.ToInt32 (splittedString [j]);
										// AddSpell resolves each id through the game logic's skill
										// pool, so that pool must be filled before a profile
										// loads.
										AddSpell (id);
								}	
						}
				}
		}
		
		internal void LoadStageData ()
		{
				// Resource names are 1-based. Zone 0, stage 2 loads "StageConfig/Live/Level1-3".
				TextAsset levelFile = Resources.Load ("StageConfig/Live/Level" + (m_lastZone + 1) + "-" + (m_lastStage + 1)) as TextAsset;
			
				// '\r' is stripped so files with CRLF line endings still split into one entry per
				// line on '\n'.
				string strRawlevelFile = levelFile.text.Replace ("\r", string.Empty);
				string[] strLevelFile = strRawlevelFile.Split ('\n');
				RootStart.Instance.CurrentLevelData = new LevelData (strLevelFile);
				RootStart.Instance.m_CurrentLevelDifficulty = DifficultLevel.EASY;
		}
		
		/// <param name="characterName">
		/// A <see cref="System.String"/>
		/// </param>
		internal void LoadPlayerData (string characterName)
		{
				string profile = PlayerPrefs.GetString (characterName + "_profile");
				char[] c = {
						';'
				};
				string[] splittedString = profile.Split (c);

				//read characterdata
				LoadPlayerData (splittedString);

				// Stage loading reads m_lastZone and m_lastStage, so it must run after the profile
				// is parsed.
				LoadStageData ();
				// A fresh Inventory keeps items from a previously loaded profile from being merged
				// in.
				m_Inventory = new Inventory ();
				m_Inventory.LoadInventory (characterName);
			
				m_StatisticsTracker.LoadStatistics (characterName);
		}
		
		public void SetLastLevelData ()
		{
				int zone = 0;
				int stage = 0;
				this.GetLastZoneAndStageNumber (ref zone, ref stage);
				TextAsset levelFile = Resources.Load ("StageConfig/Live/Level" + (zone + 1) + "-" + (stage + 1)) as TextAsset;
			
				string strRawlevelFile = levelFile.text.Replace ("\r", string.Empty);
				string[] strLevelFile = strRawlevelFile.Split ('\n');
			
				RootStart.Instance.CurrentLevelData = new LevelData (strLevelFile);
				RootStart.Instance.m_CurrentLevelDifficulty = DifficultLevel.EASY;
		}
		
		/// <param name="zone">
		/// A <see cref="System.Int32"/>
		/// </param>
		/// <param name="stage">
		/// A <see cref="System.Int32"/>
		/// </param>
		private void GetLastZoneAndStageNumber (ref int zone, ref int stage)
		{
				// Scans zones, then stages, for the first level whose summary is 0. If every level
				// has progress, the result falls back to zone 4, stage 9.
				for (int i = 0; i < 5; i++) {
						for (int j = 0; j < 10; j++) {
								if (m_progress [i] [j].GetSummaryValue () == 0) {
										if (i == 0 && j == 0) {	
												zone = 0;
												stage = 0;
										} else if (i > 0) {
												zone = i;
												stage = j--;
										} else {
												zone = i--;
												stage = j;
										}
										return;
								}
						}
				}
				zone = 4;
				stage = 9;
		}
		
		/// <param name="characterName">
		/// A <see cref="System.String"/>
		/// </param>
		internal void SaveCharacter (string characterName)
		{
				string[] st = this.ToStringArray ();
				string sb = string.Empty;
				foreach (string s in st) {
						sb = sb + s + ";";
				}
				// Each profile gets its own key, name + "_profile". Inventory and statistics are
				// stored under the same name.
				PlayerPrefs.SetString (characterName + "_profile", sb);
			
				//save inventory
				m_Inventory.SaveInventory (characterName);
				//save memorystatistics / tracker
				m_StatisticsTracker.SaveStatistics (characterName);
		}
		
		internal void SaveCurrentSelectedCharacter ()
		{
				SaveCharacter (RootStart.Instance.SelectedProfile);
		}

		/// <param name="index">
		/// A <see cref="System.Int32"/>
		/// </param>
		/// <returns>
		/// A <see cref="System.Boolean"/>
		/// </returns>
		internal bool RemoveConsumableFromPool (int index)
		{
				for (int i = 0; i < m_ConsumablePool.Count; i++) {
						if (m_ConsumablePool [i].Index == index) {
								m_ConsumablePool.RemoveAt (i);
								return true;
						}
				}
				return false;
		}

		#region Fields
		/// <summary>
		/// Fifteen rows, each of fifteen '_' ended by '|'.
		/// </summary>
		private string m_boostBoardString = "_______________|_______________|_______________|_______________|_______________|_______________|_______________|_______________|_______________|_______________|_______________|_______________|_______________|_______________|_______________|";
		private int[] m_letterCountArray;
		private int[] m_letterCountCurrentArray;
		private int[] m_letterQualityArray;
		private LevelProgressData[][] m_progress;
	
		/// <summary>
		/// BoostLevel defines when (excluding letterquality) the player gets a new words or better words for the next words
		/// </summary>
		private int m_boostPower;
		private int m_boostLevel;
	
		private int m_characterLevel;
		private int m_stars;
	
		private int m_coins;
		/// <summary>
		/// Zero-based indices. The stage loaders add 1 when building file names.
		/// </summary>
		public int m_lastZone, m_lastStage;
		private ulong m_trackerValue;

		/// <summary>
		/// These fields will on the boostboard. they have to be filled before a PointsOutResonable reward will be granted
		/// </summary>
		public char[] BoostBoardRequirmentFields = new char[12];

		#endregion

		#region Members
		internal Inventory m_Inventory = new Inventory ();

		internal List<Skill> m_ConsumablePool = new List<Skill> ();
		internal Tracker m_StatisticsTracker = new Tracker ();
		#endregion
}

/// <summary>
/// Items are keyed by lower-cased name, so lookups by name ignore case.
/// </summary>
internal class Inventory
{

	#region Fields
	private Dictionary<string, InventoryItem> m_Items = new Dictionary<string, InventoryItem> ();
	private InventoryItem m_TmpItem;
	#endregion
	
	#region Methods
	/// <param name="itemName">
	/// A <see cref="System.String"/>
	/// </param>
	/// <param name="count">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="type">
	/// A <see cref="ItemType"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	internal bool AddItem (string itemName, int count, ItemType type, int id)
	{
		string lowerName = itemName.ToLower ();

		// An existing name only adds to the count. The type and id from the first add are kept.
		if (m_Items.TryGetValue (lowerName, out m_TmpItem)) {
			m_TmpItem.m_Count += count;
		} else {
			this.m_Items.Add (lowerName, new InventoryItem (lowerName, count, type, id));
		}
		return true;
	}
	
	/// <param name="itemName">
	/// A <see cref="System.String"/>
	/// </param>
	/// <param name="count">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	internal bool RemoveItem (string itemName, int count)
	{
		if (m_Items.TryGetValue (itemName.ToLower (), out m_TmpItem)) {
			// Never drops a count below zero. Items stay in the dictionary even at a count of
			// zero.
			if (m_TmpItem.m_Count >= count) {
				m_TmpItem.m_Count -= count;
				return true;
			}
		}
		return false;
	}
	
	/// <param name="itemIndex">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="count">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	internal bool RemoveItem (int itemIndex, int count)
	{

		foreach (InventoryItem ii in m_Items.Values) {
			if (ii.m_ItemId == itemIndex) {
				// Returns false both when stock is short and when the removal leaves exactly zero.
				// In the zero case the count has still been reduced.
				if (ii.m_Count >= count) {
					ii.m_Count -= count;
					if (ii.m_Count == 0) {
						return false;
					}
					return true;
				} else {

					return false;
				}
			}
		}
		return false;
	}
	
	/// <param name="itemName">
	/// A <see cref="System.String"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Int32"/>
	/// </returns>
	internal int GetItemCount (string itemName)
	{
		int count = 0;
		if (m_Items.TryGetValue (itemName.ToLower (), out m_TmpItem)) {
			return m_TmpItem.m_Count;
		}
		return count;
	}
	
	/// <param name="characterName">
	/// A <see cref="System.String"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	internal bool SaveInventory (string characterName)
	{
		string inventory = string.Empty;
		foreach (KeyValuePair<string, InventoryItem> kvp in m_Items) {
			// Each item is four '|'-terminated fields, name, count, type and id, for example
			// "potion|2|consumable|7|".
			inventory += kvp.Key + "|";
			inventory += kvp.Value.m_Count.ToString ().ToLower () + "|";
			inventory += kvp.Value.m_Type.ToString ().ToLower () + "|";
			inventory += kvp.Value.m_ItemId.ToString () + "|";
		}		
		PlayerPrefs.SetString (characterName + "_inventory", inventory);
		return true;
	}
	
	/// <param name="characterName">
	/// A <see cref="System.String"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	internal bool LoadInventory (string characterName)
	{
		if (!PlayerPrefs.HasKey (characterName + "_inventory")) {
			Debug.LogError ("No inventory found");
			return false;
		}
		string inventory = PlayerPrefs.GetString (characterName + "_inventory");
		string[] invEntries = inventory.Split ('|');
		// The trailing '|' leaves one empty final entry, so n items split into 4n + 1 parts.
		if (invEntries.Length % 4 != 1) {
			Debug.LogError ("inventory count is not correct " + inventory);
			return false;
		}

		int c;
		// An item whose count does not parse is skipped with a warning.
		for (int i = 0; i < invEntries.Length - 1; i = i + 4) {
			if (int.TryParse (invEntries [i + 1], out c)) {
				AddItem (invEntries [i], c, GetItemTypeFromName (invEntries [i + 2]), System.Convert.ToInt32 (invEntries [i + 3]));
			} else {
				Debug.LogWarning ("LoadInventory warning! " + invEntries [i + 1] + " is NOT a numeric value for parsing!");
			}
		}
		return true;
	}
	
	/// <param name="nameOfType">
	/// A <see cref="System.String"/>
	/// </param>
	/// <returns>
	/// A <see cref="ItemType"/>
	/// </returns>
	internal static ItemType GetItemTypeFromName (string nameOfType)
	{
		// Only these six strings map to a type. Any other name becomes Unknown.
		switch (nameOfType.ToLower ()) {
		case "ingredient":
			return ItemType.Ingredient;
		case "consumable":
			return ItemType.Consumable;
		case "non_mixing_ingredient":
		case "nonmixingingredient":
			return ItemType.NonMixingIngredient;
		case "boostboard":
		case "boostboardupgrade":
			return ItemType.BoostboardUpgrade;
		}
		return ItemType.Unknown;
	}
	
	/// <summary>
	/// Returns all items that are of type "Consumable"
	/// </summary>
	/// <returns>
	/// An item collection
	/// </returns>
	internal List<InventoryItem> GetConsumableItems ()
	{
		List<InventoryItem> l = new List<InventoryItem> ();
		foreach (InventoryItem ii in m_Items.Values) {
			if (ii.m_Type == ItemType.Consumable) {
				l.Add (ii);
			}
		}		
		return l;
	}

	/// <summary>
	/// Returns the count for an inventory item by using its id
	/// </summary>
	/// <param name="itemId">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Int32"/>
	/// </returns>
	internal int GetItemCount (int itemId)
	{
		// The first item with a matching id wins.
		foreach (InventoryItem ii in m_Items.Values) {
			if (itemId == ii.m_ItemId) {
				return ii.m_Count;
			}
		}
		return 0;
	}
	#endregion
}

public class InventoryItem
{

	#region Fields
	internal string m_Name;
	internal int m_Count;
	internal ItemType m_Type;
	#endregion
	
	#region Members
	/// <summary>
	/// The index of the ItemResource
	/// </summary>
	/// <value>
	/// The m_ item I.
	/// </value>
	internal int m_ItemId {
		get;
		set;
	}
	#endregion
	
	#region Methods
	/// <param name="name">
	/// A <see cref="System.String"/>
	/// </param>
	/// <param name="count">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="type">
	/// A <see cref="ItemType"/>
	/// </param>
	internal InventoryItem (string name, int count, ItemType type, int id)
	{
		this.m_Name = name;
		this.m_Count = count;
		this.m_Type = type;
		this.m_ItemId = id;
		
	}
	#endregion
}
