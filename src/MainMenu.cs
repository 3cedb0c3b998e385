/*
 * Runs the front-end screens as a small state machine. The public Update and Draw delegates are
 * pointed at a matching pair of methods for the current screen: the scrolling intro, the title
 * screen with its buttons, or the how-to-play and credits pages. The caller invokes whichever pair
 * is current each frame. The intro hands over to the title screen after a fixed time or on Escape,
 * and the title screen also spawns twinkle particles. A button fires only when the left button is
 * pressed and then released over that same button, tracked through prevMouse and currentClick.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;
using SilverArcade.SilverSprite.Audio;
using SilverArcade.SilverSprite.Input;

namespace SilverlightIceBreakers
{
    class MainMenu
    {

        /// <summary>
        /// These delegates let the caller draw and update the menu without knowing which screen is
        /// active.
        /// </summary>
        public delegate void DrawFunction(SpriteBatch spriteBatch);
        public delegate void UpdateFunction(GameTime gameTime);

	    List<MenuButton> myButtons;

        MenuButton backToTitle;

        /// <summary>
        /// The button under the cursor when the left button went down. A release triggers only this
        /// button.
        /// </summary>
        object currentClick;

        /// <summary>
        /// Shared clock: it times the intro scroll, then accumulates time between twinkle spawns.
        /// ChangeToTitleScreen resets it to zero.
        /// </summary>
        float totalTimeElapsed;
        Random random;
        List<Vector2> twinkleSpots;
        /// <summary>
        /// Starts with its top at GAME_HEIGHT, just below the screen, and UpdateIntro slides it
        /// upward.
        /// </summary>
        Rectangle introText;

        public UpdateFunction Update;
        public DrawFunction Draw;
        MouseState prevMouse;

        bool hasClicked;

        public MainMenu()
        {
            totalTimeElapsed = 0;
            Update = new UpdateFunction(UpdateIntro);
            Draw = new DrawFunction(DrawIntro);
            hasClicked = false;

            introText = new Rectangle((int)Physics.TITLE_TEXT_POSITION.X, Physics.GAME_HEIGHT,
                                      ContentLoader.menu_title_pre_text.Width, ContentLoader.menu_title_pre_text.Height);
            

            myButtons = new List<MenuButton>();
            Point start;
            Texture2D normal, selected;
            Rectangle rect;

            // Positions are absolute screen coordinates. Each hit area takes the normal texture's
            // size.
            start = new Point(282, 419);
            normal = ContentLoader.main_startgame;
            selected = ContentLoader.main_startgame_selected;
            rect = new Rectangle(start.X, start.Y, normal.Width, normal.Height);
            myButtons.Add(new MenuButton(rect, normal, selected, StartGameAction));

            start = new Point(278, 462);
            normal = ContentLoader.main_howtoplay;
            selected = ContentLoader.main_howtoplay_selected;
            rect = new Rectangle(start.X, start.Y, normal.Width, normal.Height);
            myButtons.Add(new MenuButton(rect, normal, selected, HowToPlayFunction));

            start = new Point(313, 505);
            normal = ContentLoader.main_credits;
            selected = ContentLoader.main_credits_selected;
            rect = new Rectangle(start.X, start.Y, normal.Width, normal.Height);
            myButtons.Add(new MenuButton(rect, normal, selected, CreditsAction));

            // Kept outside myButtons, so only the how-to-play and credits screens test and draw
            // it.
            start = new Point(11, 504);
            normal = ContentLoader.ls_left;
            selected = ContentLoader.ls_left_selected;
            rect = new Rectangle(start.X, start.Y, normal.Width, normal.Height);
            backToTitle = new MenuButton(rect, normal, selected, ChangeToTitleScreen);

            random = new Random();
            // Fixed positions where the title screen may spawn twinkles. One is picked at random
            // for each spawn.
            twinkleSpots = new List<Vector2>();
            twinkleSpots.Add(new Vector2(300, 160));
            twinkleSpots.Add(new Vector2(320, 170));
            twinkleSpots.Add(new Vector2(335, 170));
            twinkleSpots.Add(new Vector2(485, 170));
            twinkleSpots.Add(new Vector2(465, 220));
            twinkleSpots.Add(new Vector2(450, 220));

            twinkleSpots.Add(new Vector2(100, 265));
            twinkleSpots.Add(new Vector2(200, 265));
            twinkleSpots.Add(new Vector2(240, 265));
            twinkleSpots.Add(new Vector2(350, 265));
            twinkleSpots.Add(new Vector2(520, 265));
            twinkleSpots.Add(new Vector2(570, 265));
            twinkleSpots.Add(new Vector2(680, 265));

            twinkleSpots.Add(new Vector2(110, 353));
            twinkleSpots.Add(new Vector2(200, 353));
            twinkleSpots.Add(new Vector2(220, 353));
            twinkleSpots.Add(new Vector2(380, 353));
            twinkleSpots.Add(new Vector2(520, 353));
            twinkleSpots.Add(new Vector2(570, 353));
            twinkleSpots.Add(new Vector2(680, 353));

        }

        

        void StartGameAction()
        {
            UpdateManager.Instance().ChangeModeToLevelSelect();
        }

        /// <summary>
        /// How-to-play and credits share UpdateHTP, because both only watch the back button. Only
        /// their Draw methods differ.
        /// </summary>
        void HowToPlayFunction()
        {
            Update = new UpdateFunction(UpdateHTP);
            Draw = new DrawFunction(DrawHTP);
            hasClicked = false;

        }

        void CreditsAction()
        {
            Update = new UpdateFunction(UpdateHTP);
            Draw = new DrawFunction(DrawCredits);
            hasClicked = false;
        }

        public void UpdateHTP(GameTime gameTime)
        {


            MouseState state = Mouse.GetState();

            if (prevMouse != null)
            {
                // A press is detected as a frame where the left button goes from Released to
                // Pressed.
                if (state.LeftButton == ButtonState.Pressed && prevMouse.LeftButton == ButtonState.Released)
                {
                    if (backToTitle.Intersects(state))
                        currentClick = backToTitle;
                }
                else if (state.LeftButton == ButtonState.Released && prevMouse.LeftButton == ButtonState.Pressed)
                {
                    // On release, the click fires only if the cursor is still over the back button
                    // and the press began on it. currentClick is cleared either way.
                    if (backToTitle.Intersects(state) && currentClick == backToTitle)
                    {
                        backToTitle.Click();
                    }
                    currentClick = null;

                }
            }

            prevMouse = state;
        }

        public void DrawCredits(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(ContentLoader.main_credits_bg, new Rectangle(0, 0, Physics.GAME_WIDTH, Physics.GAME_HEIGHT),
                             Color.White);

            backToTitle.Draw(spriteBatch);
        }

        public void DrawHTP(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(ContentLoader.main_howtoplay_bg, new Rectangle(0, 0, Physics.GAME_WIDTH, Physics.GAME_HEIGHT), 
                             Color.White);

            backToTitle.Draw(spriteBatch);
        }

        /// <summary>
        /// Unlike the constructor, this leaves totalTimeElapsed and introText as they are, and it
        /// also starts the title music.
        /// </summary>
        public void ChangeToIntro()
        {
            Update = new UpdateFunction(UpdateIntro);
            Draw = new DrawFunction(DrawIntro);
            SoundManager.Instance().PlayTitleMusic();
        }

        public void ChangeToTitleScreen()
        {
            Update = new UpdateFunction(UpdateTitleScreen);
            Draw = new DrawFunction(DrawTitleScreen);
            totalTimeElapsed = 0;
            hasClicked = false;

            // Starts the title screen comparing against the mouse as it is now, so a state left
            // over from an earlier screen does not register as a new press or release edge.
            prevMouse = Mouse.GetState();
        }

        public void UpdateIntro(GameTime gameTime)
        {
            // The intro lasts 6.1 s. The speed makes the text reach TITLE_TEXT_POSITION.Y exactly
            // then: Y = GAME_HEIGHT - t*(GAME_HEIGHT - target)/max, which equals target at t =
            // max.
            float max = 6.1f;
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            totalTimeElapsed += seconds;
            // The lines below still run for this frame, but the Draw delegate already points at
            // the title screen.
            if (totalTimeElapsed > max)
                ChangeToTitleScreen();

            if (Keyboard.GetState().IsKeyDown(Keys.Escape))
                ChangeToTitleScreen();

            float speed = (Physics.GAME_HEIGHT - Physics.TITLE_TEXT_POSITION.Y) / max;
            introText.Y = (int)(Physics.GAME_HEIGHT - totalTimeElapsed * speed);
        }

        public void DrawIntro(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(ContentLoader.menu_title_pre_bg, new Rectangle(0, 0, Physics.GAME_WIDTH, Physics.GAME_HEIGHT),
                             Color.White);
            spriteBatch.Draw(ContentLoader.menu_title_pre_text, introText, Color.White);
        }

        public void UpdateTitleScreen(GameTime gameTime)
        {
            totalTimeElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;
            float delay = 0.3f;
            float spawnChance = 0.7f;

            // Every 0.3 s of accumulated time there is a 70% chance of one twinkle. Subtracting
            // the delay instead of zeroing keeps the leftover time, but at most one spawn happens
            // per frame.
            if (totalTimeElapsed > delay)
            {
                totalTimeElapsed -= delay;

                if (random.NextDouble() < spawnChance)
                {
                    // The upper bound of Next is exclusive, so the index is always within the
                    // list.
                    int spot = random.Next(0, twinkleSpots.Count);
                    ParticleManager.Instance().Twinkle(twinkleSpots[spot], 0.2f);
                }



            }

            MouseState state = Mouse.GetState();

            if (prevMouse != null)
            {
                if (state.LeftButton == ButtonState.Pressed && prevMouse.LeftButton == ButtonState.Released)
                {
                    // The previous choice is cleared first. If hit areas overlap, the last button
                    // in list order that contains the cursor wins.
                    currentClick = null;

                    foreach (MenuButton button in myButtons)
                    {
                        if (button.Intersects(state))
                            currentClick = button;
                    }
                }
                else if (state.LeftButton == ButtonState.Released && prevMouse.LeftButton == ButtonState.Pressed)
                {

                    // Only the button where the press began can fire, and only if the release is
                    // also over it.
                    foreach (MenuButton button in myButtons)
                    {
                        if (button.Intersects(state))
                        {
                            if (currentClick == button)
                                button.Click();
                        }
                    }
                    currentClick = null;
                }
            }

            prevMouse = Mouse.GetState();
        }

        public void DrawTitleScreen(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(ContentLoader.menu_titlebg, new Rectangle(0, 0, Physics.GAME_WIDTH, Physics.GAME_HEIGHT),
                             Color.White);
            spriteBatch.Draw(ContentLoader.menu_title_text, new Rectangle((int)Physics.TITLE_TEXT_POSITION.X, (int)Physics.TITLE_TEXT_POSITION.Y,
                                                                          ContentLoader.menu_title_text.Width,ContentLoader.menu_title_text.Height), Color.White);

            foreach (MenuButton button in myButtons)
            {
                button.Draw(spriteBatch);
            }
        }
    }
}
