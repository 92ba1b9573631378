// Stand-in for the Unity engine (UnityEngine): assets. Resources reads text assets from the game's
// Resources folder; art does not exist and comes back as blank placeholders named after what was asked.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal TextAsset(byte[] bytes) { this.bytes = bytes; }
        public byte[] bytes { get; }
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
    }

    public class ScriptableObject : Object { }

    public static class Resources
    {
        public static Object Load(string path) => Load(path, null);

        // A file under Resources/ named path (any extension) is a TextAsset; else a placeholder of the type
        // asked for (untyped: a texture under UI/, otherwise a prefab).
        public static Object Load(string path, Type systemTypeInstance)
        {
            string full = Path.Combine(Application.dataPath, "Resources", path), folder = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
            string file = Directory.Exists(folder)
                ? Directory.EnumerateFiles(folder).FirstOrDefault(f => !f.EndsWith(".meta") && Path.GetFileNameWithoutExtension(f).Equals(stem, StringComparison.OrdinalIgnoreCase))
                : null;
            Type type = systemTypeInstance ?? (file != null ? typeof(TextAsset) : path.StartsWith("UI/") ? typeof(Texture2D) : typeof(GameObject));
            if (file != null && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(file)) { name = stem };
            return Placeholder.For(type, stem);
        }

        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1f };
    }

    // A bundle holds either a ScriptableObject written as JSON (its "$type" names the class, the other members
    // are its fields) or placeholders typed by the bundle's folder: au/ sounds, i/ textures, else prefabs.
    public class AssetBundle : Object
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        readonly string url;
        Object main;

        AssetBundle(string url, Object main) { this.url = url; this.main = main; }

        public Object mainAsset => main ??= Placeholder.For(FolderType, Path.GetFileNameWithoutExtension(url));
        public Object Load(string name) => Load(name, null);
        public Object Load(string name, Type type) => main is ScriptableObject ? main : Placeholder.For(type ?? FolderType, name);
        public void Unload(bool unloadAllLoadedObjects) { }

        Type FolderType => url.Contains("/au/") ? typeof(AudioClip) : url.Contains("/i/") ? typeof(Texture2D) : typeof(GameObject);

        internal static AssetBundle Open(string url, byte[] bytes)
        {
            string text = bytes == null ? "" : Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF', ' ', '\t', '\r', '\n');
            JsonObject json = null;
            if (text.StartsWith("{"))
                try { json = JsonNode.Parse(text) as JsonObject; } catch (JsonException) { }
            if (json?["$type"] is not JsonValue typeName) return new AssetBundle(url, null);
            json.Remove("$type");
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName.GetValue<string>()))
                .First(t => t != null && typeof(ScriptableObject).IsAssignableFrom(t));
            return new AssetBundle(url, (Object)json.Deserialize(type, options));
        }
    }

    internal static class Placeholder
    {
        internal static Texture2D Texture(string name) => new Texture2D(2, 2) { name = name };
        internal static AudioClip Audio(string name) => AudioClip.CreatePlaceholder(name, 2f);
        internal static GameObject Prefab(string name) => GameObject.Asset(name);
        internal static Font Font(string name) => new Font(name);

        internal static Object For(Type type, string name) =>
            type == typeof(Texture2D) || type == typeof(Texture) ? Texture(name)
            : type == typeof(AudioClip) ? Audio(name)
            : type == typeof(Font) ? Font(name)
            : type == typeof(GameObject) || type == typeof(Object) ? Prefab(name)
            : null;
    }
}
