/*
 * Holds one level's menu data and progress: its board index, title and thumbnail, the counts
 * needed to unlock it, a best score and a full-clear flag. Lock state changes only through Unlock
 * and Lock, and CheckLock only answers whether given totals meet both requirements, so callers
 * decide when to unlock.
 */
using System;
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;

namespace SilverlightIceBreakers
{
    class Level
    {
        private int myBoardIndex;
        private int myHighScore;
        private int myPercentage;

        private Texture2D myThumbnail;
        private Rectangle myThumbnailRectangle;
        private Vector2 myThumbnailOffset;

        private String myTitle;
        private bool fullClear;
        /// <summary>
        /// A level starts locked both here and in the constructor.
        /// </summary>
        private bool locked = true;

        private int completeRequirement;
        private int fullclearRequirement;

        public int GetCompleteRequirement() {
            return completeRequirement;
        }

        public int GetFullClearRequirement() {
            return fullclearRequirement;
        }

        public Level(int board, String title, Texture2D thumbnail, int complete, int fullclear, int percent)
        {
            myBoardIndex = board;
            myTitle = title;
            myThumbnail = thumbnail;
            myHighScore = 0;
            fullClear = false;
            completeRequirement = complete;
            fullclearRequirement = fullclear;
            locked = true;
            myThumbnailOffset = Vector2.Zero;
            myPercentage = percent;
        }

        public bool IsLocked() {
            return locked;
        }

        public int GetPercentage() {
            return myPercentage;
        }

        /// <summary>
        /// Both counts must meet their minimums; with requirements 3 and 1, totals of 3 completes
        /// and 0 full clears return false. The locked flag is not touched.
        /// </summary>
        public bool CheckLock(int completes, int fullclears) {
            return completes >= completeRequirement && fullclears >= fullclearRequirement;
        }

        public void Unlock() {
            locked = false;
        }

        public void Lock() {
            locked = true;
        }

        public void SetLocation(Rectangle rectangle)
        {
            myThumbnailRectangle = rectangle;
        }

        public Rectangle GetLocation()
        {
            return myThumbnailRectangle;
        }

        public void SetOffset(Vector2 offset)
        {
            myThumbnailOffset = offset;
        }

        public Vector2 GetOffset()
        {
            return myThumbnailOffset;
        }

        public int GetBoardIndex()
        {
            return myBoardIndex;
        }

        public Texture2D GetThumbnail()
        {
            return myThumbnail;
        }

        public String GetTitle()
        {
            return myTitle;
        }

        public void FullClear()
        {
            fullClear = true;
        }

        public bool GetFullClear()
        {
            return fullClear;
        }

        /// <summary>
        /// Resets the score and the full-clear flag but leaves the lock state and requirements as
        /// they are.
        /// </summary>
        public void ClearData()
        {
            myHighScore = 0;
            fullClear = false;
        }

        public void RecordScore(int score)
        {
            // Only a strictly higher score replaces the best, so with a best of 500, a score of
            // 500 or 400 changes nothing and 600 replaces it.
            if (score > myHighScore)
            {
                myHighScore = score;
            }
        }

        public int GetHighScore()
        {
            return myHighScore;
        }
    }
}
