/*
 * Drives the game through its screens as a player would, with clicks through the fixture's real
 * pointer and frames through Step. Checks compare a screen pixel with a texture's flat colour via
 * Shows, read the update delegate's method name via Mode, or read a private field. Coordinates are
 * screen pixels; a panel button is clicked at PANEL_X/PANEL_Y plus its offset in the panel plus
 * about half its size, so the click lands inside it. Each test starts with Reset, which clears
 * saved progress and returns to the title. Where exact timing matters, keyboard and pointer states
 * go straight into UpdateManager.UpdateInput.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using SilverArcade.SilverSprite.Graphics;
using SilverlightIceBreakers;
using Xunit;
using Input = SilverArcade.SilverSprite.Input;

namespace PegGame.Tests
{
    /// <summary>
    /// The screens and the flow between them, clicked through as a player would.
    /// </summary>
    [Collection("game")]
    public class FlowTests
    {
        private readonly GameFixture game;

        // The pause, controls, options, win and fail panels are all 420x300, centred on the board.
        internal const int PANEL_X = 190;
        /// <summary>
        /// The top-left corner of every panel; the clicks below add a button's offset within the
        /// panel to it.
        /// </summary>
        internal const int PANEL_Y = 155;

        public FlowTests(GameFixture fixture)
        {
            game = fixture;
        }

        private static Input.MouseState Pointer(int x, bool pressed)
        {
            // A pointer at the given x on row 300, so UpdateInput can be fed without moving the
            // real mouse.
            return new Input.MouseState(x, 300, pressed ? Input.ButtonState.Pressed : Input.ButtonState.Released);
        }

        private static GameTime Frame(float seconds)
        {
            // Matches the fixture's Step: zero total time and the given elapsed time.
            return new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromSeconds(seconds));
        }

        [Fact]
        public void IntroScrollsForItsTimeThenTheTitleTwinklesWithMusic()
        {
            game.Run(() =>
            {
                game.Reset();
                // After Initialize the intro shows (checked below), not the title that Reset left,
                // so the times below count from here.
                UpdateManager.Instance().Initialize(game.Game);
                // Three seconds into the intro.
                game.Step(0.1f, 30);
                // Halfway, the intro text has risen to about y 353.
                Assert.True(game.Shows(ContentLoader.menu_title_pre_text, 400, 420));
                Assert.False(game.Shows(ContentLoader.main_startgame, 300, 430, ContentLoader.main_startgame_selected));
                // The start button is still absent at 6 s and shows by 6.2 s, so the intro ends
                // between those times.
                game.Step(0.1f, 30);
                Assert.False(game.Shows(ContentLoader.main_startgame, 300, 430, ContentLoader.main_startgame_selected));
                game.Step(0.1f, 2);
                Assert.True(game.Shows(ContentLoader.main_startgame, 300, 430, ContentLoader.main_startgame_selected));

                bool twinkled = false;
                // Over the next 2 s at least one frame must hold particles, the title's twinkle.
                for (int i = 0; i < 20; i++)
                {
                    game.Step(0.1f);
                    twinkled |= GameFixture.Get<List<Fire>>(ParticleManager.Instance(), "myParticles").Count > 0;
                }
                Assert.True(twinkled);
                // The title music's instance must be playing and looped.
                var music = GameFixture.Get<SoundEffectInstance>(SoundManager.Instance(), "myTitleMusic");
                Assert.Equal(SoundState.Playing, music.State);
                Assert.True(music.IsLooped);
            });
        }

        [Fact]
        public void HowToPlayAndCreditsPagesLeadBackToTheTitle()
        {
            game.Run(() =>
            {
                game.Reset();
                // The title's buttons lie on x 400 at y 437 (start), 480 (how to play) and 520
                // (credits).
                game.Click(400, 480);
                Assert.False(game.Shows(ContentLoader.main_startgame, 300, 430, ContentLoader.main_startgame_selected));
                Assert.True(game.Shows(ContentLoader.main_howtoplay_bg, 300, 430));
                // (40, 540) is the back arrow on both pages and on the level select.
                game.Click(40, 540);
                Assert.True(game.Shows(ContentLoader.main_startgame, 300, 430, ContentLoader.main_startgame_selected));

                game.Click(400, 520);
                Assert.True(game.Shows(ContentLoader.main_credits_bg, 300, 430));
                Assert.True(game.Shows(ContentLoader.ls_left, 40, 540, ContentLoader.ls_left_selected));
                game.Click(40, 540);
                Assert.True(game.Shows(ContentLoader.main_startgame, 300, 430, ContentLoader.main_startgame_selected));
            });
        }

        [Fact]
        public void StartGameOpensTheLevelSelectWhoseArrowsTurnPages()
        {
            game.Run(() =>
            {
                game.Reset();
                game.Click(400, 437);
                Assert.Equal("UpdateLevelSelect", game.Mode());
                Level first = game.Levels()[0];

                // (750, 540) is the right arrow. After 1 s of sliding, the first level has moved
                // one full GAME_WIDTH left of its home x of 20, and the left arrow brings it back.
                game.Click(750, 540);
                game.Step(0.1f, 10);
                Assert.Equal(20 - Physics.GAME_WIDTH, first.GetLocation().X);
                game.Click(40, 540);
                game.Step(0.1f, 10);
                Assert.Equal(20, first.GetLocation().X);

                // On the first page the left arrow leaves the level select for the title.
                game.Click(40, 540);
                Assert.Equal("UpdateTitle", game.Mode());
            });
        }

        [Fact]
        public void ClickingAnOpenLevelPlaysItsBoardBallByBall()
        {
            game.Run(() =>
            {
                game.Reset();
                // Going straight to the level select skips the title's start click.
                UpdateManager.Instance().ChangeModeToLevelSelect();
                game.Step(0.02f);
                // (126, 220) lands on the first level's button, which is open after Reset.
                game.Mouse(126, 220, true);
                game.Step(0.02f);
                Assert.Equal("UpdatePlay", game.Mode());
                Board board = UpdateManager.Instance().GetCurrentBoard();
                int pegs = board.myPegs.Count;

                // The press that chose the level does not drop the ball: it comes to rest in the crane.
                game.Mouse(400, 300, true);
                // One second with the button still held: the ball has settled at BALL_START's
                // height and nine spare balls remain.
                game.Step(0.05f, 20);
                Ball first = Board.currentBall;
                Assert.False(first.IsReleased());
                Assert.Equal(Physics.BALL_START.Y, first.GetCenter().Y);
                Assert.Equal(9, board.GetNumberOfExtraBalls());

                // A release followed by a fresh press drops the ball; the press held before did
                // not.
                game.Mouse(400, 300, false);
                game.Step(0.02f);
                game.Mouse(400, 300, true);
                game.Step(0.02f);
                Assert.True(first.IsReleased());
                game.Mouse(400, 300, false);

                // Allows up to 8 s for the ball to finish and the next one to load. Afterwards at
                // least one peg is gone, one spare ball has been used and the board has scored.
                for (int i = 0; i < 400 && Board.currentBall == first; i++)
                    game.Step(0.02f);
                Assert.NotSame(first, Board.currentBall);
                Assert.True(board.myPegs.Count < pegs);
                Assert.Equal(8, board.GetNumberOfExtraBalls());
                Assert.True(board.GetScore().GetBoardScore() > 0);
            });
        }

        [Fact]
        public void ArrowKeysAndTheMouseTurnTheBoardTypeBTheOtherWay()
        {
            game.Run(() =>
            {
                game.Reset();
                Board board = game.Play(0);
                Peg peg = board.myPegs[0];

                // Measures the turn as the angle from DEFAULT_BOARD_CENTER to one peg, so any
                // rotation of the board shows up as a change in atan2.
                float Angle() => (float)System.Math.Atan2(peg.GetCenter().Y - Physics.DEFAULT_BOARD_CENTER.Y,
                                                           peg.GetCenter().X - Physics.DEFAULT_BOARD_CENTER.X);

                float before = Angle();
                // Half a second of the right arrow turns the board 50 degrees, 100 degrees per
                // second; the left arrow for as long undoes it exactly.
                UpdateManager.Instance().UpdateInput(Frame(0.5f), new KeyboardState(Keys.Right), Pointer(400, false));
                Assert.Equal(MathHelper.ToRadians(50), Angle() - before, 3);
                UpdateManager.Instance().UpdateInput(Frame(0.5f), new KeyboardState(Keys.Left), Pointer(400, false));
                Assert.Equal(0, Angle() - before, 3);

                // The cursor a quarter screen right of centre turns at half the mouse speed.
                UpdateManager.Instance().UpdateInput(Frame(0.5f), new KeyboardState(), Pointer(600, false));
                // 17.5 degrees in 0.5 s is 35 degrees per second, half of a full mouse speed of 70
                // degrees per second.
                Assert.Equal(MathHelper.ToRadians(17.5f), Angle() - before, 3);
                UpdateManager.Instance().SetMouseType(UpdateManager.MouseType.B);
                // Mouse type B turns the other way by the same amount, bringing the angle back to
                // where it started; type A is restored before the check.
                UpdateManager.Instance().UpdateInput(Frame(0.5f), new KeyboardState(), Pointer(600, false));
                UpdateManager.Instance().SetMouseType(UpdateManager.MouseType.A);
                Assert.Equal(0, Angle() - before, 3);

                // A frame with no elapsed time leaves the pegs' velocity finite; the turn before it
                // counts in the next frame.
                game.Step(0.02f);
                Vector2 from = peg.GetCenter();
                UpdateManager.Instance().UpdateInput(Frame(0.5f), new KeyboardState(Keys.Right), Pointer(400, false));
                // The displacement from a half-second turn, measured right after UpdateInput.
                Vector2 moved = peg.GetCenter() - from;
                game.Step(0);
                Assert.True(float.IsFinite(peg.GetVelocity().X) && float.IsFinite(peg.GetVelocity().Y));
                game.Step(0.5f);
                // The next 0.5 s frame reports a velocity equal to that displacement divided by
                // 0.5 s, to one decimal place.
                Assert.Equal(moved.Length() / 0.5f, peg.GetVelocity().Length(), 1);
            });
        }

        [Fact]
        public void ThePausePanelButtonsEachDoWhatTheySay()
        {
            game.Run(() =>
            {
                game.Reset();
                Board board = game.Play(0);
                game.Step(0.02f);
                void Pause()
                {
                    // (30, 585) is the pause button at the bottom left of play.
                    game.Click(30, 585);
                    Assert.Equal("UpdatePaused", game.Mode());
                }

                Pause();
                // Pausing right after Play leaves the ball unreleased.
                Assert.False(Board.currentBall.IsReleased());
                // Each panel click is the button's offset in the panel plus about half its size;
                // here (259, 262) + (70, 14) returns to play.
                game.Click(PANEL_X + 259 + 70, PANEL_Y + 262 + 14);
                Assert.Equal("UpdatePlay", game.Mode());

                Pause();
                game.Click(PANEL_X + 149 + 60, PANEL_Y + 173 + 15);
                Assert.IsType<ControlsMenu>(MenuManager.Instance().DrawPanel.Target);
                // The button at (22, 262) in the controls or options panel leads back to the pause
                // panel, which DrawPanel's target shows.
                game.Click(PANEL_X + 22 + 70, PANEL_Y + 262 + 14);
                game.Click(PANEL_X + 152 + 58, PANEL_Y + 213 + 15);
                Assert.IsType<OptionsMenu>(MenuManager.Instance().DrawPanel.Target);
                game.Click(PANEL_X + 22 + 70, PANEL_Y + 262 + 14);
                Assert.IsType<PauseMenu>(MenuManager.Instance().DrawPanel.Target);

                // The button at (138, 53) returns to play on a new Board.
                game.Click(PANEL_X + 138 + 72, PANEL_Y + 53 + 15);
                Assert.Equal("UpdatePlay", game.Mode());
                Assert.NotSame(board, UpdateManager.Instance().GetCurrentBoard());

                Pause();
                // (112, 93) leaves for the level select. After playing again, (139, 133) goes to
                // the title.
                game.Click(PANEL_X + 112 + 98, PANEL_Y + 93 + 15);
                Assert.Equal("UpdateLevelSelect", game.Mode());

                game.Play(0);
                Pause();
                game.Click(PANEL_X + 139 + 71, PANEL_Y + 133 + 15);
                Assert.Equal("UpdateTitle", game.Mode());
            });
        }

        [Fact]
        public void ControlsAndOptionsPanelsSetVolumesAndTheMouseType()
        {
            game.Run(() =>
            {
                game.Reset();
                game.Play(0);
                game.Click(30, 585);
                game.Click(PANEL_X + 149 + 60, PANEL_Y + 173 + 15);
                // From the controls panel, (259, 262) goes straight back to play, not to the pause
                // panel.
                game.Click(PANEL_X + 259 + 70, PANEL_Y + 262 + 14);
                Assert.Equal("UpdatePlay", game.Mode());

                game.Click(30, 585);
                game.Click(PANEL_X + 152 + 58, PANEL_Y + 213 + 15);

                // Both sliders start at full; dragging a handle to the middle of its track halves
                // its volume.
                void Drag(int toX, int y)
                {
                    // Every drag grabs the handle at the track's right end, offset 167 + 200,
                    // where a full slider puts it.
                    game.Mouse(PANEL_X + 167 + 200, y, true);
                    game.Step(0.02f);
                    game.Mouse(toX, y, true);
                    game.Step(0.02f);
                    game.Mouse(toX, y, false);
                    game.Step(0.02f);
                }
                // Music row 82: an x offset of 167 + 100 is the middle of the 200-wide track, so
                // the music volume becomes 0.5.
                Drag(PANEL_X + 167 + 100, PANEL_Y + 82 + 7);
                Assert.Equal(0.5f, GameFixture.Get<SoundEffectInstance>(SoundManager.Instance(), "myTitleMusic").Volume, 2);
                // Effects row 51: 50 of 200 gives 0.25.
                Drag(PANEL_X + 167 + 50, PANEL_Y + 51 + 7);
                Assert.Equal(0.25f, GameFixture.Get<float>(SoundManager.Instance(), "mySFXVolume"), 2);

                // The mouse type choices sit on row 147, A at offset 210 and B at 278; only the
                // chosen one shows the check.
                Assert.True(game.Shows(ContentLoader.options_check, PANEL_X + 210, PANEL_Y + 147));
                game.Click(PANEL_X + 278, PANEL_Y + 147);
                Assert.Equal(UpdateManager.MouseType.B, UpdateManager.Instance().GetMouseType());
                Assert.False(game.Shows(ContentLoader.options_check, PANEL_X + 210, PANEL_Y + 147));
                game.Click(PANEL_X + 210, PANEL_Y + 147);
                Assert.Equal(UpdateManager.MouseType.A, UpdateManager.Instance().GetMouseType());
                Assert.False(game.Shows(ContentLoader.options_check, PANEL_X + 278, PANEL_Y + 147));

                // The (259, 262) button closes the options panel back to play as well.
                game.Click(PANEL_X + 259 + 70, PANEL_Y + 262 + 14);
                Assert.Equal("UpdatePlay", game.Mode());

                // A slider of another range sets its handle by its value, and takes the handle
                // along when it is moved to another height.
                var slider = new Slider(0, 10, new Rectangle(100, 100, 200, 14));
                // A value of 5 in 0..10 puts the handle at the track's middle: x 200 (100 + 200 /
                // 2) and y 107, half of the 14-pixel height.
                slider.SetValue(5);
                Assert.True(slider.Intersects(new Input.MouseState(200, 107, Input.ButtonState.Released)));
                // Moving the track to (300, 400) moves the handle to the same middle point, x 400
                // and y 407, with the value unchanged.
                slider.MoveTo(300, 400);
                Assert.True(slider.Intersects(new Input.MouseState(400, 407, Input.ButtonState.Released)));
                Assert.Equal(5, slider.GetValue());
            });
        }

        [Fact]
        public void AFullClearWinsTheGemAndTheWinPanelRevealsItsLinesThenReplays()
        {
            game.Run(() =>
            {
                game.Reset();
                Board board = game.Play(0);
                game.Step(0.02f);
                // One ball that touches every peg clears the board, which must end in the win
                // panel.
                game.Shoot(board, board.myPegs.Count);

                Assert.IsType<WinMenu>(UpdateManager.Instance().Update.Target);
                Level level = game.Levels()[0];
                Assert.True(level.GetFullClear());
                Assert.True(level.GetHighScore() > 0);
                // The level records the board's final score as its high score and marks the full
                // clear.
                Assert.Equal(board.GetScore().GetFinalScore(), level.GetHighScore());

                // One line a second: first the percent, for a full clear its badge.
                game.Step(0.1f, 2);
                // At 0.2 s the badge spot still shows the panel background; by 1.1 s it shows the
                // 100 percent badge.
                Assert.True(game.Shows(ContentLoader.win_bg, PANEL_X + 341, PANEL_Y + 60));
                game.Step(0.1f, 9);
                Assert.True(game.Shows(ContentLoader.menu_100_percent, PANEL_X + 341, PANEL_Y + 60));
                Assert.False(game.Shows(ContentLoader.win_replaylevel, PANEL_X + 276, PANEL_Y + 251, ContentLoader.win_replaylevel_selected));
                // The replay button shows only after every line is revealed, sometime between 1.1
                // and 6.2 s.
                game.Step(0.1f, 51);
                Assert.True(game.Shows(ContentLoader.win_replaylevel, PANEL_X + 276, PANEL_Y + 251, ContentLoader.win_replaylevel_selected));

                // Replay starts a new board, and starting it leaves the recorded high score as it
                // was.
                game.Click(PANEL_X + 276, PANEL_Y + 251);
                Assert.Equal("UpdatePlay", game.Mode());
                Assert.NotSame(board, UpdateManager.Instance().GetCurrentBoard());
                Assert.Equal(board.GetScore().GetFinalScore(), level.GetHighScore());
            });
        }

        [Fact]
        public void OutOfBallsWinsAtTheLevelsPercentageAndLosesBelowIt()
        {
            game.Run(() =>
            {
                game.Reset();
                Board board = game.Play(0);
                // Ten loads with no peg hit, one more than the nine spare balls, run the level out
                // and fail it.
                for (int ball = 0; ball < 10; ball++)
                    board.LoadBall();
                Assert.IsType<FailMenu>(UpdateManager.Instance().Update.Target);
                game.Step(0.02f);
                Assert.True(game.Shows(ContentLoader.fail_bg, PANEL_X + 5, PANEL_Y + 5));
                // (21, 241) in the fail panel goes to the title.
                game.Click(PANEL_X + 21 + 50, PANEL_Y + 241 + 15);
                Assert.Equal("UpdateTitle", game.Mode());

                // Exactly the level's 50 percent of its pegs.
                board = game.Play(0);
                game.Step(0.02f);
                // Integer halving; the check below relies on the first level's peg count giving
                // exactly 50.
                game.Shoot(board, board.myPegs.Count / 2);
                Assert.Equal(50, board.GetScore().GetPercent());
                // Loads balls until play ends; 50 percent must be enough to win, though not a full
                // clear.
                while (game.Mode() == "UpdatePlay")
                    board.LoadBall();
                Assert.IsType<WinMenu>(UpdateManager.Instance().Update.Target);
                Assert.False(game.Levels()[0].GetFullClear());
                Assert.True(game.Levels()[0].GetHighScore() > 0);

                // Allows 6.2 s for the panel lines to reveal before (122, 261) is clicked, then
                // lets the level select play out.
                game.Step(0.1f, 62);
                game.Click(PANEL_X + 122 + 70, PANEL_Y + 261 + 15);
                Assert.Equal("UpdateLevelSelect", game.Mode());
                game.Step(0.1f, 62);
            });
        }

        [Fact]
        public void EnteringTheLevelSelectPlaysEachEarnedUnlockInTurn()
        {
            game.Run(() =>
            {
                game.Reset();
                List<Level> levels = game.Levels();
                // Scores on the first two levels earn two unlocks, which entering the level select
                // then plays one after the other.
                levels[0].RecordScore(100);
                levels[1].RecordScore(100);
                UpdateManager.Instance().ChangeModeToLevelSelect();
                LevelSelectMenu select = MenuManager.Instance().GetLevelSelect();
                Assert.Equal("UpdateNewLevelAnimation", select.Update.Method.Name);

                // A zero-length frame draws the animation's first frame, which is black at (400,
                // 20).
                game.Step(0);
                Assert.Equal(Color.Black, game.Pixel(400, 20));
                // At 4.5 s level 1 is open, and the unlock has sent up particles and ice shards.
                game.Step(0.1f, 45);
                Assert.False(levels[1].IsLocked());
                Assert.NotEmpty(GameFixture.Get<List<Fire>>(ParticleManager.Instance(), "myParticles"));
                Assert.NotEmpty(GameFixture.Get<List<Ice>>(GameFixture.Get<IceManager>(select, "iceManager"), "iceShards"));

                // At 6.2 s the animation is still running for the second unlock. 6.2 s later level
                // 2 is open, level 3 is still locked, and the select is back in its menu.
                game.Step(0.1f, 17);
                Assert.Equal("UpdateNewLevelAnimation", select.Update.Method.Name);
                game.Step(0.1f, 62);
                Assert.False(levels[2].IsLocked());
                Assert.True(levels[3].IsLocked());
                Assert.Equal("UpdateMenu", select.Update.Method.Name);
            });
        }

        [Fact]
        public void TheCreditsEntryRollsTheCreditsOverTheLevelSelect()
        {
            game.Run(() =>
            {
                game.Reset();
                // Unlocking level 9 makes the credits entry reachable on the page three right
                // arrows on.
                game.Levels()[9].Unlock();
                UpdateManager.Instance().ChangeModeToLevelSelect();
                for (int page = 0; page < 3; page++)
                {
                    game.Click(750, 540);
                    game.Step(0.1f, 10);
                }
                // The level select's background colour, from its texture's top-left pixel, is what
                // (400, 20) shows while the select is up.
                Color background = ContentLoader.menu_level_select_bg.GetPixel(0, 0);
                Assert.Equal(background, game.Pixel(400, 20));

                // (398, 296) on this page is the credits entry.
                game.Click(398, 296);
                Assert.Equal("UpdateCredits", game.Mode());
                Assert.NotEqual(background, game.Pixel(400, 20));
                // After 45 s the credits are over and the select shows again.
                game.Step(0.1f, 450);
                Assert.Equal(background, game.Pixel(400, 20));

                for (int page = 0; page < 3; page++)
                {
                    game.Click(40, 540);
                    game.Step(0.1f, 10);
                }
                // Three left arrows bring the first level back to its home x of 20.
                Assert.Equal(20, game.Levels()[0].GetLocation().X);
            });
        }
    }
}
