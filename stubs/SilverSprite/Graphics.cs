// Stand-in for SilverSprite's Texture2D.GetPixel, on MonoGame's Texture2D: the texture's data is
// read once and kept, so reading every pixel of a map costs one GetData.
using System.Runtime.CompilerServices;

namespace SilverArcade.SilverSprite.Graphics
{
    public static class TextureExtensions
    {
        static readonly ConditionalWeakTable<Texture2D, Color[]> myPixels = new ConditionalWeakTable<Texture2D, Color[]>();

        public static Color GetPixel(this Texture2D texture, int x, int y)
        {
            Color[] data = myPixels.GetValue(texture, t =>
            {
                var pixels = new Color[t.Width * t.Height];
                t.GetData(pixels);
                return pixels;
            });
            return data[y * texture.Width + x];
        }
    }
}
