/*
 * Sends each message both to Unity's log and to the on-screen UnityGuiConsole list;
 * Config.isDebugLog, which Resource.ReadConfig can set from the bundled config, gates the first
 * two methods.
 */
using UnityEngine;

/// <summary>
/// 日志：Log和LogWarning只在Config.isDebugLog时输出，错误总是输出
/// </summary>
public class Debuger
{
    public static void Log(object message)
    {
        if (Config.isDebugLog)
        {
            Debug.Log(message);
            UnityGuiConsole.Add(message);
        }
    }

    public static void LogWarning(object message)
    {
        if (Config.isDebugLog)
        {
            Debug.LogWarning(message);
            UnityGuiConsole.Add(message);
        }
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
        UnityGuiConsole.Add(message);
    }
}
