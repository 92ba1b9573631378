// Stand-in for the Unity engine (UnityEngine): terrain data holders; nothing is drawn.
namespace UnityEngine
{
    public enum DetailRenderMode { GrassBillboard = 0, VertexLit = 1, Grass = 2 }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
    }

    public class TerrainData : Object
    {
        public SplatPrototype[] splatPrototypes { get; set; } = new SplatPrototype[0];
        public DetailPrototype[] detailPrototypes { get; set; } = new DetailPrototype[0];

        // The splat blend weights only matter to drawing, which does not happen here.
        public void SetAlphamaps(int x, int y, float[,,] map) { }
    }

    public class SplatPrototype
    {
        public Texture2D texture { get; set; }
        public Texture2D normalMap { get; set; }
        public Vector2 tileSize { get; set; } = new Vector2(15f, 15f);
        public Vector2 tileOffset { get; set; }
    }

    public class DetailPrototype
    {
        public GameObject prototype { get; set; }
        public Texture2D prototypeTexture { get; set; }
        public float minWidth { get; set; } = 1f;
        public float maxWidth { get; set; } = 2f;
        public float minHeight { get; set; } = 1f;
        public float maxHeight { get; set; } = 2f;
        public float noiseSpread { get; set; } = 0.1f;
        public float bendFactor { get; set; } = 0.1f;
        public Color healthyColor { get; set; } = new Color(0.26f, 0.98f, 0.16f, 1f);
        public Color dryColor { get; set; } = new Color(0.8f, 0.74f, 0.1f, 1f);
        public DetailRenderMode renderMode { get; set; } = DetailRenderMode.Grass;
        public bool usePrototypeMesh { get; set; }
    }
}
