/*
 * Hosts the game loop: it sizes the back buffer from the Physics dimensions, loads the shared
 * singletons once, and then hands every frame's update and draw to whatever delegates
 * UpdateManager holds. Game1 itself keeps only the graphics manager and the one SpriteBatch that
 * it passes to those draw delegates.
 */
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;
using SilverArcade.SilverSprite.Input;
using System.Windows;

namespace SilverlightIceBreakers
{
    public class Game1 : Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            IsMouseVisible = true;
            // The preferred sizes take effect only after ApplyChanges, which runs before
            // base.Initialize so the later steps see the final size.
            graphics.PreferredBackBufferHeight = Physics.GAME_HEIGHT;
            graphics.PreferredBackBufferWidth = Physics.GAME_WIDTH;
            graphics.ApplyChanges();
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Content loads first, then levels, particles and the update manager, and that order
            // is kept here.
            ContentLoader.Instance().LoadContent(Content);
            LevelLoader.Instance().LoadGame();
            ParticleManager.Instance().Initialize(graphics, Content);
            UpdateManager.Instance().Initialize(this);
        }

        protected override void UnloadContent()
        {
        }


        protected override void Update(GameTime gameTime)
        {
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                Exit();
            // Invoking a null delegate throws, so UpdateManager.Initialize must have assigned
            // Update and Draw before the first frame.
            UpdateManager.Instance().Update.Invoke(gameTime);

            base.Update(gameTime);
        }


        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.DarkSlateGray);

            UpdateManager.Instance().Draw.Invoke(spriteBatch);

            base.Draw(gameTime);
        }
    }
}
