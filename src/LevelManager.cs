/*
 * Holds the game's chapters and levels, runs the level-select screen, and reads and writes the
 * save file. LoadLevels fills Chapters from the saved XML together with each chapter's script
 * file, or from the script files alone, and then adds the hard chapters. During a frame, input
 * code calls the GoTo methods and LevelSelect_HoldKey. Update then eases the fractional
 * levelInterp, chapterInterp and backgroundInterp toward currentLevel and currentChapter, scrolls
 * backgrounds, fades the arrows and clears the per-frame key and move queue. Draw places every
 * level by those fractional values, and SaveGame writes progress, options, achievement digits and
 * per-level stats back to the container.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using System.Xml.Linq;

namespace Crystal_Hunters
{
    /// <summary>
    /// Public progress indices sit beside private animation values. Chapters must be filled by
    /// LoadLevels before any other member indexes into it.
    /// </summary>
    class LevelManager
    {
        //Chapters
        public int currentChapter;
        /// <summary>
        /// Index into Chapters[currentChapter].levels. The GoTo methods step it and roll it across
        /// chapter ends.
        /// </summary>
        public int currentLevel;
        /// <summary>
        /// Highest chapter the menu lets the player reach. GoToNextLevel, GoToNextChapter and the
        /// Right and Down arrows all test against it.
        /// </summary>
        public int farthestChapter;
        /// <summary>
        /// GoToNextLevel sets this to the current level when the level grows or lands on 0. It does
        /// not consider which chapter the level is in.
        /// </summary>
        public int farthestLevel;

        //Lists
        public List<Chapter> Chapters;
        /// <summary>
        /// Ten frame textures drawn behind unlocked levels, picked by level index modulo 10.
        /// </summary>
        List<Texture2D> LevelPreviews;
        /// <summary>
        /// Four summary images. DrawChapterSummary maps chapter n to entry n - 1.
        /// </summary>
        List<Texture2D> ChapterSummaries;

        //Level Select Stuff
        private float levelInterp;
        /// <summary>
        /// Same role as levelInterp, on the vertical chapter axis.
        /// </summary>
        private float chapterInterp;
        /// <summary>
        /// Eases toward currentChapter like chapterInterp, but within Update the level block never
        /// snaps it. Draw cross-fades the backgrounds while it differs from currentChapter.
        /// </summary>
        private float backgroundInterp;
        /// <summary>
        /// Units per second for all three interps. At 2.0, one level or chapter step takes half a
        /// second.
        /// </summary>
        private float interpSpeed;
        private Texture2D lockedPreview;
        /// <summary>
        /// Holds a GoTo request made while the grid was still sliding. Update acts only on
        /// NextLevel and PrevLevel and resets it to None every frame.
        /// </summary>
        private SelectQueue moveQueue;

        //Arrows
        private Color arrowAlpha;
        /// <summary>
        /// Counts from 0 up to arrow_MaxTime. The arrows stay invisible until it passes
        /// arrow_FadeTime.
        /// </summary>
        private float arrow_Timer;
        private float arrow_MaxTime;
        private float arrow_FadeTime;

        //Timers
        private float keyHeld_Timer;
        /// <summary>
        /// Seconds a key must be held before holding starts to fade the arrows.
        /// </summary>
        private float keyHeld_MaxTime;
        /// <summary>
        /// Direction reported this frame through LevelSelect_HoldKey. Update resets it to None, so
        /// it must be reported on every frame the key is down.
        /// </summary>
        private Direction keyHeld;

        //end with the HUNGER!
        private bool endOfLine;
        /// <summary>
        /// Seconds since the last chapter crossing. GoToNextLevel and GoToPrevLevel step the level
        /// only once it reaches changedChapter_MaxTime, 0.2 s.
        /// </summary>
        private float changedChapter_Timer;
        private float changedChapter_MaxTime;

        /// <summary>
        /// Starts at chapter 0, level 0, with the arrows fully visible because arrow_Timer begins
        /// at arrow_MaxTime.
        /// </summary>
        public LevelManager()
        {
            Chapters = new List<Chapter>();
            currentLevel = 0;
            currentChapter = 0;
            farthestLevel = 0;
            farthestChapter = 0;

            levelInterp = 0.0f;
            chapterInterp = 0.0f;
            backgroundInterp = 0.0f;
            interpSpeed = 2.0f;
            moveQueue = SelectQueue.None;

            arrowAlpha = Color.White;
            arrow_Timer = arrow_MaxTime = 0.8f;
            arrow_FadeTime = 0.4f;

            keyHeld_Timer = 0.0f;
            keyHeld_MaxTime = 0.2f;
            keyHeld = Direction.None;

            endOfLine = false;
            changedChapter_Timer = 0.0f;
            changedChapter_MaxTime = 0.2f;
        }
        
        /// <summary>
        /// Advances only the selected level's metaData clock; it is separate from the menu Update.
        /// </summary>
        public void UpdateCurrentLevel(GameTime gametime)
        {
            Chapters[currentChapter].levels[currentLevel].metaData.Update(gametime);
        }

        /// <summary>
        /// Must run after the frame's input calls, because it reads keyHeld and moveQueue set by
        /// LevelSelect_HoldKey and the GoTo methods, then clears both at the end.
        /// </summary>
        public void Update(GameTime gametime)
        {
            #region LEVEL INTERP
            // The level axis is handled first. A snap here also snaps chapterInterp, so the
            // chapter block below then has nothing left to do.
            if (levelInterp != currentLevel)
            {
                //Positive
                if (currentLevel > levelInterp)
                {
                    // A gap wider than one level jumps straight to the target instead of sliding.
                    // For example, rolling from level 9 of one chapter to level 0 of the next
                    // leaves a gap of 9.
                    if (Math.Abs(levelInterp - currentLevel) > 1.0f)
                    {
                        levelInterp = currentLevel;
                        chapterInterp = currentChapter;
                    }
                    else
                    {
                        // At 60 frames per second each frame adds 1/60 × 2 ≈ 0.033, so one level
                        // step takes about 30 frames.
                        levelInterp += (float)gametime.ElapsedGameTime.TotalSeconds * interpSpeed;
                    }
                    // While the row slides right, every layer of the current chapter scrolls left
                    // at speed × 100 pixels per second, so a layer with speed 0.5 moves 50 pixels
                    // per second.
                    for (int i = 0; i < Chapters[currentChapter].backgrounds.Count; ++i)
                    {
                        BackgroundLayer l = Chapters[currentChapter].backgrounds[i];

                        //Update backgrounds x-position
                        l.position_1.X -= (float)gametime.ElapsedGameTime.TotalSeconds * (l.speed * 100);
                        l.position_2.X -= (float)gametime.ElapsedGameTime.TotalSeconds * (l.speed * 100);

                        // Each layer is drawn as two copies side by side. Once a copy is a full
                        // texture width off the left edge, it moves to just right of its partner,
                        // so the strip never shows a gap.
                        if (l.position_1.X < -l.texture.Width) { l.position_1.X = l.position_2.X + l.texture.Width; }
                        if (l.position_2.X < -l.texture.Width) { l.position_2.X = l.position_1.X + l.texture.Width; }
                    }

                    // Snap when the target is reached or more than 5 away, unless Right or Up is
                    // held and no end was hit. In that case a queued NextLevel is taken at once
                    // with holdOverride, so holding the key chains moves without stopping.
                    if ((levelInterp >= currentLevel || Math.Abs(levelInterp - currentLevel) > 5.0f)
                        && (endOfLine || keyHeld == Direction.None || keyHeld == Direction.Left || keyHeld == Direction.Down))
                    {
                        levelInterp = currentLevel;
                        chapterInterp = currentChapter;
                    }
                    else if (levelInterp >= currentLevel)
                    {
                        if (moveQueue == SelectQueue.NextLevel) { GoToNextLevel(true, false); }
                    }
                }
                //Negative
                else
                {
                    // Mirror of the positive branch, for sliding toward a lower level.
                    if (Math.Abs(levelInterp - currentLevel) > 1.0f)
                    {
                        levelInterp = currentLevel;
                        chapterInterp = currentChapter;
                    }
                    else
                    {
                        levelInterp -= (float)gametime.ElapsedGameTime.TotalSeconds * interpSpeed;
                    }
                    // Here the layers scroll right, and a copy more than one width to the right
                    // moves to one width left of its partner.
                    for (int i = 0; i < Chapters[currentChapter].backgrounds.Count; ++i)
                    {
                        BackgroundLayer l = Chapters[currentChapter].backgrounds[i];

                        //Update backgrounds x-position
                        l.position_1.X += (float)gametime.ElapsedGameTime.TotalSeconds * (l.speed * 100);
                        l.position_2.X += (float)gametime.ElapsedGameTime.TotalSeconds * (l.speed * 100);

                        if (l.position_1.X > l.texture.Width) { l.position_1.X = l.position_2.X - l.texture.Width; }
                        if (l.position_2.X > l.texture.Width) { l.position_2.X = l.position_1.X - l.texture.Width; }
                    }

                    // Uses the same key test as the positive branch: endOfLine, or None, Left or
                    // Down, snaps. Otherwise a queued PrevLevel is taken once the target is
                    // reached.
                    if ((levelInterp <= currentLevel || Math.Abs(levelInterp - currentLevel) > 5.0f)
                        && (endOfLine || keyHeld == Direction.None || keyHeld == Direction.Left || keyHeld == Direction.Down))
                    {
                        levelInterp = currentLevel;
                        chapterInterp = currentChapter;
                    }
                    else if (levelInterp <= currentLevel)
                    {
                        if (moveQueue == SelectQueue.PrevLevel) { GoToPrevLevel(true); }
                    }
                }
            }
            #endregion

            #region CHAPTER INTERP
            // Eases chapterInterp at the same speed and clamps at the target so it never
            // overshoots. Going from 0 to 1, it reaches 0.5 after a quarter second.
            if (chapterInterp != currentChapter)
            {
                //positive
                if (currentChapter > chapterInterp)
                {
                    chapterInterp += (float)gametime.ElapsedGameTime.TotalSeconds * interpSpeed;
                    if (chapterInterp >= currentChapter)
                    {
                        chapterInterp = currentChapter;
                    }
                }
                //negative
                else
                {
                    chapterInterp -= (float)gametime.ElapsedGameTime.TotalSeconds * interpSpeed;
                    if (chapterInterp <= currentChapter)
                    {
                        chapterInterp = currentChapter;
                    }
                }
            }
            #endregion

            #region BACKGROUND INTERP
            // Eased the same way as chapterInterp. Because nothing else in Update snaps it, the
            // backdrop cross-fade always runs its full half second.
            if (backgroundInterp != currentChapter)
            {
                //positive
                if (currentChapter > backgroundInterp)
                {
                    backgroundInterp += (float)gametime.ElapsedGameTime.TotalSeconds * interpSpeed;
                    if (backgroundInterp >= currentChapter)
                    {
                        backgroundInterp = currentChapter;
                    }
                }
                //negative
                else
                {
                    backgroundInterp -= (float)gametime.ElapsedGameTime.TotalSeconds * interpSpeed;
                    if (backgroundInterp <= currentChapter)
                    {
                        backgroundInterp = currentChapter;
                    }
                }
            }
            #endregion

            #region Arrow Stuff
            float alphaValue = 1.0f;

            // Taken together, these tests let arrow_Timer grow only while the grid is stationary
            // and no key is held, up to arrow_MaxTime.
            if (IsStationary() == false || keyHeld == Direction.None)
            {
                if (IsStationary()) {
                    if (arrow_Timer < arrow_MaxTime) { arrow_Timer += (float)gametime.ElapsedGameTime.TotalSeconds; }
                }
            }

            // Maps the timer onto the range 0–1 over its last 0.4 seconds: 0.8 gives 1, 0.6 gives
            // 0.5 and 0.4 gives 0. Timer values below 0.4 come out negative.
            alphaValue = (float)((arrow_Timer-arrow_FadeTime) / (arrow_MaxTime-arrow_FadeTime));

            // All four channels take the same value, so colour and opacity fade together.
            arrowAlpha = new Color(alphaValue, alphaValue, alphaValue, alphaValue);

            // With no key held, the hold timer drains by elapsed time. After a 0.05 s release,
            // 0.15 s remains, so the next hold reaches the 0.2 s threshold after only 0.05 s.
            if (keyHeld == Direction.None)
            {
                if (keyHeld_Timer > 0)
                    keyHeld_Timer -= (float)gametime.ElapsedGameTime.TotalSeconds;
                else
                    keyHeld_Timer = 0.0f;
            }

            // endOfLine is cleared on the first frame with no key held.
            if (keyHeld == Direction.None) { endOfLine = false; }

            // Per-frame input is cleared here, which is why input must be reported again on every
            // frame.
            moveQueue = SelectQueue.None;
            keyHeld = Direction.None;

            // Counts up without limit. Only the GoTo methods compare it with
            // changedChapter_MaxTime.
            changedChapter_Timer += (float)gametime.ElapsedGameTime.TotalSeconds;
            #endregion
        }

        /// <summary>
        /// Records a held direction for this frame. After 0.2 s of holding, it caps the hold timer
        /// and counts arrow_Timer down by elapsed time, fading the arrows while the key stays down.
        /// It always returns true.
        /// </summary>
        public bool LevelSelect_HoldKey(GameTime gametime, Direction dir)
        {
            keyHeld_Timer += (float)gametime.ElapsedGameTime.TotalSeconds;

            if (keyHeld_Timer >= keyHeld_MaxTime)
            {
                keyHeld_Timer = keyHeld_MaxTime;
                arrow_Timer -= (float)gametime.ElapsedGameTime.TotalSeconds;

                if (arrow_Timer < 0) { arrow_Timer = 0; }
            }

            keyHeld = dir;

            return true;
        }

        /// <summary>
        /// Must run once, before Update or Draw, to fill Chapters, and it blocks while the storage
        /// container opens. Saved data is used only when the gamertag is not INVALID_GAMER, a save
        /// device is connected and Savegame.xml exists in the container.
        /// </summary>
        public void LoadLevels(ContentManager content)
        {
            #region Save Game Setup
            string saveFilename = "Savegame.xml";
            string saveFilename2 = "Savegame.xml";

            bool useXMLFile = false;

            // Any gamertag other than INVALID_GAMER enables the XML path.
            if (Game1.xboxGamertag == "INVALID_GAMER")
            {
               useXMLFile = false;
            }
            else { useXMLFile = true; }

            // Number of preview frames and chapter summaries to load, matching the asset names
            // Level1_Preview to Level10_Preview and Summary_Chapter1 to Summary_Chapter4.
            int totalChapterCount = 10;
            int extraChapterCount = 4;
            #endregion

            #region Load Stuff: Common
            lockedPreview = content.Load<Texture2D>(@"..\" + Game1.g_ContentDir + "Textures\\LevelPreviews\\LockedPreview");

            LevelPreviews = new List<Texture2D>();
            for (int i = 0; i < totalChapterCount; ++i)
                LevelPreviews.Add(content.Load<Texture2D>(@"..\" + Game1.g_ContentDir + "Textures\\LevelPreviews\\Level" + (i + 1) + "_Preview"));

            ChapterSummaries = new List<Texture2D>();
            for (int i = 0; i < extraChapterCount; ++i)
                ChapterSummaries.Add(content.Load<Texture2D>(@"..\" + Game1.g_ContentDir + "Textures\\ChapterSummaries\\Summary_Chapter" + (i + 1)));
            #endregion

            #region Load Stuff From Save Game
            bool gameIsSaved = false;

            //Check to see if a storage device is avaliable, or the file exists
                //If neither, go with the defaults
            bool simulateNoSavedFile = false;
            if (Game1.xboxGamertag == "INVALID_GAMER")
            {
                useXMLFile = false;
            }

            // The container is opened synchronously by waiting on the async handle.
            // Game1.saveContainer stays open until the end of this method.
            if ((Game1.saveDevice != null) && Game1.saveDevice.IsConnected)
            {
                if (useXMLFile == true)
                {
                    IAsyncResult result;
                    result = Game1.saveDevice.BeginOpenContainer("Crystal Hunters Save Data", null, null);

                    result.AsyncWaitHandle.WaitOne();

                    Game1.saveContainer = Game1.saveDevice.EndOpenContainer(result);
                    result.AsyncWaitHandle.Close();

                    gameIsSaved = Game1.saveContainer.FileExists(saveFilename);
                }
            }

            //if the file does exist, load it from XML
            if (gameIsSaved == true || simulateNoSavedFile == true)
            {
                //Read Save Game File
                if (useXMLFile == true)
                {
                    Stream filestream = null;

                    XDocument savegame = null;

                    if (simulateNoSavedFile == false)
                    {
                        filestream = Game1.saveContainer.OpenFile(("Savegame.xml"), FileMode.Open);
                        savegame = XDocument.Load(filestream);
                    }
                    else
                    {
                        savegame = new XDocument();
                        savegame = XDocument.Load(saveFilename2);
                    }

                    // Progress and its four attributes are required; a missing element or
                    // attribute throws before any chapter is built.
                    XElement progress = savegame.Element("SAVEGAME").Element("Progress");
                    currentLevel = Int32.Parse(progress.Attribute("CurrentLevel").Value);
                    currentChapter = Int32.Parse(progress.Attribute("CurrentChapter").Value);
                    farthestLevel = Int32.Parse(progress.Attribute("FarthestLevel").Value);
                    farthestChapter = Int32.Parse(progress.Attribute("FarthestChapter").Value);

                    XElement options = savegame.Element("SAVEGAME").Element("Options");
                    // Options and Special are optional and skipped when absent. A true Fullscreen
                    // value toggles the mode rather than setting it, so the result depends on the
                    // current mode.
                    if (options != null)
                    {
                        if (Boolean.Parse(options.Attribute("Fullscreen").Value))
                        { GameHelper.ToggleFullScreen(); }

                        Game1.audioManager.SetMusicVolume(float.Parse(options.Attribute("MusicVolume").Value));
                        Game1.audioManager.SetSoundVolume(float.Parse(options.Attribute("SoundVolume").Value));
                        GameManager.Player1.SetGender(options.Attribute("Gender").Value);
                    }

                    XElement special = savegame.Element("SAVEGAME").Element("Special");
                    if (special != null)
                    {
                        string temp = special.Value;
                        List<bool> achievementStates = new List<bool>();

                        // The first two characters are skipped, matching the "0x" prefix that
                        // SaveGame writes. Each later digit of 5 or more reads as true, so "0x730"
                        // gives true, false, false.
                        for (int i = 2; i < temp.Length; ++i)
                        {
                            if (Int32.Parse(temp.Substring(i, 1)) >= 5)
                            {
                                achievementStates.Add(true);
                            }
                            else
                            {
                                achievementStates.Add(false);
                            }
                        }

                        CH_AchievementManager.SetAchievementStates(achievementStates);
                    }

                    XElement chapters = savegame.Element("SAVEGAME").Element("Chapters");

                    XElement currentLevels = null;

                    int readCount = 0;
                    // Each saved chapter rebuilds its static data, such as name, layers and
                    // previews, from its script file, and its progress from the save.
                    foreach (XElement xchapter in chapters.Descendants("Chapter"))
                    {
                        Chapter chap = new Chapter();

                        // Save chapters are matched to script files by position. Indices 0 to 4
                        // load ChapterN.xml, and later indices load Chapter_E(n - 4), so index 5
                        // reads Chapter_E1.xml.
                        string chapterNumber = "" + readCount;

                        if (Int32.Parse(chapterNumber) > 4)
                            { chapterNumber = "_E" + (Int32.Parse(chapterNumber) - 4); }

                        XDocument XMLfile = XDocument.Load((Game1.g_ContentDir+"Scripts\\Chapters\\Chapter" + chapterNumber + ".xml").Replace('\\', '/'));
                        
                        //Load chapter name
                        chap.chapterName = XMLfile.Element("CHAPTER").Element("ChapterName").Value;

                        #region Backgrounds
                        //load backgrounds
                        currentLevels = XMLfile.Element("CHAPTER").Element("Backgrounds");
                        // Counts real layers read so far. A ButtonDepth marker sets the chapter's
                        // button draw depth to 1 divided by that count, so after three layers it
                        // is 1/3.
                        int backgroundsRead = 0;
                        foreach (XElement point in currentLevels.Descendants())
                        {
                            if (point.Attribute("Filename").Value == "ButtonDepth")
                                chap.buttonDepth = (1.0f / backgroundsRead);
                            else
                            {
                                BackgroundLayer b = new BackgroundLayer();
                                b.texture = content.Load<Texture2D>(@"..\" + Game1.g_ContentDir + "Textures\\Backgrounds\\" + point.Attribute("Filename").Value);
                                b.texture.Name = point.Attribute("Filename").Value;
                                b.speed = float.Parse(point.Attribute("Speed").Value, CultureInfo.InvariantCulture);
                                // The second copy starts one texture width to the left, so the
                                // pair tiles across the screen while scrolling.
                                b.position_2.X = -b.texture.Width;

                                // Layers marked Lower are shifted down 42 pixels here, while
                                // LoadChapter uses 10 for the same marker.
                                if (point.Attribute("Lower") != null)
                                    { b.position_1.Y = b.position_2.Y = 42.0f; }
                                
                                chap.backgrounds.Add(b);
                                ++backgroundsRead;
                            }
                        }
                        #endregion

                        #region Levels
                        // Save and script levels are paired by position, so the i-th saved Level
                        // carries the stats of the i-th script level. The loop count comes from
                        // the save.
                        XElement currentSaveLevels = xchapter.Element("Levels");
                        XElement currentScriptLevels = XMLfile.Element("CHAPTER").Element("Levels");

                        for (int i = 0; i < currentSaveLevels.Descendants().Count(); ++i)
                        {
                            // This branch passes the saved stars, deaths and time into Level; the
                            // other branch builds the level without them.
                            if (currentSaveLevels.Descendants().ElementAt(i).Attribute("Stars").Value != null &&
                                    currentSaveLevels.Descendants().ElementAt(i).Attribute("Deaths").Value != null &&
                                    currentSaveLevels.Descendants().ElementAt(i).Attribute("Time").Value != null &&
                                    currentScriptLevels.Descendants().ElementAt(i) != null)
                            {
                                chap.AddLevel(new Level(currentScriptLevels.Descendants().ElementAt(i).Value,
                                                        currentSaveLevels.Descendants().ElementAt(i).Attribute("Locked").Value,
                                                        (content.Load<Texture2D>(@"..\" + Game1.g_ContentDir + "Textures\\LevelPreviews\\" + currentScriptLevels.Descendants().ElementAt(i).Attribute("LevelPreview").Value)),
                                                        currentScriptLevels.Descendants().ElementAt(i).Attribute("LevelPreview").Value,
                                                        Int32.Parse(currentSaveLevels.Descendants().ElementAt(i).Attribute("Stars").Value),
                                                        Int32.Parse(currentSaveLevels.Descendants().ElementAt(i).Attribute("Deaths").Value),
                                                        float.Parse(currentSaveLevels.Descendants().ElementAt(i).Attribute("Time").Value)));
                            }
                            else
                            {
                                chap.AddLevel(new Level(currentScriptLevels.Descendants().ElementAt(i).Value,
                                                            currentSaveLevels.Descendants().ElementAt(i).Attribute("Locked").Value,
                                                            (content.Load<Texture2D>(@"..\" + Game1.g_ContentDir + "Textures\\LevelPreviews\\" + currentScriptLevels.Descendants().ElementAt(i).Attribute("LevelPreview").Value)),
                                                            currentScriptLevels.Descendants().ElementAt(i).Attribute("LevelPreview").Value));
                            }
                        }
                        #endregion

                        Chapters.Add(chap);
                        ++readCount;
                    }

                    if (filestream != null)
                        filestream.Close();
                }
            }
            #endregion
            else //Load the default CHAPTERS
            {
                // Without save data, every ChapterN.xml from 0 upward is loaded until a number is
                // missing. LoadChapter returns the next number, which keeps the loop moving.
                int readCount = 0;
                while (File.Exists((Game1.g_ContentDir + "Scripts\\Chapters\\Chapter" + readCount + ".xml").Replace('\\', '/')))
                { readCount = LoadChapter(content, (Game1.g_ContentDir + "Scripts\\Chapters\\Chapter" + readCount + ".xml").Replace('\\', '/'), readCount); }

                //Make sure the player can play in a normal game
                GameManager.mainLevelManager.farthestChapter = 1;
                // Both values are set on GameManager.mainLevelManager, so a fresh game starts with
                // chapter 1 selected and reachable.
                GameManager.mainLevelManager.currentChapter = 1;
            }

            //Last, load all active hard chapters because unlike the rest they don't have to be
            //Literally, unlocked in sequence to be loaded
            for (int i = 1; File.Exists(("..\\" + Game1.g_ContentDir + "Scripts\\Chapters\\Chapter_E" + i + ".xml").Replace('\\', '/')); )
            {
                // For i = 1, 2, … while Chapter_Ei.xml exists, a file loads only when the list
                // holds fewer than 4 + i chapters. With 6 chapters loaded, i = 1 and 2 are skipped
                // and i = 3 loads, giving 7.
                if (Chapters.Count < 4 + i)
                { i = LoadChapter(content, (@"..\" + Game1.g_ContentDir + "Scripts\\Chapters\\Chapter_E" + i + ".xml").Replace('\\', '/'), i); }
                else
                { ++i; }
            }

            // The container opened for reading is released here, but only on the XML path.
            if (Game1.saveContainer != null && Game1.saveDevice.IsConnected)
            {
                if (useXMLFile == true) { Game1.saveContainer.Dispose(); }
            }
        }

        /// <summary>
        /// Builds a Chapter purely from a script file and appends it to Chapters. It returns
        /// chapterRead + 1 so callers can use the result as their loop counter.
        /// </summary>
        private int LoadChapter(ContentManager content, string fileName, int chapterRead)
        {
            XDocument XMLfile = XDocument.Load(fileName);
            Chapter newChapter = new Chapter();
            bool unlocked = false;

            //load backgrounds
            XElement references = XMLfile.Element("CHAPTER").Element("Backgrounds");
            for (int i = 0; i < references.Descendants().Count(); ++i)
            {
                XElement point = references.Descendants().ElementAt(i);

                // Here the depth is 1 divided by the marker's own position among the elements, so
                // a marker fourth in the list gives 1/3.
                if (point.Attribute("Filename").Value == "ButtonDepth") { newChapter.buttonDepth = (1.0f / i); }
                else {
                    BackgroundLayer b = new BackgroundLayer();
                    b.texture = content.Load<Texture2D>(@"..\" + Game1.g_ContentDir + "Textures\\Backgrounds\\" + point.Attribute("Filename").Value);
                    b.texture.Name = point.Attribute("Filename").Value;
                    b.speed = float.Parse(point.Attribute("Speed").Value, CultureInfo.InvariantCulture);
                    b.position_2.X = -b.texture.Width;

                    // Layers marked Lower drop 10 pixels on this path.
                    if (point.Attribute("Lower") != null)
                        { b.position_1.Y = b.position_2.Y = 10.0f; }

                    newChapter.backgrounds.Add(b);
                }
            }

            //load chapter name
            newChapter.chapterName = XMLfile.Element("CHAPTER").Element("ChapterName").Value;

            //load levels
            if (XMLfile.Element("CHAPTER").Element("UnlockFirst").Value == "No")
                { unlocked = false; }
            else
                { unlocked = true; }

            // Every level is built with true as its second argument. Only levels[0] then gets
            // LockLevel(false), unless UnlockFirst reads exactly "No".
            references = XMLfile.Element("CHAPTER").Element("Levels");
            for (int i = 0; i < references.Descendants().Count(); ++i)
            {
                XElement point = references.Descendants().ElementAt(i);

                newChapter.AddLevel(new Level(point.Value, true, content.Load<Texture2D>(@"..\" + Game1.g_ContentDir + "Textures\\LevelPreviews\\" + point.Attribute("LevelPreview").Value), point.Attribute("LevelPreview").Value));
            }

            //If marked to be unlocked, do so now
            if (unlocked == true) { newChapter.levels[0].LockLevel(false); }

            Chapters.Add(newChapter);
            ++chapterRead;

            return chapterRead;
        }

        /// <summary>
        /// Both overloads clear the locked flag directly; the parameterless one acts on the current
        /// selection.
        /// </summary>
        public void UnlockLevel(int chapter, int level) { Chapters[chapter].levels[level].locked = false; }
        public void UnlockLevel() { Chapters[currentChapter].levels[currentLevel].locked = false; }
        /// <summary>
        /// Returns the selected level's fileName.
        /// </summary>
        public string GetCurrentLevel() { return Chapters[currentChapter].levels[currentLevel].fileName; }
        public Level GetCurrentLevelData() { return Chapters[currentChapter].levels[currentLevel]; }
        /// <summary>
        /// Returns the locked flag itself, so a true result means the level is locked.
        /// </summary>
        public bool CurrentLevelUnlocked() { return Chapters[currentChapter].levels[currentLevel].locked; }

        /// <summary>
        /// True only when the level and chapter axes have both settled. backgroundInterp is not
        /// part of the test.
        /// </summary>
        private bool IsStationary()
        {
            if (levelInterp == currentLevel && chapterInterp == currentChapter)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Snaps all animation to the current selection and marks the chapter-change delay as
        /// elapsed, so the next GoToNextLevel or GoToPrevLevel steps at once.
        /// </summary>
        public void LockInterps()
        {
            levelInterp = currentLevel;
            chapterInterp = currentChapter;
            backgroundInterp = currentChapter;
            changedChapter_Timer = changedChapter_MaxTime;
        }

        /// <summary>
        /// In the main menu, a request made mid-slide is only queued unless holdOverride is set,
        /// and Update passes true when chaining. fromGame lets play continue into chapters beyond
        /// farthestChapter. Returns false when queued or blocked.
        /// </summary>
        public bool GoToNextLevel(bool holdOverride, bool fromGame)
        {
            if (IsStationary() == false && GameManager.GameState == GameState.MainMenu && holdOverride == false)
                { moveQueue = SelectQueue.NextLevel; return false; }

            // Within 0.2 s of a chapter crossing the level does not step, yet the method still
            // goes on to return true.
            if (changedChapter_Timer >= changedChapter_MaxTime)
            {
                ++currentLevel;
                changedChapter_Timer = changedChapter_MaxTime;
            }

            // With 10 levels, stepping from level 9 gives 10, which rolls into the next chapter at
            // level 0.
            if (currentLevel >= Chapters[currentChapter].levels.Count)
            {
                ++currentChapter;
                changedChapter_Timer = 0.0f;

                //Cannot go out of chapter bounds, MainMenu or not
                //However, during gameplay (fromGame == true), they should be able to go through
                //the locked chapters, changing width fromGame to false will cause issues

                //Or during the MainMenu
                if (currentChapter >= Chapters.Count || (!fromGame && currentChapter > farthestChapter))
                {
                    // When blocked, both indices step back, returning to the last level of the
                    // original chapter. endOfLine is set only outside gameplay.
                    if (!fromGame)
                    { endOfLine = true; }
                    --currentChapter;
                    --currentLevel;
                    return false;
                }
                //Move on to next chapter
                else
                {
                    // Reaching a chapter for the first time raises farthestChapter.
                    currentLevel = 0;
                    if (currentChapter > farthestChapter) { farthestChapter = currentChapter; }
                }
            }
            
            //If we're increasing the number, aka getting further in the game, reset both the current and farthest levels to where we are now
            if (currentLevel > farthestLevel || currentLevel == 0)
                { farthestLevel = currentLevel; }

            // Reaching here, farthestLevel has already been set to the current level if the level
            // grew or landed on 0.
            return true;
        }

        /// <summary>
        /// Mirrors GoToNextLevel, with the same queueing and 0.2 s delay. Stepping back from level
        /// 0 lands on the last level of the previous chapter. From level 0 of chapter 0, it
        /// restores both indices, sets endOfLine and returns false.
        /// </summary>
        public bool GoToPrevLevel(bool holdOverride)
        {
            if (IsStationary() == false && GameManager.GameState == GameState.MainMenu && holdOverride == false)
                { moveQueue = SelectQueue.PrevLevel; return false; }
            
            if (changedChapter_Timer >= changedChapter_MaxTime)
            {
                --currentLevel;
                changedChapter_Timer = changedChapter_MaxTime;
            }

            // When the delay held the level back, currentLevel stays at or above 0 and nothing
            // rolls over.
            if (currentLevel < 0)
            {
                --currentChapter;
                changedChapter_Timer = 0.0f;

                if (currentChapter < 0)
                {
                    ++currentLevel;
                    ++currentChapter;
                    endOfLine = true;
                    return false;
                }
                else
                    { currentLevel = Chapters[currentChapter].levels.Count-1; }
            }

            // currentChapter can only have dropped here, so this changes farthestChapter only if
            // it was already below currentChapter.
            if (currentChapter > farthestChapter) { farthestChapter = currentChapter; }
            
            return true;
        }

        /// <summary>
        /// Moves to the next chapter only when it is within farthestChapter. Otherwise the chapter
        /// stays put but the call still returns true. The level index is clamped to the new
        /// chapter's last level.
        /// </summary>
        public bool GoToNextChapter(bool holdOverride)
        {
            if (IsStationary() == false && GameManager.GameState == GameState.MainMenu && holdOverride == false)
                { moveQueue = SelectQueue.NextChapter; return false; }

            if ((currentChapter + 1) <= farthestChapter)
                ++currentChapter;

            // Keeps currentChapter inside the loaded list when farthestChapter points past it.
            if (currentChapter >= Chapters.Count)
            {
                --currentChapter;
                return false;
            }

            if (currentLevel >= Chapters[currentChapter].levels.Count)
                { currentLevel = Chapters[currentChapter].levels.Count-1; }

            return true;
        }

        /// <summary>
        /// Steps to the previous chapter with no farthest check and returns false at chapter 0. A
        /// clamped level also snaps levelInterp, so the row does not slide from an index the
        /// chapter lacks.
        /// </summary>
        public bool GoToPrevChapter(bool holdOverride)
        {
            if (IsStationary() == false && GameManager.GameState == GameState.MainMenu && holdOverride == false)
                { moveQueue = SelectQueue.PrevChapter; return false; }

            --currentChapter;
            if (currentChapter < 0)
            {
                ++currentChapter;
                return false;
            }

            if (currentLevel >= Chapters[currentChapter].levels.Count)
            {
                currentLevel = Chapters[currentChapter].levels.Count - 1;
                levelInterp = currentLevel;
            }

            return true;
        }

        /// <summary>
        /// Does nothing unless a signed-in gamer has the tag stored in Game1.xboxGamertag. Opens
        /// the container synchronously, merges progress from an existing save on firstSave, then
        /// writes the whole document and disposes the container.
        /// </summary>
        public void SaveGame(bool firstSave)
        {
            string saveFilename = "Savegame.xml";
            
            bool saveGameExists = false;
            bool gamerSignedIn = false;

            foreach (SignedInGamer user_ in Gamer.SignedInGamers)
            {
                if (user_.Gamertag == Game1.xboxGamertag)
                {
                    gamerSignedIn = true;
                }
            }

            if (!gamerSignedIn) { return; }


            if ((Game1.saveDevice != null) && Game1.saveDevice.IsConnected)
            {
                IAsyncResult result;
                result = Game1.saveDevice.BeginOpenContainer("Crystal Hunters Save Data", null, null);

                result.AsyncWaitHandle.WaitOne();

                Game1.saveContainer = Game1.saveDevice.EndOpenContainer(result);
                result.AsyncWaitHandle.Close();

                saveGameExists = Game1.saveContainer.FileExists(saveFilename);
            }

            //Read Save Game File
            if (saveGameExists == false && Game1.saveContainer != null && Game1.saveDevice.IsConnected)
            {
                // A missing file is created empty here and then filled by the write below.
                Stream stream = null;

                stream = Game1.saveContainer.CreateFile("Savegame.xml");
                stream.Close();
            }
            else if (firstSave && Game1.saveContainer != null && Game1.saveDevice.IsConnected)
            {
                // On firstSave, the stored farthest progress is kept unless the current position
                // is further. A later chapter resets farthestLevel to 0, and the same chapter
                // takes the higher level.
                Stream stream = null;

                stream = Game1.saveContainer.OpenFile("Savegame.xml", FileMode.Open);

                XDocument savegame = XDocument.Load(stream);

                XElement progress = savegame.Element("SAVEGAME").Element("Progress");
                farthestChapter = Int32.Parse(progress.Attribute("FarthestChapter").Value);
                farthestLevel = Int32.Parse(progress.Attribute("FarthestLevel").Value);

                if (currentChapter > farthestChapter) { farthestChapter = currentChapter; farthestLevel = 0; }
                else if (currentChapter == farthestChapter && currentLevel > farthestLevel) { farthestLevel = currentLevel; }

                XElement options = savegame.Element("SAVEGAME").Element("Options");
                if (options != null)
                {
                    // As in LoadLevels, a stored true toggles fullscreen rather than setting it.
                    if (Boolean.Parse(options.Attribute("Fullscreen").Value))
                    { GameHelper.ToggleFullScreen(); }
                    Game1.audioManager.SetMusicVolume(float.Parse(options.Attribute("MusicVolume").Value));
                    Game1.audioManager.SetSoundVolume(float.Parse(options.Attribute("SoundVolume").Value));
                    GameManager.Player1.SetGender(options.Attribute("Gender").Value);
                }

                stream.Close();
            }

            List<bool> achievementStates = CH_AchievementManager.GetAchievementStates();
            // Achievements are written as "0x" plus one digit each, from Utility.RandFloat cast to
            // int. The digit is drawn between 5 and 9 for true and between 0 and 4 for false,
            // matching LoadLevels reading 5 and above as true.
            string specialFlags = "0x";

            if (achievementStates != null)
            {
                int randomNumber = 0;
                for (int i = 0; i < achievementStates.Count; ++i)
                {
                    randomNumber = 0;
                    if (achievementStates[i] == true) 
                    { randomNumber = (int)Utility.RandFloat(5.0f, 9.0f); }
                    else { randomNumber = (int)Utility.RandFloat(0, 4.0f); }
                    specialFlags = specialFlags + "" + randomNumber;
                }
            }

            // Chapters and levels are written in list order, which is the order LoadLevels relies
            // on when pairing them with script files.
            XElement xChapters = new XElement("Chapters");

            for (int i = 0; i < Chapters.Count; ++i)
            {
                XElement xChapter = new XElement("Chapter");
                XElement xLevels = new XElement("Levels");

                for (int j = 0; j < Chapters[i].levels.Count; ++j)
                {
                    // Time stores the fastest display time, which LoadLevels parses back as a
                    // float.
                    XElement xLevel = new XElement("Level",
                                                    new XAttribute("Locked", Chapters[i].levels[j].locked.ToString()),
                                                    new XAttribute("Stars", Chapters[i].levels[j].metaData.GetStars(true).ToString()),
                                                    new XAttribute("Deaths", Chapters[i].levels[j].metaData.GetDeaths(true).ToString()),
                                                    new XAttribute("Time", Chapters[i].levels[j].metaData.GetDisplayTime_Fastest("NONE").ToString()));

                    xLevels.Add(xLevel);
                }

                xChapter.Add(xLevels);
                xChapters.Add(xChapter);
            }

            // Progress, Options, Special and Chapters sit under one SAVEGAME root, the element
            // names LoadLevels reads.
            var xmlDoc = new XDocument(
                      new XElement("SAVEGAME",
                          new XElement("Progress",
                              new XAttribute("CurrentChapter", currentChapter.ToString()),
                              new XAttribute("CurrentLevel", currentLevel.ToString()),
                              new XAttribute("FarthestChapter", farthestChapter.ToString()),
                              new XAttribute("FarthestLevel", farthestLevel.ToString())),
                          new XElement("Options",
                              new XAttribute("Fullscreen", GameHelper.GetFullScreen().ToString()),
                              new XAttribute("MusicVolume", Game1.audioManager.GetMusicVolume().ToString()),
                              new XAttribute("SoundVolume", Game1.audioManager.GetSoundVolume().ToString()),
                              new XAttribute("Gender", GameManager.Player1.GetGender())),
                          new XElement("Special", specialFlags),
                          xChapters
                      )
                  );

            if (Game1.saveContainer != null && Game1.saveDevice.IsConnected)
            {
                Stream saveGameFile = null;

                // FileMode.Create truncates an existing file, so the new document fully replaces
                // the old save.
                if (Game1.saveContainer.FileExists("Savegame.xml"))
                { saveGameFile = Game1.saveContainer.OpenFile("Savegame.xml", FileMode.Create); }
                else
                { saveGameFile = Game1.saveContainer.CreateFile("Savegame.xml"); }

                xmlDoc.Save(saveGameFile);
                saveGameFile.Close();

                Game1.saveContainer.Dispose();
            }
        }

        /// <summary>
        /// Draws backgrounds, cross-faded while backgroundInterp moves, then every level of every
        /// chapter placed by the interps, their star ratings and the navigation arrows.
        /// </summary>
        public void Draw(SpriteBatch SB)
        {
            Color currentColour = Color.White;
            Color oldColour = Color.White;
            
            #region Draw Background
            if (backgroundInterp == currentChapter)
            {
                // The title is centred on (400, 40) by using half its measured size as the origin.
                DrawBackgrounds(SB, currentColour, currentChapter);
                Vector2 centerFont = Game1.fontLarge.MeasureString(Chapters[currentChapter].chapterName);

                SB.DrawString(Game1.fontLarge,
                                Chapters[currentChapter].chapterName,
                                new Vector2(400, 40),
                                Color.White, 
                                0,
                                new Vector2(centerFont.X / 2, centerFont.Y / 2),
                                1, 
                                SpriteEffects.None, 
                                0.5f);
            }
            else
            {
                // Fraction of the cross-fade still to run; it shrinks to 0 as backgroundInterp
                // reaches the target.
                float backgroundIterp = ((backgroundInterp > currentChapter) ? backgroundInterp-currentChapter : currentChapter-backgroundInterp);
                
                currentColour.A = currentColour.R = currentColour.G = currentColour.B = (byte)(255.0f * backgroundIterp);
                oldColour.A = oldColour.R = oldColour.G = oldColour.B = (byte)(255.0f - (255.0f * backgroundIterp));

                // A value above currentChapter means the move came from the next chapter. At 1.25
                // with currentChapter 1, chapter 1 is drawn at 191 and chapter 2 at 63, so the
                // arriving chapter brightens as the gap closes.
                if (backgroundInterp > currentChapter && currentChapter < Chapters.Count)
                {
                    DrawBackgrounds(SB, oldColour, currentChapter);
                    DrawBackgrounds(SB, currentColour, currentChapter + 1);
                }
                else if (currentChapter > 0)
                {
                    DrawBackgrounds(SB, oldColour, currentChapter);
                    DrawBackgrounds(SB, currentColour, currentChapter - 1);
                }
            }
            #endregion

            #region Draw Levels and Stars
            // Every level of every chapter is drawn, and the interp offsets push off-screen ones
            // out of view.
            for (int i = 0; i < Chapters.Count; ++i)
            {
                for (int j = 0; j < Chapters[i].levels.Count; ++j)
                {
                    Vector2 levelPos = new Vector2();
                    // Levels sit 350 pixels apart and chapters one screen height apart. With
                    // levelInterp 2, level 2 draws at x 300 and level 3 at x 650.
                    levelPos.X = 350 * (j - levelInterp) + 300;
                    levelPos.Y = Game1.ScreenRect.Height * (i - chapterInterp) + 200;

                    if (Chapters[i].levels[j].locked)
                        { SB.Draw(lockedPreview, levelPos, new Rectangle(0, 0, 200, 200), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, Chapters[i].buttonDepth); }
                    else
                    {
                        // Unlocked levels show a frame chosen by index modulo 10, with the level's
                        // own 96 × 73 preview inset at (52, 47) and drawn just in front of it.
                        SB.Draw(LevelPreviews[(j%10)], levelPos, new Rectangle(0, 0, 200, 200), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, Chapters[i].buttonDepth);
                        levelPos.X += 52; levelPos.Y += 47;

                        SB.Draw(Chapters[i].levels[j].previewImage, levelPos, new Rectangle(0, 0, 96, 73), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, Chapters[i].buttonDepth + 0.01f);
                        levelPos.X -= 52; levelPos.Y -= 47;
                    }

                    // Three star slots sit at x + 40, 80 and 120, with the middle one 10 pixels
                    // lower. Slots up to the level's best star count are lit.
                    Texture2D tempStar = null; int lowerStar = 170;
                    for (int star = 1; star < 4; ++star)
                    {
                        tempStar = Game1.sprStar_Dark;
                        if (star <= Chapters[i].levels[j].metaData.GetStars(true))
                            { tempStar = Game1.sprStar_Lit; }
                        if (star == 2) { lowerStar = 180; } else { lowerStar = 170; }
                        SB.Draw(tempStar, new Rectangle((int)levelPos.X + (40 * star), (int)levelPos.Y + lowerStar, 32, 32), null, Color.White, 0, Vector2.Zero, SpriteEffects.None, Chapters[i].buttonDepth + 0.01f);
                    }
                }
            }
            #endregion

            #region Draw Arrows
            Texture2D arrow = Game1.sprArrowHorizontal;
            // The Right arrow is hidden from level index 9 onward, but only when the next chapter
            // is beyond farthestChapter.
            int chaptersToUnlock = 10;

            //Left
            if (currentLevel == 0 && currentChapter == 0)
                { arrow = null; }
            else
                { arrow = Game1.sprArrowHorizontal; }
            // Arrows draw at depth 0.99 with arrowAlpha, so they fade with the arrow timer.
            if (arrow != null) { SB.Draw(arrow, new Rectangle(195, 279, 100, 100), null, arrowAlpha, 0, Vector2.Zero, SpriteEffects.None, 0.99f); }

            //Right          
            if ((currentLevel+1 >= chaptersToUnlock) && (currentChapter+1 > farthestChapter))
                { arrow = null; }
            else
                { arrow = Game1.sprArrowHorizontal; }
            if (arrow != null) { SB.Draw(arrow, new Rectangle(525, 279, 100, 100), null, arrowAlpha, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0.99f); }

            //Up
            if (currentChapter == 0)
                { arrow = null; }
            else
                { arrow = Game1.sprArrowVertical; }
            if (arrow != null) { SB.Draw(arrow, new Rectangle(351, 130, 100, 100), null, arrowAlpha, 0, Vector2.Zero, SpriteEffects.None, 0.99f); }

            //Down
            if (currentChapter+1 > farthestChapter)
                { arrow = null; }
            else
                { arrow = Game1.sprArrowVertical; }
            if (arrow != null) { SB.Draw(arrow, new Rectangle(351, 420, 100, 100), null, arrowAlpha, 0, Vector2.Zero, SpriteEffects.FlipVertically, 0.99f); }
            #endregion
        }

        /// <summary>
        /// Draws both copies of each layer at depth 1/i - 0.01 by 1-based layer index, so layer 1
        /// sits at 0.99, layer 2 at 0.49 and layer 4 at 0.24.
        /// </summary>
        public void DrawBackgrounds(SpriteBatch SB, Color color, int chapterNum)
        {
            for (int i = 1; i < Chapters[chapterNum].backgrounds.Count+1; ++i)
            {
                float layerDepth = 1.0f / i;
                if (layerDepth != 0.0f)
                    { layerDepth = layerDepth - 0.01f; }
                else if (layerDepth == 0.0f)
                    { layerDepth = 0.01f; }
                else if (layerDepth == 1.0f)
                    { layerDepth = 0.95f; }
                SB.Draw(Chapters[chapterNum].backgrounds[i - 1].texture,
                                                Chapters[chapterNum].backgrounds[i - 1].position_1,
                                                null,
                                                color,
                                                0,
                                                Vector2.Zero,
                                                1,
                                                SpriteEffects.None, layerDepth);
                SB.Draw(Chapters[chapterNum].backgrounds[i - 1].texture,
                                                Chapters[chapterNum].backgrounds[i - 1].position_2,
                                                null,
                                                color,
                                                0,
                                                Vector2.Zero,
                                                1,
                                                SpriteEffects.None, layerDepth);
            }
        }

        /// <summary>
        /// Scrolls every layer of every chapter right at a fixed 60 pixels per second, ignoring
        /// each layer's speed. It wraps the same way as Update's rightward scroll.
        /// </summary>
        public void ScrollBackgrounds(GameTime gametime)
        {
            for (int i = 0; i < Chapters.Count; ++i)
            {
                for (int j = 0; j < Chapters[i].backgrounds.Count; ++j)
                {
                    //Update backgrounds x-position
                    Chapters[i].backgrounds[j].position_1.X += (float)gametime.ElapsedGameTime.TotalSeconds * 60.0f;
                    Chapters[i].backgrounds[j].position_2.X += (float)gametime.ElapsedGameTime.TotalSeconds * 60.0f;

                    if (Chapters[i].backgrounds[j].position_1.X > Chapters[i].backgrounds[j].texture.Width) { Chapters[i].backgrounds[j].position_1.X = Chapters[i].backgrounds[j].position_2.X - Chapters[i].backgrounds[j].texture.Width; }
                    if (Chapters[i].backgrounds[j].position_2.X > Chapters[i].backgrounds[j].texture.Width) { Chapters[i].backgrounds[j].position_2.X = Chapters[i].backgrounds[j].position_1.X - Chapters[i].backgrounds[j].texture.Width; }
                }
            }
        }

        /// <summary>
        /// Maps chapter n to summary n - 1. Only four summaries are loaded, so currentChapter must
        /// be 1 to 4.
        /// </summary>
        public void DrawChapterSummary(SpriteBatch SB)
        {
            SB.Draw(ChapterSummaries[currentChapter - 1], Vector2.Zero, Color.White);
        }

        /// <summary>
        /// Records a finished run on the current level: stars through SetStars, then deaths and
        /// time through the metaData's own record calls.
        /// </summary>
        public void SetLevelScore(int score)
        {
            Chapters[currentChapter].levels[currentLevel].metaData.SetStars(score);
            Chapters[currentChapter].levels[currentLevel].metaData.RecordDeaths();
            Chapters[currentChapter].levels[currentLevel].metaData.RecordTime();
        }

        /// <summary>
        /// Counts a death against the selected level.
        /// </summary>
        public void AddDeath() { Chapters[currentChapter].levels[currentLevel].metaData.AddDeath(); }
        /// <summary>
        /// Restarts the selected level's run timer.
        /// </summary>
        public void ResetLevelTimer() { Chapters[currentChapter].levels[currentLevel].metaData.ResetTimer(); }
        /// <summary>
        /// Splits a display time by 60. Sec takes the remainder, so 125 gives 5. The _Fast variants
        /// use the fastest time, and any other string returns the raw current time.
        /// </summary>
        public float GetLevelTime_Display(string type)
        {
            if (type == "Min")
                { return Chapters[currentChapter].levels[currentLevel].metaData.GetDisplayTime_Current("NONE")/60; }
            else if (type == "Sec")
                { return Chapters[currentChapter].levels[currentLevel].metaData.GetDisplayTime_Current("NONE")%60; }
            else if (type == "Min_Fast")
                { return Chapters[currentChapter].levels[currentLevel].metaData.GetDisplayTime_Fastest("NONE")/60; }
            else if (type == "Sec_Fast")
                { return Chapters[currentChapter].levels[currentLevel].metaData.GetDisplayTime_Fastest("NONE")%60; }
            else
                return Chapters[currentChapter].levels[currentLevel].metaData.GetDisplayTime_Current("NONE");
        }
    }
}
