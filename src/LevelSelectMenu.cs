/*
 * Drives the level-select screen, where level thumbnails sit three to a page on pages placed side
 * by side, each one GAME_WIDTH wide, with only the page at x 0 on screen. The public Update
 * delegate acts as a state machine. It starts on UpdateMenu, which handles hover and clicks,
 * switches to UpdateWipeLeft or UpdateWipeRight when a page turns, and to UpdateNewLevelAnimation
 * when a level is unlocked. Each of those returns it to UpdateMenu when done. Page turns and the
 * unlock animation both move the levels from a snapshot taken by RecordLevelPositions, so the
 * snapshot must be refreshed before any of them starts. Draw renders thumbnails, covers, labels,
 * ice and a full-screen fade overlay in that order.
 */
using System.Collections.Generic;
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;
using SilverArcade.SilverSprite.Input;

namespace SilverlightIceBreakers
{
    class LevelSelectMenu
    {
        MouseState mouse;
        MouseState prevMouse;

        /// <summary>
        /// Index into myLevels of the thumbnail under the cursor, or -1 when there is none. It is
        /// recomputed on every UpdateMenu.
        /// </summary>
        int levelHover = -1;
        List<Level> myLevels;
        /// <summary>
        /// Snapshot of each level's location, in the same order as myLevels. Wipes move from it,
        /// and the unlock animation returns its level to it.
        /// </summary>
        List<Rectangle> myRecordedThumbnails;
        List<MenuButton> myButtons;
        System.Random random;
        /// <summary>
        /// Colour of the full-screen overlay drawn last. Its alpha of 0 leaves the screen
        /// untouched, and the unlock animation fades it down from opaque black.
        /// </summary>
        Color fadeColor;

        IceManager iceManager;
        /// <summary>
        /// Guards the unlock animation so that the ice effect is started only once per
        /// BeginNewLevelAnimation.
        /// </summary>
        bool makeIce = true;

        int levelsPerPage;
        int currentPage;

        int pageBeforeAnimation;

        float wipeDuration = 0.75f;

        /// <summary>
        /// Seconds elapsed in the current wipe. It is reset to 0 when the wipe completes.
        /// </summary>
        float totalWipeTime;

        Vector2 imageOffset;

        public delegate void UpdateFunction(GameTime gameTime);

        /// <summary>
        /// Points at whichever update step is active, and callers invoke it every frame. The start
        /// and end of each animation reassign it.
        /// </summary>
        public UpdateFunction Update;

        public LevelSelectMenu()
        {
            levelsPerPage = 3;
            currentPage = 0;
            pageBeforeAnimation = 0;

            Update = UpdateMenu;

            myRecordedThumbnails = new List<Rectangle>();
            myLevels = new List<Level>();
            myButtons = new List<MenuButton>();
            random = new System.Random();
            // The fade overlay starts fully transparent.
            fadeColor = new Color(1, 1, 1, 0);

            iceManager = new IceManager();
            
            imageOffset = Vector2.Zero;


            Texture2D leftTex = ContentLoader.ls_left;
            Texture2D leftTexSel = ContentLoader.ls_left_selected;
            Rectangle leftButtonLoc = new Rectangle(11, 504, ContentLoader.ls_left.Width, ContentLoader.ls_left.Height);
            myButtons.Add(new MenuButton(leftButtonLoc, leftTex, leftTexSel, LeftAction));

            Texture2D rightTex = ContentLoader.ls_right;
            Texture2D rightTexSel = ContentLoader.ls_right_selected;
            // Placed 11 pixels in from the right edge, mirroring the left button's margin.
            Rectangle rightButtonLoc = new Rectangle(Physics.GAME_WIDTH - 11 - rightTex.Width, 504, rightTex.Width, rightTex.Height);
            myButtons.Add(new MenuButton(rightButtonLoc, rightTex, rightTexSel, RightAction));
        }

        /// <summary>
        /// Levels must be added in display order, because the slot depends on how many are already
        /// stored. The page is Count / 3, offset by one GAME_WIDTH per page, and the slot is index
        /// % 3. Slot 0 sits top-left at x 20, slot 1 sits lower in the middle at x 292, and slot 2
        /// is right-aligned with a 20-pixel margin. For example, the fifth level (Count 4) goes to
        /// page 1, slot 1, at x 292 + GAME_WIDTH and y 190.
        /// </summary>
        public void AddLevel(Level level) 
        {
              
            //update levels, 3 per page
            int levelWidth = 213;
            int levelHeight = 213;

            int currentIndex = myLevels.Count;
            // From the tenth level on, the slot index is shifted by one. Counts 9, 10 and 11
            // therefore fall into slots 1, 2 and 0, all on page 3.
            if (myLevels.Count >= 9)
                currentIndex++;

            if (currentIndex % levelsPerPage == 0)
            {
                int currentLeft = 20 + Physics.GAME_WIDTH * (myLevels.Count / levelsPerPage);
                int currentTop = 114;
                level.SetLocation(new Rectangle(currentLeft, currentTop, levelWidth, levelHeight));
            }
            else if (currentIndex % levelsPerPage == 1)
            {
                int currentLeft = 292 + Physics.GAME_WIDTH * (myLevels.Count / levelsPerPage);
                int currentTop = 190;
                level.SetLocation(new Rectangle(currentLeft, currentTop, levelWidth, levelHeight));
            }
            else
            {
                int currentLeft = Physics.GAME_WIDTH - 20 - levelWidth + Physics.GAME_WIDTH * (myLevels.Count / levelsPerPage);
                int currentTop = 114;
                level.SetLocation(new Rectangle(currentLeft, currentTop, levelWidth, levelHeight));
            }

            myLevels.Add(level);
        }

        public void OnEnter()
        {
            // Snapshots the current positions so a later wipe or animation starts from where the
            // thumbnails sit now.
            RecordLevelPositions();
        }

        /// <summary>
        /// On the first page this returns to the title screen instead of paging. Otherwise the page
        /// number drops first, and the wipe then slides every thumbnail right by one screen width.
        /// </summary>
        public void LeftAction()
        {
            currentPage--;
            if (currentPage < 0)
            {
                currentPage = 0;
                UpdateManager.Instance().ChangeModeToTitle();
                return;
            }
            StartWipeRight();
        }

        public void RightAction()
        {
            currentPage++;
            // The page count rounds up, so 10 levels give 4 pages (0 to 3). Stepping past the last
            // page restores the last page index and does not wipe.
            if (currentPage >= System.Math.Ceiling((float)myLevels.Count / levelsPerPage))
            {
                currentPage = (int)System.Math.Ceiling((float)myLevels.Count / levelsPerPage) - 1;
                return;
            }
            StartWipeLeft();
        }

        public void UpdateMenu(GameTime gameTime)
        {
            mouse = Mouse.GetState();
            // A 1x1 rectangle at the cursor is hit-tested against each thumbnail's base location,
            // without its shake offset. Thumbnails on other pages lie off screen and cannot match.
            Rectangle mouseloc = new Rectangle(mouse.X, mouse.Y, 1, 1);

            levelHover = -1;
            for (int i = 0; i < myLevels.Count; i++)
            {
                if (myLevels[i].GetLocation().Intersects(mouseloc))
                    levelHover = i;
            }

            // Unlike ControlsMenu, clicks fire on the press itself, detected as released last
            // frame and pressed this frame.
            if (((prevMouse != null)) && (mouse.LeftButton == ButtonState.Pressed) && (prevMouse.LeftButton == ButtonState.Released))
            {
                foreach (MenuButton b in myButtons)
                {
                    if (b.Intersects(mouse))
                        b.Click();
                }
                if (levelHover >= 0)
                {
                    
                    // The last level acts as the credits entry. Once it is unlocked, clicking it
                    // opens the credits instead of a board.
                    if (!myLevels[levelHover].IsLocked() && levelHover == myLevels.Count - 1)
                        PlayCredits(myLevels[levelHover]);
                    else if (!myLevels[levelHover].IsLocked())
                        Play(myLevels[levelHover]);
                }
            }

            prevMouse = mouse;
            iceManager.Update(gameTime);
        }

        public void Play(Level level)
        {
            MenuManager.Instance().SetCurrentLevel(level);
            UpdateManager.Instance().PlayBoard(level.GetBoardIndex());
        }

        public void PlayCredits(Level level)
        {
            MenuManager.Instance().SetCurrentLevel(level);
            UpdateManager.Instance().ChangeToCredits();
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            Texture2D background = ContentLoader.menu_level_select_bg;
            spriteBatch.Draw(background, new Rectangle(0, 0, background.Width, background.Height), Color.White);

            foreach (MenuButton b in myButtons)
                b.Draw(spriteBatch);

            for (int i = 0; i < myLevels.Count; i++)
            {
                // The last (credits) level stays hidden while it is locked.
                if (i == myLevels.Count - 1 && myLevels[i].IsLocked())
                    continue;

                Rectangle rect = myLevels[i].GetLocation();
                Vector2 offset = myLevels[i].GetOffset();
                // The shake offset moves the thumbnail and its cover, while the title and score
                // text below use the base location and stay still.
                Rectangle drawRect = new Rectangle(rect.X + (int)offset.X, rect.Y + (int)offset.Y, rect.Width, rect.Height);
                spriteBatch.Draw(myLevels[i].GetThumbnail(), drawRect, Color.White);

                Texture2D cover;

                if (myLevels[i].IsLocked())
                    cover = ContentLoader.menu_level_cover_locked;
                else if (levelHover == i)
                    cover = ContentLoader.menu_level_cover_unlocked_selected;
                else
                    cover = ContentLoader.menu_level_cover_unlocked;

                // Centres the cover on the thumbnail, then nudges it 1 pixel right and 2 pixels
                // down.
                int coverX = (int)(rect.X + rect.Width * 0.5f - cover.Width * 0.5f + 1 + offset.X);
                int coverY = (int)(rect.Y + rect.Height * 0.5f - cover.Height * 0.5f + 2 + offset.Y);
                spriteBatch.Draw(cover, new Rectangle(coverX, coverY, cover.Width, cover.Height), Color.White);

                string levelName = myLevels[i].GetTitle();
                if(myLevels[i].IsLocked())
                    levelName = "???";
                Vector2 nameDim = ContentLoader.font_multiplier.MeasureString(levelName);
                // The title sits above the thumbnail, with its baseline about one and a half text
                // heights above the top edge. Locked levels show "???" instead.
                Vector2 namePos = new Vector2(rect.X + rect.Width/2 - nameDim.X/2, rect.Y - nameDim.Y * 1.5f);
                spriteBatch.DrawString(ContentLoader.font_multiplier, levelName, namePos, Color.White);

                string thisText = "High Score:  " + TextManager.AddCommas(myLevels[i].GetHighScore());
                Vector2 textDim = ContentLoader.font_multiplier.MeasureString(thisText);
                Vector2 textPos = new Vector2(rect.X + rect.Width / 2 - textDim.X / 2, rect.Y + rect.Height + textDim.Y / 2);
                spriteBatch.DrawString(ContentLoader.font_multiplier, thisText, textPos, Color.White);

                Texture2D perfectIcon = ContentLoader.menu_100_percent;

                // A locked level with a nonzero full-clear requirement shows "To Unlock:" and a
                // half-scale gem icon followed by "xN". The icon and the count are centred as one
                // group.
                if (myLevels[i].GetFullClearRequirement() != 0 && myLevels[i].IsLocked())
                {
                    SpriteFont dispFont = ContentLoader.font_unlock;
                    string whatToWin = "To Unlock:";
                    Vector2 toWinDim = dispFont.MeasureString(whatToWin);
                    Vector2 toWinPos = new Vector2(rect.X + rect.Width * 0.5f - toWinDim.X * 0.5f, textPos.Y + textDim.Y + toWinDim.Y * 0.5f);
                    spriteBatch.DrawString(dispFont, whatToWin, toWinPos, Color.White);

                    float scaleMod = 0.5f;
                    Vector2 gemPos = new Vector2(rect.X + rect.Width * 0.5f - perfectIcon.Width*0.5f * scaleMod, toWinPos.Y + toWinDim.Y + 2);
                    string neededToUnlock = "x" + myLevels[i].GetFullClearRequirement().ToString();
                    Vector2 neededDim = dispFont.MeasureString(neededToUnlock);
                    // Left edge of the icon-plus-count group. For example, a 40-pixel icon (20 at
                    // half scale), a 30-pixel count and a centre of 300 give 300 - 25 = 275, so
                    // the count starts at 295.
                    int diff = (int)(rect.X + rect.Width*0.5f - (perfectIcon.Width*scaleMod + neededDim.X) * 0.5f);
                    Vector2 numPos = new Vector2(diff + perfectIcon.Width * scaleMod, gemPos.Y);

                    spriteBatch.Draw(perfectIcon, new Rectangle(diff, (int)gemPos.Y, (int)(perfectIcon.Width * scaleMod), (int)(perfectIcon.Height * scaleMod)), Color.White);
                    spriteBatch.DrawString(dispFont, neededToUnlock, numPos, Color.White);
                }
                else if (!myLevels[i].IsLocked())
                {
                    SpriteFont dispFont = ContentLoader.font_unlock;
                    string whatToWin = "To Win: " + myLevels[i].GetPercentage().ToString() + "%";
                    Vector2 toWinDim = dispFont.MeasureString(whatToWin);
                    Vector2 toWinPos = new Vector2(rect.X + rect.Width * 0.5f - toWinDim.X * 0.5f, textPos.Y + textDim.Y + toWinDim.Y * 0.5f);
                    spriteBatch.DrawString(dispFont, whatToWin, toWinPos, Color.White);
                }

                if (myLevels[i].GetFullClear())
                {
                    int centerX = (int)(rect.X + rect.Width * 0.5f);
                    int centerY = (int)(rect.Y + rect.Height * 0.5f );
                    // Full-clear levels get the full-size gem, rotated by -0.1π (about -18
                    // degrees) around its own centre and placed at the thumbnail's centre.
                    spriteBatch.Draw(perfectIcon, new Rectangle(centerX, centerY, perfectIcon.Width, perfectIcon.Height), null, Color.White, -(float)System.Math.PI * 0.1f, new Vector2(perfectIcon.Width * 0.5f, perfectIcon.Height * 0.5f),SpriteEffects.None, 0);
                }

                
            }

            iceManager.Draw(spriteBatch);
            // The fade overlay is drawn last so that it covers everything, including the ice
            // effect.
            spriteBatch.Draw(ContentLoader.tex_pixel, new Rectangle(0, 0, Physics.GAME_WIDTH, Physics.GAME_HEIGHT), fadeColor);
        }



        public void RecordLevelPositions()
        {
            myRecordedThumbnails.Clear();
            foreach (Level l in myLevels)
            {
                myRecordedThumbnails.Add(l.GetLocation());
            }
        }

        void StartWipeLeft()
        {
            RecordLevelPositions();
            Update = UpdateWipeLeft;
        }

        public void UpdateWipeLeft(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            totalWipeTime += elapsed;

            // Speed is one screen width per wipeDuration. Each position comes from the snapshot
            // plus speed times the total elapsed time, so frame length does not accumulate error.
            float speed = Physics.GAME_WIDTH / wipeDuration;
            for (int i = 0; i < myLevels.Count; i++)
            {
                Rectangle recordedLoc = myRecordedThumbnails[i];
                myLevels[i].SetLocation(new Rectangle((int)(recordedLoc.X - speed * totalWipeTime), recordedLoc.Y, recordedLoc.Width, recordedLoc.Height));
            }

            // On completion every level is snapped to exactly one screen width from its snapshot.
            // This discards any overshoot from the final frame, keeping pages aligned to multiples
            // of GAME_WIDTH.
            if (totalWipeTime >= wipeDuration)
            {
                totalWipeTime = 0;
                Update = UpdateMenu;
                for (int i = 0; i < myLevels.Count; i++)
                {
                    Rectangle recordedLoc = myRecordedThumbnails[i];
                    myLevels[i].SetLocation(new Rectangle(recordedLoc.X - Physics.GAME_WIDTH, recordedLoc.Y, recordedLoc.Width, recordedLoc.Height));
                }
            }
        }

        void StartWipeRight()
        {
            RecordLevelPositions();
            Update = UpdateWipeRight;
        }

        public void UpdateWipeRight(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            totalWipeTime += elapsed;

            // This is the mirror of UpdateWipeLeft. Levels move right, so the previous page slides
            // in from the left.
            float speed = Physics.GAME_WIDTH / wipeDuration;
            for (int i = 0; i < myLevels.Count; i++)
            {
                Rectangle recordedLoc = myRecordedThumbnails[i];
                myLevels[i].SetLocation(new Rectangle((int)(recordedLoc.X + speed * totalWipeTime), recordedLoc.Y, recordedLoc.Width, recordedLoc.Height));
            }

            if (totalWipeTime >= wipeDuration)
            {
                totalWipeTime = 0;
                Update = UpdateMenu;
                for (int i = 0; i < myLevels.Count; i++)
                {
                    Rectangle recordedLoc = myRecordedThumbnails[i];
                    myLevels[i].SetLocation(new Rectangle(recordedLoc.X + Physics.GAME_WIDTH, recordedLoc.Y, recordedLoc.Width, recordedLoc.Height));
                }
            }
        }

        /// <summary>
        /// Shifts levels instantly, with no animation. Going from page 0 to page 2 gives a
        /// difference of -2, which moves every level two screen widths left so that page 2 lands on
        /// screen.
        /// </summary>
        void TurnToPage(int page)
        {
            int difference = currentPage - page;
            currentPage = page;
            foreach (Level l in myLevels)
            {
                Rectangle location = l.GetLocation();
                location.X += difference * Physics.GAME_WIDTH;
                l.SetLocation(location);
            }
        }

        int levelToAnimate;
        float animationTime;

        /// <summary>
        /// Jumps to the page that holds the level, then takes the snapshot there so it records the
        /// on-screen resting spots. The overlay then starts opaque black, and the animation takes
        /// over Update.
        /// </summary>
        public void BeginNewLevelAnimation(int indexOfLevel)
        {
            pageBeforeAnimation = currentPage;
            levelToAnimate = indexOfLevel;
            TurnToPage(levelToAnimate / levelsPerPage);
            RecordLevelPositions();
            animationTime = 0;

            Update = UpdateNewLevelAnimation;

            fadeColor = new Color(0f, 0f, 0f, 1f);

            makeIce = true;
        }

        public void UpdateNewLevelAnimation(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Holding the left button runs the animation three times faster. The ice manager still
            // receives the unscaled game time.
            if (Mouse.GetState().LeftButton == ButtonState.Pressed)
                elapsed *= 3;
            animationTime += elapsed;

            // These are phase end times in seconds, not lengths. The fade runs from 0 to 2, the
            // shake from 2 to 4, and the unlock with ice from 4 to 6, after which the animation
            // ends.
            float fadeInDuration = 2.0f;
            float pauseDuration = 4.0f;
            float endLoopDuration = 6.0f;


            iceManager.Update(gameTime);

            if (animationTime < fadeInDuration)
                fadeColor = new Color(0,0,0,1-animationTime/fadeInDuration);

            else if (animationTime > fadeInDuration && animationTime < pauseDuration)
            {
                //shake
                float intensity = 8;

                Level thisLevel = myLevels[levelToAnimate];

                Rectangle origin = thisLevel.GetLocation();
                Rectangle drawPos = thisLevel.GetLocation();
                drawPos.X += (int)thisLevel.GetOffset().X;
                drawPos.Y += (int)thisLevel.GetOffset().Y;

                int thumbMargin = 4;
                // Box of 8 by 8 pixels around the snapshot's top-left corner, inside which the
                // shaking thumbnail wanders.
                Rectangle desiredPos = new Rectangle(myRecordedThumbnails[levelToAnimate].X - thumbMargin, myRecordedThumbnails[levelToAnimate].Y - thumbMargin, thumbMargin * 2, thumbMargin * 2);

                // A random step of under 4 pixels each way, truncated to -3..3. A step that would
                // leave the box is reversed.
                int xMod = (int)((random.NextDouble() - 0.5) * intensity);
                int yMod = (int)((random.NextDouble() - 0.5) * intensity);

                if (drawPos.X + xMod < desiredPos.X || drawPos.X + xMod > desiredPos.X + desiredPos.Width)
                    xMod *= -1;
                if (drawPos.Y + yMod < desiredPos.Y || drawPos.Y + yMod > desiredPos.Y + desiredPos.Height)
                    yMod *= -1;

                drawPos.X += xMod;
                drawPos.Y += yMod;

                // The shake is stored as an offset from the base location, which Draw adds. Each
                // frame's step therefore builds on the previous jittered position.
                myLevels[levelToAnimate].SetOffset(new Vector2(drawPos.X - origin.X, drawPos.Y - origin.Y));
            }

            else if (animationTime > pauseDuration && animationTime < endLoopDuration)
            {
                //set back to desired pos
                myLevels[levelToAnimate].SetLocation(myRecordedThumbnails[levelToAnimate]);
                // Restores the snapshot location and unlocks the level. This repeats every frame
                // of this phase, while makeIce limits the ice effect to its first frame.
                myLevels[levelToAnimate].Unlock();

                if (makeIce)
                {
                    makeIce = false;
                    Rectangle rect = myRecordedThumbnails[levelToAnimate];
                    Texture2D cover = ContentLoader.menu_level_cover_unlocked;
                    int coverX = (int)(rect.X + rect.Width * 0.5f - cover.Width * 0.5f);
                    // The ice starts at the top-left of a cover centred on the thumbnail, without
                    // the 1 and 2 pixel nudge that Draw applies.
                    int coverY = (int)(rect.Y + rect.Height * 0.5f - cover.Height * 0.5f);
                    iceManager.StartAnimation(new Vector2(coverX, coverY));
                }
            }
            else
            {
                //ready to end and enter main selection
                fadeColor.A = 0;
                // Clears the overlay, returns to normal menu handling and notifies MenuManager.
                Update = UpdateMenu;
                MenuManager.Instance().StartSelect();
            }
        }
    }
}
