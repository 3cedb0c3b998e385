using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using SilverlightIceBreakers;
using Xunit;
using SilverMouse = SilverArcade.SilverSprite.Input;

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
        private const int PANEL_X = 190;
        private const int PANEL_Y = 155;

        public FlowTests(GameFixture fixture)
        {
            game = fixture;
        }

        private static SilverMouse.MouseState Pointer(int x, bool pressed)
        {
            return new SilverMouse.MouseState(x, 300, pressed ? SilverMouse.ButtonState.Pressed : SilverMouse.ButtonState.Released);
        }

        private static GameTime Frame(float seconds)
        {
            return new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromSeconds(seconds));
        }

        [Fact]
        public void IntroScrollsForItsTimeThenTheTitleTwinklesWithMusic()
        {
            game.Run(() =>
            {
                game.Reset();
                UpdateManager.Instance().Initialize(game.Game);
                game.Step(0.1f, 30);
                // Halfway, the intro text has risen to about y 353.
                Assert.True(game.Shows(ContentLoader.menu_title_pre_text, 400, 420));
                Assert.False(game.Shows(ContentLoader.main_startgame, 300, 430, ContentLoader.main_startgame_selected));
                game.Step(0.1f, 30);
                Assert.False(game.Shows(ContentLoader.main_startgame, 300, 430, ContentLoader.main_startgame_selected));
                game.Step(0.1f, 2);
                Assert.True(game.Shows(ContentLoader.main_startgame, 300, 430, ContentLoader.main_startgame_selected));

                bool twinkled = false;
                for (int i = 0; i < 20; i++)
                {
                    game.Step(0.1f);
                    twinkled |= GameFixture.Get<List<Fire>>(ParticleManager.Instance(), "myParticles").Count > 0;
                }
                Assert.True(twinkled);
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
                game.Click(400, 480);
                Assert.False(game.Shows(ContentLoader.main_startgame, 300, 430, ContentLoader.main_startgame_selected));
                Assert.True(game.Shows(ContentLoader.main_howtoplay_bg, 300, 430));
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

                game.Click(750, 540);
                game.Step(0.1f, 10);
                Assert.Equal(20 - 800, first.GetLocation().X);
                game.Click(40, 540);
                game.Step(0.1f, 10);
                Assert.Equal(20, first.GetLocation().X);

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
                UpdateManager.Instance().ChangeModeToLevelSelect();
                game.Step(0.02f);
                game.Mouse(126, 220, true);
                game.Step(0.02f);
                Assert.Equal("UpdatePlay", game.Mode());
                Board board = UpdateManager.Instance().GetCurrentBoard();
                int pegs = board.myPegs.Count;

                // The press that chose the level does not drop the ball: it comes to rest in the crane.
                game.Mouse(400, 300, true);
                game.Step(0.05f, 20);
                Ball first = Board.currentBall;
                Assert.False(first.IsReleased());
                Assert.Equal(Physics.BALL_START.Y, first.GetCenter().Y);
                Assert.Equal(9, board.GetNumberOfExtraBalls());

                game.Mouse(400, 300, false);
                game.Step(0.02f);
                game.Mouse(400, 300, true);
                game.Step(0.02f);
                Assert.True(first.IsReleased());
                game.Mouse(400, 300, false);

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

                float Angle() => (float)System.Math.Atan2(peg.GetCenter().Y - Physics.DEFAULT_BOARD_CENTER.Y,
                                                           peg.GetCenter().X - Physics.DEFAULT_BOARD_CENTER.X);

                float before = Angle();
                UpdateManager.Instance().UpdateInput(Frame(0.5f), new KeyboardState(Keys.Right), Pointer(400, false));
                Assert.Equal(MathHelper.ToRadians(50), Angle() - before, 3);
                UpdateManager.Instance().UpdateInput(Frame(0.5f), new KeyboardState(Keys.Left), Pointer(400, false));
                Assert.Equal(0, Angle() - before, 3);

                // The cursor a quarter screen right of centre turns at half the mouse speed.
                UpdateManager.Instance().UpdateInput(Frame(0.5f), new KeyboardState(), Pointer(600, false));
                Assert.Equal(MathHelper.ToRadians(17.5f), Angle() - before, 3);
                UpdateManager.Instance().SetMouseType(UpdateManager.MouseType.B);
                UpdateManager.Instance().UpdateInput(Frame(0.5f), new KeyboardState(), Pointer(600, false));
                UpdateManager.Instance().SetMouseType(UpdateManager.MouseType.A);
                Assert.Equal(0, Angle() - before, 3);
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
                    game.Click(30, 585);
                    Assert.Equal("UpdatePaused", game.Mode());
                }

                Pause();
                Assert.False(Board.currentBall.IsReleased());
                game.Click(PANEL_X + 259 + 70, PANEL_Y + 262 + 14);
                Assert.Equal("UpdatePlay", game.Mode());

                Pause();
                game.Click(PANEL_X + 149 + 60, PANEL_Y + 173 + 15);
                Assert.IsType<ControlsMenu>(MenuManager.Instance().DrawPanel.Target);
                game.Click(PANEL_X + 22 + 70, PANEL_Y + 262 + 14);
                game.Click(PANEL_X + 152 + 58, PANEL_Y + 213 + 15);
                Assert.IsType<OptionsMenu>(MenuManager.Instance().DrawPanel.Target);
                game.Click(PANEL_X + 22 + 70, PANEL_Y + 262 + 14);
                Assert.IsType<PauseMenu>(MenuManager.Instance().DrawPanel.Target);

                game.Click(PANEL_X + 138 + 72, PANEL_Y + 53 + 15);
                Assert.Equal("UpdatePlay", game.Mode());
                Assert.NotSame(board, UpdateManager.Instance().GetCurrentBoard());

                Pause();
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
                game.Click(PANEL_X + 259 + 70, PANEL_Y + 262 + 14);
                Assert.Equal("UpdatePlay", game.Mode());

                game.Click(30, 585);
                game.Click(PANEL_X + 152 + 58, PANEL_Y + 213 + 15);

                // Both sliders start at full; dragging a handle to the middle of its track halves
                // its volume.
                int bgmY = PANEL_Y + 82 + 7, sfxY = PANEL_Y + 51 + 7;
                game.Mouse(PANEL_X + 167 + 200, bgmY, true);
                game.Step(0.02f);
                game.Mouse(PANEL_X + 167 + 100, bgmY, true);
                game.Step(0.02f);
                game.Mouse(PANEL_X + 167 + 100, bgmY, false);
                game.Step(0.02f);
                Assert.Equal(0.5f, GameFixture.Get<SoundEffectInstance>(SoundManager.Instance(), "myTitleMusic").Volume, 2);
                game.Mouse(PANEL_X + 167 + 200, sfxY, true);
                game.Step(0.02f);
                game.Mouse(PANEL_X + 167 + 50, sfxY, true);
                game.Step(0.02f);
                game.Mouse(PANEL_X + 167 + 50, sfxY, false);
                game.Step(0.02f);
                Assert.Equal(0.25f, GameFixture.Get<float>(SoundManager.Instance(), "mySFXVolume"), 2);

                Assert.True(game.Shows(ContentLoader.options_check, PANEL_X + 210, PANEL_Y + 147));
                game.Click(PANEL_X + 278, PANEL_Y + 147);
                Assert.Equal(UpdateManager.MouseType.B, UpdateManager.Instance().GetMouseType());
                Assert.False(game.Shows(ContentLoader.options_check, PANEL_X + 210, PANEL_Y + 147));
                game.Click(PANEL_X + 210, PANEL_Y + 147);
                Assert.Equal(UpdateManager.MouseType.A, UpdateManager.Instance().GetMouseType());
                Assert.False(game.Shows(ContentLoader.options_check, PANEL_X + 278, PANEL_Y + 147));

                game.Click(PANEL_X + 259 + 70, PANEL_Y + 262 + 14);
                Assert.Equal("UpdatePlay", game.Mode());
            });
        }
    }
}
