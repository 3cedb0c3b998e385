/*
 * Floating points label that drifts by its velocity each frame and counts its life down. It fades
 * out over the last 0.2 s and flags itself for removal once life runs out or it rises above y -10.
 */
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;

namespace SilverlightIceBreakers
{
    class PointEffect
    {
        public Vector2 myLocation;
        public Vector2 myVelocity;
        public int myPoints;
        public Color myColor;
        private float myLife;

        public bool toBeTerminated;

        public PointEffect(Vector2 location, Vector2 velocity, int points, float life)
        {
            myLocation = location;
            myVelocity = velocity;
            myPoints = points;
            // The text is made once here, so later changes to myPoints do not change it.
            myText = points.ToString();
            myColor = new Color(255, 80, 80);
            myLife = life;
            toBeTerminated = false;
        }

        string myText;
        public string GetText()
        {
            return myText;
        }

        public void Update(GameTime gameTime)
        {
            float time = (float)gameTime.ElapsedGameTime.TotalSeconds;
            myLocation += myVelocity * time;
            myLife -= time;

            // Alpha follows remaining life: 0.1 s left gives 127. The y check only runs outside
            // this fade window.
            if (myLife <= .2f && myLife > 0)
            {
                myColor.A = (byte)((myLife / .2f) * 255);
                
            }
            else if(myLife <= 0 || myLocation.Y < -10)
                toBeTerminated = true;
            
        }
    }
}
