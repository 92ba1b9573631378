/*
 * Holds resource paths and shared assets. S_DIR, under persistentDataPath, is where installs and
 * updates write, and R_DIR and SCENE_DIR are the same place as file URLs. Startup code creates the
 * folder tree with CheckDir, reads the bundled key and value config, and loads the resource-name
 * table that GetResName looks up. Icons are cached by name with a reference count. UI textures
 * live in static fields, and each Load method fills its field when given true and clears it when
 * given false.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 资源路径、配置、资源名表、图标与公用贴图
/// </summary>
public class Resource
{
    // 可写的资源根目录（安装和更新的文件都在这里）
    public static string S_DIR
    {
        // persistentDataPath has no trailing slash, so "/res/" is added, and callers append
        // relative names directly, as in S_DIR + "install.ver".
        get { return Application.persistentDataPath + "/res/"; }
    }
    // 同一目录的WWW地址
    public static string R_DIR
    {
        get { return "file://" + S_DIR; }
    }
    // 场景包的WWW地址
    public static string SCENE_DIR
    {
        get { return R_DIR + "sc/"; }
    }

    public static GUIResource tipsRes;
    public static string curLoadingTips;

    public static Texture2D userLoginTexture;
    public static Texture2D logoTexture;
    public static Texture2D guiFullScreenBGTexture;
    public static Material logoEffectMat;
    public static Texture2D[] handTexture;
    /// <summary>
    /// Starts as three empty slots, so indexing before loading gives null instead of going out of
    /// range.
    /// </summary>
    public static Texture2D[] militaryHpTexture = new Texture2D[3];
    public static Texture2D[] greenNumberTexture;
    public static Texture2D[] yellowNumberTexture;
    public static Texture2D[] redNumberTexture;
    public static Texture2D[] battleCountNumberTexture;
    public static float battleNumberTexWidth;
    public static float battleNumberTexHeight;
    public static float specialNumberTexWidth;
    public static float specialNumberTexHeight;

    private static Dictionary<int, string> resNames = new Dictionary<int, string>();
    private static Dictionary<string, Texture2D> icons = new Dictionary<string, Texture2D>();
    private static Dictionary<string, int> iconRefs = new Dictionary<string, int>();

    /// <summary>
    /// The empty entry creates S_DIR itself; CreateDirectory builds every missing parent and does
    /// nothing for folders that already exist.
    /// </summary>
    private static readonly string[] dirs = { "", "ef/", "ef/cm", "ef/sk", "au/", "au/ui", "i/", "sc/", "sc/m", "a/", "d/",
        "o/", "s/", "client/", "bt/", "sk/", "st/" };

    // 建立资源目录
    public static void CheckDir()
    {
        foreach (string dir in dirs)
        {
            Directory.CreateDirectory(S_DIR + dir);
        }
    }

    // 读取随游戏发布的配置（Resources/config：每行 key<TAB>value）
    public static void ReadConfig()
    {
        TextAsset text = Resources.Load("config") as TextAsset;
        if (text == null)
        {
            return;
        }
        foreach (string line in text.text.Split('\n'))
        {
            // TrimEnd handles CRLF files; lines without a tab, such as blank ones, are skipped,
            // and any fields after the second are ignored.
            string[] kv = line.TrimEnd('\r').Split('\t');
            if (kv.Length < 2)
            {
                continue;
            }
            string value = kv[1];
            switch (kv[0])
            {
                // A flag is true only for exactly "1"; unknown keys are ignored, and a key that
                // appears again overrides its earlier value.
                case "enableInstall": Config.enableInstall = value == "1"; break;
                case "enableUpdate": Config.enableUpdate = value == "1"; break;
                case "enablePay": Config.enablePay = value == "1"; break;
                case "isDebugLog": Config.isDebugLog = value == "1"; break;
                case "CHANNEL_ID": Config.CHANNEL_ID = value; break;
                case "CHANNEL_NAME": Config.CHANNEL_NAME = value; break;
                case "DOWNLOAD_URL": UpdateManager.DOWNLOAD_URL = value; break;
                // Control.netManager must already exist when this key is read.
                case "NET_URL": Control.netManager.InitUrl(value); break;
            }
        }
    }

    // 资源名表 ti_ziyuan.dat：数量，然后每条 (int id, string name)
    public static void LoadAllResNameFromDat(ref string finish)
    {
        // Cleared first, so a reload keeps no stale ids; after a read error, the entries read
        // before the failure remain.
        resNames.Clear();
        FileIO fileIO = new FileIO("d", "ti_ziyuan.dat", true);
        if (fileIO.CheckFile())
        {
            try
            {
                // The count is read as a short, and then each entry is an int id followed by a
                // string.
                int count = fileIO.GetShort();
                for (int i = 0; i < count; i++)
                {
                    int id = fileIO.GetInt();
                    resNames[id] = fileIO.GetString();
                }
            }
            catch (System.Exception err)
            {
                Debuger.Log(err.ToString());
                // finish changes only on error, so a missing file leaves it untouched and simply
                // yields an empty table.
                finish = "读取ti_ziyuan时出错";
            }
        }
        fileIO.Close();
    }

    // 未知的资源id返回null（表示没有资源）
    public static string GetResName(int id)
    {
        string name;
        return resNames.TryGetValue(id, out name) ? name : null;
    }

    // 图标贴图（同名共用，FreeIcon释放一次引用）；linear只为调用形式保留
    public static Texture2D GetIcon(string name, int width, int height, bool mipmap = false, bool linear = false)
    {
        if (name == null)
        {
            return null;
        }
        Texture2D tex;
        // The first request creates a blank ARGB32 texture of the given size; later requests for
        // the same name return that texture whatever width, height or mipmap they pass.
        if (!icons.TryGetValue(name, out tex))
        {
            tex = new Texture2D(width, height, TextureFormat.ARGB32, mipmap);
            tex.name = name;
            icons[name] = tex;
            iconRefs[name] = 0;
        }
        // For example, two GetIcon("a") calls and one FreeIcon("a") keep the entry; a second
        // FreeIcon removes it.
        iconRefs[name]++;
        return tex;
    }

    public static void FreeIcon(string name)
    {
        // Freeing an unknown or already removed name does nothing.
        if (name != null && iconRefs.ContainsKey(name) && --iconRefs[name] <= 0)
        {
            icons.Remove(name);
            iconRefs.Remove(name);
        }
    }

    // 预制件：调用者会立即实例化，原件在本帧结束时销毁
    public static Object GetPrefab(string name)
    {
        GameObject go;
        // These two names are built in code; every other name is loaded from Resources, and a
        // missing one gives null.
        if (name == "DualJoysticks")
        {
            go = new GameObject(name);
            GameObject left = new GameObject("Left");
            left.transform.parent = go.transform;
            GameObject stick = new GameObject("LeftJoystick");
            stick.transform.parent = left.transform;
            stick.AddComponent<Joystick>();
        }
        else if (name == "BlobShadow")
        {
            go = new GameObject(name);
            go.AddComponent<MeshRenderer>();
        }
        else
        {
            return Resources.Load(name, typeof(GameObject));
        }
        Object.Destroy(go);
        return go;
    }

    private static Texture2D LoadUITexture(string name)
    {
        return Resources.Load("UI/" + name, typeof(Texture2D)) as Texture2D;
    }

    private static Texture2D[] LoadUITextures(string name, int count)
    {
        Texture2D[] texs = new Texture2D[count];
        for (int i = 0; i < count; i++)
        {
            // For example, ("shou_", 4) loads shou_0 to shou_3 from Resources/UI; a missing image
            // leaves null in its slot.
            texs[i] = LoadUITexture(name + i);
        }
        return texs;
    }

    public static void LoadUserLoginTexture(bool load)
    {
        userLoginTexture = load ? LoadUITexture("denglubeijing") : null;
    }

    public static void LoadLogoTexture(bool load)
    {
        logoTexture = load ? LoadUITexture("logo") : null;
    }

    // 数字0-9，10为特殊字
    public static void LoadNumberTexture(bool load)
    {
        // The coloured sets hold 11 images, with index 10 as the special glyph; the combo set has
        // only the ten digits.
        greenNumberTexture = load ? LoadUITextures("shuzi_lv_", 11) : null;
        yellowNumberTexture = load ? LoadUITextures("shuzi_huang_", 11) : null;
        redNumberTexture = load ? LoadUITextures("shuzi_hong_", 11) : null;
        battleCountNumberTexture = load ? LoadUITextures("shuzi_lianji_", 10) : null;
        if (load)
        {
            // The cell sizes are read from the green set only.
            battleNumberTexWidth = greenNumberTexture[0].width;
            battleNumberTexHeight = greenNumberTexture[0].height;
            specialNumberTexWidth = greenNumberTexture[10].width;
            specialNumberTexHeight = greenNumberTexture[10].height;
        }
    }

    public static void LoadHandTexture(bool load)
    {
        handTexture = load ? LoadUITextures("shou_", 4) : null;
    }

    // [0]血条底 [1]血条 [2]另一种血条
    public static void LoadMilitaryTexture(bool load)
    {
        // False resets the field to three empty slots rather than to null.
        militaryHpTexture = load ? LoadUITextures("xuetiao_", 3) : new Texture2D[3];
    }
}
