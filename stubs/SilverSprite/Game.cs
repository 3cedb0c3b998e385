// Stand-in for SilverSprite's Game: MonoGame's Game whose Content loads plain files from the
// content folder (name.png, name.wav, name.spritefont) instead of compiled content.
using System;
using System.IO;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace SilverArcade.SilverSprite
{
    public class Game : Microsoft.Xna.Framework.Game
    {
        public Game()
        {
            Content = new FileContentManager(Services);
        }
    }

    public class FileContentManager : ContentManager
    {
        public FileContentManager(IServiceProvider services) : base(services)
        {
        }

        public override T Load<T>(string assetName)
        {
            string path = Path.Combine(AppContext.BaseDirectory, RootDirectory, assetName);
            if (typeof(T) == typeof(Texture2D))
            {
                var device = ((IGraphicsDeviceService)ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice;
                return (T)(object)Texture2D.FromFile(device, path + ".png");
            }
            if (typeof(T) == typeof(SoundEffect))
                return (T)(object)SoundEffect.FromFile(path + ".wav");
            if (typeof(T) == typeof(SpriteFont))
            {
                // XNA's font description: FontName names a .ttf beside it, Size its size.
                XElement font = XDocument.Load(path + ".spritefont").Root.Element("Asset");
                var fonts = new FontSystem();
                string ttf = Path.Combine(Path.GetDirectoryName(path), font.Element("FontName").Value + ".ttf");
                fonts.AddFont(File.ReadAllBytes(ttf));
                return (T)(object)fonts.GetFont(float.Parse(font.Element("Size").Value, System.Globalization.CultureInfo.InvariantCulture));
            }
            return base.Load<T>(assetName);
        }
    }
}
