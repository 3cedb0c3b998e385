/*
 * Shows a controls panel centred on the board, with one button that resumes play through
 * UpdateManager and one that returns to the pause menu through MenuManager. The constructor places
 * both buttons relative to the panel's top-left corner, so Move shifts the panel and the buttons
 * by the same amount to keep them lined up. Update compares each frame's mouse state with the
 * previous one. A press records the button under the cursor, and a release clicks it only if the
 * cursor is still over that same button.
 */
using System.Collections.Generic;
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;
using SilverArcade.SilverSprite.Input;

namespace SilverlightIceBreakers
{
    class ControlsMenu
    {
        List<MenuButton> myButtons;
        Rectangle menuBox;

        MouseState prevMouse;
        /// <summary>
        /// Holds the button that the current press started on, or null. On release it is compared
        /// by reference against each button.
        /// </summary>
        object currentClick;

        public ControlsMenu()
        {
            // Seeding from the live state means a button that is already held when the menu is
            // built does not count as a fresh press on the first Update.
            prevMouse = Mouse.GetState();

            // The panel is centred on the board and sized from the options_bg texture. For
            // example, a 400-pixel-wide texture and a centre X of 300 give a left edge of 100.
            menuBox = new Rectangle((int)(Physics.DEFAULT_BOARD_CENTER.X - ContentLoader.options_bg.Width * 0.5), (int)(Physics.DEFAULT_BOARD_CENTER.Y - ContentLoader.options_bg.Height * 0.5), ContentLoader.options_bg.Width, ContentLoader.options_bg.Height);

            myButtons = new List<MenuButton>();

            Point backtogamePos = new Point(259, 262);
            Texture2D backtogameTex = ContentLoader.menu_backtogame;
            Texture2D backtogameTexSel = ContentLoader.menu_backtogame_selected;
            // Offsets are measured from the panel's corner, so a panel at (100, 50) puts this
            // button's top-left at (359, 312).
            Rectangle resumeButtonLoc = new Rectangle(menuBox.X + backtogamePos.X, menuBox.Y + backtogamePos.Y, backtogameTex.Width, backtogameTex.Height);
            myButtons.Add(new MenuButton(resumeButtonLoc, backtogameTex, backtogameTexSel, BackToGameAction));

            Point backtoMenuPos = new Point(22, 262);
            Texture2D backtoMenuTex = ContentLoader.menu_backtomenu;
            Texture2D backtoMenuTexSel = ContentLoader.menu_backtomenu_selected;
            Rectangle backtoMenuButtonLoc = new Rectangle(menuBox.X + backtoMenuPos.X, menuBox.Y + backtoMenuPos.Y, backtoMenuTex.Width, backtoMenuTex.Height);
            myButtons.Add(new MenuButton(backtoMenuButtonLoc, backtoMenuTex, backtoMenuTexSel, BackToMenuAction));
        }

        void BackToGameAction()
        {
            UpdateManager.Instance().UnPause();
        }

        void BackToMenuAction()
        {
            MenuManager.Instance().ChangeToPause();
        }

        public void Move(int x, int y)
        {
            menuBox.X += x;
            menuBox.Y += y;

            foreach (MenuButton b in myButtons)
            {
                b.Move(x, y);
            }
        }

        public void Update(GameTime gameTime)
        {
            

            MouseState mouse = Mouse.GetState();
            if ((prevMouse != null))
            {
                if (mouse.LeftButton == ButtonState.Pressed && prevMouse.LeftButton == ButtonState.Released)
                {
                    currentClick = null;
                    foreach (MenuButton b in myButtons)
                    {
                        // If buttons overlapped, the last one in the list would win the press.
                        if (b.Intersects(mouse))
                            currentClick = b;
                    }
                }
                else if (mouse.LeftButton == ButtonState.Released && prevMouse.LeftButton == ButtonState.Pressed)
                {
                    foreach (MenuButton b in myButtons)
                    {
                        if (b.Intersects(mouse))
                            if (currentClick == b)
                                b.Click();
                    }
                    // Cleared on every release, so a release that follows a press outside any
                    // button clicks nothing.
                    currentClick = null;
                }
            }
            prevMouse = mouse;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(ContentLoader.controls_bg, menuBox, Color.White);

            foreach (MenuButton b in myButtons)
            {
                b.Draw(spriteBatch);
            }
        }
    }
}
