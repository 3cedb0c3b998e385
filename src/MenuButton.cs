/*
 * Clickable image rectangle that draws its hover texture while the mouse pointer lies inside its
 * bounds and its normal texture otherwise. On Click it plays the menu beep and then calls the
 * stored delegate. Callers decide when a click happened, using Intersects or GetLocation.
 */
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;
using Input = SilverArcade.SilverSprite.Input;

namespace SilverlightIceBreakers
{
    class MenuButton //will not work with scrolling boxes
    {
        private Rectangle myLocation;
        Texture2D myTexture;
        Texture2D myHoverTexture;
        public ClickFunction myClick;

        public delegate void ClickFunction();

        public MenuButton(Rectangle location, Texture2D texture, Texture2D hoverTexture, ClickFunction clickfunc)
        {
            myLocation = location;
            myTexture = texture;
            myHoverTexture = hoverTexture;
            myClick = clickfunc;
        }

        public void Click()
        {
            SoundManager.Instance().PlayMenuBeep();
            myClick();
        }

        /// <summary>
        /// Tests a 1 by 1 rectangle at the current mouse position against the bounds, so hover is
        /// read fresh on every draw.
        /// </summary>
        public Texture2D GetCurrentTexture()
        {
            Rectangle mouseRect = new Rectangle(Input.Mouse.GetState().X, Input.Mouse.GetState().Y, 1, 1);
            if(mouseRect.Intersects(myLocation))
                return myHoverTexture;
            return myTexture;
        }

        public Rectangle GetLocation()
        {
            return myLocation;
        }

        public bool Intersects(Input.MouseState mouse)
        {
            return myLocation.Intersects(new Rectangle(mouse.X, mouse.Y, 1, 1));
        }



        /// <summary>
        /// MoveTo sets an absolute corner while Move adds an offset; the size never changes.
        /// </summary>
        public void MoveTo(int x, int y)
        {
            myLocation.X = x;
            myLocation.Y = y;
        }

        public void Move(int x, int y)
        {
            myLocation.X += x;
            myLocation.Y += y;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(GetCurrentTexture(), myLocation, Color.White);
        }
    }
}
