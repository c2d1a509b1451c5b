using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary> Set the mouse pointer to one of the pre-defined icons
/// WARNING:   - Works only in Windows Standalone
///            - The cursors will be set only over the screen where the player is, if the game will lose the focus the pointer will be a change back to What ever was before.
///            - In the editor the icons will be changed but the change will be overridden by the editor's icon
/// </summary>
class HardwareCursorMgr
{
    /// <summary>
    /// Cursor files are read from Resources/Cursors under the application data path.
    /// </summary>
    private static readonly string m_CursorPath = Application.dataPath + "/Resources/Cursors/";
    private static readonly Dictionary<int, string> m_cursorMap = new Dictionary<int, string>();

    /// <summary>
    /// Adding a key twice throws, so this must only run while the map is empty.
    /// </summary>
    private static void MapCursors()
    {
        m_cursorMap.Add((int)HardwareCursorTypes.Arrow, "arrow.cur");
        m_cursorMap.Add((int)HardwareCursorTypes.HandOpen, "hand_open.cur");
        m_cursorMap.Add((int)HardwareCursorTypes.HandGrabbing, "hand_grabbing.cur");

        m_cursorMap.Add((int)HardwareCursorTypes.Loading, "loading.ani");
        m_cursorMap.Add((int)HardwareCursorTypes.Help, "help.ani");
    }

    public static void SetCursor(HardwareCursorTypes cursorType)
    {
    }


    #region System Related
    /// <summary>
    /// This function is to run only once at the beginning of the game after every required resource is loaded
    /// or the game won't be able to change the cursors
    /// </summary>
    internal static void InitCursors()
    {
        // Mapping runs only on the first call, so calling again does not try to add the same keys
        // twice.
        if (m_cursorMap.Count == 0)
        {
            MapCursors();
        }

        // Missing keys are collected and removed after the loop, since a dictionary cannot be
        // changed while it is being enumerated.
        List<int> notFoundCursors = new List<int>();
        foreach (KeyValuePair<int, string> pair in m_cursorMap)
        {
            string filePath = m_CursorPath + pair.Value;
            if (!File.Exists(filePath))
            {
                Debug.LogError("HardwareCursorMgr: Cursor " + filePath + " not found!");
                notFoundCursors.Add(pair.Key);
                continue;
            }

            Debug.Log("HardwareCursorMgr: InitCursors(). Looking for " + pair.Value + " in " + filePath);
            // Each found cursor is registered with the native plug-in under its enum value as id.
            HardwareCursorsSystemBridge.InitializeCursor(pair.Key, filePath);
        }

        foreach (var val in notFoundCursors)
        {
            // Cursors whose files were not found are dropped from the map.
            m_cursorMap.Remove(val);
        }
    }
    #endregion
}
