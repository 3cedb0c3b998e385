/*
 * Runs a scrolling credits screen. Start queues one TextEffect per line, stacked below the bottom
 * edge and given an upward velocity of 50. Update advances every line, drops those flagged
 * toBeTerminated, and calls End once none remain. End clears the list and sets finished, which
 * stops Draw. Until then, Draw shades the whole game area with half-transparent black and draws
 * the text.
 */
using System.Collections.Generic;
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;

namespace SilverlightIceBreakers
{
    internal class CreditsMenu
    {
        /// <summary>
        /// False from construction until End, so Draw shows the overlay even before Start has
        /// queued any lines.
        /// </summary>
        private bool finished;
        private List<TextEffect> credits;
        private SpriteFont myFont;

        public CreditsMenu()
        {
            credits = new List<TextEffect>();
            myFont = ContentLoader.font_endlevel;
            finished = false;
        }

        public void Start()
        {
            // The list is not cleared here, so a Start call while lines remain places new lines
            // after the existing ones.
            finished = false;

            

            AddCredit("Game Director");
            AddCredit("Sam Holloway");
            // Empty strings still take a slot, so each group of three leaves a blank gap between
            // sections.
            AddCredit("");
            AddCredit("");
            AddCredit("");

            AddCredit("Programming");
            AddCredit("Sam Holloway");
            AddCredit("");
            AddCredit("");
            AddCredit("");

            AddCredit("Artwork");
            AddCredit("Dana Whitfield");
            AddCredit("");
            AddCredit("");
            AddCredit("");

            AddCredit("Sound Effects");
            AddCredit("Dana Whitfield");
            AddCredit("");
            AddCredit("");
            AddCredit("");

            AddCredit("Music");
            AddCredit("Lee Marsh");
            AddCredit("");
            AddCredit("");
            AddCredit("");

            AddCredit("Quality Assurance");
            AddCredit("Chris Pendle");
            AddCredit("Robin Tate");
            AddCredit("Lee Marsh");
            AddCredit("");
            AddCredit("");
            AddCredit("");

            AddCredit("Special Thanks");
            AddCredit("You!");
            

        }

        private void AddCredit(string text)
        {
            const int GAP = 3;
            // Uses the height of "W" as the line height for spacing.
            var letterSize = myFont.MeasureString("W");

            // Row position comes from the current count. If "W" measures 20 high and GAME_HEIGHT
            // is 600, the eighth line (Count 7) starts at y = 600 + 7 * 23 = 761.
            Vector2 startVector = new Vector2((Physics.GAME_WIDTH*0.5f),Physics.GAME_HEIGHT + (credits.Count * (letterSize.Y + GAP)));
            credits.Add(new TextEffect(startVector, Vector2.UnitY*(-50.0f), text, myFont));

        }

        public void End()
        {
            credits.Clear();
            finished = true;
        }

        public void Update(GameTime gameTime)
        {
            foreach (var credit in credits)
            {
                credit.Update(gameTime);
            }

            for (int i = 0; i < credits.Count; i++)
            {
                if (credits[i].toBeTerminated)
                {
                    credits.RemoveAt(i);
                }
            }

            // Reaching an empty list is the only way Update finishes the screen.
            if (credits.Count == 0)
            {
                End();
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (!finished)
            {
                spriteBatch.Draw(ContentLoader.tex_pixel,
                                 new Rectangle(0, 0, Physics.GAME_WIDTH, Physics.GAME_HEIGHT),
                                 new Color(0, 0, 0, 0.5f));
                foreach (var credit in credits)
                {
                    credit.Draw(spriteBatch);
                }
            }
        }
    }
}
