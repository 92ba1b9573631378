// Stand-in for the Unity engine (UnityEngine): shaders and materials are plain property holders.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Shaders are named placeholders cached by name, and a material holds only the properties set
    /// on it or copied from its source material.
    /// </summary>
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        // No shader files exist: every name asked for gets an (empty) shader of that name.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!shaders.TryGetValue(name, out var shader) || shader == null) shaders[name] = shader = new Shader { name = name };
            return shader;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var pair in source.properties) properties[pair.Key] = pair.Value;
        }

        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => Get("_MainTex", (Texture)null); set => SetTexture("_MainTex", value); }
        /// <summary>
        /// This is true only for properties that were set on this material or copied in, unlike
        /// Unity, which answers from the properties that the shader declares.
        /// </summary>
        public bool HasProperty(string propertyName) => properties.ContainsKey(propertyName);
        public void SetFloat(string propertyName, float value) => properties[propertyName] = value;
        public void SetColor(string propertyName, Color value) => properties[propertyName] = value;
        public Color GetColor(string propertyName) => Get(propertyName, Color.white);
        public void SetTexture(string propertyName, Texture value) => properties[propertyName] = value;
        T Get<T>(string propertyName, T fallback) => properties.TryGetValue(propertyName, out var v) && v is T value ? value : fallback;
    }

    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static Material skybox { get; set; }
    }

    public static class Graphics
    {
        // Drawn inside OnGUI, so it is recorded like GUI.DrawTexture.
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) => GUI.DrawTexture(screenRect, texture);
    }
}
