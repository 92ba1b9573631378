/*
 * IAssetEvent is the callback base for an asset load request: subclasses handle success and
 * failure, and it carries the requested name, type and directory. Asset holds a loaded bundle, its
 * main object, paths and a reference count.
 */
using UnityEngine;
using System;

public abstract class IAssetEvent  
{
    /// <summary>
    /// Defaults to ENormal unless a subclass or caller changes it.
    /// </summary>
    public EAssetType file_type = EAssetType.ENormal;
    string file_name;
    string location_dir;
    public abstract bool OnAssetLoad(Asset asset);
    public abstract void OnAssetLoadFailed(string error);
    public IAssetEvent(string file_name)
    {
        this.file_name = file_name;
    }
    public string AssetName
    {
        get { return file_name; }
    }
    /// <summary>
    /// FullPath and LoacationDir read and write the same field, so setting one changes the other.
    /// </summary>
    public string FullPath
    {
        get
        {
            return location_dir;
        }
        set
        {
            location_dir = value; 
        }
    }
    public string LoacationDir
    {
        get
        {
            return location_dir;
        }
        set
        {
            location_dir = value;
        }
    }
}

public class Asset
{
    public string asset_name;
    public int reference_count;
    public string location_dir;
    public string full_path;
    public AssetBundle assset_bundle;
    public UnityEngine.Object main_asset;
    public Asset()
    {
    }
}
