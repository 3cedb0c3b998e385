/*
 * Checks the ten levels, each board's layout, the ring board's turning, boundary bounces and the
 * progress that must survive a restart, all by driving the shared game inside game.Run. Every test
 * calls game.Reset() before touching any state. The progress tests change levels in memory and
 * then call Restart, which rebuilds the levels the way a new launch does. The assertions are then
 * repeated to show which values came back from saved data.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using SilverlightIceBreakers;
using Xunit;

namespace PegGame.Tests
{
    /// <summary>
    /// The ten levels, their boards and the progress kept between runs.
    /// </summary>
    [Collection("game")]
    public class LevelTests
    {
        /// <summary>
        /// The single fixture shared by every test in the "game" collection; xUnit does not run
        /// tests of one collection in parallel.
        /// </summary>
        private readonly GameFixture game;

        public LevelTests(GameFixture fixture)
        {
            game = fixture;
        }

        /// <summary>
        /// What a new start does to the levels already in memory: fresh records, then the saved
        /// progress.
        /// </summary>
        private void Restart()
        {
            // Each level first loses its records; a level that CheckLock rejects with both counts
            // at zero is locked again, so only saved data can reopen it.
            foreach (Level level in game.Levels())
            {
                level.ClearData();
                if (!level.CheckLock(0, 0))
                    level.Lock();
            }
            // Loading comes after the clearing, otherwise ClearData would wipe the values just
            // read back.
            MenuManager.Instance().LoadSavedData();
        }

        [Fact]
        public void OnlyTheFirstLevelStartsOpenAndEachNeedsOneMoreCompletedLevel()
        {
            game.Run(() =>
            {
                game.Reset();
                // Switching to level select and stepping one frame makes the menu draw, so the
                // cover checks below have something to inspect.
                UpdateManager.Instance().ChangeModeToLevelSelect();
                game.Step(0.02f);
                List<Level> levels = game.Levels();
                Assert.Equal(10, levels.Count);
                Assert.False(levels[0].IsLocked());
                for (int i = 1; i < levels.Count; i++)
                {
                    Assert.True(levels[i].IsLocked());
                    // Level i needs i completed levels: level 1 needs one, level 9 needs nine.
                    Assert.Equal(i, levels[i].GetCompleteRequirement());
                }
                // Level 8 also asks for full clears, while level 9 asks for none.
                Assert.True(levels[8].GetFullClearRequirement() > 0);
                Assert.Equal(0, levels[9].GetFullClearRequirement());
                Assert.True(game.Shows(ContentLoader.menu_level_cover_locked, 398, 296));
                Assert.False(game.Shows(ContentLoader.menu_level_cover_locked, 126, 220));
            });
        }

        [Fact]
        public void EveryBoardHasItsOwnPegsBackgroundAndPercentageAwayFromTheDrop()
        {
            game.Run(() =>
            {
                game.Reset();
                // Distinct peg counts; more than five different counts over all boards shows the
                // layouts differ.
                var pegCounts = new HashSet<int>();
                for (int i = 0; i < ContentLoader.NUMBER_OF_BOARDS; i++)
                {
                    Board board = game.Play(i);
                    Assert.Same(ContentLoader.board_backgrounds[i], board.GetBackground());
                    Assert.Equal(game.Levels()[i].GetPercentage(), board.GetPercentToWin());
                    pegCounts.Add(board.myPegs.Count);
                    foreach (Peg peg in board.myPegs)
                    {
                        // Pegs must stay within 250 of the board centre and more than 30 from
                        // where the ball starts.
                        Assert.True(Vector2.Distance(peg.GetCenter(), Physics.DEFAULT_BOARD_CENTER) <= 250);
                        Assert.True(Vector2.Distance(peg.GetCenter(), Physics.BALL_START) > 30);
                    }
                }
                Assert.True(pegCounts.Count > 5);
            });
        }

        [Fact]
        public void TheRingBoardTurnsOnlyWithinItsLimits()
        {
            game.Run(() =>
            {
                game.Reset();
                Board board = game.Play(8);
                Peg peg = board.myPegs[0];
                Vector2 start = peg.GetCenter();
                // A 100-degree request leaves the peg where a 60-degree turn puts it, so rotation
                // stops at 60.
                board.Rotate(100);
                Vector2 turned = MyMathHelper.MoveDegrees(60, start);
                Assert.Equal(turned.X, peg.GetCenter().X, 2);
                Assert.Equal(turned.Y, peg.GetCenter().Y, 2);
                // From +60, turning by -200 ends at -60, so the limit is ±60 around the start.
                board.Rotate(-200);
                turned = MyMathHelper.MoveDegrees(-60, start);
                Assert.Equal(turned.X, peg.GetCenter().X, 2);
            });
        }

        [Fact]
        public void TheBallBouncesOffTheBoundariesOfTheBoardThatHasThem()
        {
            game.Run(() =>
            {
                game.Reset();
                Board board = game.Play(5);
                Rectangle bar = board.GetBoundaries()[0];
                Ball ball = Board.currentBall;
                // The ball starts 40 above the bar and falls at 300 per second, about 6 per 0.02 s
                // step, so it reaches the bar in roughly seven steps.
                ball.SetCenter(new Vector2(bar.Center.X, bar.Top - 40));
                ball.SetVelocity(new Vector2(0, 300));
                ball.Release();
                // At most 20 steps; the loop stops as soon as the vertical velocity stops pointing
                // down.
                for (int i = 0; i < 20 && ball.GetVelocity().Y > 0; i++)
                    game.Step(0.02f);
                Assert.True(ball.GetVelocity().Y < 0);
                Assert.True(ball.GetCenter().Y < bar.Top);
            });
        }

        [Fact]
        public void ScoresGemsAndUnlocksSurviveARestart()
        {
            game.Run(() =>
            {
                game.Reset();
                Board board = game.Play(0);
                game.Step(0.02f);
                game.Shoot(board, 3);
                UpdateManager.Instance().AwardFullClearBonus();
                board.Win();
                int score = game.Levels()[0].GetHighScore();
                Assert.True(score > 0);

                UpdateManager.Instance().ChangeModeToLevelSelect();
                // Sixty-two steps of 0.1 s give 6.2 s of level-select updates before level 1 is
                // expected to be open.
                game.Step(0.1f, 62);
                Assert.False(game.Levels()[1].IsLocked());

                Restart();
                Assert.Equal(score, game.Levels()[0].GetHighScore());
                Assert.True(game.Levels()[0].GetFullClear());
                Assert.False(game.Levels()[1].IsLocked());
                // Level 2 needs two completed levels, and only one has been won.
                Assert.True(game.Levels()[2].IsLocked());
            });
        }

        [Fact]
        public void ClearDataInOptionsWipesProgressAlsoAfterARestart()
        {
            game.Run(() =>
            {
                game.Reset();
                // Progress is set and saved directly, so the wipe must also remove it from the
                // stored data.
                game.Levels()[0].RecordScore(500);
                game.Levels()[0].FullClear();
                game.Levels()[1].Unlock();
                MenuManager.Instance().SaveData();

                game.Play(0);
                // These clicks go through the options panel at positions relative to FlowTests'
                // panel origin; the tick is checked before the last click applies it.
                game.Click(30, 585);
                game.Click(FlowTests.PANEL_X + 152 + 58, FlowTests.PANEL_Y + 213 + 15);
                game.Click(FlowTests.PANEL_X + 268, FlowTests.PANEL_Y + 195);
                Assert.True(game.Shows(ContentLoader.options_check, FlowTests.PANEL_X + 268, FlowTests.PANEL_Y + 195));
                game.Click(FlowTests.PANEL_X + 22 + 70, FlowTests.PANEL_Y + 262 + 14);

                void AssertCleared()
                {
                    Assert.All(game.Levels(), level => Assert.Equal(0, level.GetHighScore()));
                    Assert.All(game.Levels(), level => Assert.False(level.GetFullClear()));
                    Assert.False(game.Levels()[0].IsLocked());
                    // GetRange(1, 9) covers levels 1 through 9.
                    Assert.All(game.Levels().GetRange(1, 9), level => Assert.True(level.IsLocked()));
                }
                AssertCleared();
                // The restart reloads saved data, so the second check shows the wipe reached
                // storage as well.
                Restart();
                AssertCleared();
            });
        }
    }
}
