/*
 * Models one short-lived particle. Each constructor records its start state. Update is called once
 * per frame to age the particle, move it and fade its alpha according to its Type. Draw stretches
 * the texture over the rectangle that Update last computed, which is empty until the first Update
 * runs. Once the remaining life reaches zero or below, IsToBeDeleted reports true so the owner can
 * remove the particle.
 */
using System;

using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;

namespace SilverlightIceBreakers
{
    class Fire
    {
        /// <summary>
        /// Selects which motion and fade rule Update applies.
        /// </summary>
        public enum Type
        {
            Explode,BallEnd,Twinkle,IceShatter
        };

        public Vector2 myPosition;
        public Texture2D myTexture;
        public Type myType;

        Vector2 myVelocity;
        /// <summary>
        /// Remaining life in seconds. startLife keeps the starting value so Twinkle and IceShatter
        /// can work out how far through its life the particle is.
        /// </summary>
        float myLife;
        bool toBeDeleted;
        Color myColor;
        float mySize;
        Rectangle myRectangle;

        float startLife;

        /// <summary>
        /// Shifts the phase of the IceShatter flicker, so particles given different values pulse
        /// out of step. It stays zero with the shorter constructors.
        /// </summary>
        float myRandom;

        public Fire(Vector2 position, Texture2D texture, Type type, Color color)
        {
            myPosition = position;
            myTexture = texture;
            myType = type;
            toBeDeleted = false;
            myColor = color;
            // mySize is a scale on the texture width, not a pixel size.
            mySize = Physics.PARTICLE_SIZE;
            if (myType == Type.Twinkle)
            {
                mySize = 1.4f;
            }
            if (myType == Type.IceShatter)
            {
                mySize *= 0.6f;
            }
        }

        /// <summary>
        /// The four-argument constructor leaves velocity, life and startLife at zero, so a particle
        /// built only with it is flagged for deletion on its first Update.
        /// </summary>
        public Fire(Vector2 position, Texture2D texture, Type type, Color color, Vector2 velocity, float life)
            : this(position,texture,type,color)
        {
            myVelocity = velocity;
            myLife = life;

            startLife = life;
        }

        public Fire(Vector2 position, Texture2D texture, Type type, Color color, Vector2 velocity, float life, float random)
            : this(position,texture,type,color,velocity,life)
        {
            myRandom = random;
        }

        public void SetVelocity(Vector2 velocity)
        {
            myVelocity = velocity;
        }

        public Color GetColor()
        {
            return myColor;
        }

        public float GetRadius()
        {
            // Half the scaled texture width. For example, a 10-pixel texture at size 1.4 gives a
            // radius of 7.
            return mySize * myTexture.Width * 0.5f;
        }

        public void Update(GameTime gameTime)
        {
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            myLife -= seconds;

            // The square is rebuilt every frame around the current position. BallEnd replaces it
            // further down.
            myRectangle = new Rectangle((int)(myPosition.X - GetRadius()), (int)(myPosition.Y - GetRadius()),
                                        (int)GetRadius() * 2, (int)GetRadius() * 2);

            if (myLife <= 0f)
            {
                toBeDeleted = true;
            }

            if (myType == Type.Explode)
            {
                myPosition.X += myVelocity.X * seconds;
                myPosition.Y += myVelocity.Y * seconds;

                // Fades only during the last second; at 0.5 s left, alpha is 127. Above one
                // second, alpha keeps the value from the constructor's color.
                if (myLife < 1f && myLife > 0f)
                {
                    myColor.A = (byte)(myLife * 255);
                }
            }
            else if (myType == Type.BallEnd)
            {
                int width = 26;
                int height = 200;
                // Rises at 1000 pixels per second while more than 0.9 s remain, then stops. From
                // then on alpha is life times 255, so it starts near 229 and falls to 0.
                if (myLife > 0.9f)
                {
                    myPosition.Y -= seconds * 1000;
                }
                else
                {
                    if (myLife > 0f)
                    {
                        myColor.A = (byte)(myLife * 255);
                    }
                }

                // BallEnd draws a fixed 26 by 200 strip whose top edge sits at the position,
                // centred horizontally on it, instead of the square.
                myRectangle = new Rectangle((int)(myPosition.X - width / 2), (int)myPosition.Y, width, height);
            }
            else if (myType == Type.Twinkle)
            {
                // Brightens during the first half of its life and dims during the second. With
                // startLife 0.2: at 0.15 left, alpha is 510 - 510*0.75 = 127; at 0.1 it is 255; at
                // 0.05 it is back to 127.
                if (myLife > startLife * 0.5f)
                {
                    myColor.A = (byte)(255 * 2 - (255 * 2 * (myLife) / startLife));
                }
                else if (myLife > 0f)
                {
                    myColor.A = (byte)(255 * 2 * (myLife / startLife));
                }
            }
            else if (myType == Type.IceShatter)
            {
                // Adds one unit per second squared of downward pull before the position step.
                myVelocity.Y += seconds;
                myPosition.X += myVelocity.X * seconds;
                myPosition.Y += myVelocity.Y * seconds;

                float flickersPerSecond = 2;
                float elapsed = startLife - myLife;

                // Alpha follows (1 - sin)/2 at two cycles per second. At elapsed+random = 0.125,
                // sin is 1 and alpha is 0; at 0.375, sin is -1 and alpha is 255.
                float multiplier = (float)(1 - Math.Sin((elapsed + myRandom) * flickersPerSecond * MathHelper.TwoPi)) * 0.5f;
                myColor.A = (byte)(multiplier * 255);
            }
        }

        public bool IsToBeDeleted()
        {
            return toBeDeleted;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(myTexture, myRectangle, myColor);
        }
    }
}
