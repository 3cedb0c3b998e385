/*
 * Keeps the state for the text drawn over a running board and draws it: a list of floating point
 * effects that Update ages and prunes, the cleared percentage, and a finished-shot line. The
 * finished-shot line appears once UpdateEndRoundText is called and stays until Reset or
 * ResetEndRoundText hides it. Draw reads the score, multiplier and spare balls straight from
 * UpdateManager's current board, so a board must be loaded, and it draws into a batch the caller
 * has already begun.
 */
using System.Collections.Generic;
using System.Globalization;
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;

namespace SilverlightIceBreakers
{
    /// <summary>
    /// The text over a board in play (percent cleared, score, multiplier, spare balls, floating
    /// points and the finished shot) and the numbers of the end-of-level panels.
    /// </summary>
    class TextManager
    {
        private static TextManager myInstance;

        private List<PointEffect> myPointEffects;
        private int myPercentage;

        private bool showEndRound;
        private int myShotScore;
        private int myNumPegs;

        private static readonly Vector2 POINT_EFFECT_VELOCITY = new Vector2(0, -40);
        private const float POINT_EFFECT_LIFE = 1.0f;
        private static readonly Vector2 END_ROUND_POSITION = new Vector2(Physics.GAME_WIDTH / 2, 120);

        private TextManager()
        {
            myPointEffects = new List<PointEffect>();
        }

        public static TextManager Instance()
        {
            if (myInstance == null)
                myInstance = new TextManager();
            return myInstance;
        }

        /// <summary>
        /// 1234567 gives "1,234,567".
        /// </summary>
        public static string AddCommas(int number)
        {
            // The group separator is the invariant comma whatever the user's culture, so 0 gives
            // "0" and -1234 gives "-1,234".
            return number.ToString("#,0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Called when a new board starts: nothing cleared, nothing floating, no finished shot.
        /// </summary>
        public void Reset()
        {
            myPointEffects.Clear();
            myPercentage = 0;
            ResetEndRoundText();
        }

        public void SetPercentage(int percent)
        {
            myPercentage = percent;
        }

        public void AddPointEffect(Vector2 position, int points)
        {
            // Every effect starts with the same velocity and life; only the position and points
            // differ.
            myPointEffects.Add(new PointEffect(position, POINT_EFFECT_VELOCITY, points, POINT_EFFECT_LIFE));
        }

        public void UpdateEndRoundText(int shotScore, int numPegs)
        {
            showEndRound = true;
            myShotScore = shotScore;
            myNumPegs = numPegs;
        }

        /// <summary>
        /// Raises the peg count after the finished-shot line is set, so the count it shows can grow
        /// while it is on screen.
        /// </summary>
        public void IncrementNumPegsHit()
        {
            myNumPegs++;
        }

        public void ResetEndRoundText()
        {
            showEndRound = false;
        }

        public void Update(GameTime gameTime)
        {
            foreach (PointEffect effect in myPointEffects)
                effect.Update(gameTime);
            // Effects are updated before pruning, so one that expires this frame is dropped at
            // once and never drawn again.
            myPointEffects.RemoveAll(effect => effect.toBeTerminated);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            SpriteFont font = ContentLoader.font_multiplier;
            Board board = UpdateManager.Instance().GetCurrentBoard();

            spriteBatch.DrawString(font, myPercentage + "%", Physics.PERCENTAGE_POSITION, Color.White);

            // The score ends at SCORE_POSITION; the multiplier is centred on its position.
            string score = AddCommas(board.GetScore().GetBoardScore());
            // Moving left by the measured width right-aligns the text. A 90-pixel-wide score with
            // SCORE_POSITION.X at 700 starts at 610, so longer scores grow leftward.
            spriteBatch.DrawString(font, score, Physics.SCORE_POSITION - new Vector2(font.MeasureString(score).X, 0), Color.White);

            string multiplier = "x" + board.GetScore().GetShotMultiplier();
            spriteBatch.DrawString(font, multiplier, Physics.MULTIPLIER_POSITION - font.MeasureString(multiplier) * 0.5f, Color.White);

            int balls = board.GetNumberOfExtraBalls();
            // Ten or more spare balls need two digits, and those use their own position.
            Vector2 countPosition = balls >= 10 ? Physics.TWO_DIGIT_COUNT_LOC : Physics.ONE_DIGIT_COUNT_LOC;
            spriteBatch.DrawString(font, balls.ToString(), countPosition, Color.White);

            foreach (PointEffect effect in myPointEffects)
                spriteBatch.DrawString(font, effect.GetText(), effect.myLocation, effect.myColor);

            if (showEndRound)
            {
                // Shown as, for example, "12,500 x 7", centred on END_ROUND_POSITION by
                // subtracting half its measured size.
                string text = AddCommas(myShotScore) + " x " + myNumPegs;
                Vector2 size = ContentLoader.font_endlevel.MeasureString(text);
                spriteBatch.DrawString(ContentLoader.font_endlevel, text, END_ROUND_POSITION - size * 0.5f, Color.White);
            }
        }

        /// <summary>
        /// Panel numbers: the text's right edge at the point's X, centred on its Y.
        /// </summary>
        public void DrawWinText(SpriteBatch spriteBatch, string text, Point position)
        {
            Vector2 size = ContentLoader.font_endlevel.MeasureString(text);
            // For "1,234" measuring 80 by 30 at point (600, 200), drawing starts at (520, 185).
            spriteBatch.DrawString(ContentLoader.font_endlevel, text, new Vector2(position.X - size.X, position.Y - size.Y * 0.5f), Color.White);
        }
    }
}
