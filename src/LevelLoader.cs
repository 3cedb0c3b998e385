using System.Collections.Generic;
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;

namespace SilverlightIceBreakers
{
    /// <summary>
    /// The ten levels (nine boards, then the credits) and a fresh board for each play.
    /// </summary>
    class LevelLoader
    {
        private static LevelLoader myInstance;

        private static readonly int[] WIN_PERCENTAGES = { 50, 55, 60, 60, 65, 65, 70, 70, 75 };
        private static readonly int[] FULL_CLEAR_REQUIREMENTS = { 0, 0, 0, 0, 0, 0, 0, 1, 2 };

        private const int RING_BOARD = 8;
        private const int BOUNDARY_BOARD = 5;

        public static LevelLoader Instance()
        {
            if (myInstance == null)
                myInstance = new LevelLoader();
            return myInstance;
        }

        /// <summary>
        /// Each board needs one more completed level than the one before it; the credits entry
        /// needs all nine boards completed.
        /// </summary>
        public void LoadGame()
        {
            var levels = new List<Level>();
            for (int i = 0; i < ContentLoader.NUMBER_OF_BOARDS; i++)
            {
                levels.Add(new Level(i, "Level " + (i + 1), ContentLoader.level_thumbnails[i], i,
                                     FULL_CLEAR_REQUIREMENTS[i], WIN_PERCENTAGES[i]));
            }
            levels.Add(new Level(ContentLoader.NUMBER_OF_BOARDS, "Credits",
                                 ContentLoader.level_thumbnails[ContentLoader.NUMBER_OF_BOARDS],
                                 ContentLoader.NUMBER_OF_BOARDS, 0, 0));

            foreach (Level level in levels)
            {
                MenuManager.Instance().AddLevel(level);
                if (level.CheckLock(0, 0))
                    level.Unlock();
            }
            MenuManager.Instance().LoadSavedData();
        }

        /// <summary>
        /// A fresh board for the current level: most from a map image, one of rings that turns
        /// only within its limits, and one with boundaries the ball bounces off.
        /// </summary>
        public Board LoadBoard(int boardIndex)
        {
            Texture2D background = ContentLoader.board_backgrounds[boardIndex];
            if (boardIndex == RING_BOARD)
            {
                var pegs = new List<Peg>();
                AddRing(pegs, 70, 8);
                AddRing(pegs, 130, 14);
                AddRing(pegs, 190, 20);
                return new Board(pegs, background, -60, 60);
            }

            Board board = ImageReader.ConvertToBoard(ContentLoader.board_maps[boardIndex], background);
            if (boardIndex == BOUNDARY_BOARD)
            {
                board.AddBoundary(new Rectangle(120, 470, 160, 12));
                board.AddBoundary(new Rectangle(520, 470, 160, 12));
                board.AddBoundary(new Rectangle(60, 200, 12, 160));
                board.AddBoundary(new Rectangle(728, 200, 12, 160));
            }
            return board;
        }

        private static void AddRing(List<Peg> pegs, float radius, int count)
        {
            for (int i = 0; i < count; i++)
                pegs.Add(new CirclePeg(360.0f * i / count, radius));
        }
    }
}
