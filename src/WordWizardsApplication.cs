/*
 * Starts additive level loads and writes a timestamped log line for each load, only while
 * RootStart loading-chain logging is enabled.
 */
using UnityEngine;

public class WordWizardsApplication
{
    private static void LoadingChainLogging(string text)
    {
        if (!RootStart.m_LoadingChainLoggingEnabled)
        {
            return;
        }

        Debug.Log("LoadingChainLogging " + System.DateTime.Now.ToLongTimeString() + ": Begin " + text);
    }

    public static AsyncOperation LoadLevelAdditiveAsync(object source, string levelName)
    {
        // The log line names the caller's class, so each entry shows which component requested the
        // load.
        LoadingChainLogging(source.GetType().Name + " - Loading " + levelName);
        return Application.LoadLevelAdditiveAsync(levelName);
    }
}
