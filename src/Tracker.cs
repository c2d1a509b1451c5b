/*
 * Keeps named ulong counters in two dictionaries reached through one lazily created shared
 * instance: persisted ones, which are written to PlayerPrefs, and volatile ones, which stay in
 * memory. Names are lowercased on every call, so "Kills" and "kills" share a counter. Track adds
 * to a counter, and TrackAndOverride zeroes it first so the value replaces it. SaveStatistics
 * stores persisted counters as one "key|value|" string, and LoadStatistics parses that string back
 * into them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

internal class Tracker
{
	protected static Tracker _Instance;
	
	// key -> value
	internal Dictionary<string, ulong> m_PersistedStatistics = new Dictionary<string, ulong>();
	internal Dictionary<string, ulong> m_VolatileStatistics = new Dictionary<string, ulong>();
	
	internal static Tracker Instance{
		get{
			if(_Instance == null){
				_Instance = new Tracker ();
			}
			return _Instance;
		}
	}

	/// <summary>
	/// Creates the counter with value on first use; otherwise adds value to it.
	/// </summary>
	internal void Track(string category, ulong value = 1, bool persist = true){
		string tmpCategory = category.ToLower();
		if (persist)
		{
			if(this.m_PersistedStatistics.ContainsKey(tmpCategory))
				this.m_PersistedStatistics[tmpCategory] += value;
			else
				m_PersistedStatistics.Add(tmpCategory, value);
		}
		else
		{
			if(m_VolatileStatistics.ContainsKey(tmpCategory))
				m_VolatileStatistics[tmpCategory] += value;
			else
				m_VolatileStatistics.Add(tmpCategory, value);
		}
	}
	
	/// <summary>
	/// Tracks a value overriding the previous one. 
	/// Good for storing time at which the last event has been made.
	/// </summary>
	/// <param name="category">Category.</param>
	/// <param name="value">Value.</param>
	internal void TrackAndOverride(string category, ulong value, bool persist = true)
	{
		string tmpCategory = category.ToLower();
		
		ulong lastValue;
		if(this.GetStatistic(tmpCategory, out lastValue))
		{
			// Zeroing first makes the following Track leave exactly value: a stored 7 overridden
			// with 3 becomes 0, then 3.
			this.ResetStatistic(tmpCategory);
		}
		
		this.Track(tmpCategory, value, persist);
	}

	/// <summary>
	/// Gets the statistic searching in all the categories.
	/// </summary>
	/// <returns><c>true</c>, if statistic was gotten, <c>false</c> otherwise.</returns>
	/// <param name="category">Category.</param>
	/// <param name="value">Value.</param>
	internal bool GetStatistic(string category, out ulong value){

		// A null name reports not found with value 0 instead of throwing from ToLower.
		if(category == null)
		{
			value = 0;
			return false;
		}
		
		string tmpCategory = category.ToLower();
		ulong ulongValue;
		
		// Persisted is searched first, so if a name exists in both dictionaries, the persisted
		// value is returned.
		if(!m_PersistedStatistics.TryGetValue(tmpCategory, out ulongValue))
		{
			if(!m_VolatileStatistics.TryGetValue(tmpCategory, out ulongValue))
			{
				value = 0;
				return false;
			}
		}
		value = ulongValue;
		return true;
	}
	
	/// <summary>
	/// Resets the statistic.
	/// </summary>
	/// <returns><c>true</c>, if statistic was reseted, <c>false</c> otherwise.</returns>
	/// <param name="category">Category.</param>
	internal bool ResetStatistic(string category){
		string tmpCategory = category.ToLower();
		
		ulong value;
		if(m_PersistedStatistics.TryGetValue(tmpCategory, out value))
		{
			// Zeroes rather than removes, so the name is still saved by SaveStatistics.
			m_PersistedStatistics[tmpCategory] = 0;
			return true;
		}
		else if( m_VolatileStatistics.TryGetValue(tmpCategory, out value))
		{
			m_VolatileStatistics[tmpCategory] = 0;
			return true;
		}
		else
		{
			Debug.LogWarning("statistic: " + tmpCategory + " not found");
		}
		
		return false;
	}
	
	internal void DeleteStatistic(string category){
		string tmpCategory = category.ToLower();
		
		this.m_PersistedStatistics.Remove(tmpCategory);
		this.m_VolatileStatistics.Remove(tmpCategory);
		
		// Saves under the empty prefix at once, so the removal reaches PlayerPrefs without a
		// separate save call.
		this.SaveStatistics();
		
		return;
	}
	
	/// <summary>
	/// Saves statistics only persisted
	/// </summary>
	/// <returns></returns>
	internal bool SaveStatistics(){
		return SaveStatistics(String.Empty);
	}

	internal bool SaveStatistics(string statisticsPrefix){
		string allStatistics = string.Empty;

		foreach (KeyValuePair<string, ulong> pair in m_PersistedStatistics)
		{
			allStatistics += pair.Key + "|";
			allStatistics += pair.Value.ToString() + "|";
		}

		// Only persisted counters are written. With an empty prefix the key is just "_Statistics".
		PlayerPrefs.SetString(statisticsPrefix + "_Statistics", allStatistics);

		return true;
	}

	/// <summary>
	/// Loads the statistics.
	/// </summary>
	/// <returns></returns>
	internal bool LoadStatistics(string statisticsPrefix){

		if (!PlayerPrefs.HasKey(statisticsPrefix + "_Statistics"))
		{
			Debug.Log("No statistics found");
			return false;
		}

		string allStatistics = PlayerPrefs.GetString(statisticsPrefix + "_Statistics");
		string[] aPieces = allStatistics.Split('|');
		// The trailing separator adds one empty last piece: "a|3|b|5|" splits into five pieces,
		// and an empty string splits into one, so a valid string always gives an odd count.
		if (aPieces.Length % 2 != 1)
		{
			Debug.LogError("statistics are not correct " + allStatistics);
			return false;
		}
		
		ulong value = 0;
		
		for (int i = 0; i < aPieces.Length - 1; i += 2)
		{
			if(ulong.TryParse(aPieces[i + 1], out value))
			{
				// Loaded values replace matching in-memory counters rather than adding to them,
				// and the default persist flag puts them in the persisted set.
				this.TrackAndOverride (aPieces[i], value);
			}
			else
			{
				// A non-numeric value skips only that pair, and the method still returns true.
				Debug.LogWarning("LoadStatistics warning! " + aPieces[i + 1] + " is NOT a numeric value for parsing!");
			}
		}
		return true;
	}
	
	internal bool LoadStatistics(){
		return LoadStatistics (String.Empty);
	}

	internal void ResetVolatileStatistics(){
		m_VolatileStatistics.Clear();
	}
	internal void ResetAllStatistics(){
		// Clears memory only. PlayerPrefs keeps the old string until the next save.
		m_PersistedStatistics.Clear();
		m_VolatileStatistics.Clear();
	}
	
}
