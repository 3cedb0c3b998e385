using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;

namespace SilverlightIceBreakers
{
    /// <summary>
    /// Shared tunables; every field is public static and writable, so a change affects every
    /// reader.
    /// </summary>
    internal class Physics
    {
        // Window Size
        public static  int GAME_WIDTH = 800;
        public static  int GAME_HEIGHT = 600;

        public static  int FRAME_WIDTH = 18;
        public static  int FRAME_TOP = 32;
        public static  int FRAME_BOTTOM = 22;

        public static Vector2 DEFAULT_BOARD_CENTER = new Vector2((GAME_WIDTH/2), (FRAME_TOP+GAME_HEIGHT-FRAME_BOTTOM)/2);

        public static Vector2 EXTRA_BALL_LOC = new Vector2(364, 17);
        public static Vector2 TWO_DIGIT_COUNT_LOC = new Vector2(411, 15);
        public static Vector2 ONE_DIGIT_COUNT_LOC = new Vector2(406, 15);
        public static Vector2 SCORE_POSITION = new Vector2(703, 4);
        public static Vector2 MULTIPLIER_POSITION = new Vector2(768, 17);

        public static Vector2 CRANE_POSITION = new Vector2(375, 45);
        public static Vector2 TITLE_TEXT_POSITION = new Vector2(0, 97);
        public static Vector2 BALL_START = new Vector2(401, 80);
        public static Rectangle MENU_BUTTON_BOUNDS = new Rectangle(0, 574, 60, 23);
        public static Vector2 PERCENTAGE_POSITION = new Vector2(55, 5);
        public static Vector2 EXTRA_BALL_COUNT_POSITION = new Vector2(400,22);

        // Physics
        public static float GRAVITY = 600.0f; // Gravity applied to the Balls
        /// <summary>
        /// Per second, since movement is scaled by elapsed milliseconds * 0.001.
        /// </summary>
        public static float MAX_BALL_SPEED = 1000.0f; // Maximum speed a Ball can travel
        public static float BOUNDARY_FRICTION = 0.6f; // Friction applied to the boundary
        public static float PEG_FRICTION = 0.6f; // Friction of the peg objects.
        /// <summary>
        /// In seconds.
        /// </summary>
        public static float PEG_REHIT_TIME = 0.2f; // Amount of time before a peg can be hit by the same ball twice
        public static float MIN_BOUNCE_VELOCITY = 10.0f; // Minimum Y velocity a ball can have after colliding with a peg

        public static int MENU_MARGIN = 100;

        // Crane Size
        public static int SHOOTER_WIDTH = 144; // width of shooter
        public static int SHOOTER_HEIGHT = 103; // height of shooter
        /// <summary>
        /// Centres the crane horizontally: 800/2 - 144/2 = 328.
        /// </summary>
        public static int SHOOTER_X = Physics.GAME_WIDTH / 2 - Physics.SHOOTER_WIDTH / 2; // x position of shooter
        public static int SHOOTER_Y = 0; // y position of shooter    

        // Peg Size
        public static  int PEG_DIAMETER = 22;
        public static  int BALL_DIAMETER = 13;
        /// <summary>
        /// Number of hits a peg takes.
        /// </summary>
        public static  int PEG_START_LIFE = 3;

        // Game Objects
        public static  int NUMBER_OF_BALLS = 10;

        // User Defined Commands
        public static float KEYBOARD_TURN_SPEED = 100.0f;
        public static float MOUSE_TURN_SPEED = 70.0f;

        // Scoring
        public static int POINTS_PER_HIT = 10;

        public static float FIRE_FOUNTAIN_GRAVITY = 1200;
        public static float PARTICLE_EXPLODE_SPEED = 1000.0f;
        public static float PARTICLE_DIE_SPEED    =  50.0f;
        public static float PARTICLE_SIZE          =   0.2f;



    }
}
