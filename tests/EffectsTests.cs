/*
 * Checks the text, particles and sound pitch around play by driving the one shared game. After
 * each drawn frame it reads the back buffer and looks for bright text in fixed screen rectangles.
 * It reads private fields by reflection for what the screen cannot show: particles, floating point
 * texts, end-of-shot counters and pitch. Every body runs inside game.Run so that drawing and
 * reading happen on the fixture's game thread. Most tests start with Reset and Play(0), so they
 * see a fresh level 0 whatever the previous test left.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using SilverlightIceBreakers;
using Xunit;

namespace PegGame.Tests
{
    /// <summary>
    /// The text over the board and the panels, the particles and the sounds' pitch.
    /// </summary>
    [Collection("game")]
    public class EffectsTests
    {
        /// <summary>
        /// The single fixture of the "game" collection; xUnit hands the same instance to every test
        /// class in that collection.
        /// </summary>
        private readonly GameFixture game;

        public EffectsTests(GameFixture fixture)
        {
            game = fixture;
        }

        private List<Fire> Particles()
        {
            // Returns the manager's own list, not a copy, so counts and positions seen here follow
            // every later Step.
            return GameFixture.Get<List<Fire>>(ParticleManager.Instance(), "myParticles");
        }

        /// <summary>
        /// The colours drawn in a screen area, row by row.
        /// </summary>
        private Color[] Area(Rectangle area)
        {
            // Row-major: the pixel at (x, y) inside the area is at index y * Width + x. The back
            // buffer holds the last frame drawn, so callers must draw before reading.
            var data = new Color[area.Width * area.Height];
            game.Game.GraphicsDevice.GetBackBufferData(area, data, 0, data.Length);
            return data;
        }

        private bool HasText(Rectangle area)
        {
            // One pixel with all three channels above 200 is enough to count as text, so each
            // rectangle is placed where only a label would be that bright.
            return System.Array.Exists(Area(area), pixel => pixel.R > 200 && pixel.G > 200 && pixel.B > 200);
        }

        [Fact]
        public void ThePlayShowsPercentScoreMultiplierAndSpareBallsAndFollowsIt()
        {
            game.Run(() =>
            {
                game.Reset();
                Board board = game.Play(0);
                // One drawn frame, so that the back buffer holds the play screen before it is
                // sampled.
                game.Step(0.02f);
                var percent = new Rectangle(55, 5, 60, 20);
                Assert.True(HasText(percent));
                Assert.True(HasText(new Rectangle(650, 4, 53, 20)));
                Assert.True(HasText(new Rectangle(755, 5, 26, 24)));
                // Play starts with nine spare balls, which need only the one-digit cell at x 406.
                // The cell at x 418 stays dark until the two AddBall calls below take the count to
                // two digits.
                Assert.True(HasText(new Rectangle(406, 15, 12, 20)));
                Assert.False(HasText(new Rectangle(418, 15, 12, 20)));
                // A snapshot of the percent pixels, so that a score change can be detected without
                // reading digits.
                Color[] before = Area(percent);

                // Hits four pegs and plays on until the next ball loads; the percent must then be
                // redrawn differently.
                game.Shoot(board, 4);
                Assert.NotEqual(before, Area(percent));

                board.AddBall();
                board.AddBall();
                game.Step(0.02f);
                Assert.True(HasText(new Rectangle(418, 15, 12, 20)));
            });
        }

        [Fact]
        public void HitsFloatTheirPointsAndAFinishedShotCountsItsPegsAsTheyClear()
        {
            game.Run(() =>
            {
                game.Reset();
                Board board = game.Play(0);
                game.Step(0.02f);
                // The live list of floating point texts: a hit adds one, and the effect leaves the
                // list once its time is over.
                var effects = GameFixture.Get<List<PointEffect>>(TextManager.Instance(), "myPointEffects");
                Peg first = board.myPegs[0];
                first.Hit();
                // A hit on peg 0 at this point scores 10 and shows it as the text "10".
                Assert.Equal("10", Assert.Single(effects).GetText());
                game.Step(0.1f, 3);
                // After 0.3 s the text has risen above its peg; a smaller Y is higher on screen.
                Assert.True(effects[0].myLocation.Y < first.GetCenter().Y);
                // After another 0.9 s, 1.2 s in all, the effect is gone.
                game.Step(0.1f, 9);
                Assert.Empty(effects);

                board.myPegs[1].Hit();
                board.myPegs[2].Hit();
                // Three hits at 10 each give the shot score of 30. The shown count of cleared pegs
                // starts at 0 and climbs as the pegs clear.
                board.EndBall();
                TextManager text = TextManager.Instance();
                Assert.True(GameFixture.Get<bool>(text, "showEndRound"));
                Assert.Equal(30, GameFixture.Get<int>(text, "myShotScore"));
                Assert.Equal(0, GameFixture.Get<int>(text, "myNumPegs"));

                float pitch = 0;
                int shown = 0;
                // Steps until the next ball loads and the spare count leaves 9, for at most 1000
                // frames or 20 s, keeping the highest pitch and peg count seen.
                for (int i = 0; i < 1000 && board.GetNumberOfExtraBalls() == 9; i++)
                {
                    game.Step(0.02f);
                    pitch = System.Math.Max(pitch, GameFixture.Get<float>(SoundManager.Instance(), "myPitch"));
                    shown = System.Math.Max(shown, GameFixture.Get<int>(text, "myNumPegs"));
                }
                // The three pegs have all been counted and the pitch peaked at 0.3. Once the ball
                // is loaded, the pitch is back to 0 and the end-of-round text is hidden.
                Assert.Equal(3, shown);
                Assert.Equal(0.3f, pitch, 3);
                Assert.Equal(0, GameFixture.Get<float>(SoundManager.Instance(), "myPitch"));
                Assert.False(GameFixture.Get<bool>(text, "showEndRound"));
            });
        }

        [Fact]
        public void NumbersGetCommasAndPanelTextEndsAtItsPoint()
        {
            // Thousands are grouped from the right and the sign stays in front, so -1234 gives
            // "-1,234" and 1234567 gives "1,234,567".
            Assert.Equal("0", TextManager.AddCommas(0));
            Assert.Equal("123", TextManager.AddCommas(123));
            Assert.Equal("1,234", TextManager.AddCommas(1234));
            Assert.Equal("-1,234", TextManager.AddCommas(-1234));
            Assert.Equal("1,234,567", TextManager.AddCommas(1234567));

            game.Run(() =>
            {
                // The back buffer is cleared to black and no game frame is stepped, so the only
                // bright pixels come from DrawWinText.
                game.Game.GraphicsDevice.Clear(Color.Black);
                game.Batch.Begin();
                TextManager.Instance().DrawWinText(game.Batch, "888", new Point(500, 300));
                game.Batch.End();
                // The text ends at the given point: it is bright left of x 500 on row 290–310, and
                // dark right of it, below it and above it.
                Assert.True(HasText(new Rectangle(440, 290, 60, 20)));
                Assert.False(HasText(new Rectangle(502, 270, 60, 60)));
                Assert.False(HasText(new Rectangle(440, 320, 60, 20)));
                Assert.False(HasText(new Rectangle(440, 260, 60, 20)));
            });
        }

        [Fact]
        public void ShatteredClearedAndLostBallsSendUpParticlesThatDie()
        {
            game.Run(() =>
            {
                game.Reset();
                Board board = game.Play(0);
                // Three seconds of play with no hits must leave no particles.
                game.Step(0.5f, 6);
                Assert.Empty(Particles());

                Peg peg = board.myPegs[0];
                // Three hits, each followed by 0.3 s, shatter the peg and mark it for deletion;
                // every particle present then is an explosion.
                for (int hit = 0; hit < 3; hit++)
                {
                    peg.Hit();
                    game.Step(0.1f, 3);
                }
                Assert.True(peg.IsToBeDeleted());
                Assert.All(Particles(), particle => Assert.Equal(Fire.Type.Explode, particle.myType));
                Assert.NotEmpty(Particles());

                // Another three seconds and the explosion particles have all died.
                game.Step(0.5f, 6);
                Assert.Empty(Particles());

                // A cleared peg's burst is slow: it stays close to where the peg was.
                Peg cleared = board.myPegs[1];
                cleared.Hit();
                // Ending the ball alone makes exactly one BallEnd particle. The cleared peg's
                // burst comes only once the peg has left the list.
                board.EndBall();
                Assert.Equal(Fire.Type.BallEnd, Assert.Single(Particles()).myType);
                // Steps until the cleared peg is removed, for at most 100 frames.
                for (int i = 0; i < 100 && board.myPegs.Contains(cleared); i++)
                    game.Step(0.02f);
                List<Fire> burst = Particles().FindAll(particle => particle.myType == Fire.Type.Explode);
                Assert.NotEmpty(burst);
                // "Close" means every burst particle lies within 5 pixels of the peg's centre.
                Assert.All(burst, particle => Assert.True(Vector2.Distance(particle.myPosition, cleared.GetCenter()) < 5));

                // Three more seconds and the burst and the BallEnd particle are both gone.
                game.Step(0.5f, 6);
                Assert.Empty(Particles());
            });
        }
    }
}
