// Stand-in for the Unity engine's ImageConversion (PNG encoding of a texture). The renderer has no
// pixels, so the encoded image is empty.
namespace UnityEngine
{
    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(this Texture2D texture) => new byte[0];
    }
}
