/*
 * Serializable foldout flags: an overall flag plus per-action flags for a transition, and an
 * overall flag plus per-state entries for a state group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TransitionsFoldoutPrefs
{
	public bool foldout = false;
	public List<bool> m_ActionsFoldout = new List<bool>();
}

[System.Serializable]
public class StateGroupFoldoutPrefs
{
    public bool foldout = false;
    public List<StateFoldoutPrefs> m_StatesFoldout = new List<StateFoldoutPrefs>();
}
