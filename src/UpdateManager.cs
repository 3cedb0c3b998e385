/*
 * Acts as the game's state machine: each mode-change method swaps the public Update and Draw
 * delegates, and the caller invokes whichever pair is current once per frame. Play mode reads
 * input, then advances the board, floating text and particles. The paused, won and lost modes keep
 * drawing the frozen board under their panel but stop updating it. The current board is shared
 * state that TextManager also reads. Initialize must run after content loading and before any
 * delegate is invoked, because the delegates are null until then.
 */
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;
using SilverArcade.SilverSprite.Input;

namespace SilverlightIceBreakers
{
    /// <summary>
    /// Runs the game's modes (title, level select, play, paused, won, lost, credits) by pointing
    /// the Update and Draw delegates that Game1 invokes each frame at the active mode.
    /// </summary>
    class UpdateManager
    {
        /// <summary>
        /// Signatures that every mode's update and draw must match to be assigned to Update, Draw
        /// and MenuManager's panel fields.
        /// </summary>
        public delegate void UpdateFunction(GameTime gameTime);
        public delegate void DrawFunction(SpriteBatch spriteBatch);

        /// <summary>
        /// B reverses the direction in which the mouse turns the board in UpdateInput; A keeps it.
        /// </summary>
        public enum MouseType { A, B }

        private static UpdateManager myInstance;

        public UpdateFunction Update;
        public DrawFunction Draw;

        private MainMenu myMainMenu;
        private WinMenu myWinMenu;
        private FailMenu myFailMenu;
        private CreditsMenu myCreditsMenu;
        private Board myCurrentBoard;
        private MouseType myMouseType = MouseType.A;
        /// <summary>
        /// Mouse state from the previous frame, compared with the current one to find new presses
        /// and releases.
        /// </summary>
        private MouseState prevMouse;

        public static UpdateManager Instance()
        {
            if (myInstance == null)
                myInstance = new UpdateManager();
            return myInstance;
        }

        /// <summary>
        /// Builds the screens (after the content is loaded) and starts the intro.
        /// </summary>
        public void Initialize(Game game)
        {
            myMainMenu = new MainMenu();
            myWinMenu = new WinMenu();
            myFailMenu = new FailMenu();
            myCreditsMenu = new CreditsMenu();

            // The intro plays under the title mode's delegates.
            myMainMenu.ChangeToIntro();
            Update = UpdateTitle;
            Draw = DrawTitle;
        }

        public MouseType GetMouseType()
        {
            return myMouseType;
        }

        public void SetMouseType(MouseType type)
        {
            myMouseType = type;
        }

        public Board GetCurrentBoard()
        {
            return myCurrentBoard;
        }

        #region Mode changes

        public void ChangeModeToTitle()
        {
            myMainMenu.ChangeToTitleScreen();
            Update = UpdateTitle;
            Draw = DrawTitle;
        }

        public void ChangeModeToLevelSelect()
        {
            MenuManager.Instance().GetLevelSelect().OnEnter();
            Update = UpdateLevelSelect;
            Draw = DrawLevelSelect;
            // StartSelect runs after the delegates are set, so an unlock animation it begins plays
            // on the level select screen. It also saves progress.
            MenuManager.Instance().StartSelect();
        }

        public void ChangeToCredits()
        {
            myCreditsMenu.Start();
            Update = UpdateCredits;
            Draw = DrawCredits;
        }

        public void PlayBoard(int boardIndex)
        {
            myCurrentBoard = LevelLoader.Instance().LoadBoard(boardIndex);
            // The ball is loaded and the text reset before UnPause switches to play, so the first
            // frame shows 0% and no effects from a previous board.
            myCurrentBoard.LoadBall();
            TextManager.Instance().Reset();
            UnPause();
        }

        public void RestartBoard()
        {
            // Needs a current level set in MenuManager. The board is rebuilt from scratch, so all
            // progress on it is lost.
            PlayBoard(MenuManager.Instance().GetCurrentLevel().GetBoardIndex());
        }

        /// <summary>
        /// The press that led here is not a new press in play.
        /// </summary>
        public void UnPause()
        {
            prevMouse = Mouse.GetState();
            Update = UpdatePlay;
            Draw = DrawPlay;
        }

        public void WinLevel()
        {
            // The score is recorded before SaveData so that the written file already includes it.
            MenuManager.Instance().GetCurrentLevel().RecordScore(myCurrentBoard.GetScore().GetFinalScore());
            MenuManager.Instance().SaveData();
            myWinMenu.OnOpen();
            // The win menu's own Update replaces UpdatePlay, so the board, text and particles stop
            // moving while the panel is up.
            Update = myWinMenu.Update;
            Draw = DrawWon;
        }

        public void AwardFullClearBonus()
        {
            // Only marks the level. The mark reaches the save file at the next SaveData call, such
            // as the one in WinLevel or StartSelect.
            MenuManager.Instance().GetCurrentLevel().FullClear();
        }

        public void LoseLevel()
        {
            // Nothing is recorded or saved for a lost level.
            Update = myFailMenu.Update;
            Draw = DrawLost;
        }

        #endregion

        #region Updates

        private void UpdateTitle(GameTime gameTime)
        {
            myMainMenu.Update(gameTime);
            ParticleManager.Instance().Update(gameTime);
        }

        private void UpdateLevelSelect(GameTime gameTime)
        {
            MenuManager.Instance().GetLevelSelect().Update(gameTime);
            ParticleManager.Instance().Update(gameTime);
        }

        private void UpdateCredits(GameTime gameTime)
        {
            // The level select keeps updating under the credits.
            UpdateLevelSelect(gameTime);
            myCreditsMenu.Update(gameTime);
        }

        private void UpdatePlay(GameTime gameTime)
        {
            // Input first, so a board that ends this frame keeps the win or fail panel it opens.
            UpdateInput(gameTime, Keyboard.GetState(), Mouse.GetState());
            myCurrentBoard.Update(gameTime);
            TextManager.Instance().Update(gameTime);
            ParticleManager.Instance().Update(gameTime);
        }

        private void UpdatePaused(GameTime gameTime)
        {
            // Only the panel runs, so the board, text and particles stay frozen until a mode
            // change.
            MenuManager.Instance().UpdatePanel(gameTime);
        }

        /// <summary>
        /// The arrow keys and the mouse turn the board; a new press on the menu button pauses,
        /// any other new press drops the ball, and letting go closes the crane.
        /// </summary>
        public void UpdateInput(GameTime gameTime, KeyboardState keys, MouseState mouse)
        {
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (keys.IsKeyDown(Keys.Left))
                myCurrentBoard.Rotate(-Physics.KEYBOARD_TURN_SPEED * seconds);
            if (keys.IsKeyDown(Keys.Right))
                myCurrentBoard.Rotate(Physics.KEYBOARD_TURN_SPEED * seconds);

            // Full speed once the cursor is half a screen from the board centre.
            float share = MathHelper.Clamp((mouse.X - Physics.DEFAULT_BOARD_CENTER.X) / (Physics.GAME_WIDTH * 0.5f), -1, 1);
            // A cursor a quarter of the screen width right of the centre gives a share of 0.5,
            // which is half of MOUSE_TURN_SPEED. With type B the same cursor turns the board the
            // other way.
            if (myMouseType == MouseType.B)
                share = -share;
            // The turn follows the cursor's position, not its motion, so a still cursor off centre
            // keeps the board turning.
            myCurrentBoard.Rotate(share * Physics.MOUSE_TURN_SPEED * seconds);

            // Only edges count, so a button held across frames triggers nothing more.
            if (mouse.LeftButton == ButtonState.Pressed && prevMouse.LeftButton == ButtonState.Released)
            {
                if (Physics.MENU_BUTTON_BOUNDS.Contains(mouse.X, mouse.Y))
                {
                    // The panel is reset to the pause menu each time, so a pause never reopens on
                    // controls or options.
                    MenuManager.Instance().ChangeToPause();
                    Update = UpdatePaused;
                    Draw = DrawPaused;
                }
                else
                    myCurrentBoard.Release();
            }
            else if (mouse.LeftButton == ButtonState.Released && prevMouse.LeftButton == ButtonState.Pressed)
                myCurrentBoard.Shut();

            // Saved even on the pausing frame, though UnPause overwrites it on the way back.
            prevMouse = mouse;
        }

        #endregion

        #region Draws

        /// <summary>
        /// Textures and effects carry straight, not premultiplied, alpha.
        /// </summary>
        private static void Begin(SpriteBatch spriteBatch)
        {
            // Deferred sorting draws sprites in call order, so each later Draw call, such as a
            // panel or the credits, lands on top of what came before.
            spriteBatch.Begin(Microsoft.Xna.Framework.Graphics.SpriteSortMode.Deferred,
                              Microsoft.Xna.Framework.Graphics.BlendState.NonPremultiplied);
        }

        private void DrawTitle(SpriteBatch spriteBatch)
        {
            Begin(spriteBatch);
            myMainMenu.Draw(spriteBatch);
            ParticleManager.Instance().Draw(spriteBatch);
            spriteBatch.End();
        }

        private void DrawLevelSelect(SpriteBatch spriteBatch)
        {
            Begin(spriteBatch);
            MenuManager.Instance().GetLevelSelect().Draw(spriteBatch);
            ParticleManager.Instance().Draw(spriteBatch);
            spriteBatch.End();
        }

        private void DrawCredits(SpriteBatch spriteBatch)
        {
            Begin(spriteBatch);
            MenuManager.Instance().GetLevelSelect().Draw(spriteBatch);
            ParticleManager.Instance().Draw(spriteBatch);
            myCreditsMenu.Draw(spriteBatch);
            spriteBatch.End();
        }

        private void DrawBoard(SpriteBatch spriteBatch)
        {
            myCurrentBoard.Draw(spriteBatch);
            TextManager.Instance().Draw(spriteBatch);
        }

        private void DrawPlay(SpriteBatch spriteBatch)
        {
            Begin(spriteBatch);
            DrawBoard(spriteBatch);
            ParticleManager.Instance().Draw(spriteBatch);
            spriteBatch.End();
        }

        private void DrawPaused(SpriteBatch spriteBatch)
        {
            Begin(spriteBatch);
            DrawBoard(spriteBatch);
            // Particles are not drawn while paused.
            MenuManager.Instance().DrawPanel(spriteBatch);
            spriteBatch.End();
        }

        private void DrawWon(SpriteBatch spriteBatch)
        {
            Begin(spriteBatch);
            DrawBoard(spriteBatch);
            myWinMenu.Draw(spriteBatch);
            spriteBatch.End();
        }

        private void DrawLost(SpriteBatch spriteBatch)
        {
            Begin(spriteBatch);
            DrawBoard(spriteBatch);
            myFailMenu.Draw(spriteBatch);
            spriteBatch.End();
        }

        #endregion
    }
}
