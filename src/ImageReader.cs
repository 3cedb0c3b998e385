/*
 * Builds a Board from a marker image plus a background texture. It first copies every pixel into a
 * flat row-major array (index h * width + w). It then scans that array and creates a CirclePeg at
 * the pixel's own coordinates for each match. Every matching pixel yields its own peg, so a
 * three-pixel blob makes three pegs.
 */
using System.Collections.Generic;
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;

namespace SilverlightIceBreakers
{
    internal class ImageReader
    {
        /// <summary>
        /// Creates a board object from the map image given.
        /// Each red pixel is converted into a circle peg at that position.
        /// </summary>
        public static Board ConvertToBoard(Texture2D map, Texture2D bg)
        {
            var pegs = new List<Peg>();
            Color[] data = new Color[map.Width * map.Height];

            for (int h = 0; h < map.Height; h++)
            {
                for (int w = 0; w < map.Width; w++)
                {
                    data[h * map.Width + w] = map.GetPixel(w, h);
                }
            }

            for(int h = 0; h < map.Height; h++)
            {
                for(int w = 0; w < map.Width; w++)
                {
                    Color color = data[h*map.Width+w];
                    // The first test compares only R, G and B, so alpha is ignored there.
                    // Color.Red is also accepted.
                    if((color.R == 237 && color.G == 28 && color.B == 36)||
                        color == Color.Red)
                    {
                        Vector2 pos = new Vector2(w, h);
                        var peg = new CirclePeg(pos);
                        pegs.Add(peg);
                    }
                }
            }

            return new Board(pegs,bg);


        }
    }
}
