/*
 * A floating text label that moves at a constant velocity on each Update and is drawn centred on
 * its location. Once it drifts above y = -10, it sets the public toBeTerminated flag for its owner
 * to act on.
 */
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;
using SilverArcade.SilverSprite.Input;

namespace SilverlightIceBreakers
{
    class TextEffect
    {
        public Vector2 myLocation;
        public Vector2 myVelocity;
        public Color myColor;
        public bool toBeTerminated;

        string myText;
        SpriteFont myFont;

        public TextEffect(Vector2 location, Vector2 velocity, string text, SpriteFont font)
        {
            myLocation = location;
            myVelocity = velocity;
            // Default pink colour. The field is public, so callers can change it.
            myColor = new Color(255, 80, 185);

            toBeTerminated = false;

            myText = text;
            myFont = font;
        }

        public string GetText()
        {
            return myText;
        }

        public void Update(GameTime gameTime)
        {
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            myLocation += myVelocity * seconds;

            if (myLocation.Y < -10)
                toBeTerminated = true;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            Vector2 textSize = myFont.MeasureString(myText);
            // The text is measured every Draw and half its size is subtracted, so myLocation is
            // the centre of the text rather than its corner.
            Vector2 corner = new Vector2(myLocation.X - textSize.X / 2, myLocation.Y - textSize.Y / 2);

            spriteBatch.DrawString(myFont, myText, corner, myColor);
        }

    }
}
