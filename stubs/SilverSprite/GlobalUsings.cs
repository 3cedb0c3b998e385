// Stand-in for SilverSprite, the XNA-style framework the game was written against. It renders
// nothing itself: every type below is MonoGame's (text is FontStashSharp's), under the names that
// the game's files use.
global using Vector2 = Microsoft.Xna.Framework.Vector2;
global using Vector3 = Microsoft.Xna.Framework.Vector3;
global using Rectangle = Microsoft.Xna.Framework.Rectangle;
global using Point = Microsoft.Xna.Framework.Point;
global using Color = Microsoft.Xna.Framework.Color;
global using MathHelper = Microsoft.Xna.Framework.MathHelper;
global using GameTime = Microsoft.Xna.Framework.GameTime;
global using GraphicsDeviceManager = Microsoft.Xna.Framework.GraphicsDeviceManager;
global using PlayerIndex = Microsoft.Xna.Framework.PlayerIndex;
global using SpriteBatch = Microsoft.Xna.Framework.Graphics.SpriteBatch;
global using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;
global using SpriteEffects = Microsoft.Xna.Framework.Graphics.SpriteEffects;
global using Keyboard = Microsoft.Xna.Framework.Input.Keyboard;
global using KeyboardState = Microsoft.Xna.Framework.Input.KeyboardState;
global using Keys = Microsoft.Xna.Framework.Input.Keys;
global using ContentManager = Microsoft.Xna.Framework.Content.ContentManager;
global using SoundEffect = Microsoft.Xna.Framework.Audio.SoundEffect;
global using SoundEffectInstance = Microsoft.Xna.Framework.Audio.SoundEffectInstance;
global using SpriteFont = FontStashSharp.SpriteFontBase;
// SpriteBatch.DrawString for FontStashSharp's fonts.
global using FontStashSharp;

// Namespaces that the game's files import but take nothing from.
namespace SilverArcade.SilverSprite.Audio { }
namespace System.Windows.Controls { }
namespace System.Windows.Ink { }
namespace System.Windows.Media.Animation { }
