// Stand-in for the Unity engine's rendering types (Texture, Texture2D, RenderTexture, Sprite,
// Material, Graphics, GL, Screen): a renderer with no pixels. Textures keep their size, drawing
// calls do nothing, and missing art is a blank placeholder of these types.
namespace UnityEngine
{
    public enum TextureFormat { ARGB32 = 5 }

    public enum SpriteMeshType { FullRect, Tight }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
            : this(width, height) { }

        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }

        public static RenderTexture active { get; set; }
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f,
            uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight) =>
            new Sprite { texture = texture };

        // The blank placeholder for missing sprite art.
        internal static Sprite Blank() => Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.one / 2);
    }

    public class Material : Object
    {
        private readonly System.Collections.Generic.Dictionary<string, Color> _colors = new();
        public void SetColor(string name, Color value) => _colors[name] = value;
        public Color GetColor(string name) => _colors.TryGetValue(name, out var c) ? c : default;
    }

    public static class Graphics
    {
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat = null) { }
    }

    public static class GL
    {
        /// <summary>
        /// PushMatrix and PopMatrix do nothing here, so a modelview set between them stays after
        /// PopMatrix, unlike Unity, whose PopMatrix restores it.
        /// </summary>
        public static Matrix4x4 modelview { get; set; } = Matrix4x4.identity;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920 in this stub, unlike Unity, which reports the current
        /// screen or window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
