using System.Runtime.InteropServices;
using UnityEngine;

/// <summary> This is a bridge to the native plug-in
/// </summary>
class HardwareCursorsSystemBridge
{
    /// <summary>
    /// Both calls go to the native CursorPlugin library and fail at call time if it cannot be
    /// loaded.
    /// </summary>
    [DllImport("CursorPlugin")]
    internal static extern void SetCurrentCursor(int id);

    [DllImport("CursorPlugin")]
    internal static extern void InitializeCursor(int id, string path);
}
