/*
 * Builds and runs the panel shown when a level is failed. It holds a background box centered on
 * the board, three buttons at fixed offsets inside it, and two percentages drawn from the current
 * board's score. The constructor lays everything out from the box's corner, and Move shifts the
 * box and buttons together. Update turns a press-and-release over the same button into that
 * button's UpdateManager action, and Draw paints the background, then the buttons, then the text.
 * Update has to run every frame so the stored mouse state stays exactly one frame old.
 */
using System;
using System.Collections.Generic;
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;
using SilverArcade.SilverSprite.Input;

namespace SilverlightIceBreakers
{
    class FailMenu
    {
        /// <summary>
        /// Buttons in list order are main menu, replay level and select new level, and both Update
        /// and Draw walk them in this order.
        /// </summary>
        List<MenuButton> myButtons;
        /// <summary>
        /// Screen rectangle of the panel; the button rectangles and the text positions in Draw are
        /// all offsets from its corner.
        /// </summary>
        Rectangle menuBox;

        //Memory of one frame
        MouseState prevMouse;
        /// <summary>
        /// The button that was under the cursor when the left button went down, or null; a release
        /// can fire only this button.
        /// </summary>
        object currentClick;

        public FailMenu()
        {
            // Starting from the current state means a button already held when the menu opens is
            // not seen as a fresh press.
            prevMouse = Mouse.GetState();
            // Centers a box the size of options_bg on the board center. For example, a 400 by 300
            // texture and a center of (400, 300) give a box at (200, 150).
            menuBox = new Rectangle((int)(Physics.DEFAULT_BOARD_CENTER.X - ContentLoader.options_bg.Width * .5), (int)(Physics.DEFAULT_BOARD_CENTER.Y - ContentLoader.options_bg.Height * .5), ContentLoader.options_bg.Width, ContentLoader.options_bg.Height);

            myButtons = new List<MenuButton>();

            Point buttonLoc = new Point(21,241);
            Texture2D newTex = ContentLoader.win_mainmenu;
            Texture2D newTexSel = ContentLoader.win_mainmenu_selected;
            // Each button rectangle takes its texture's size at an offset from the box corner, so
            // with the box above the main menu button sits at (221, 391).
            Rectangle rect = new Rectangle(menuBox.X + buttonLoc.X, menuBox.Y + buttonLoc.Y, newTex.Width, newTex.Height);
            myButtons.Add(new MenuButton(rect, newTex, newTexSel, MainMenuAction));

            buttonLoc = new Point(266,241);
            newTex = ContentLoader.win_replaylevel;
            newTexSel = ContentLoader.win_replaylevel_selected;
            rect = new Rectangle(menuBox.X + buttonLoc.X, menuBox.Y + buttonLoc.Y, newTex.Width, newTex.Height);
            myButtons.Add(new MenuButton(rect, newTex, newTexSel, ReplayLevelAction));

            buttonLoc = new Point(122,261);
            newTex = ContentLoader.win_selectnewlevel;
            newTexSel = ContentLoader.win_selectnewlevel_selected;
            rect = new Rectangle(menuBox.X + buttonLoc.X, menuBox.Y + buttonLoc.Y, newTex.Width, newTex.Height);
            myButtons.Add(new MenuButton(rect, newTex, newTexSel, SelectNewLevelAction));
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

        

        /// <summary>
        /// Shifts the box and every button by the same amount, so the percentages placed relative
        /// to the box in Draw follow as well.
        /// </summary>
        public void Move(int x, int y)
        {
            menuBox.X += x;
            menuBox.Y += y;

            foreach (MenuButton button in myButtons)
            {
                button.Move(x, y);
            }
        }

        public void Update(GameTime gameTime)
        {
            // Get mouse state and compare to prior state. Button must have depressed -> non depressed, and be over button
            MouseState mouse = Mouse.GetState();
            if (prevMouse != null)
            {
                // If button depressed, and no menu selected
                if ((mouse.LeftButton == ButtonState.Pressed) && (prevMouse.LeftButton == ButtonState.Released))
                {
                    currentClick = null;
                    // If buttons overlap, the last one in the list that contains the cursor is the
                    // one kept.
                    foreach (MenuButton item in myButtons)
                    {
                        
                        // Set currentClick to be the object clicked on
                        if (item.Intersects(mouse))                      
                        {
                            currentClick = item;
                        }
                    }
                }
                else if ((mouse.LeftButton == ButtonState.Released) && (prevMouse.LeftButton == ButtonState.Pressed))
                {
                    // Unclick. If the object matched and over the button, click it. Set current click to be null
                    foreach (MenuButton item in myButtons)
                    {
                        if (item.Intersects(mouse) && (currentClick == item))
                        {
                            item.Click();
                        }
                    }
                    currentClick = null;
                }
            }
            prevMouse = mouse;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // The text is drawn last so the percentages sit on top of the background and the
            // buttons.
            spriteBatch.Draw(ContentLoader.fail_bg, menuBox, Color.White);

            foreach (MenuButton item in myButtons)
            {
                item.Draw(spriteBatch);
            }

            // Shows the board's current completion percent and the percent it needs to win, each
            // at a fixed offset from the box corner.
            TextManager.Instance().DrawWinText(spriteBatch, UpdateManager.Instance().GetCurrentBoard().GetScore().GetPercent().ToString() + "%", 
                new Point(menuBox.X + 330, menuBox.Y + 61));
            TextManager.Instance().DrawWinText(spriteBatch, UpdateManager.Instance().GetCurrentBoard().GetPercentToWin().ToString() + "%", 
                new Point(menuBox.X + 281, menuBox.Y + 132));
        }
    }
}
