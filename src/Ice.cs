/*
 * Simulates a falling, spinning piece of ice. Each Update applies gravity to velocity before
 * moving the position, so this frame's gravity already affects motion. It then syncs the integer
 * rectangle, advances rotation, and emits a twinkle particle every 0.25 seconds. Once the
 * rectangle's top edge passes the screen bottom, the piece flags itself for removal through
 * ToBeKilled.
 */
using System.Windows.Controls;
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;

namespace SilverlightIceBreakers
{
    internal class Ice
    {
        private Rectangle myRectangle;
        private Vector2 myLocation;
        private Texture2D myTexture;
        private Vector2 myVelocity;
        private bool killMe;
        private float myRotation;
        private float rotateSpeed;
        private float twinkleTime;

        private float totalTime;

        public Ice(Vector2 loc, Texture2D tex, Vector2 velocity, float rotate, float offset)
        {
            myLocation = loc;
            myRectangle = new Rectangle((int)loc.X, (int)loc.Y, tex.Width, tex.Height);
            myTexture = tex;
            myVelocity = velocity;
            killMe = false;

            rotateSpeed = rotate;
            myRotation = 0.0f;

            // Seeds the twinkle timer so pieces created together twinkle at different moments. For
            // example, an offset of 0.2 makes the first twinkle come after 0.05 seconds.
            totalTime = offset;
            twinkleTime = 0.25f;
        }

        public Vector2 GetCenter()
        {
            return new Vector2(myLocation.X + myRectangle.Width * 0.5f, myLocation.Y + myRectangle.Height * 0.5f);
        }

        public void Update(GameTime gameTime)
        {
            var time = (float) gameTime.ElapsedGameTime.TotalSeconds;
            totalTime += time;

            myVelocity.Y += Physics.GRAVITY * time;
            myLocation.X += time * myVelocity.X;
            myLocation.Y += time * myVelocity.Y;

            myRectangle.X = (int) myLocation.X;
            myRectangle.Y = (int) myLocation.Y;

            // rotateSpeed is in degrees per second, converted to radians for Draw.
            myRotation += MathHelper.ToRadians(rotateSpeed*time);

            if (totalTime > twinkleTime)
            {
                ParticleManager.Instance().Twinkle(GetCenter(), 0.1f);
                // Subtracts rather than resets, keeping leftover time. A 0.6-second frame emits
                // one twinkle and leaves 0.35, so the next update emits another.
                totalTime -= twinkleTime;
            }

            

            // Compares the top edge, so the piece is flagged only once it is entirely below the
            // screen.
            if (myRectangle.Y > Physics.GAME_HEIGHT)
            {
                killMe = true;
            }
        }

        public bool ToBeKilled()
        {
            return killMe;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            var center = new Vector2(myRectangle.Width*0.5f, myRectangle.Height*0.5f);
            // Passing half the texture size as the origin makes the rotation turn around the
            // texture's middle.
            spriteBatch.Draw(myTexture, myRectangle, null, Color.White, myRotation, center, SpriteEffects.None, 0.0f);

        }





    }
}
