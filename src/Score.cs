using System;

namespace SilverlightIceBreakers
{
    /// <summary>
    /// Scoring for one level. Peg hits add up into shotScore, each shot folds into boardScore
    /// weighted by pegs shattered, and the final score is boardScore times shatterMultiplier.
    /// </summary>
    class Score
    {
        // shotScore is an integer score of the current shot. This value is reset per shot.
        // Points are added by pegs per hit.
        private Int32 shotScore;
        private Int32 boardScore;
        private Int32 finalScore;
        //Multiplier is basically the number of pegs shattered for the board, and increments at beginning of board.
        private Int32 shatterMultiplier;
        // points is how many pegs get destroyed per board.
        private Int32 numPegsHit;
        /// <summary>
        /// Whole percent from 0 to 100, shown on the fail menu.
        /// </summary>
        private Int32 percentComplete;

        public Score()
        {
            shotScore = 0;
            boardScore = 0;
            finalScore = 0;
            percentComplete = 0;
            // The multiplier starts at 1, so a board with no shattered pegs keeps its board score
            // unchanged.
            shatterMultiplier = 1;
        }
        
        // Percent provided as integer betwen 0 and 100
        public void SetPercent(Int32 percent) { percentComplete = percent; }

        public Int32 GetPercent() { return percentComplete; }

        // Points are the points awarded to ball after hitting a peg. Thus,
        // shotScore is the score of a single shot.
        public void AddPoints(Int32 points) { shotScore += points; }

        // Multiplier is basically the number of pegs shattered for the board,
        // and increments at beginning of board.
        public void IncrementMultiplier() 
        { 
            shatterMultiplier++;
            IncrementPegs();
        }

        // Reset the score of the shot. Done before rendering the shatter effect. 
        public void ResetShot() { shotScore = 0; }

        // Calculate the score of the board. Done before rendering the shatter effect. 
        public void CalculateBoardScore() { boardScore = boardScore + (shotScore * numPegsHit); }

        //Calculate the end of the level, where its final score is the board score times the multiplier
        public void CalculateEndLevelScore() { finalScore = boardScore * shatterMultiplier; }
        public void ResetBoardScore() { boardScore = 0; }
        public Int32 GetBoardScore() { return boardScore; }
        public Int32 GetFinalScore() { return finalScore; }
        public Int32 GetShotScore() { return shotScore; }
        // Points are basically the number of pegs shattered for the board, and increments at beginning of board.
        public Int32 GetShotMultiplier() { return shatterMultiplier; }
        /// <summary>
        /// numPegsHit is never set in the constructor and starts at the default 0 until ResetPegs
        /// runs.
        /// </summary>
        public void ResetPegs() { numPegsHit = 0; }
        public void IncrementPegs() { numPegsHit++; }
        public Int32 GetNumPegs() { return numPegsHit; }
    }
}
