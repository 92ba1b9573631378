// Stand-in for the Unity engine (UnityEngine): textures are blank pixel holders; nothing is drawn.
namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        /// <summary>
        /// The format and mipmap arguments are ignored, unlike Unity; every pixel is held as a
        /// Color.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// Out-of-range coordinates are always clamped to the edge in this stub, while Unity clamps
        /// or repeats them by the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
            return block;
        }

        public void SetPixels(Color[] colors) => System.Array.Copy(colors, pixels, System.Math.Min(colors.Length, pixels.Length));

        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        // There is no video memory to create, discard or free.
        public bool Create() => true;
        public void DiscardContents() { }
        public void Release() { }
    }
}
