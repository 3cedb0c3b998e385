/*
 * Implements a round peg that detects and resolves hits from a Ball. IsColliding is a
 * circle-circle overlap test between the peg's radius and the ball's radius. On a hit, Collide
 * calls Hit and bisects between the ball's previous and current positions to find the contact
 * point. It then sets the ball exactly touching the peg and reflects its velocity. Finally it
 * damps that velocity by friction and adds the peg's own myVelocity scaled by myPower.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;

namespace SilverlightIceBreakers
{
    class CirclePeg : Peg
    {
        #region Instance Variables

        protected float myDiameter;

        #endregion

        #region Constructors
        public CirclePeg()
        {
            myDiameter = Physics.PEG_DIAMETER;
        }

        public CirclePeg(Vector2 location) : base(location)
        {
            myDiameter = Physics.PEG_DIAMETER;
        }

        public CirclePeg(float angle, float radius) : base(angle, radius)
        {
            myDiameter = Physics.PEG_DIAMETER;
        }
        #endregion

        public int GetRadius()
        {
            // Truncates to an int, so a diameter of 22 gives 11 and an odd diameter such as 13
            // would give 6.
            return (int)(myDiameter*0.5);
        }

        public override bool IsColliding(Ball ball)
        {
            Vector2 bCenter = ball.GetCenter();
            float bRadius = ball.GetRadius();

            return MyMathHelper.CircleCircleCollision(myCenter, this.GetRadius(), bCenter, bRadius);
        }

        public override bool Collide(Ball ball)
        {
            if (IsColliding(ball))
            {
                Hit();
                //Calculate exact point of contact
                Vector2 before = ball.GetCenter() - ball.GetVelocity() * ball.GetElapsedTime()*0.001f;
                Vector2 after = ball.GetCenter();
                Vector2 mid = ball.GetCenter(); //actual ball

                // The current position overlaps, because IsColliding passed, so the first pass
                // moves mid toward before. Each pass halves the bracket, so five passes narrow it
                // to 1/32 of the step.
                for (int i = 0; i < 5; i++)
                {
                    if (MyMathHelper.CircleCircleCollision(mid, ball.GetRadius(), myCenter, GetRadius()))
                    {
                        after = mid;
                        mid = MyMathHelper.GetHalfway(mid, before);
                    }
                    else
                    {
                        before = mid;
                        mid = MyMathHelper.GetHalfway(mid, after);
                    }
                }
                ball.SetCenter(mid);

                //Update ball velocity after the collision
                Vector2 normal = MyMathHelper.SafeNormalize(myCenter - ball.GetCenter());
                float r = GetRadius() + ball.GetRadius();
                // Sets the ball at exactly the summed radii along the line of centres. If the
                // centres coincide, the normal is zero and the ball lands on the peg centre.
                ball.SetCenter((normal * -r) + myCenter);

                Vector2 outVector = MyMathHelper.SafeNormalize(ball.GetCenter()-myCenter);
                Vector2 velocity = ball.GetVelocity();
                velocity = MyMathHelper.Reflect(velocity, outVector);
                // Each component shrinks by the friction times that component of the normal. For
                // example, friction 0.6 with normal (0,-1) keeps X and scales Y by 0.4.
                velocity.X *= (1 - System.Math.Abs(GetFriction() * outVector.X));
                velocity.Y *= (1 - System.Math.Abs(GetFriction() * outVector.Y));

                float dot = MyMathHelper.NormalizedDot(myVelocity, outVector);

                // Both branches add myVelocity times the absolute value of dot times myPower. For
                // example, dot -0.5 subtracts myVelocity*(-0.5)*myPower, so the peg's motion adds
                // along its own direction whichever side it strikes.
                if (dot >= 0)
                {
                    velocity += myVelocity * dot * myPower;
                }
                else
                {
                    velocity -= myVelocity * dot * myPower;
                }
                ball.SetVelocity(velocity);

                
                return true;
            }
            return false;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            Vector2 drawLoc = new Vector2(myCenter.X - myTexture.Width * 0.5f, myCenter.Y - myTexture.Height * 0.5f);
            spriteBatch.Draw(myTexture, new Rectangle((int)drawLoc.X, (int)drawLoc.Y, myTexture.Width, myTexture.Height), Color.White);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }



    }
}
