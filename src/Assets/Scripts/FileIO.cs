/*
 * Loads a tab-separated text table into one flat array of fields, dropping blank lines and
 * line-end characters. A cursor then hands the fields out in order, so each Get call takes the
 * next field whatever line it came from. A missing file leaves fields null, CheckFile then returns
 * false, and any Get throws EndOfStreamException. Close drops the data.
 */
using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;

/// <summary>
/// 读取数据表（Resource.S_DIR + dir + "/" + name）：文本，每行以TAB分隔字段，空行跳过，
/// Get*按顺序依次取下一个字段（跨行）
/// </summary>
public class FileIO
{
    private string[] fields;
    private int pos;

    public FileIO(string dir, string name, bool isEncrypt)
    {
        string path = Resource.S_DIR + dir + "/" + name;
        if (File.Exists(path))
        {
            Split(File.ReadAllText(path));
        }
    }

    /// <summary>
    /// Lets a subclass such as ReadFile pass the text directly; a null text leaves the reader
    /// empty, the same as a missing file.
    /// </summary>
    protected FileIO(string text)
    {
        if (text != null)
        {
            Split(text);
        }
    }

    private void Split(string text)
    {
        List<string> list = new List<string>();
        foreach (string line in text.Split('\n'))
        {
            string l = line.TrimEnd('\r');
            if (l.Length > 0)
            {
                list.AddRange(l.Split('\t'));
            }
        }
        fields = list.ToArray();
        pos = 0;
    }

    public bool CheckFile()
    {
        return fields != null;
    }

    public string GetString()
    {
        if (fields == null || pos >= fields.Length)
        {
            throw new EndOfStreamException("no more data");
        }
        return fields[pos++];
    }

    public int GetInt()
    {
        return int.Parse(GetString(), CultureInfo.InvariantCulture);
    }

    public short GetShort()
    {
        return (short)GetInt();
    }

    public byte GetByte()
    {
        return (byte)GetInt();
    }

    public float GetFloat()
    {
        return float.Parse(GetString(), CultureInfo.InvariantCulture);
    }

    public bool GetBoolean()
    {
        string s = GetString();
        // "1" and "0" are handled directly and anything else goes to bool.Parse, so "True" works
        // while "yes" throws FormatException.
        return s == "1" || (s != "0" && bool.Parse(s));
    }

    public void Close()
    {
        fields = null;
        pos = 0;
    }
}
