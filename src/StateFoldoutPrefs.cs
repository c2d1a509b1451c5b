/*
 * Serializable foldout flag plus the nested transition foldout preferences.
 */
using System.Collections.Generic;

[System.Serializable]
public class StateFoldoutPrefs {

    public bool foldout;
    public List<TransitionsFoldoutPrefs> m_TransitionsFoldout = new List<TransitionsFoldoutPrefs>();
}
