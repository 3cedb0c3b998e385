/*
 * Shows the level-complete panel: a background box, buttons placed relative to it, and score lines
 * revealed one at a time. OnOpen resets the reveal state, and the next Update pulls the results
 * from the current board's Score and the level's high score. textIndex rises once per second and
 * once per click. Draw shows the percent first, then points, shatter bonus, total and high score,
 * and finally the buttons. Move shifts the box and every button by the same amount, so they stay
 * aligned.
 */
using System.Collections.Generic;

using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;
using SilverArcade.SilverSprite.Input;

namespace SilverlightIceBreakers
{
    class WinMenu
    {

        List<MenuButton> myButtons;

        Rectangle menuBox;
        MouseState prevMouse;
        object currentClick;

        int highscore;
        int percent;
        int points;
        int shatterbonus;
        int totalscore;

        /// <summary>
        /// Makes the score fetch happen once per opening; OnOpen re-arms it.
        /// </summary>
        private bool getnumbers = true;

        /// <summary>
        /// Holds only the last frame's seconds. Draw reuses it to advance the high-score blink.
        /// </summary>
        float elapsedTime;

        float totalTime;
        /// <summary>
        /// Count of revealed lines. Above 0 shows the percent, above 1 points, above 2 shatter
        /// bonus, above 3 total, above 4 high score, and above 5 the buttons.
        /// </summary>
        int textIndex;

        float newHighScoreAnimation;

        public WinMenu()
        {
            prevMouse = Mouse.GetState();
            // Centres the box on DEFAULT_BOARD_CENTER using the options_bg size, although Draw
            // fills it with win_bg.
            menuBox = new Rectangle((int)(Physics.DEFAULT_BOARD_CENTER.X - ContentLoader.options_bg.Width * 0.5),
                                    (int)(Physics.DEFAULT_BOARD_CENTER.Y - ContentLoader.options_bg.Height * 0.5),
                                    ContentLoader.options_bg.Width, ContentLoader.options_bg.Height);

            myButtons = new List<MenuButton>();
            Point start;
            Texture2D normal, selected;
            Rectangle rect;

            // Offsets are relative to the box's top-left corner, so the buttons follow it wherever
            // it is placed.
            start = new Point(21, 241);
            normal = ContentLoader.win_mainmenu;
            selected = ContentLoader.win_mainmenu_selected;
            rect = new Rectangle(menuBox.X + start.X,menuBox.Y + start.Y, normal.Width, normal.Height);
            myButtons.Add(new MenuButton(rect, normal, selected, MainMenuAction));

            start = new Point(266, 241);
            normal = ContentLoader.win_replaylevel;
            selected = ContentLoader.win_replaylevel_selected;
            rect = new Rectangle(menuBox.X + start.X, menuBox.Y + start.Y, normal.Width, normal.Height);
            myButtons.Add(new MenuButton(rect, normal, selected, ReplayLevelAction));

            start = new Point(122, 261);
            normal = ContentLoader.win_selectnewlevel;
            selected = ContentLoader.win_selectnewlevel_selected;
            rect = new Rectangle(menuBox.X + start.X, menuBox.Y + start.Y, normal.Width, normal.Height);
            myButtons.Add(new MenuButton(rect, normal, selected, SelectNewLevelAction));


        }        

        public void MainMenuAction()
        {
            UpdateManager.Instance().ChangeModeToTitle();
        }

        void ReplayLevelAction()
        {
            UpdateManager.Instance().RestartBoard();
        }

        void SelectNewLevelAction()
        {
            UpdateManager.Instance().ChangeModeToLevelSelect();

        }

        public void Move(int x, int y)
        {
            menuBox.X += x;
            menuBox.Y += y;

            foreach (MenuButton button in myButtons)
            {
                button.Move(x, y);
            }
        }

        public void OnOpen()
        {
            elapsedTime = 0;
            totalTime = 0;
            textIndex = 0;

            newHighScoreAnimation = 0;

            getnumbers = true;
        }

        public void Update(GameTime gameTime)
        {
            float delay = 1;

            elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            totalTime += elapsedTime;
            MouseState state = Mouse.GetState();

            if (getnumbers)
            {
                Score currentScore = UpdateManager.Instance().GetCurrentBoard().GetScore();

                // The end-of-level totals are computed before the getters below read percent,
                // points, multiplier and final score.
                currentScore.CalculateEndLevelScore();

                percent = currentScore.GetPercent();
                points = currentScore.GetBoardScore();
                shatterbonus = currentScore.GetShotMultiplier();
                totalscore = currentScore.GetFinalScore();

                highscore = MenuManager.Instance().GetCurrentLevel().GetHighScore();
                getnumbers = false;
            }

            // Reveals one line per second, keeping the remainder. At most one line is added per
            // frame.
            if (totalTime > delay)
            {
                totalTime -= delay;
                textIndex++;

            }

            if (prevMouse != null)
            {
                if (state.LeftButton == ButtonState.Pressed && prevMouse.LeftButton == ButtonState.Released)
                {
                    currentClick = null;

                    // Buttons can be picked only once they are drawn, before this press reveals
                    // one more line.
                    if (textIndex > 5)
                    {
                        foreach (MenuButton button in myButtons)
                        {
                            if (button.Intersects(state))
                                currentClick = button;
                        }
                    }

                    // Every press, on a button or not, reveals one more line, so clicking speeds
                    // through the timed reveal.
                    textIndex++;

                }
                else if (state.LeftButton == ButtonState.Released && prevMouse.LeftButton == ButtonState.Pressed)
                {

                    foreach (MenuButton button in myButtons)
                    {
                        if (button.Intersects(state))
                        {
                            if (currentClick == button)
                                button.Click();
                        }
                    }
                    // currentClick is cleared on every release, so the next press must pick a
                    // button again.
                    currentClick = null;
                }
            }

            prevMouse = state;
        }

        public void Draw(SpriteBatch spriteBatch)
        {

            // Drawn first, so the text, images and buttons layered after it appear on top.
            spriteBatch.Draw(ContentLoader.win_bg, menuBox, Color.White);






            if (textIndex > 5)
            {
                foreach (MenuButton button in myButtons)
                {
                    button.Draw(spriteBatch);
                }
            }


            if (textIndex > 4)
            {
                Point pos = new Point(menuBox.X + 350, menuBox.Y + 185);

                TextManager.Instance().DrawWinText(spriteBatch, TextManager.AddCommas(highscore), pos);


                //highscore
                if (highscore == totalscore)
                {
                    float max = 0.5f;
                    // Because the timer advances in Draw using the last Update's frame time, the
                    // blink rate follows the frame rate of updates.
                    newHighScoreAnimation += elapsedTime;

                    if (newHighScoreAnimation > max * 2)
                    {
                        // Past 1 s the timer wraps to 1 minus its value; for example, 1.02 becomes
                        // -0.02, which falls in the visible half.
                        newHighScoreAnimation = max * 2 - newHighScoreAnimation;
                    }
                    else if (newHighScoreAnimation < max)
                    {
                        float relativeSize = 0.7f;
                        Texture2D highScoreTexture = ContentLoader.win_new_high_score;
                        int texWidth = (int)(highScoreTexture.Width * relativeSize);
                        int texHeight = (int)(highScoreTexture.Height * relativeSize);

                        // Scaled to 70%, with its right edge 12 pixels right of the score anchor.
                        Rectangle hsRect = new Rectangle(pos.X - texWidth + 12, (int)(pos.Y + texHeight * 0.5f) - 1, texWidth, texHeight);

                        spriteBatch.Draw(highScoreTexture, hsRect, Color.White);
                    }



                }
            }


            if (textIndex > 3)
            {
                TextManager.Instance().DrawWinText(spriteBatch, TextManager.AddCommas(totalscore), new Point(menuBox.X + 350, menuBox.Y + 153));
            }

            if (textIndex > 2)
            {
                TextManager.Instance().DrawWinText(spriteBatch, shatterbonus.ToString(), new Point(menuBox.X + 350, menuBox.Y + 121));
            }

            if (textIndex > 1)
            {
                TextManager.Instance().DrawWinText(spriteBatch, TextManager.AddCommas(points), new Point(menuBox.X + 350, menuBox.Y + 91));
            }

            Vector2 pPos = new Vector2(menuBox.X + 350, menuBox.Y + 61);

            if (textIndex > 0)
            {

                // A full clear draws a 100-percent image at 70% scale, vertically centred on the
                // percent line, instead of the number.
                if (percent == 100)
                {
                    Texture2D percTexture = ContentLoader.menu_100_percent;
                    float relativeSize = 0.7f;
                    int texWidth = (int)(percTexture.Width * relativeSize);
                    int texHeight = (int)(percTexture.Height * relativeSize);

                    Rectangle percRect = new Rectangle((int)pPos.X - texWidth + 12, (int)(pPos.Y - texHeight * 0.5f) - 1, texWidth, texHeight);

                    spriteBatch.Draw(percTexture, percRect, Color.White);
                }
                else
                {
                    TextManager.Instance().DrawWinText(spriteBatch, percent.ToString() + "%", new Point((int)pPos.X, (int)pPos.Y));
                }
            }
            
        }
    }
}
