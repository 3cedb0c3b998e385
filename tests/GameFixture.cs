using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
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
