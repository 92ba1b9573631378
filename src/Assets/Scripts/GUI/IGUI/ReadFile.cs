/*
 * Loads a TextAsset from Resources and parses it as FileIO does; a missing or non-text asset gives
 * an empty reader whose CheckFile returns false.
 */
using UnityEngine;

/// <summary>
/// 读取打包在Resources中的文本文件（如界面布局 "Layout/名字"），格式与FileIO相同
/// </summary>
public class ReadFile : FileIO
{
    public ReadFile(string path)
        : base(Load(path))
    {
    }

    private static string Load(string path)
    {
        TextAsset text = Resources.Load(path) as TextAsset;
        return text != null ? text.text : null;
    }
}
