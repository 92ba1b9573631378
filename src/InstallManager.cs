/*
 * Copies every file under StreamingAssets into Resource.S_DIR once per resource version, spreading
 * the copies over frames so a caller can show progress. Install compares the marker file with
 * Config.resourceVer and finishes at once on a match; otherwise it queues all files, sums their
 * sizes and switches Update on. Update copies one queued file per frame and writes the marker on
 * the frame after the queue empties, so an install cut off midway runs again in full next time.
 * Callers poll GetStatus for STATUS_FINISH and read the size getters for progress.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 首次运行时把随包资源（StreamingAssets）复制到Resource.S_DIR，每帧复制一个文件
/// </summary>
public class InstallManager : MonoBehaviour
{
    public static int STATUS_FINISH = 2;
    private const int STATUS_INSTALL = 1;
    private const string MARK_FILE = "install.ver";   // 记录已安装的资源版本

    private int status = 0;
    private Queue<string> files = new Queue<string>();
    private long currentSize;
    private long maxSize;

    // 返回true表示不需要安装
    public bool Install()
    {
        string mark = Resource.S_DIR + MARK_FILE;
        if (File.Exists(mark) && File.ReadAllText(mark) == Config.resourceVer)
        {
            status = STATUS_FINISH;
            return true;
        }
        if (Directory.Exists(Application.streamingAssetsPath))
        {
            foreach (string file in Directory.GetFiles(Application.streamingAssetsPath, "*", SearchOption.AllDirectories))
            {
                files.Enqueue(file);
                maxSize += new FileInfo(file).Length;
            }
        }
        status = STATUS_INSTALL;
        if (files.Count == 0)
        {
            // With nothing to copy, calling Update here writes the marker at once, so Install
            // returns true.
            Update();
        }
        return status == STATUS_FINISH;
    }

    void Update()
    {
        if (status != STATUS_INSTALL)
        {
            return;
        }
        if (files.Count > 0)
        {
            string file = files.Dequeue();
            // The StreamingAssets prefix is replaced by S_DIR, keeping subfolders; for example,
            // StreamingAssets/d/a.dat becomes S_DIR + d/a.dat.
            string dest = Resource.S_DIR + file.Substring(Application.streamingAssetsPath.Length).TrimStart('/', '\\');
            Directory.CreateDirectory(Path.GetDirectoryName(dest));
            File.Copy(file, dest, true);
            currentSize += new FileInfo(file).Length;
            return;
        }
        File.WriteAllText(Resource.S_DIR + MARK_FILE, Config.resourceVer);
        status = STATUS_FINISH;
    }

    public int GetStatus()
    {
        return status;
    }

    // 单位MB
    public float GetCurrentInstallSize()
    {
        // 1048576 is 2^20 bytes per MB; for example, 5242880 bytes gives 5.00.
        return currentSize / 1048576f;
    }

    public float GetMaxInstallSize()
    {
        return maxSize / 1048576f;
    }

    public string GetCurrentInstallSizeString()
    {
        return GetCurrentInstallSize().ToString("0.00");
    }

    public string GetMaxInstallSizeString()
    {
        return GetMaxInstallSize().ToString("0.00");
    }
}
