using System;
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;
using System.Windows;

namespace SilverlightIceBreakers
{
    /// <summary>
    /// Ball integrates gravity each frame. Before release it only falls and rests at the start
    /// height; after release it moves freely, bounces off the frame sides and top, and its speed is
    /// capped.
    /// </summary>
    class Ball
    {
        private float myDiameter; //is affected by powerups
        private Vector2 myCenter;
        private Vector2 myVelocity;
        private Texture2D myTexture;
        private int elapsedTime;
        private bool isReleased;

        public Ball(Texture2D texture)
        {
            myTexture = texture;
            myDiameter = Physics.BALL_DIAMETER;
            myVelocity = new Vector2(2f, 0f);
            isReleased = false;
        }

        public Ball(Vector2 location, Texture2D texture)
            : this(texture)
        {
            myCenter = location;
        }

        public void SetLocation(Vector2 location)
        {
            myCenter = location;
        }

        public bool IsReleased()
        {
            return isReleased;
        }

        public void Release()
        {
            isReleased = true;
        }

        public Vector2 GetCenter()
        {
            return myCenter;
        }

        public void SetCenter(Vector2 center)
        {
            myCenter = center;
        }

        public Vector2 GetVelocity()
        {
            return myVelocity;
        }

        public void SetVelocity(Vector2 velocity)
        {
            myVelocity = velocity;
        }

        public int GetElapsedTime()
        {
            return elapsedTime;
        }

        public void Update(GameTime gameTime)
        {
            // The frame time in whole milliseconds.
            elapsedTime = (int)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (isReleased)
            {
                //update the velocity of the ball
                float vy = Physics.GRAVITY * elapsedTime * 0.001f;
                float vx = 0;
                myVelocity += new Vector2(vx, vy);

                //update the position
                myCenter.X += myVelocity.X * elapsedTime * 0.001f;
                myCenter.Y += myVelocity.Y * elapsedTime * 0.001f;
                // handle collision on side boundaries
                if (myCenter.X > Physics.GAME_WIDTH - GetRadius()-Physics.FRAME_WIDTH)
                {
                    myCenter.X = Physics.GAME_WIDTH - GetRadius() - Physics.FRAME_WIDTH;
                    myVelocity.X *= -1; //reverse the x values.
                }
                else if (myCenter.X < GetRadius()+Physics.FRAME_WIDTH)
                {
                    myCenter.X = GetRadius() + Physics.FRAME_WIDTH;
                    myVelocity.X *= -1; //reverse the x values.
                }
                // handle collision on top boundary
                if (myCenter.Y < GetRadius() + Physics.FRAME_TOP)
                {
                    myCenter.Y = GetRadius() + Physics.FRAME_TOP;
                    myVelocity.Y *= -1; //reverse the Y so it bounces off
                }

                //handle max velocity
                if (myVelocity.Length() > Physics.MAX_BALL_SPEED)
                {
                    myVelocity.Normalize();
                    myVelocity.X *= Physics.MAX_BALL_SPEED;
                    myVelocity.Y *= Physics.MAX_BALL_SPEED;
                }
            }
            else
            {
                //update the velocity of the ball
                float vy = Physics.GRAVITY * elapsedTime * 0.001f;
                float vx = 0;
                myVelocity += new Vector2(vx, vy);

                //update the position
                myCenter.Y += myVelocity.Y * elapsedTime * 0.001f;
                // Unreleased ball lands and rests at the start height instead of falling through.
                if (myCenter.Y > Physics.BALL_START.Y)
                {
                    myCenter.Y = Physics.BALL_START.Y;
                    myVelocity.Y = 0;
                }
            }
        }

        /// <summary>
        /// Integer radius truncates; an odd diameter of 15 gives 7.
        /// </summary>
        public int GetRadius()
        {
            return (int)(myDiameter * 0.5f);
        }

        /// <summary>
        /// Only the first hit is handled per call, boundaries before pegs; returns whether any
        /// collision occurred.
        /// </summary>
        public bool TestCollisions(Board board)
        {
            foreach (Rectangle rectangle in board.GetBoundaries())
            {
                if (IsColliding(rectangle))
                {
                    Collide(rectangle);
                    return true;
                }
            }

            foreach (Peg peg in board.myPegs)
            {
                if (peg.IsColliding(this))
                {
                    peg.Collide(this);
                    return true;
                }
            }
            return false;
        }

        public bool IsColliding(Rectangle boundary)
        {
            return MyMathHelper.CircleRectangleCollision(myCenter, GetRadius(),
                                              boundary);
        }

        /// <summary>
        /// determine if the collison is vertical.
        /// </summary>
        /// <param name="center"></param>
        /// <param name="radius"></param>
        /// <param name="boundary"></param>
        /// <returns></returns>
        public bool TopBottomCollision(Vector2 center, float radius, Rectangle boundary)
        {
            // One-pixel strips along the top and bottom edges decide whether the hit is vertical.
            Rectangle TopSide = new Rectangle(boundary.X, boundary.Y, boundary.Width, 1);
            Rectangle BottomSide = new Rectangle(boundary.X, boundary.Y + boundary.Height, boundary.Width, 1);

            return MyMathHelper.CircleRectangleCollision(center, radius, TopSide) || MyMathHelper.CircleRectangleCollision(center, radius, BottomSide);
        }

        public bool SideCollision(Vector2 center, float radius, Rectangle boundary)
        {
            Rectangle LeftSide = new Rectangle(boundary.X, boundary.Y, 1, boundary.Height);
            Rectangle RightSide = new Rectangle(boundary.X + boundary.Width, boundary.Y, 1, boundary.Height);

            return MyMathHelper.CircleRectangleCollision(center, radius, LeftSide) || MyMathHelper.CircleRectangleCollision(center, radius, RightSide);
        }

        public bool Collision(Vector2 center, float radius, Rectangle boundary)
        {
            //get the rectangle and find the top side.
            Rectangle TopSide = new Rectangle(boundary.X, boundary.Y, boundary.Width, 1);
            return MyMathHelper.CircleRectangleCollision(center, radius, TopSide);
        }


        public void Collide(Rectangle boundary)
        {
            //Find out the angle of the collision
            //Using the ball center and the boundary rects. 
            bool isVertical = TopBottomCollision(myCenter, GetRadius(), boundary);

            //Find the point where the sphere will be when it is tangent to the wall.
            //Trial and Error keeps cutting the line between bad and good and gets as close in 5 attempts.
            //The idea here is to move the circle back to the collision point.
            Vector2 bad = myCenter - (myVelocity * (elapsedTime * 0.001f));
            Vector2 good = myCenter;
            Vector2 test = myCenter;
            for (int i = 0; i < 5; i++)
            {
                if (MyMathHelper.CircleRectangleCollision(test, GetRadius(), boundary))
                {
                    good = test;
                    test = MyMathHelper.GetHalfway(test, bad);
                }
                else
                {
                    bad = test;
                    test = MyMathHelper.GetHalfway(test, good);
                }
            }

            //put the ball back to this juncture
            myCenter = test;

            Vector2 normal;
            if (isVertical)
            {
                //if bounced vertically, reflect the y coord. otherwise, flip the x coord.
                normal = Vector2.UnitY;
                myVelocity = MyMathHelper.Reflect(myVelocity, normal);

                //move the ball out of the col on the appropriate side.
                if (myCenter.Y > boundary.Y)
                    myCenter.Y = boundary.Y + boundary.Height + GetRadius();
                else
                    myCenter.Y = boundary.Y - GetRadius();
            }
            else
            {
                //if bounced vertically, reflect the y coord. otherwise, flip the x coord.
                normal = Vector2.UnitX;
                myVelocity = MyMathHelper.Reflect(myVelocity, normal);

                //move the ball out of the col on the appropriate side.
                if (myCenter.X > boundary.X)
                    myCenter.X = boundary.X + boundary.Width + GetRadius();
                else
                    myCenter.X = boundary.X - GetRadius();
            }

            //change the velocity slightly based on the friction factor
            //and the angle of the bounce (if horizontal, account for gravity)
            myVelocity *= Vector2.One - (Physics.BOUNDARY_FRICTION * normal);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            //offset the texture center to put it right next to our actual center of the ball.
            Vector2 TexturePoint = new Vector2(myCenter.X - myTexture.Width * 0.5f,
                                               myCenter.Y - myTexture.Height * 0.5f);
            spriteBatch.Draw(myTexture, new Rectangle((int)TexturePoint.X, (int)TexturePoint.Y, myTexture.Width, myTexture.Height), Color.White);
        }
    }
}
