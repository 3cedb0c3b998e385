using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;

namespace SilverlightIceBreakers
{
    /// <summary>
    /// Holds the levels, the level select screen and the panels shown while a board is paused,
    /// and keeps each level's progress in the user's isolated storage.
    /// </summary>
    class MenuManager
    {
        private static MenuManager myInstance;

        private const string SAVE_FILE = "progress.txt";

        private List<Level> myLevels;
        private Level myCurrentLevel;
        private LevelSelectMenu myLevelSelect;
        private PauseMenu myPauseMenu;
        private ControlsMenu myControlsMenu;
        private OptionsMenu myOptionsMenu;

        /// <summary>
        /// The panel that the paused mode updates and draws.
        /// </summary>
        public UpdateManager.UpdateFunction UpdatePanel;
        public UpdateManager.DrawFunction DrawPanel;

        /// <summary>
        /// Built on first use, which must come after the content is loaded.
        /// </summary>
        private MenuManager()
        {
            myLevels = new List<Level>();
            myLevelSelect = new LevelSelectMenu();
            myPauseMenu = new PauseMenu();
            myControlsMenu = new ControlsMenu();
            myOptionsMenu = new OptionsMenu();
            myOptionsMenu.Initialize();
            ChangeToPause();
        }

        public static MenuManager Instance()
        {
            if (myInstance == null)
                myInstance = new MenuManager();
            return myInstance;
        }

        public void AddLevel(Level level)
        {
            myLevels.Add(level);
            myLevelSelect.AddLevel(level);
        }

        public LevelSelectMenu GetLevelSelect()
        {
            return myLevelSelect;
        }

        public void SetCurrentLevel(Level level)
        {
            myCurrentLevel = level;
        }

        public Level GetCurrentLevel()
        {
            return myCurrentLevel;
        }

        public void ChangeToPause()
        {
            UpdatePanel = myPauseMenu.Update;
            DrawPanel = myPauseMenu.Draw;
        }

        public void ChangeToControls()
        {
            UpdatePanel = myControlsMenu.Update;
            DrawPanel = myControlsMenu.Draw;
        }

        public void ChangeToOptions()
        {
            myOptionsMenu.OnEnter();
            UpdatePanel = myOptionsMenu.Update;
            DrawPanel = myOptionsMenu.Draw;
        }

        /// <summary>
        /// Starts the unlock animation of the first locked level whose requirements are met; the
        /// animation calls this again when it ends, so several unlocks play one after another.
        /// </summary>
        public void StartSelect()
        {
            int completes = 0;
            int fullclears = 0;
            foreach (Level level in myLevels)
            {
                if (level.GetHighScore() > 0)
                    completes++;
                if (level.GetFullClear())
                    fullclears++;
            }

            for (int i = 0; i < myLevels.Count; i++)
            {
                if (myLevels[i].IsLocked() && myLevels[i].CheckLock(completes, fullclears))
                {
                    myLevelSelect.BeginNewLevelAnimation(i);
                    break;
                }
            }

            SaveData();
        }

        /// <summary>
        /// One line per level: high score, full clear, unlocked.
        /// </summary>
        public void SaveData()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            using (StreamWriter writer = new StreamWriter(store.CreateFile(SAVE_FILE)))
            {
                foreach (Level level in myLevels)
                    writer.WriteLine(level.GetHighScore() + " " + level.GetFullClear() + " " + !level.IsLocked());
            }
        }

        public void LoadSavedData()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                if (!store.FileExists(SAVE_FILE))
                    return;
                using (StreamReader reader = new StreamReader(store.OpenFile(SAVE_FILE, FileMode.Open)))
                {
                    foreach (Level level in myLevels)
                    {
                        string line = reader.ReadLine();
                        if (line == null)
                            break;
                        string[] parts = line.Split(' ');
                        level.RecordScore(int.Parse(parts[0]));
                        if (bool.Parse(parts[1]))
                            level.FullClear();
                        if (bool.Parse(parts[2]))
                            level.Unlock();
                    }
                }
            }
        }

        /// <summary>
        /// Every score and full clear gone, every level with a requirement locked again.
        /// </summary>
        public void ClearAllSavedData()
        {
            foreach (Level level in myLevels)
            {
                level.ClearData();
                if (level.GetCompleteRequirement() > 0 || level.GetFullClearRequirement() > 0)
                    level.Lock();
            }

            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                if (store.FileExists(SAVE_FILE))
                    store.DeleteFile(SAVE_FILE);
            }
        }
    }
}
