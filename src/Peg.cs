using System;
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;

namespace SilverlightIceBreakers
{
    /// <summary>
    /// Base peg, which takes several hits before shattering. Hit() awards points, swaps textures as
    /// life drops, and marks the peg for deletion at zero life.
    /// </summary>
    class Peg
    {
        protected Vector2 myCenter;
        protected Texture2D myTexture;
        protected float myFriction;
        protected float myPower;
        protected Vector2 myVelocity;
        protected Vector2 myPreviousCenter;
        protected float myRotation;
        protected int myLife;
        protected bool toBeDeleted;
        protected float timeUntilHitable;
        protected bool isHitable;

        protected Peg()
        {
            myVelocity = new Vector2(0, 0);
            myFriction = Physics.PEG_FRICTION;
            myPower = 2; // Deprecated
            myTexture = ContentLoader.tex_icepeg1;
            myLife = Physics.PEG_START_LIFE;
            toBeDeleted = false;
            // Starts far below zero so the first Update leaves the peg hitable.
            timeUntilHitable = -100f;
            isHitable = true;
            SetRotation(0);
        }

        // Basic constructor using x,y location
        public Peg(Vector2 location)
            : this()
        {
            myCenter = location;
            myPreviousCenter = myCenter;
        }

        // Constructor that uses angle and r to construct
        public Peg(float angle, float radius)
            : this()
        {
            // Polar position in degrees around the default board center, e.g. angle 90 and radius
            // 100 give (center.X, center.Y + 100), since screen Y points down.
            float xcord = (float)Math.Cos(MathHelper.ToRadians(angle)) * radius +
                            Physics.DEFAULT_BOARD_CENTER.X;
            float ycord = (float)Math.Sin(MathHelper.ToRadians(angle)) * radius +
                            Physics.DEFAULT_BOARD_CENTER.Y;
            myCenter = new Vector2(xcord, ycord);
            myPreviousCenter = myCenter;
        }

        public int GetLife()
        {
            return myLife;
        }

        public Vector2 GetCenter()
        {
            return myCenter;
        }

        public Vector2 GetVelocity()
        {
            return myVelocity;
        }

        public void SetVelocity(Vector2 velocity)
        {
            myVelocity = velocity;
        }

        public float GetRotation()
        {
            return myRotation;
        }

        public virtual void SetRotation(float rotation)
        {
            myRotation = rotation;
        }

        public virtual bool IsColliding(Ball ball)
        {
            return false;
        }

        public float GetFriction()
        {
            return myFriction;
        }

        public float GetPower()
        {
            return myPower;
        }

        public Boolean IsToBeDeleted()
        {
            return toBeDeleted;
        }

        // Returns true if collides with ball
        public virtual bool Collide(Ball ball)
        {
            return false;
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
        }

        public virtual void Update(GameTime gameTime)
        {
            float time = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Velocity is derived from how far the center moved since the last Update, so MoveTo
            // between updates shows up as motion. A frame with no elapsed time keeps the last
            // velocity, and its motion counts in the next frame.
            if (time > 0)
            {
                myVelocity = (myCenter - myPreviousCenter) / time;
                myPreviousCenter = myCenter;
            }
            timeUntilHitable -= time;
            // A peg is hitable again only once PEG_REHIT_TIME seconds of updates have passed since
            // the last hit.
            isHitable = timeUntilHitable <= 0;
        }

        // Update Peg status, referring to hit.
        // Pegs are destroyed when their life runs out.
        public void Hit()
        {
            // A hit that lands inside the rehit window scores nothing and costs no life.
            if (isHitable)
            {
                UpdateManager.Instance().GetCurrentBoard().GetScore().AddPoints(Physics.POINTS_PER_HIT);
                TextManager.Instance().AddPointEffect(myCenter, Physics.POINTS_PER_HIT);
                myLife--;
                // Texture and sound changes only fire when life lands exactly on 2, 1 or 0, so the
                // cracked looks need a start life of 3 or more. Further hits at zero life or below
                // still score.
                if (myLife == 2)
                {
                    myTexture = ContentLoader.tex_icepeg2;
                    SoundManager.Instance().PlayHit();
                }
                else if (myLife == 1)
                {
                    myTexture = ContentLoader.tex_icepeg3;
                    SoundManager.Instance().PlayCrack();
                }
                else if (myLife == 0)
                {
                    SoundManager.Instance().PlayBreak();
                    // Shattering a peg also counts it toward the board's peg total, through
                    // IncrementMultiplier.
                    UpdateManager.Instance().GetCurrentBoard().GetScore().IncrementMultiplier();
                    ParticleManager.Instance().Explode(myCenter);
                    toBeDeleted = true;
                }
                DelayHitable();
            }
        }

        // Set the peg data to be hitable after PEG_REHIT_TIME time.
        public void DelayHitable()
        {
            timeUntilHitable = Physics.PEG_REHIT_TIME;
        }

        // Move location to newLoc. Assume newLoc valid.
        public void MoveTo(Vector2 newLoc)
        {
            myCenter = newLoc; //New Location
        }
    }
}
