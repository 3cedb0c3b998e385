/*
 * Shows the pause screen: a background box centered on the default board center, with six buttons
 * at fixed offsets inside it. Each button is bound to an action that restarts, changes screens or
 * resumes. Update turns mouse input into clicks by comparing this frame's left button with
 * prevMouse: a press remembers the button under the pointer, and a release over that same button
 * fires it. Move shifts the box and every button together so the layout holds.
 */
using System.Collections.Generic;
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;
using Input = SilverArcade.SilverSprite.Input;

namespace SilverlightIceBreakers
{
    class PauseMenu
    {
        List<MenuButton> myButtons;
        Rectangle menuBox;

        Input.MouseState prevMouse;
        MenuButton currentClick;

        public PauseMenu()
        {
            // Reading the mouse here means a button already held when the menu opens is not taken
            // as a fresh press.
            prevMouse = Input.Mouse.GetState();
            InitializeButtons();
        }

        void InitializeButtons()
        {
            // The box is centered on the board; e.g. a center X of 400 and a width of 300 give X
            // 250.
            menuBox = new Rectangle((int)(Physics.DEFAULT_BOARD_CENTER.X - ContentLoader.menu_pause_bg.Width * .5),
                (int)(Physics.DEFAULT_BOARD_CENTER.Y - ContentLoader.menu_pause_bg.Height * .5),
                ContentLoader.menu_pause_bg.Width,
                ContentLoader.menu_pause_bg.Height);

            // Rebuilt from scratch here, so only the six buttons added below exist.
            myButtons = new List<MenuButton>();
            
            //Start Over
            Point buttonPosition = new Point(138, 53);
            Texture2D texture = ContentLoader.pause_startover;
            Texture2D hoverTexture = ContentLoader.pause_startover_selected;
            // Offsets are from the box's top-left corner, so each button follows the box; the
            // normal texture's size sets the clickable area.
            Rectangle location = new Rectangle(menuBox.X + buttonPosition.X, menuBox.Y + buttonPosition.Y, texture.Width, texture.Height);
            myButtons.Add(new MenuButton(location, texture, hoverTexture, StartOverAction));

            //Select New Level
            buttonPosition = new Point(112, 93);
            texture = ContentLoader.pause_selectnewlevel;
            hoverTexture = ContentLoader.pause_selectnewlevel_selected;
            location = new Rectangle(menuBox.X + buttonPosition.X, menuBox.Y + buttonPosition.Y, texture.Width, texture.Height);
            myButtons.Add(new MenuButton(location, texture, hoverTexture, SelectNewLevelAction));
            
            //Main Menu
            buttonPosition = new Point(139, 133);
            texture = ContentLoader.pause_mainmenu;
            hoverTexture = ContentLoader.pause_mainmenu_selected;
            location = new Rectangle(menuBox.X + buttonPosition.X, menuBox.Y + buttonPosition.Y, texture.Width, texture.Height);
            myButtons.Add(new MenuButton(location, texture, hoverTexture, MainMenuAction));
            
            //Controls
            buttonPosition = new Point(149, 173);
            texture = ContentLoader.pause_controls;
            hoverTexture = ContentLoader.pause_controls_selected;
            location = new Rectangle(menuBox.X + buttonPosition.X, menuBox.Y + buttonPosition.Y, texture.Width, texture.Height);
            myButtons.Add(new MenuButton(location, texture, hoverTexture, ControlsAction));

            //Options
            buttonPosition = new Point(152, 213);
            texture = ContentLoader.pause_options;
            hoverTexture = ContentLoader.pause_options_selected;
            location = new Rectangle(menuBox.X + buttonPosition.X, menuBox.Y + buttonPosition.Y, texture.Width, texture.Height);
            myButtons.Add(new MenuButton(location, texture, hoverTexture, OptionsAction));

            //Back To Game
            buttonPosition = new Point(259, 262);
            texture = ContentLoader.menu_backtogame;
            hoverTexture = ContentLoader.menu_backtogame_selected;
            location = new Rectangle(menuBox.X + buttonPosition.X, menuBox.Y + buttonPosition.Y, texture.Width, texture.Height);
            // Buttons are kept in this order; on a press over overlapping buttons the later one
            // wins.
            myButtons.Add(new MenuButton(location, texture, hoverTexture, BackToGameAction));
        }
        #region Button Methods

        //restart the current level
        public void StartOverAction()
        {
            UpdateManager.Instance().RestartBoard();
        }

        //go to the level select screen
        public void SelectNewLevelAction()
        {
            UpdateManager.Instance().ChangeModeToLevelSelect();
        }

        //go to the main menu screen
        public void MainMenuAction()
        {
            UpdateManager.Instance().ChangeModeToTitle();
        }

        //show the sound/controls page
        public void ControlsAction()
        {
            MenuManager.Instance().ChangeToControls();
        }

        //show the options page
        public void OptionsAction()
        {
            MenuManager.Instance().ChangeToOptions();
        }

        //return to the game
        public void BackToGameAction()
        {
            UpdateManager.Instance().UnPause();
            
        }

        #endregion

        //moves the menu box together with all of its buttons
        public void Move(int x, int y)
        {
            menuBox.X += x;
            menuBox.Y += y;

            foreach (MenuButton button in myButtons)
            {
                button.Move(x, y);
            }
        }
        

        /// <summary>
        /// Needs calling once per frame: a click takes a press frame and a later release frame,
        /// tracked through prevMouse and currentClick.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            Rectangle mouseRect = new Rectangle(Input.Mouse.GetState().X, Input.Mouse.GetState().Y, 1, 1);

            if (prevMouse != null)
            {
                //if I have clicked, check for an intersect,
                //and remember that that button is the one that was
                //clicked on
                if (Input.Mouse.GetState().LeftButton == Input.ButtonState.Pressed &&
                    prevMouse.LeftButton == Input.ButtonState.Released)
                {
                    // Each new press clears the old choice, then picks the last listed button
                    // under the pointer, or none.
                    currentClick = null;

                    foreach (MenuButton button in myButtons)
                    {
                        if (mouseRect.Intersects(button.GetLocation()))
                            currentClick = button;
                    }
                }
                //if I release the left mouse button,
                //check if I m still on that button
                //if not, then cancel the click
                if (Input.Mouse.GetState().LeftButton == Input.ButtonState.Released &&
                    prevMouse.LeftButton == Input.ButtonState.Pressed)
                {
                    // The button fires only if the release lands on the one pressed; releasing
                    // elsewhere fires nothing, and the next press resets the choice.
                    foreach (MenuButton button in myButtons)
                    {
                        if (mouseRect.Intersects(button.GetLocation()))
                        {
                            if (currentClick == button)
                            {
                                button.Click();
                                currentClick = null;

                            }
                        }
                    }

                }
            }
            // Saved at the end so the next frame can spot press and release edges.
            prevMouse = Input.Mouse.GetState();
        }

        /// <summary>
        /// Background first, so the buttons draw over it.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            //draw the menu background
            spriteBatch.Draw(ContentLoader.menu_pause_bg, menuBox, Color.White);

            foreach (MenuButton button in myButtons)
            {
                button.Draw(spriteBatch);
            }
        }

    }


}
