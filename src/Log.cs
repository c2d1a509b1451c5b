using System.Diagnostics;

/// <summary>
/// Log hooks: debug messages go to MessageGenerated and battle messages go to
/// BattleMessageGenerated.
/// </summary>
public class Log
{
    public static MessageGeneratedEventHandler MessageGenerated;
    public static BattleMessageGeneratedEventHandler BattleMessageGenerated;

    /// <summary>
    /// Generates a log message for debugging purposes
    /// </summary>
    /// <param name="message"></param>
    [Conditional("DEBUG")]
    public static void Write(string message)
    {
        if (MessageGenerated != null)
            MessageGenerated.Invoke(message);
        else
            UnityEngine.Debug.Log("no receiver added");
    }

    /// <summary>
    /// Generates a log message for debugging purposes if the first argument is true
    /// </summary>
    /// <param name="message"></param>
    [Conditional("DEBUG")]
    public static void Write(bool predicate, string message)
    {
        if (predicate == true)
        {
            if (MessageGenerated != null)
                MessageGenerated.Invoke(message);
        }
    }

    public static void WriteBattleMessage(string strText)
    {
        if (BattleMessageGenerated != null)
            BattleMessageGenerated.Invoke(strText);
    }
}
