/*
 * Keeps the latest messages in one static list shared by all instances and fed by Debuger, and
 * draws them as a single label covering most of the screen.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 屏幕上的日志窗口（调试时添加），显示Debuger最近的输出
/// </summary>
public class UnityGuiConsole : MonoBehaviour
{
    private const int MAX_LINES = 20;
    private static List<string> lines = new List<string>();

    public static void Add(object message)
    {
        lines.Add(message == null ? "null" : message.ToString());
        if (lines.Count > MAX_LINES)
        {
            // The 21st line drops the oldest one, keeping 20.
            lines.RemoveAt(0);
        }
    }

    void OnGUI()
    {
        GUI.Label(new Rect(10, 40, Screen.width - 20, Screen.height - 50), string.Join("\n", lines.ToArray()));
    }
}
