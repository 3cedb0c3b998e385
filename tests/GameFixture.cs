using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SilverArcade.SilverSprite.Graphics;
using SilverlightIceBreakers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PegGame.Tests
{
    /// <summary>
    /// One real Game1 (under Xvfb in CI) on a thread of its own, since its graphics context
    /// belongs to the thread that made it; tests hand their work to that thread.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        private readonly BlockingCollection<Action> myWork = new BlockingCollection<Action>();
        private readonly Thread myThread;
        public Game1 Game;
        public SpriteBatch Batch;

        public GameFixture()
        {
            myThread = new Thread(() => { foreach (Action work in myWork.GetConsumingEnumerable()) work(); });
            myThread.Start();
            Run(() =>
            {
                Game = new Game1();
                Game.RunOneFrame();
                Batch = new SpriteBatch(Game.GraphicsDevice);
            });
        }

        public void Run(Action action)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                myWork.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Frames of the given length, each updated and drawn as Game1 does.
        /// </summary>
        public void Step(float seconds, int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                UpdateManager.Instance().Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds)));
                UpdateManager.Instance().Draw(Batch);
            }
        }

        /// <summary>
        /// Moves the X pointer over the game's window to (x, y) and holds or lets go of the left
        /// button, as a player would; the game reads it through Mouse.GetState.
        /// </summary>
        public void Mouse(int x, int y, bool pressed)
        {
            Rectangle window = Game.Window.ClientBounds;
            string button = pressed ? "mousedown" : "mouseup";
            Process.Start("xdotool", $"mousemove {window.X + x} {window.Y + y} {button} 1").WaitForExit();
            // SDL reads the pointer again only after it has seen the X server's events.
            Thread.Sleep(20);
            SDL_PumpEvents();
        }

        public void Click(int x, int y)
        {
            Mouse(x, y, true);
            Step(0.02f);
            Mouse(x, y, false);
            Step(0.02f);
        }

        /// <summary>
        /// The colour on screen at (x, y) after the last frame drawn.
        /// </summary>
        public Color Pixel(int x, int y)
        {
            var data = new Color[1];
            Game.GraphicsDevice.GetBackBufferData(new Rectangle(x, y, 1, 1), data, 0, 1);
            return data[0];
        }

        /// <summary>
        /// True when (x, y) shows the flat colour of the texture (or of its hover twin).
        /// </summary>
        public bool Shows(Texture2D texture, int x, int y, Texture2D hover = null)
        {
            Color pixel = Pixel(x, y);
            return pixel == texture.GetPixel(0, 0) || (hover != null && pixel == hover.GetPixel(0, 0));
        }

        /// <summary>
        /// A private field of one of the game's objects, for what the screen cannot show.
        /// </summary>
        public static T Get<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        internal List<Level> Levels()
        {
            return Get<List<Level>>(MenuManager.Instance(), "myLevels");
        }

        public string Mode()
        {
            return UpdateManager.Instance().Update.Method.Name;
        }

        /// <summary>
        /// No progress, the title screen, the pointer away from every button.
        /// </summary>
        public void Reset()
        {
            MenuManager.Instance().ClearAllSavedData();
            Mouse(400, 5, false);
            UpdateManager.Instance().ChangeModeToTitle();
            Step(0.02f);
        }

        /// <summary>
        /// Starts a level's board as the level select does when it is clicked.
        /// </summary>
        internal Board Play(int level)
        {
            MenuManager.Instance().GetLevelSelect().Play(Levels()[level]);
            return UpdateManager.Instance().GetCurrentBoard();
        }

        /// <summary>
        /// Touches the first pegs as one ball would, ends the ball and plays on until the next
        /// ball is loaded or the level is over.
        /// </summary>
        internal void Shoot(Board board, int pegs)
        {
            for (int i = 0; i < pegs; i++)
                board.myPegs[i].Hit();
            int balls = board.GetNumberOfExtraBalls();
            board.EndBall();
            for (int i = 0; i < 1000 && board.GetNumberOfExtraBalls() == balls && Mode() == "UpdatePlay"; i++)
                Step(0.05f);
        }

        [DllImport("libSDL2-2.0.so.0")]
        private static extern void SDL_PumpEvents();

        public void Dispose()
        {
            Run(() => Game.Dispose());
            myWork.CompleteAdding();
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
