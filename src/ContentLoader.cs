/*
 * Fills the game's shared textures, fonts and sounds from a ContentManager. LoadContent walks the
 * class's public static fields by reflection and loads each single Texture2D, SpriteFont or
 * SoundEffect under its field name, then fills the three texture arrays from numbered asset names.
 * The singleton instance only carries LoadContent, while the loaded assets live in static fields
 * that other classes read directly. All of them are null until LoadContent has run.
 */
using System.Reflection;
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;

namespace SilverlightIceBreakers
{
    /// <summary>
    /// Loads every shared resource once; each field is loaded from the content file of its own
    /// name (tex_ball from tex_ball.png, font_unlock from font_unlock.spritefont, ...).
    /// </summary>
    class ContentLoader
    {
        public static Texture2D tex_ball, tex_bolt, tex_crane_closed, tex_crane_open, tex_icepeg1, tex_icepeg2, tex_icepeg3, tex_pixel;

        public static Texture2D menu_title_pre_bg, menu_title_pre_text, menu_titlebg, menu_title_text, menu_level_select_bg,
            menu_level_cover_locked, menu_level_cover_unlocked, menu_level_cover_unlocked_selected, menu_100_percent,
            menu_pause_bg, menu_ballbg, menu_backtogame, menu_backtogame_selected, menu_backtomenu, menu_backtomenu_selected;

        public static Texture2D main_startgame, main_startgame_selected, main_howtoplay, main_howtoplay_selected,
            main_credits, main_credits_selected, main_howtoplay_bg, main_credits_bg;

        public static Texture2D ls_left, ls_left_selected, ls_right, ls_right_selected;

        public static Texture2D options_bg, options_check, options_slider, controls_bg, fail_bg;

        public static Texture2D pause_startover, pause_startover_selected, pause_selectnewlevel, pause_selectnewlevel_selected,
            pause_mainmenu, pause_mainmenu_selected, pause_controls, pause_controls_selected, pause_options, pause_options_selected;

        public static Texture2D win_bg, win_mainmenu, win_mainmenu_selected, win_replaylevel, win_replaylevel_selected,
            win_selectnewlevel, win_selectnewlevel_selected, win_new_high_score;

        public static Texture2D ice_1, ice_2, ice_3, ice_4, ice_5, ice_6, ice_7, ice_8, ice_9, ice_10, ice_11, ice_12,
            ice_13, ice_14, ice_15, ice_16, ice_17, ice_18, ice_19, ice_20, ice_21, ice_22, ice_23, ice_24, ice_25,
            ice_26, ice_27, ice_28, ice_29, ice_30, ice_31, ice_32, ice_33;

        public static SpriteFont font_multiplier, font_unlock, font_endlevel;

        public static SoundEffect snd_hit, snd_crack, snd_break, snd_pegclear, snd_death, snd_menubeep, snd_unlockshatter, music_title;

        public const int NUMBER_OF_BOARDS = 9;
        /// <summary>
        /// Smaller than NUMBER_OF_BOARDS because board index 8 is built from rings in LevelLoader
        /// and never reads a map, so maps cover indices 0 to 7.
        /// </summary>
        public const int NUMBER_OF_MAPS = 8;

        /// <summary>
        /// Index i holds board_bg_(i+1), board_map_(i+1) and level_thumb_(i+1); the last thumbnail
        /// is the credits entry's.
        /// </summary>
        public static Texture2D[] board_backgrounds = new Texture2D[NUMBER_OF_BOARDS];
        public static Texture2D[] board_maps = new Texture2D[NUMBER_OF_MAPS];
        /// <summary>
        /// One slot more than the boards, so level_thumb_1 to level_thumb_10 are loaded.
        /// </summary>
        public static Texture2D[] level_thumbnails = new Texture2D[NUMBER_OF_BOARDS + 1];

        private static ContentLoader myInstance;

        public static ContentLoader Instance()
        {
            if (myInstance == null)
                myInstance = new ContentLoader();
            return myInstance;
        }

        public void LoadContent(ContentManager content)
        {
            // Only public static fields are seen here. The int constants and the Texture2D[]
            // arrays fail every type test below and are skipped, and LoadNumbered fills the arrays
            // instead.
            foreach (FieldInfo field in typeof(ContentLoader).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // The test is on the exact declared type, so a field must be declared as exactly
                // one of these three types to be loaded.
                if (field.FieldType == typeof(Texture2D))
                    field.SetValue(null, content.Load<Texture2D>(field.Name));
                else if (field.FieldType == typeof(SpriteFont))
                    field.SetValue(null, content.Load<SpriteFont>(field.Name));
                else if (field.FieldType == typeof(SoundEffect))
                    field.SetValue(null, content.Load<SoundEffect>(field.Name));
            }

            LoadNumbered(content, board_backgrounds, "board_bg_");
            LoadNumbered(content, board_maps, "board_map_");
            LoadNumbered(content, level_thumbnails, "level_thumb_");
        }

        /// <summary>
        /// Asset numbers start at 1 and the array length sets the count: for board_bg_ with nine
        /// slots, index 0 gets board_bg_1 and index 8 gets board_bg_9.
        /// </summary>
        private static void LoadNumbered(ContentManager content, Texture2D[] textures, string name)
        {
            for (int i = 0; i < textures.Length; i++)
                textures[i] = content.Load<Texture2D>(name + (i + 1));
        }
    }
}
