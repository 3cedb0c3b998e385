/*
 * Runs one level of the peg game. It holds the pegs, the wall rectangles, the ball in play and the
 * row of spare balls, and it swaps the public Update delegate between three per-frame stages.
 * UpdatePlay moves the ball until it leaves the screen, and then EndBall switches to
 * UpdateEndBall, which clears hit pegs one per interval. UpdateLoadExtraBalls then slides the
 * spares right before LoadBall brings in the next ball or ends the level as a win or a loss.
 * Score, percent cleared and board rotation live here and are shared by those stages, and the
 * static currentBall must be set by LoadBall before Draw or UpdatePlay run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;
using SilverArcade.SilverSprite.Input;

namespace SilverlightIceBreakers
{
    class Board
    {
        public List<Peg> myPegs;
        private List<Ball> extraBalls;
        /// <summary>
        /// Static, so it is shared by every Board; the constructors never set it, so it stays null,
        /// or holds an earlier board's ball, until LoadBall runs.
        /// </summary>
        public static Ball currentBall;
        private List<Rectangle> myBoundaries;
        private Vector2 myCenter;
        private Texture2D myBackground;
        private Score myScore;

        /// <summary>
        /// Texture drawn for the crane; Release swaps it to the open image and Shut swaps it back
        /// to the closed one.
        /// </summary>
        private Texture2D crane;


        /// <summary>
        /// Tracks the board's tilt, optionally clamped between a minimum and a maximum.
        /// </summary>
        private struct Rotation
        {
            public float currentRotation; //negative number is rotating counter-clockwise
            private float rotationMax; //all rotations are relative to the peg's center
            private float rotationMin; //degree positive is CCW
            private bool hasLimits;

            public Rotation(float min, float max, bool limit)
            {
                rotationMin = min;
                rotationMax = max;
                currentRotation = 0;
                hasLimits = limit;
            }

            /// <summary>
            /// Adds the requested change, clamps it when limits are on, and returns the change
            /// actually applied, so callers move pegs only by that amount; e.g. current 10, max 15,
            /// rotate 8 gives 18, clamped to 15, returning 5.
            /// </summary>
            public float ChangeRotation(float rotate)
            {
                float originalValue = currentRotation;
                currentRotation += rotate;
                if (hasLimits)
                {
                    if (currentRotation > rotationMax)
                        currentRotation = rotationMax;
                    else if (currentRotation < rotationMin)
                        currentRotation = rotationMin;
                }

                return (currentRotation - originalValue);
            }
        }

        /// <summary>
        /// Signature of the per-frame stage methods that Update points at.
        /// </summary>
        public delegate void UpdateMethod(GameTime gameTime);
        /// <summary>
        /// Peg count at construction, used as the denominator for the percent cleared.
        /// </summary>
        private int TotalPegs;
        private int PercentToWin;

        private Rotation myRotation;

        /// <summary>
        /// Current stage: UpdatePlay, UpdateEndBall or UpdateLoadExtraBalls. Each stage reassigns
        /// this to hand control to the next one.
        /// </summary>
        public UpdateMethod Update;

        /// <summary>
        /// Accumulates time between peg removals in UpdateEndBall; UpdateLoadExtraBalls overwrites
        /// it with the last frame's length.
        /// </summary>
        private float elapsedTime;
        /// <summary>
        /// Running time of the spare-ball slide, reset to zero when the slide ends.
        /// </summary>
        private float totalTime;
        /// <summary>
        /// Interval between peg removals, cut to 0.07 while the mouse button is held.
        /// </summary>
        private float timeBetweenAnimations = 0.14f; //Seconds
        /// <summary>
        /// Length of the spare-ball slide, set each frame to 0.5 or to 0.1 while the mouse is held.
        /// </summary>
        private float timeToMoveBalls = 0.5f;

        /// <summary>
        /// Builds the board with no rotation limits and NUMBER_OF_BALLS spare balls; the 80 percent
        /// default is then replaced by the current level's percentage from MenuManager.
        /// </summary>
        public Board(List<Peg> pegs, Texture2D background)
        {
            myPegs = pegs;
            TotalPegs = myPegs.Count;

            myCenter = Physics.DEFAULT_BOARD_CENTER;

            myBoundaries = new List<Rectangle>();
            myBackground = background;

            PercentToWin = 80;

            Update = UpdatePlay;

            myRotation = new Rotation(0, 0, false);

            crane = ContentLoader.tex_crane_closed;

            myScore = new Score();

            PercentToWin = MenuManager.Instance().GetCurrentLevel().GetPercentage();

            extraBalls = new List<Ball>();
            for (int a = 0; a < Physics.NUMBER_OF_BALLS; a++)
            {
                AddBall();
            }
        }

        /// <summary>
        /// Runs the main constructor first, then replaces the default center.
        /// </summary>
        public Board(List<Peg> pegs, Texture2D background, Vector2 center)
            :this(pegs, background)
        {
            myCenter = center;
        }

        
        //constructor that takes in a rotation
        public Board(List<Peg> pegs, Texture2D background, float rotationMin, float rotationMax)
            :this(pegs, background)
        {
            // Runs the main constructor, then replaces the unlimited rotation with one clamped to
            // the given range.
            myRotation = new Rotation(rotationMin, rotationMax, true);
        }

        public Score GetScore()
        {
            return myScore;
        }

        public int GetNumberOfExtraBalls()
        {
            return extraBalls.Count;
        }

        public int GetPercentToWin()
        {
            return PercentToWin;
        }

        /// <summary>
        /// Appends a spare ball and re-lays the whole row, so the new one takes the next slot to
        /// the left.
        /// </summary>
        public void AddBall()
        {
            extraBalls.Add(new Ball(ContentLoader.tex_ball));
            OrganizeExtraBalls();
        }

        /// <summary>
        /// Settles the last shot's score, then takes the front spare ball as currentBall; with no
        /// spares left, the level ends as a win if the percent cleared reaches PercentToWin,
        /// otherwise as a loss.
        /// </summary>
        public void LoadBall()
        {
            TextManager.Instance().ResetEndRoundText();
            myScore.CalculateBoardScore();
            myScore.ResetPegs();
            myScore.ResetShot();
            //check to see if we have loaded our ball or not
            if (extraBalls.Count > 0)
            {
                currentBall = extraBalls[0];
                // Moves the ball to the launch column while keeping its current height.
                currentBall.SetLocation(new Vector2(Physics.BALL_START.X, currentBall.GetCenter().Y));
                extraBalls.RemoveAt(0);
                // Shifts the remaining spares so the new front ball sits at EXTRA_BALL_LOC.
                OrganizeExtraBalls();
            }
            else
            {
                if (myScore.GetPercent() >= PercentToWin)
                {
                    Win();
                }
                else
                    Lose();
            }
            
        }

        /// <summary>
        /// Settles the board score and the end-of-level score before telling UpdateManager the
        /// level is won.
        /// </summary>
        public void Win()
        {
            myScore.CalculateBoardScore();
            myScore.ResetPegs();
            myScore.CalculateEndLevelScore();
            TextManager.Instance().ResetEndRoundText();
            UpdateManager.Instance().WinLevel();
        }

        public void Lose()
        {
            UpdateManager.Instance().LoseLevel();
        }

        /// <summary>
        /// Keeps the caller's list itself, so later changes to that list show up here.
        /// </summary>
        public void SetBoundaries(List<Rectangle> boundaries)
        {
            myBoundaries = boundaries;
        }

        public void AddBoundary(Rectangle boundary)
        {
            myBoundaries.Add(boundary);
        }

        public Texture2D GetBackground()
        {
            return myBackground;
        }

        /// <summary>
        /// Percent of the starting pegs removed, truncated to an int: 50 pegs with 10 left gives
        /// (40 / 50) * 100 = 80.
        /// </summary>
        public void UpdatePercentComplete()
        {
            myScore.SetPercent((int)((((float)(TotalPegs - myPegs.Count) / TotalPegs) * 100)));
            TextManager.Instance().SetPercentage(myScore.GetPercent());
        }

        /// <summary>
        /// Turns the board by the clamped delta. Every peg gets the new absolute angle for drawing
        /// and is moved to the result of passing the delta and its center to
        /// MyMathHelper.MoveDegrees.
        /// </summary>
        public void Rotate(float rotate)
        {
            rotate = myRotation.ChangeRotation(rotate);

            foreach (Peg p in myPegs)
            {
                p.SetRotation(myRotation.currentRotation);//used to update drawing
                p.MoveTo(MyMathHelper.MoveDegrees(rotate, p.GetCenter()));
            }
        }

        public List<Rectangle> GetBoundaries()
        {
            return myBoundaries;
        }

        /// <summary>
        /// Draws back to front: background, center bolt, ball holder, pegs, walls, the ball in
        /// play, the spares, then the crane on top. currentBall must already be set.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(myBackground, new Rectangle(0,0, Physics.GAME_WIDTH, Physics.GAME_HEIGHT), Color.White);

            // Centers the bolt on the default board center, not on myCenter.
            int x = (int)Physics.DEFAULT_BOARD_CENTER.X - (int)(ContentLoader.tex_bolt.Width * .5f);
            int y = (int)Physics.DEFAULT_BOARD_CENTER.Y - (int)(ContentLoader.tex_bolt.Height * .5f);

            spriteBatch.Draw(ContentLoader.tex_bolt, new Rectangle( 
                x, y, ContentLoader.tex_bolt.Width, ContentLoader.tex_bolt.Height), 
                Color.White);

            spriteBatch.Draw(ContentLoader.menu_ballbg, new Rectangle(257, -5, ContentLoader.menu_ballbg.Width, ContentLoader.menu_ballbg.Height), Color.White);

            foreach (Peg p in myPegs)
            {
                p.Draw(spriteBatch);
            }

            foreach (Rectangle r in myBoundaries)
            {
                // Each wall is the single-pixel texture stretched over its rectangle and tinted
                // black.
                spriteBatch.Draw(ContentLoader.tex_pixel, r, Color.Black);
            }

            currentBall.Draw(spriteBatch);

            foreach (Ball b in extraBalls)
            {
                b.Draw(spriteBatch);
            }

            spriteBatch.Draw(crane, new Rectangle((int)Physics.CRANE_POSITION.X, (int)Physics.CRANE_POSITION.Y, 
                crane.Width, crane.Height), 
                Color.White);
        }

        /// <summary>
        /// Stage after a ball is lost. Each time the interval passes, it removes the first peg
        /// whose life is below PEG_START_LIFE, along with its effects and score. When a tick finds
        /// no such peg, play moves on to the spare-ball slide, or to a full-clear win if no pegs
        /// remain.
        /// </summary>
        public void UpdateEndBall(GameTime gameTime) 
        {
            if (Mouse.GetState().LeftButton == ButtonState.Pressed)
            {
                timeBetweenAnimations = 0.07f;
            }
            else
            {
                timeBetweenAnimations = 0.14f;
            }

            //Remove one hit peg at a time, faster while the mouse button is held
            elapsedTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            if ((elapsedTime > timeBetweenAnimations ))
            {
                bool toScootBalls = false;
                // Subtracting instead of zeroing carries the remainder: 0.15 s against 0.14
                // removes one peg and keeps 0.01 s. Only one peg goes per tick, even if more time
                // has passed.
                elapsedTime -= timeBetweenAnimations;
                for (int i = 0; i < myPegs.Count; i++)
                {
                    Peg p = myPegs[i];
                    if (p.GetLife() < Physics.PEG_START_LIFE)
                    {
                        ParticleManager.Instance().Die(p.GetCenter());
                        SoundManager.Instance().PlayPegClear();
                        myPegs.RemoveAt(i);
                        

                        TextManager.Instance().IncrementNumPegsHit();
                        myScore.IncrementPegs();  
                        UpdatePercentComplete();
                        toScootBalls = true;
                        // Stops after one removal so the next peg waits for the next interval;
                        // leaving here also avoids walking the shifted list.
                        break;
                    }
                    
                }
                // The full-clear check only runs on a tick that removed nothing, so one more
                // interval passes after the last peg clears before the win.
                if(myPegs.Count == 0 && !toScootBalls)
                {
                    UpdateManager.Instance().AwardFullClearBonus();
                    Win();

                }
                else if(!toScootBalls)
                {
                    // No pegs below start life remain, so the removal chain ends; pitch is reset
                    // and the spares start sliding.
                    SoundManager.Instance().ResetPitch();
                    Update = new UpdateMethod(UpdateLoadExtraBalls);
                }
                
            }

            // Pegs keep animating every frame, including between ticks.
            foreach (Peg p in myPegs)
            {
                p.SetRotation(myRotation.currentRotation);//used for drawing
                p.Update(gameTime);
            }
        }

        /// <summary>
        /// Slides every spare ball right so that each moves one ball diameter over the slide time,
        /// then returns to play and loads the next ball.
        /// </summary>
        public void UpdateLoadExtraBalls(GameTime gameTime)
        {
            if (Mouse.GetState().LeftButton == ButtonState.Pressed)
            {
                timeToMoveBalls = 1f / 10;
            }
            else
            {
                timeToMoveBalls = 1f / 2;
            }

            // Overwrites instead of adding: this is the frame length, while totalTime carries the
            // running sum.
            elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            totalTime += elapsedTime;

            //seconds per unit
            float moveSpeed = Physics.BALL_DIAMETER / timeToMoveBalls;

            foreach (Ball b in extraBalls)
            {
                b.SetCenter(b.GetCenter() + Vector2.UnitX * elapsedTime * moveSpeed);
            }

            if (totalTime > timeToMoveBalls)
            {
                // Switching back before LoadBall means the next frame runs UpdatePlay with the new
                // ball.
                Update = new UpdateMethod(UpdatePlay);
                totalTime = 0;
                LoadBall();
            }
            foreach (Peg p in myPegs)
            {
                p.SetRotation(myRotation.currentRotation);//used for drawing
                p.Update(gameTime);
            }
        }

        /// <summary>
        /// Main stage while the ball is in play: drops pegs marked for deletion, updates the pegs
        /// and the ball, runs the ball's collisions against this board, and ends the ball once it
        /// is far off screen.
        /// </summary>
        public void UpdatePlay(GameTime gameTime)
        {
            for (int i = 0; i < myPegs.Count; i++)
            {
                if (myPegs[i].IsToBeDeleted())
                {
                    myPegs.RemoveAt(i);
                    UpdatePercentComplete();

                }
            }

            foreach (Peg p in myPegs)
            {
                p.SetRotation(myRotation.currentRotation);//used for drawing
                p.Update(gameTime);
            }

            currentBall.Update(gameTime);

            currentBall.TestCollisions(this);

            // Off-screen test: more than radius plus 20 below the bottom, or more than 200 px past
            // either side.
            if (currentBall.GetCenter().Y > Physics.GAME_HEIGHT + currentBall.GetRadius() + 20 || 
                currentBall.GetCenter().X > Physics.GAME_WIDTH + 200  ||
                currentBall.GetCenter().X < -200)
            {
                EndBall(); 
            }
        }
        /// <summary>
        /// Shows the open crane and releases the ball in play.
        /// </summary>
        public void Release()
        {
            crane = ContentLoader.tex_crane_open;
            currentBall.Release();
        }

        public void Shut()
        {
            crane = ContentLoader.tex_crane_closed;
        }

        /// <summary>
        /// Hands the following frames to UpdateEndBall and starts the end-of-ball particles, round
        /// text and sound.
        /// </summary>
        public void EndBall()
        {
            Update = new UpdateMethod(UpdateEndBall);
            ParticleManager.Instance().EndBall(currentBall.GetCenter().X);
            TextManager.Instance().UpdateEndRoundText(myScore.GetShotScore(),myScore.GetNumPegs());
            SoundManager.Instance().PlayDeath();
        }

        /// <summary>
        /// Lays the spares in a row from EXTRA_BALL_LOC leftward, one diameter apart: with radius
        /// 10, index 2 sits 40 px left of it.
        /// </summary>
        public void OrganizeExtraBalls()
        {
            for (int i = 0; i < extraBalls.Count; i++)
            {
                int x = (int)Physics.EXTRA_BALL_LOC.X - (i * extraBalls[i].GetRadius() * 2);
                int y = (int)Physics.EXTRA_BALL_LOC.Y;
                extraBalls[i].SetLocation(new Vector2(x, y));
            }
        }


    }
}
