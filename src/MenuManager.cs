/*
 * Runs every menu screen of the game as one static state machine. Update advances whichever screen
 * MenuState names, reading input through InputHelper and switching screens by assigning MenuState.
 * Draw renders the same screen over a black overlay whose alpha is timer divided by
 * transitionAlphaTime. Every screen shares the same fields (currentMenuItem, timer, fadeState,
 * alphaTime, transitionAlphaTime), so each screen change sets the values the next screen reads.
 * CreateMenuItems loads the textures and fills the lists and crystal rectangles that Update and
 * Draw index, so it has to run before either. Screens that can be entered from more than one place
 * go back to ParentMenuState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;


namespace Crystal_Hunters
{
    /// <summary>
    /// Each value names one screen. Update and Draw both switch on the current value, and a value
    /// with no case in one of them makes that method do nothing for the frame.
    /// </summary>
    enum MenuState
    {
        SplashScreens, PreGameHold, TitleScreen, MainMenu, MainMenu_Extras, LevelSelect, Prelude, Prelude_Inquiry,
        Transition, PauseMenu, HowToPlay, Options, Stats, Gallery, Credits, EndGameCredits, TransitionMainToLevel,
    };

    /// <summary>
    /// The phase of a timed fade. Its meaning depends on the screen: on splash screens FadeIn
    /// counts timer down, Hold waits and FadeOut counts it back up; in Transition, FadeOut leads
    /// into gameplay and the other values lead back to level select; in TransitionMainToLevel,
    /// FadeIn is the crystal zoom and FadeOut is the return to the main menu.
    /// </summary>
    enum FadeState { FadeOut, FadeIn, Hold }

    /// <summary>
    /// All state is static, so there is one menu per process, and every screen shares one selection
    /// index and one set of timers.
    /// </summary>
    static class MenuManager
    {
        /// <summary>
        /// Seconds the zoom into a chapter crystal may run before level select is forced. Choosing
        /// Start on the main menu copies it into transitionAlphaTime.
        /// </summary>
        private const float Interp_MainToLevelTimer = 3.9f;
        /// <summary>
        /// Length in seconds of the fade from level select into a level. It is used as both
        /// transitionAlphaTime and alphaTime, so the overlay reaches full black (timer /
        /// transitionAlphaTime = 1) on the same frame that Transition starts the level.
        /// </summary>
        private const float GameplayTransitionTimer = 0.5f;

        /// <summary>
        /// Used only by DrawMenu, to tint the selected entry and the unselected ones.
        /// </summary>
        private static Color colorStandard = Color.Gray;
        private static Color colorSelected = Color.White;
        /// <summary>
        /// Main menu entries. Their order (0 Start, 1 Extras, 2 Exit) must match the case numbers
        /// in the MainMenu branch of Update; NavigateMenu reads only the list's Count.
        /// </summary>
        private static List<MenuItem> menuItems = new List<MenuItem>();
        private static List<MenuItem> extrasItems = new List<MenuItem>();
        private static List<MenuItem> pauseMenuItems = new List<MenuItem>();
        private static List<MenuItem> levelSelectItems = new List<MenuItem>();
        private static List<MenuItem> characterSelectItems = new List<MenuItem>();
        private static List<MenuItem> optionsMenuItems = new List<MenuItem>();
        private static List<MenuItem> statsMenuItems = new List<MenuItem>();
        private static List<MenuItem> galleryMenuItems = new List<MenuItem>();
        /// <summary>
        /// Index into mainLevelManager.Chapters for the Stats screen. Left and right wrap it in
        /// both directions, and it starts at 1, not 0.
        /// </summary>
        private static int statsMenuChapter = 1;


        /// <summary>
        /// The selection index shared by every list. Each screen that needs a fixed starting entry
        /// assigns it on entry, and each return to a parent menu sets it to that menu's matching
        /// entry.
        /// </summary>
        private static int currentMenuItem = 0;
        /// <summary>
        /// The active screen. Update and Draw both switch on it, so a change made during Update
        /// shows in the Draw that follows.
        /// </summary>
        public static MenuState MenuState = MenuState.SplashScreens;
        /// <summary>
        /// The screen that HowToPlay, Options, Stats and Credits go back to. The case that opens
        /// one of those screens sets it, for example MainMenu_Extras or PauseMenu.
        /// </summary>
        public static MenuState ParentMenuState = MenuState.MainMenu;

        /// <summary>
        /// Splash images are stored in pairs: a base image and, at the next index, an overlay
        /// tinted by splashSubColor. This is why currentSplash steps by 2.
        /// </summary>
        private static List<Texture2D> lSplashScreens = new List<Texture2D>();
        private static Texture2D sprHowToPlay_2;
        private static Texture2D sprOptions;
        private static Texture2D sprStats;
        private static Texture2D sprCredits;
        private static Texture2D sprCredits_2;
        private static Texture2D sprIndieBG;

        /// <summary>
        /// Starts at FadeIn so the first splash fades in from the opaque overlay that
        /// CreateMenuItems sets up with timer = 1.
        /// </summary>
        private static FadeState fadeState = FadeState.FadeIn;
        /// <summary>
        /// -1 means the gallery grid is being browsed. Any other value is the 1-based index of the
        /// picture shown in preview, so drawing reads galleryPictures[currentGalleryItem - 1].
        /// </summary>
        private static int currentGalleryItem = -1;
        /// <summary>
        /// Number of gallery textures loaded. galleryPictures, galleryLocks and the 16
        /// galleryMenuItems entries are indexed together, so all of them must have this many
        /// entries.
        /// </summary>
        private static int galleryPictureNum = 16;
        private static Texture2D sprGalleryLocked;
        private static List<Texture2D> galleryPictures = new List<Texture2D>();
        /// <summary>
        /// One achievement name per gallery picture. CH_AchievementManager.IsAchievementUnlocked
        /// checks it before a picture is shown or opened.
        /// </summary>
        private static List<string> galleryLocks = new List<string>();
        /// <summary>
        /// Help page number. Only 1 and 2 are used, and any left or right input flips between them.
        /// </summary>
        private static int currentHelpScreen = 1;
        /// <summary>
        /// The prompt on the hold screen. It also works as a signal: once DrawHoldMenu has drawn
        /// "Loading...", it sets PreGame_Loading.
        /// </summary>
        private static string PreGameHold_String = "Press Start";
        /// <summary>
        /// Becomes true only after a frame has been drawn with the "Loading..." text, so
        /// GameHelper.InitGame first runs once that text is on screen. While it is true, Update
        /// calls InitGame on every PreGameHold frame until Game1.bSaveDeviceAcquired is set.
        /// </summary>
        private static bool PreGame_Loading = false;
        /// <summary>
        /// End-of-game credit images in playback order. Each one keeps its own alphaTime, which
        /// Update advances and Draw turns into a tint.
        /// </summary>
        private static List<CreditsImage> lEndGameCredits = new List<CreditsImage>();
        public static int currentCreditsImage = 0;
        /// <summary>
        /// The four main-menu crystals. The zoom changes their position, size and alpha, and
        /// baseCrystalRect keeps the starting layout that the return to the main menu copies back.
        /// </summary>
        public static List<CH_Rect> CrystalRect;
        private static List<CH_Rect> baseCrystalRect;
        /// <summary>
        /// HelpAnims and HelpDestRects are parallel: animation i is drawn into rectangle i, so they
        /// must be added in the same order.
        /// </summary>
        private static List<AnimSet> HelpAnims = new List<AnimSet>();
        private static List<Rectangle> HelpDestRects = new List<Rectangle>();

        /// <summary>
        /// The credits overlay tint runs on a timer that moves back and forth between 0 and
        /// creditsSubTime; creditsSub_Forward gives its current direction.
        /// </summary>
        private static EffectColorArray creditsSubColor;
        private static float creditsSubTimer, creditsSubTime;
        private static bool creditsSub_Forward;
        private static Texture2D sprRandomImage;

        private static int currentSplash;
        /// <summary>
        /// In Transition, the time at which the fade into gameplay is complete and the level
        /// starts.
        /// </summary>
        private static float alphaTime;
        /// <summary>
        /// The denominator of the overlay alpha in Draw. It is also the splash fade length and the
        /// time limit of the crystal zoom.
        /// </summary>
        private static float transitionAlphaTime;
        /// <summary>
        /// Splash timing: the display pair sets how long each splash holds at full view, and the
        /// sub pair drives the overlay tint of the first splash.
        /// </summary>
        private static float splashDisplayTime;
        private static float splashDisplayTimer;
        private static float splashSubTimer;
        private static float splashSubTime;
        private static EffectColorArray splashSubColor;
        /// <summary>
        /// A general timer whose meaning depends on the screen: a fade position on splashes and
        /// transitions, an input delay on the main menu, and elapsed zoom time in
        /// TransitionMainToLevel.
        /// </summary>
        private static float timer;

        /// <summary>
        /// Called once per frame. Only the branch for the current MenuState runs, so a state set
        /// inside a branch is first handled on the next call.
        /// </summary>
        public static void Update(GameTime gametime)
        {
            switch (MenuState)
            {
                case MenuState.SplashScreens:
                    {


                        #region FadeIn, Hold, and FadeOut
                        // The splash timer starts at 1 and counts down during FadeIn until the
                        // overlay is clear, then Hold waits splashDisplayTime (4 s). FadeOut
                        // counts back up to transitionAlphaTime until the overlay is opaque again.
                        switch (fadeState)
                        {
                            case FadeState.FadeIn:
                                {
                                    // At 60 frames per second each frame subtracts about 0.0167,
                                    // so the fade in from 1 takes about 60 frames.
                                    timer -= (float)gametime.ElapsedGameTime.TotalSeconds;
                                    if (timer <= 0)
                                    {
                                        fadeState = FadeState.Hold;
                                        timer = 0;
                                    }
                                }
                                break;
                            case FadeState.Hold:
                                {
                                    splashDisplayTimer += (float)gametime.ElapsedGameTime.TotalSeconds;
                                    // The tint timer advances only while the splash holds, so the
                                    // overlay image changes only while the splash is fully
                                    // visible.
                                    splashSubTimer += (float)gametime.ElapsedGameTime.TotalSeconds;
                                    if (splashDisplayTimer >= splashDisplayTime)
                                    {
                                        fadeState = FadeState.FadeOut;
                                        // Reset here so the next splash also holds for the full
                                        // splashDisplayTime.
                                        splashDisplayTimer = 0;
                                    }
                                }
                                break;
                            case FadeState.FadeOut:
                                {
                                    timer += (float)gametime.ElapsedGameTime.TotalSeconds;
                                    if (timer >= transitionAlphaTime)
                                    {
                                        fadeState = FadeState.FadeIn;
                                        // Clamped to transitionAlphaTime so the next FadeIn starts
                                        // from a fully black overlay.
                                        timer = transitionAlphaTime;
                                        // Steps over the current base and overlay pair. With the
                                        // two images that CreateMenuItems loads, the first fade
                                        // out moves currentSplash from 0 to 2, which equals Count,
                                        // and leads to the hold screen.
                                        currentSplash += 2;

                                        if (currentSplash >= lSplashScreens.Count)
                                            MenuState = MenuState.PreGameHold;

                                    }
                                }
                                break;
                        }
                        #endregion

                        // Skip
                        if (InputHelper.AnyKeyPressed() || InputHelper.WasButtonPressed_INTRO(Buttons.A, false))
                        {
                            // Skipping leaves timer at 0, so the main menu accepts input at once.
                            // A natural end leaves timer at 1 and gives a one-second delay
                            // instead.
                            MenuState = MenuState.PreGameHold;
                            timer = 0;
                            currentSplash = lSplashScreens.Count;
                        }


                    }
                    break;

                // The steps here run across frames: a press changes the text, the next Draw shows
                // "Loading..." and sets PreGame_Loading, and the Update after that calls
                // GameHelper.InitGame.
                case MenuState.PreGameHold:
                    {
                        // Change the display text
                        if (InputHelper.AnyKeyPressed() || InputHelper.WasButtonPressed_INTRO(Buttons.Start, true))
                        {
                            PreGameHold_String = "Loading...";
                        }

                        // Do the loading
                        if (PreGame_Loading)
                        {
                            GameHelper.InitGame();
                        }

                        // Start game
                        if (!Game1.bSaveDeviceAcquired)
                            return;
                        else
                        {
                            MenuState = MenuState.MainMenu;
                            GameManager.GameState = GameState.MainMenu;
                        }
                    }
                    break;

                case MenuState.MainMenu:
                    {
                        // The crystals keep animating even while the input delay below is running.
                        for (int i = 0; i < CrystalRect.Count; i++)
                            CrystalRect[i].Update(gametime);

                        // A nonzero timer locks the menu: it counts down and returns before any
                        // background scrolling or navigation. For example, after the splashes end
                        // on their own timer is 1, so about a second passes before the menu
                        // responds.
                        if (timer != 0)
                        {
                            timer -= (float)gametime.ElapsedGameTime.TotalSeconds;
                            if (timer <= 0)
                                timer = 0;
                            return;
                        }
                        else
                        {
                            GameManager.mainLevelManager.ScrollBackgrounds(gametime);
                        }

                        // The main menu options sit side by side, so left and right move the
                        // selection.
                        NavigateMenu(menuItems, true);

                        // Start -> Level Select
                        if (InputHelper.WasButtonPressed(Buttons.A) || InputHelper.WasKeyPressed(Keys.Space) || InputHelper.WasKeyPressed(Keys.Enter) || ((InputHelper.WasKeyPressed(Keys.Up) || InputHelper.WasButtonPressed(Buttons.DPadUp) || InputHelper.WasKeyPressed(Keys.W) || InputHelper.IsDirectionPressed(Direction.Up, .6f)) && currentMenuItem == 1))
                        {
                            Game1.audioManager.Play("Sound_Bank", "Menu_Select");
                            switch (currentMenuItem)
                            {
                                // Start
                                case 0:
                                    {
                                        // Changing the state hands the next frame to the zoom.
                                        // timer is 0 at this point, because this code is only
                                        // reached once the input delay has finished, so the zoom
                                        // time counts up from 0 toward Interp_MainToLevelTimer.
                                        GameManager.mainLevelManager.LockInterps();
                                        MenuState = MenuState.TransitionMainToLevel;
                                        fadeState = FadeState.FadeIn;
                                        alphaTime = 0;
                                        transitionAlphaTime = Interp_MainToLevelTimer;
                                    }
                                    break;

                                // Extras
                                case 1:
                                    {
                                        // Extras opens with its first entry (How To Play)
                                        // selected.
                                        ParentMenuState = MenuState.MainMenu;
                                        DefaultSelection();
                                        MenuState = MenuState.MainMenu_Extras;
                                    }
                                    break;

                                // Exit
                                case 2:
                                    Game1.ExitGame();
                                    break;
                            }
                        }
                    }
                    break;

                // EXTRAS MENU
                case MenuState.MainMenu_Extras:
                    {
                        // The Extras panel is drawn over the live main menu, so the crystals and
                        // backgrounds keep moving behind it.
                        for (int i = 0; i < CrystalRect.Count; i++)
                            CrystalRect[i].Update(gametime);

                        GameManager.mainLevelManager.ScrollBackgrounds(gametime);

                        NavigateMenu(extrasItems, true);

                        // Back
                        if (InputHelper.WasKeyPressed(Keys.Escape) || InputHelper.WasKeyPressed(Keys.Down) || InputHelper.WasKeyPressed(Keys.S) || InputHelper.WasButtonPressed(Buttons.B) || InputHelper.WasButtonPressed(Buttons.DPadDown) || InputHelper.IsDirectionPressed(Direction.Down, .6f))
                        {
                            Game1.audioManager.Play("Sound_Bank", "Menu_Back");
                            currentMenuItem = 1;
                            MenuState = MenuState.MainMenu;
                        }

                        // Selects and Next
                        if (InputHelper.AnyKeyPressed())
                        {
                            Game1.audioManager.Play("Sound_Bank", "Menu_Select");
                            // Here currentMenuItem indexes extrasItems: 0 How To Play, 1 Options,
                            // 2 Stats, 3 Credits.
                            switch (currentMenuItem)
                            {
                                // How To Play
                                case 0:
                                    {
                                        ParentMenuState = MenuState.MainMenu_Extras;
                                        MenuState = MenuState.HowToPlay;
                                    }
                                    break;

                                // Options
                                case 1:
                                    {
                                        ParentMenuState = MenuState.MainMenu_Extras;
                                        // Options and Stats use currentMenuItem to pick their
                                        // rows, so they start on the first row. HowToPlay and
                                        // Credits do not read it.
                                        currentMenuItem = 0;
                                        sprRandomImage = GetRandomImage();
                                        MenuState = MenuState.Options;
                                    }
                                    break;

                                // Stats
                                case 2:
                                    {
                                        ParentMenuState = MenuState.MainMenu_Extras;
                                        currentMenuItem = 0;
                                        sprRandomImage = GetRandomImage();
                                        MenuState = MenuState.Stats;
                                    }
                                    break;

                                // Credits
                                case 3:
                                    {
                                        ParentMenuState = MenuState.MainMenu_Extras;
                                        MenuState = MenuState.Credits;
                                    }
                                    break;
                            }


                        }
                    }
                    break;

                case MenuState.PauseMenu:
                    {
                        // The pause entries are stacked, so up and down move the selection.
                        NavigateMenu(pauseMenuItems, false);

                        // Unpause
                        if (InputHelper.WasKeyPressed(Keys.Escape) || InputHelper.WasButtonPressed(Buttons.B))
                        {
                            // Only GameManager.GameState changes here; MenuState stays PauseMenu.
                            GameManager.GameState = GameState.Playing;
                        }

                        // Selects and Next
                        if (InputHelper.WasButtonPressed(Buttons.A) ||
                            InputHelper.WasKeyPressed(Keys.Space) ||
                            InputHelper.WasKeyPressed(Keys.Enter)
                            )
                        {
                            Game1.audioManager.Play("Sound_Bank", "Menu_Select");
                            // The case numbers follow the order of pauseMenuItems: Resume,
                            // Restart, Help, Quit To Menu.
                            switch (currentMenuItem)
                            {
                                // Resume
                                case 0:
                                    GameManager.GameState = GameState.Playing;
                                    break;

                                // Restart
                                case 1:
                                    GameManager.RestartLevel(false);
                                    break;

                                // How To Play
                                case 2:
                                    {
                                        ParentMenuState = MenuState.PauseMenu;
                                        MenuState = MenuState.HowToPlay;
                                    }
                                    break;

                                // Quit to menu
                                case 3:
                                    {
                                        // Quitting enters Transition with FadeIn and timer =
                                        // transitionAlphaTime. The default branch there counts
                                        // timer down to 0, which fades the overlay from black over
                                        // the level select, and then switches to LevelSelect.
                                        GameManager.EndLevel(true);
                                        GameManager.mainLevelManager.LockInterps();
                                        MenuState = MenuState.Transition;
                                        timer = transitionAlphaTime;
                                        fadeState = FadeState.FadeIn;
                                    }
                                    break;
                            }
                        }
                    }
                    break;
                // End game credits
                case MenuState.EndGameCredits:
                    {
                        // The current image's own timer drives its tint in DrawEndGameCredits.
                        lEndGameCredits[currentCreditsImage].alphaTime += (float)gametime.ElapsedGameTime.TotalSeconds;

                        // Once the current image has used totalTime * time2 of its time, the next
                        // image starts advancing too, so the two overlap. For example, with
                        // totalTime 5 and time2 0.8, the next image would start after 4 seconds.
                        if (currentCreditsImage + 1 < lEndGameCredits.Count && lEndGameCredits[currentCreditsImage].alphaTime >= lEndGameCredits[currentCreditsImage].totalTime * lEndGameCredits[currentCreditsImage].time2)
                        {
                            lEndGameCredits[currentCreditsImage + 1].alphaTime += (float)gametime.ElapsedGameTime.TotalSeconds;
                        }


                        if (lEndGameCredits[currentCreditsImage].alphaTime > lEndGameCredits[currentCreditsImage].totalTime)
                        {
                            currentCreditsImage++;
                            // Only the class-wide alphaTime is reset here; each image keeps its
                            // own progress.
                            alphaTime = 0;

                            // After the last image, the menu goes to level select with
                            // chapter-four music and every image timer is cleared for the next
                            // playback. MenuState changes in this same call, so Draw never indexes
                            // past the end of the list.
                            if (currentCreditsImage >= lEndGameCredits.Count)
                            {
                                GameManager.mainLevelManager.LockInterps();
                                GameManager.GameState = GameState.MainMenu;
                                Game1.audioManager.PlayLevelMusic((int)CHAPTERS.CHAPTER_FOUR);
                                MenuState = MenuState.LevelSelect;
                                timer = 0;

                                for (int i = 0; i < lEndGameCredits.Count; i++)
                                {
                                    lEndGameCredits[i].alphaTime = 0;
                                }

                            }
                        }
                    }
                    break;

                case MenuState.LevelSelect:
                    {
                        // Arrows interactions
                        #region Input Detection
                        if (InputHelper.IsKeyHeld(Keys.Right) || InputHelper.IsKeyHeld(Keys.D) || InputHelper.IsButtonHeld(Buttons.DPadRight) || InputHelper.IsDirectionPressed(Direction.Right, .6f))
                        {
                            // LevelSelect_HoldKey decides whether a held direction moves the
                            // selection on this frame, so holding a key steps repeatedly instead
                            // of only once. Left and right change the level; up and down change
                            // the chapter.
                            if (GameManager.mainLevelManager.LevelSelect_HoldKey(gametime, Direction.Right))
                                GameManager.mainLevelManager.GoToNextLevel(false, false);
                        }
                        if (InputHelper.IsKeyHeld(Keys.Left) || InputHelper.IsKeyHeld(Keys.A) || InputHelper.IsButtonHeld(Buttons.DPadLeft) || InputHelper.IsDirectionPressed(Direction.Left, .6f))
                        {
                            if (GameManager.mainLevelManager.LevelSelect_HoldKey(gametime, Direction.Left))
                                GameManager.mainLevelManager.GoToPrevLevel(false);
                        }
                        if (InputHelper.IsKeyHeld(Keys.Up) || InputHelper.IsKeyHeld(Keys.W) || InputHelper.IsButtonHeld(Buttons.DPadUp) || InputHelper.IsDirectionPressed(Direction.Up, .6f))
                        {
                            if (GameManager.mainLevelManager.LevelSelect_HoldKey(gametime, Direction.Up))
                                GameManager.mainLevelManager.GoToPrevChapter(false);
                        }
                        if (InputHelper.IsKeyHeld(Keys.Down) || InputHelper.IsKeyHeld(Keys.S) || InputHelper.IsButtonHeld(Buttons.DPadDown) || InputHelper.IsDirectionPressed(Direction.Down, .6f))
                        {
                            if (GameManager.mainLevelManager.LevelSelect_HoldKey(gametime, Direction.Down))
                                GameManager.mainLevelManager.GoToNextChapter(false);
                        }


                        // Go to level
                        if (InputHelper.AnyKeyPressed() && GameManager.mainLevelManager.CurrentLevelUnlocked() == false)
                        {
                            // Go to prelude first time around
                            if (GameManager.mainLevelManager.currentLevel == 0 &&
                                (GameManager.mainLevelManager.currentChapter == 0 || GameManager.mainLevelManager.currentChapter == 1))
                            {
                                MenuState = MenuState.Prelude;
                                currentMenuItem = 0;
                            }
                            else
                            {
                                // This is the fade into gameplay: timer counts up from 0 to 0.5
                                // while Draw's overlay alpha is timer / 0.5 * 255. For example,
                                // after 0.25 s the alpha is 127.
                                MenuState = MenuState.Transition;
                                timer = 0;
                                transitionAlphaTime = GameplayTransitionTimer;
                                alphaTime = GameplayTransitionTimer;
                                fadeState = FadeState.FadeOut;
                                Game1.audioManager.FadeLevelMusic();
                            }
                            
                            
                            // Called for both branches, just before the menu leaves level select.
                            GameManager.mainLevelManager.LockInterps();
                        }

                        // Back
                        if (InputHelper.WasKeyPressed(Keys.Escape) || InputHelper.WasButtonPressed(Buttons.Back) || InputHelper.WasButtonPressed(Buttons.B))
                        {
                            Game1.audioManager.Play("Sound_Bank", "Menu_Back");
                            fadeState = FadeState.FadeOut;
                            
                            MenuState = MenuState.TransitionMainToLevel;
                        }
                        #endregion

                        // The level manager updates after the input has been handled on every
                        // level-select frame.
                        GameManager.mainLevelManager.Update(gametime);
                    }
                    break;

                case MenuState.Prelude:
                    {
                        // characterSelectItems holds Boy (0) and Girl (1) side by side.
                        // DrawPrelude shows these as the two named characters.
                        NavigateMenu(characterSelectItems, true);

                        if (InputHelper.AnyKeyPressed())
                        {
                            if (currentMenuItem == 0)
                                GameManager.Player1.SetGender("Boy");
                            else if (currentMenuItem == 1)
                                GameManager.Player1.SetGender("Girl");

                            // Go to inquiry only if chapterONE is being played 2nd time around chapter ZERO
                            // AND if you never played the tutorial level of chapter 1
                            if (GameManager.mainLevelManager.currentChapter == 1 && GameManager.mainLevelManager.Chapters[0].levels[1].locked)
                            {

                                MenuState = MenuState.Prelude_Inquiry;
                                currentMenuItem = 0;
                            }
                            else
                            {
                                // Same half-second fade into gameplay as a direct level start.
                                MenuState = MenuState.Transition;
                                timer = 0;
                                transitionAlphaTime = 0.5f;
                                alphaTime = 0.5f;
                                fadeState = FadeState.FadeOut;
                                Game1.audioManager.FadeLevelMusic();
                            }
                        }



                        if (InputHelper.WasKeyPressed(Keys.Escape) || InputHelper.WasButtonPressed(Buttons.Back) || InputHelper.WasButtonPressed(Buttons.B))
                        {
                            MenuState = MenuState.LevelSelect;
                        }
                    }
                    break;

                case MenuState.Prelude_Inquiry:
                    {
                        // The same two-entry list is reused, now meaning Yes (0) and No (1).
                        NavigateMenu(characterSelectItems, true);

                        if (InputHelper.AnyKeyPressed())
                        {
                            // Play Tutorial
                            if (currentMenuItem == 0)
                            {
                                GameManager.mainLevelManager.currentChapter = 0;
                                GameManager.mainLevelManager.currentLevel = 0;
                            }

                            MenuState = MenuState.Transition;
                            timer = 0;
                            transitionAlphaTime = 0.5f;
                            alphaTime = 0.5f;
                            fadeState = FadeState.FadeOut;
                            Game1.audioManager.FadeLevelMusic();
                        }
                    }
                    break;

                case MenuState.Transition:
                    {
                        // The direction depends on fadeState: FadeOut leads into gameplay, and any
                        // other value leads back to level select.
                        switch (fadeState)
                        {
                            case FadeState.FadeOut:
                                {
                                    timer += (float)gametime.ElapsedGameTime.TotalSeconds;
                                    if (timer >= alphaTime)
                                    {
                                        // timer is held at alphaTime, so with both values at 0.5
                                        // the overlay stays fully black (alpha 255) while the
                                        // level starts.
                                        GameManager.StartLevel(GameManager.mainLevelManager.GetCurrentLevel());
                                        timer = alphaTime;
                                    }
                                }
                                break;
                            default:
                                {
                                    // For example, after quitting from the pause menu, timer falls
                                    // from transitionAlphaTime to 0 and the overlay fades out over
                                    // the level select.
                                    timer -= (float)gametime.ElapsedGameTime.TotalSeconds;
                                    if (timer <= 0)
                                    {
                                        MenuState = MenuState.LevelSelect;
                                        timer = 0;
                                    }
                                }
                                break;
                        }


                    }
                    break;

                case MenuState.TransitionMainToLevel:
                    {
                        for (int i = 0; i < CrystalRect.Count; i++)
                            CrystalRect[i].Update(gametime);

                        switch (fadeState)
                        {
                            // Zoom into the current chapter's crystal
                            case FadeState.FadeIn:
                                {
                                    timer += (float)gametime.ElapsedGameTime.TotalSeconds;

                                    // Chapters 0 and 1 both zoom into crystal 0; chapter 3, for
                                    // example, uses crystal 2.
                                    int crystal = GameManager.mainLevelManager.currentChapter - 1;
                                    if (crystal < 0)
                                        crystal = 0;

                                    // The crystal first slides toward the center: crystals 1 and 2
                                    // slide for 0.3 s, the others for 1 s. After that it grows.
                                    if ((crystal == 2 || crystal == 1) ? timer < 0.3f : timer < 1f)
                                    {
                                        // Slide towards the middle
                                        if (crystal <= 1)
                                        {
                                            if (CrystalRect[crystal].position.X < 250f)
                                                CrystalRect[crystal].position.X += 5f;
                                            else
                                                CrystalRect[crystal].position.X = 250f;
                                        }
                                        else if (CrystalRect[crystal].position.X > 250f)
                                            CrystalRect[crystal].position.X -= 5f;
                                        else
                                            CrystalRect[crystal].position.X = 250f;

                                        // Crystals 1 and 3 start at y = 10 and rise 1 pixel per
                                        // frame to 0.
                                        if (CrystalRect[crystal].position.Y > 0f)
                                            CrystalRect[crystal].position.Y -= 1f;
                                        else
                                            CrystalRect[crystal].position.Y = 0f;
                                    }
                                    else
                                    {
                                        // Grow
                                        CrystalRect[crystal].position.X -= 6f;
                                        CrystalRect[crystal].position.Y -= 6f;
                                        CrystalRect[crystal].dimensions.X += 12f;
                                        CrystalRect[crystal].dimensions.Y += 12f;
                                    }

                                    // Fade the selected crystal slowly
                                    if (CrystalRect[crystal].color.A - 1 < 0)
                                        CrystalRect[crystal].SetAlpha(0);
                                    else
                                        CrystalRect[crystal].SetAlpha((byte)(CrystalRect[crystal].color.A - 1));

                                    // Fade the other crystals quickly
                                    for (int j = 0; j < CrystalRect.Count; j++)
                                    {
                                        if (j != crystal)
                                        {
                                            // The other crystals lose 10 alpha per frame, so from
                                            // 255 they vanish after 26 frames.
                                            if (CrystalRect[j].color.A - 10 < 0)
                                                CrystalRect[j].SetAlpha(0);
                                            else
                                                CrystalRect[j].SetAlpha((byte)(CrystalRect[j].color.A - 10));
                                        }
                                    }

                                    // The zoom ends once transitionAlphaTime (3.9 s) has passed,
                                    // or earlier if one of these keys or buttons is pressed.
                                    if (timer > transitionAlphaTime ||
                                        InputHelper.WasKeyPressed(Keys.Enter) ||
                                        InputHelper.WasKeyPressed(Keys.Space) ||
                                        InputHelper.WasKeyPressed(Keys.LeftControl) ||
                                        InputHelper.WasButtonPressed(Buttons.A) ||
                                        InputHelper.WasButtonPressed(Buttons.B))
                                    {
                                        // The crystals stay zoomed and faded until the FadeOut
                                        // branch restores them on the way back.
                                        GameManager.mainLevelManager.LockInterps();
                                        MenuState = MenuState.LevelSelect;
                                        timer = 0;
                                    }
                                }
                                break;

                            // Back to the main menu
                            case FadeState.FadeOut:
                                {
                                    // Each crystal's position, size and color are overwritten with
                                    // the matching baseCrystalRect entry. Both lists are built in
                                    // the same order in CreateMenuItems.
                                    for (int k = 0; k < CrystalRect.Count; k++)
                                    {
                                        CrystalRect[k].position = baseCrystalRect[k].position;
                                        CrystalRect[k].dimensions = baseCrystalRect[k].dimensions;
                                        CrystalRect[k].color = baseCrystalRect[k].color;
                                    }

                                    // The main menu comes back with Start selected.
                                    currentMenuItem = 0;
                                    MenuState = MenuState.MainMenu;
                                }
                                break;
                        }
                    }
                    break;

                case MenuState.HowToPlay:
                    {
                        // Leaving goes back to ParentMenuState, which is either the Extras panel
                        // or the pause menu, depending on where help was opened.
                        if (InputHelper.AnyKeyPressed() || InputHelper.WasKeyPressed(Keys.Escape) || InputHelper.WasButtonPressed(Buttons.Back)
                            || InputHelper.WasButtonPressed(Buttons.B))
                        {
                            Game1.audioManager.Play("Sound_Bank", "Menu_Back");
                            MenuState = ParentMenuState;
                        }


                        if (InputHelper.WasKeyPressed(Keys.Left) || InputHelper.WasKeyPressed(Keys.A) || InputHelper.WasButtonPressed(Buttons.DPadLeft) || InputHelper.IsDirectionPressed(Direction.Left, .6f, true) ||
                           InputHelper.WasKeyPressed(Keys.Right) || InputHelper.WasKeyPressed(Keys.D) || InputHelper.WasButtonPressed(Buttons.DPadRight) || InputHelper.IsDirectionPressed(Direction.Right, .6f, true))
                        {
                            // There are only two pages, so either direction flips the page.
                            if (currentHelpScreen == 1)
                            {
                                currentHelpScreen = 2;
                            }
                            else
                                currentHelpScreen = 1;

                        }


                        // The animations advance on both pages, even though only page 2 draws
                        // them.
                        for (int i = 0; i < HelpAnims.Count; i++)
                            HelpAnims[i].Update(gametime);
                    }
                    break;

                case MenuState.Options:
                    {
                        // Rows: 0 sound volume, 1 music volume, 2 character, 3 Accept.
                        NavigateMenu(optionsMenuItems, false);


                        // Input
                        switch (currentMenuItem)
                        {
                            case 0:
                                {
                                    if (InputHelper.WasKeyPressed(Keys.Right) || InputHelper.WasKeyPressed(Keys.D) || InputHelper.IsDirectionPressed(Direction.Right, .6f) || InputHelper.WasButtonPressed(Buttons.DPadRight))
                                        Game1.audioManager.IncreaseSoundVolume();
                                    else if (InputHelper.WasKeyPressed(Keys.Left) || InputHelper.WasKeyPressed(Keys.A) || InputHelper.IsDirectionPressed(Direction.Left, .6f) || InputHelper.WasButtonPressed(Buttons.DPadLeft))
                                        Game1.audioManager.DecreaseSoundVolume();
                                }
                                break;

                            case 1:
                                {
                                    if (InputHelper.WasKeyPressed(Keys.Right) || InputHelper.WasKeyPressed(Keys.D) || InputHelper.IsDirectionPressed(Direction.Right, .6f) || InputHelper.WasButtonPressed(Buttons.DPadRight))
                                        Game1.audioManager.IncreaseMusicVolume();
                                    else if (InputHelper.WasKeyPressed(Keys.Left) || InputHelper.WasKeyPressed(Keys.A) || InputHelper.IsDirectionPressed(Direction.Left, .6f) || InputHelper.WasButtonPressed(Buttons.DPadLeft))
                                        Game1.audioManager.DecreaseMusicVolume();
                                }
                                break;

                            case 2:
                                {
                                    // There are only two choices, so any horizontal input toggles
                                    // the character.
                                    if (InputHelper.WasKeyPressed(Keys.Right) || InputHelper.WasKeyPressed(Keys.Left) ||
                                        InputHelper.IsDirectionPressed(Direction.Left, .6f) || InputHelper.IsDirectionPressed(Direction.Right, .6f) ||
                                        InputHelper.WasButtonPressed(Buttons.DPadLeft) || InputHelper.WasButtonPressed(Buttons.DPadRight) ||
                                        InputHelper.WasKeyPressed(Keys.A) || InputHelper.WasKeyPressed(Keys.D))
                                        GameManager.Player1.SwapGender();
                                }
                                break;

                            // Accept options
                            case 3:
                                {
                                    if (InputHelper.AnyKeyPressed())
                                    {
                                        Game1.audioManager.Play("Sound_Bank", "Menu_Back");
                                        // Options are saved on both exits, Accept here and Back
                                        // below. currentMenuItem = 1 leaves Options highlighted in
                                        // the Extras list.
                                        GameManager.mainLevelManager.SaveGame(false);

                                        currentMenuItem = 1;
                                        MenuState = ParentMenuState;
                                    }
                                }
                                break;
                        }


                        // Back
                        if (InputHelper.WasKeyPressed(Keys.Escape) || InputHelper.WasButtonPressed(Buttons.Back) || InputHelper.WasButtonPressed(Buttons.B))
                        {
                            Game1.audioManager.Play("Sound_Bank", "Menu_Back");
                            GameManager.mainLevelManager.SaveGame(false);

                            currentMenuItem = 1;
                            MenuState = ParentMenuState;
                        }
                    }
                    break;

                case MenuState.Credits:
                    {
                        // Change shade
                        if (creditsSub_Forward)
                            creditsSubTimer += (float)gametime.ElapsedGameTime.TotalSeconds;
                        else
                            creditsSubTimer -= (float)gametime.ElapsedGameTime.TotalSeconds;

                        if (creditsSubTimer >= creditsSubTime)
                        {
                            creditsSubTimer = creditsSubTime;
                            creditsSub_Forward = false;
                        }

                        if (creditsSubTimer <= 0)
                        {
                            creditsSubTimer = 0;
                            creditsSub_Forward = true;
                        }


                        // Back
                        if (InputHelper.WasKeyPressed(Keys.Escape) || InputHelper.WasButtonPressed(Buttons.B))
                        {
                            Game1.audioManager.Play("Sound_Bank", "Menu_Back");
                            MenuState = ParentMenuState;
                        }

                        // Change manually
                        if (InputHelper.AnyKeyPressed())
                        {
                            // A press jumps the timer to the end it is heading toward and reverses
                            // the direction, so the tint switches at once.
                            if (creditsSub_Forward)
                            {
                                creditsSubTimer = creditsSubTime;
                                creditsSub_Forward = false;
                            }
                            else
                            {
                                creditsSubTimer = 0;
                                creditsSub_Forward = true;
                            }
                        }
                    }
                    break;

                case MenuState.Stats:
                    {
                        // Rows: 0 chapter selector, 1 Gallery, 2 Back.
                        NavigateMenu(statsMenuItems, false);

                        // Change the chapter
                        if (currentMenuItem == 0)
                        {
                            if (InputHelper.WasButtonPressed(Buttons.DPadLeft) ||
                                InputHelper.WasKeyPressed(Keys.A) ||
                                InputHelper.IsDirectionPressed(Direction.Left, .6f, true) ||
                                InputHelper.WasKeyPressed(Keys.Left))
                            {
                                Game1.audioManager.Play("Sound_Bank", "Menu_Cycle");
                                statsMenuChapter--;
                                // Wraps around: pressing left on chapter 0 goes to the last
                                // chapter, and pressing right on the last goes to 0.
                                if (statsMenuChapter < 0)
                                    statsMenuChapter = GameManager.mainLevelManager.Chapters.Count - 1;
                            }

                            if (InputHelper.WasButtonPressed(Buttons.DPadRight) ||
                                InputHelper.WasKeyPressed(Keys.D) ||
                                InputHelper.IsDirectionPressed(Direction.Right, .6f, true) ||
                                InputHelper.WasKeyPressed(Keys.Right))
                            {
                                Game1.audioManager.Play("Sound_Bank", "Menu_Cycle");
                                statsMenuChapter++;
                                if (statsMenuChapter >= GameManager.mainLevelManager.Chapters.Count)
                                    statsMenuChapter = 0;
                            }
                        }

                        // Input
                        if (InputHelper.AnyKeyPressed())
                        {
                            switch (currentMenuItem)
                            {
                                // Gallery
                                case 1:
                                    {
                                        Game1.audioManager.Play("Sound_Bank", "Menu_Select");
                                        currentMenuItem = 0;
                                        MenuState = MenuState.Gallery;
                                    }
                                    break;

                                // Back
                                case 2:
                                    {
                                        Game1.audioManager.Play("Sound_Bank", "Menu_Back");
                                        // Index 2 leaves Stats highlighted on the Extras panel
                                        // after returning.
                                        currentMenuItem = 2;
                                        MenuState = ParentMenuState;
                                    }
                                    break;
                            }
                        }


                        // Back(cancel
                        if (InputHelper.WasKeyPressed(Keys.Escape) || InputHelper.WasButtonPressed(Buttons.B))
                        {
                            Game1.audioManager.Play("Sound_Bank", "Menu_Back");
                            currentMenuItem = 2;
                            MenuState = ParentMenuState;
                        }
                    }
                    break;

                case MenuState.Gallery:
                    {
                        // The gallery has two modes. With no preview it is a grid with four
                        // columns; while a picture is previewed, left and right move to the
                        // neighbouring unlocked picture.
                        int prevMenuItem = currentMenuItem;
                        bool currentMenuItemPos = false;

                        if (currentGalleryItem == -1)
                        {
                            NavigateGrid(galleryMenuItems, 4);
                        }
                        else
                        {
                            NavigateMenu(galleryMenuItems, true);
                            // Only a step forward of exactly one counts as moving forward. A wrap
                            // from 15 to 0 has a difference of 15, so it is treated as backward
                            // and the search below runs backward.
                            if (currentMenuItem > prevMenuItem && Math.Abs(currentMenuItem - prevMenuItem) == 1)
                                currentMenuItemPos = true;


                            // This switches to the next unlocked gallery picture
                            while (!CH_AchievementManager.IsAchievementUnlocked(galleryLocks[currentMenuItem]))
                            {
                                if (currentMenuItemPos)
                                    currentMenuItem++;
                                else
                                    currentMenuItem--;

                                if (currentMenuItem >= galleryMenuItems.Count)
                                    currentMenuItem = 0;
                                else if (currentMenuItem < 0)
                                    currentMenuItem = galleryMenuItems.Count - 1;
                            }

                            // Stored 1-based so that -1 stays free as the grid-mode marker.
                            currentGalleryItem = currentMenuItem + 1;
                        }


                        // Back
                        if (InputHelper.WasKeyPressed(Keys.Escape) || InputHelper.WasButtonPressed(Buttons.B))
                        {
                            // From the grid, back returns to Stats with Gallery highlighted; from
                            // a preview, it only closes the picture.
                            if (currentGalleryItem == -1)
                            {
                                currentMenuItem = 1;
                                MenuState = MenuState.Stats;
                            }
                            else
                                currentGalleryItem = -1;
                            Game1.audioManager.Play("Sound_Bank", "Menu_Back");
                        }

                        // Select Image
                        if (InputHelper.AnyKeyPressed())
                        {
                            if (currentGalleryItem == -1)
                            {
                                Game1.audioManager.Play("Sound_Bank", "Menu_Select");

                                // A locked picture plays the select sound but does not open.
                                if (CH_AchievementManager.IsAchievementUnlocked(galleryLocks[currentMenuItem]))
                                    currentGalleryItem = currentMenuItem + 1;

                            }
                            else
                            {
                                Game1.audioManager.Play("Sound_Bank", "Menu_Back");
                                currentGalleryItem = -1;
                            }
                        }
                    }
                    break;
                
            }
        }

        public static void Draw(SpriteBatch SBHUD)
        {
            // The overlay alpha comes from timer / transitionAlphaTime * 255. For example, timer
            // 0.25 with transitionAlphaTime 0.5 gives 127. It is computed on every frame, but only
            // the screens that are passed colorAlpha and draw it show it.
            Color colorAlpha = Color.Black;
            colorAlpha.A = (byte)(timer / transitionAlphaTime * 255f);

            switch (MenuState)
            {
                case MenuState.SplashScreens:
                    {
                        SBHUD.Draw(lSplashScreens[currentSplash], Vector2.Zero, null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, .95f);
                        // Only the first splash has a tinted second layer. Its color is sampled at
                        // splashSubTimer / splashSubTime; for example, 2 s of 4 gives 0.5.
                        if( currentSplash == 0)
                            SBHUD.Draw(lSplashScreens[currentSplash + 1], Vector2.Zero, null, splashSubColor.GetColor(splashSubTimer/splashSubTime).ToXnaColor(), 0f, Vector2.Zero, 1f, SpriteEffects.None, .96f);

                        // Fade overlay
                        SBHUD.Draw(Game1.sprSinglePixel, new Vector2(0, 0), Game1.ScreenRect, colorAlpha, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1);
                    }
                    break;

                case MenuState.PreGameHold:
                    DrawHoldMenu(SBHUD, colorAlpha, true, false);
                    break;

                case MenuState.MainMenu:
                    DrawMainMenu(SBHUD, colorAlpha, true, false);
                    break;

                case MenuState.MainMenu_Extras:
                    DrawMainMenu(SBHUD, colorAlpha, true, true);
                    break;

                case MenuState.PauseMenu:
                    DrawPauseMenu(SBHUD);
                    break;

                case MenuState.Gallery:
                    DrawGalleryMenu(SBHUD);
                    break;

                case MenuState.Transition:
                    {
                        // A fade into the first level of chapter 0 or 1 shows the prelude picture.
                        // DrawPrelude with 3 draws neither the tutorial question nor the character
                        // text. Every other transition draws the level select under the overlay.
                        if ((GameManager.mainLevelManager.currentChapter == 0 || GameManager.mainLevelManager.currentChapter == 1) && GameManager.mainLevelManager.currentLevel == 0 && fadeState == FadeState.FadeOut)
                            DrawPrelude(SBHUD, colorAlpha, 3);
                        else
                            DrawLevelSelect(SBHUD, colorAlpha);
                    }
                    break;

                case MenuState.LevelSelect:
                    DrawLevelSelect(SBHUD, colorAlpha);
                    break;

                case MenuState.TransitionMainToLevel:
                    // Passing drawOptions false hides the menu buttons during the zoom, and it
                    // also makes the zoomed crystal's background draw untinted.
                    DrawMainMenu(SBHUD, colorAlpha, false, false);
                    break;

                case MenuState.Prelude:
                    DrawPrelude(SBHUD, colorAlpha, 0);
                    break;
                
                case MenuState.Prelude_Inquiry:
                    DrawPrelude(SBHUD, colorAlpha, 1);
                    break;

                case MenuState.HowToPlay:
                    DrawHowToPlayMenu(SBHUD);
                    break;

                case MenuState.Options:
                    DrawOptionsMenu(SBHUD);
                    break;

                case MenuState.Stats:
                    DrawStatsMenu(SBHUD);
                    break;

                case MenuState.Credits:
                    DrawCreditsMenu(SBHUD);
                    break;

                case MenuState.EndGameCredits:
                    DrawEndGameCredits(SBHUD);
                    break;
            }
        }

        #region Drawing
        /// <summary>
        /// inquiry 0 draws the character select and 1 draws the tutorial question. Any other value
        /// draws only the black layer and the prelude picture.
        /// </summary>
        public static void DrawPrelude(SpriteBatch SBHUD, Color alphaColor, int inquiry)
        {
            // Black BG
            SBHUD.Draw(Game1.sprSinglePixel, new Vector2(0, 0), Game1.ScreenRect, alphaColor, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1);

            // Pic
            SBHUD.Draw(Game1.sprPrelude_Screen, Game1.ScreenRect, Game1.ScreenRect, Color.White, 0f, Vector2.Zero, SpriteEffects.None, .8f);

            if (inquiry == 1)
            {
                Vector2 midScreen = new Vector2(400, 200);
                Vector2 dim = Game1.fontLarge.MeasureString("Play the Tutorial?");
                int menuDimX = Game1.sprPlayTutorial_Menu.Width;
                int menuDimY = Game1.sprPlayTutorial_Menu.Height;
                // The panel is centered on (400, 200) by subtracting half its size. The Yes and No
                // highlights use the same rectangle so they line up with it.
                SBHUD.Draw(Game1.sprPlayTutorial_Menu, new Rectangle((int)midScreen.X - (menuDimX / 2), (int)midScreen.Y - (menuDimY / 2), menuDimX, menuDimY), null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, .85f);

                if (currentMenuItem == 0)
                    SBHUD.Draw(Game1.sprPlayTutorial_Yes, new Rectangle((int)midScreen.X - (menuDimX / 2), (int)midScreen.Y - (menuDimY / 2), menuDimX, menuDimY), null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, .9f);
                else
                    SBHUD.Draw(Game1.sprPlayTutorial_No, new Rectangle((int)midScreen.X - (menuDimX / 2), (int)midScreen.Y - (menuDimY / 2), menuDimX, menuDimY), null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, .9f);
            }

            
            else if (inquiry == 0)
            {
                // Selection 1 shows the second name and puts the arrow at x 115; any other
                // selection shows the first name with the arrow at x 310.
                SBHUD.DrawString(Game1.fontLarge, "SELECT YOUR CHARACTER: " + (currentMenuItem == 1 ? "Amelia" : "Thomas"), new Vector2(120, 20), Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, .9f);
                if(currentMenuItem == 1)
                    SBHUD.Draw(Game1.sprArrowVertical, new Rectangle(115, 120, 100, 100), null, Color.White, 0f, Vector2.Zero, SpriteEffects.FlipVertically, .9f);
                else
                    SBHUD.Draw(Game1.sprArrowVertical, new Rectangle(310, 95, 100, 100), null, Color.White, 0f, Vector2.Zero, SpriteEffects.FlipVertically, .9f);
            }
        }

        public static void DrawExtrasMenu(SpriteBatch SBHUD)
        {
            // A banner across the bottom of the screen, drawn over the main menu while Extras is
            // open.
            SBHUD.Draw(Game1.sprExtrasBanner, new Rectangle(0, 360, Game1.ScreenRect.Width, 240), null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, .9f);

            // One highlight sprite per extrasItems entry, each at a fixed position on the banner.
            switch( currentMenuItem)
            {
                // How to play
                case 0:
                SBHUD.Draw(Game1.sprExtras_HowToPlay_Highlight, new Vector2(141, 410), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
                break;

                // Options
                case 1:
                SBHUD.Draw(Game1.sprExtras_Options_Highlight, new Vector2(303, 422), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
                break;

                // Stats
                case 2:
                SBHUD.Draw(Game1.sprExtras_Stats_Highlight, new Vector2(417, 390), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
                break;

                // Credits
                case 3:
                SBHUD.Draw(Game1.sprExtras_Credits_Highlight, new Vector2(488, 435), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
                break;
            }
        }

        /// <summary>
        /// Selects a random menu background image
        /// </summary>
        public static Texture2D GetRandomImage()
        {
            Texture2D returnTexture = null;
            // The switch maps 1, 2 and 3 to the three background textures; any other value leaves
            // the result null.
            float f_Rand = Utility.Rand.Next(1, 4);
            switch ((int)f_Rand)
            {
                case 1: returnTexture = sprStats; break;
                case 2: returnTexture = sprOptions; break;
                case 3: returnTexture = sprIndieBG; break;
            }

            return returnTexture;
        }

        public static void DrawStatsMenu(SpriteBatch SB)
        {
            // White BG
            SB.Draw(sprStats, Vector2.Zero, null, Color.DarkSlateBlue, 0, Vector2.Zero, 1f, SpriteEffects.None, .1f);
            
            // The chapter name is centered on (400, 40) by using half its measured size as the
            // origin.
            Vector2 chapterNameDim = Game1.fontLarge.MeasureString(GameManager.mainLevelManager.Chapters[statsMenuChapter].chapterName);
            SB.DrawString(Game1.fontLarge, GameManager.mainLevelManager.Chapters[statsMenuChapter].chapterName, new Vector2(400, 40), Color.White, 0f, new Vector2(chapterNameDim.X / 2, chapterNameDim.Y / 2), 1f, SpriteEffects.None, .5f);
            // The chapter arrows are shown only while the chapter row is selected.
            if( currentMenuItem ==0)
            {
                SB.Draw(Game1.sprArrowHorizontal, new Rectangle(185, 0, 75, 75), null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, .5f);
                SB.Draw(Game1.sprArrowHorizontal, new Rectangle(545, 0, 75, 75), null, Color.White, 0f, Vector2.Zero, SpriteEffects.FlipHorizontally, .5f);
            }

            // One row per level, 40 pixels apart. For example, level index 2 puts its text at y
            // 160 and its icons at y 152.
            for ( int i = 0; i < GameManager.mainLevelManager.Chapters[statsMenuChapter].levels.Count; i++)
            {
                Level l = GameManager.mainLevelManager.Chapters[statsMenuChapter].levels[i];

                SB.DrawString(Game1.fontSmall, "Level " + (i + 1), new Vector2(150, 80 + (40 * i)), Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, .5f);
                for( int t = 0; t < 3; t++)
                {
                    // Three star slots; slot t is lit when t is less than the star count. For
                    // example, 2 stars light slots 0 and 1.
                    if (t < l.metaData.GetStars(true))
                        SB.Draw(Game1.sprStar_Lit, new Rectangle(265 + (35 * t), 72 + (40 * i), 32, 32), null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, .5f);
                    else
                        SB.Draw(Game1.sprStar_Dark, new Rectangle(265 + (35 * t), 72 + (40 * i), 32, 32), null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, .5f);
                }

                SB.Draw(Game1.sprDeathIcon, new Rectangle(405, 72 + (40 * i), 32, 32), null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, .5f);
                // The death count is drawn red when it is above zero and gold when it is zero.
                SB.DrawString(Game1.fontSmall, l.metaData.GetDeaths(true).ToString(), new Vector2(450, 80 + (40 * i)), l.metaData.GetDeaths(true) > 0 ? Color.Red : Color.Gold, 0f, Vector2.Zero, 1f, SpriteEffects.None, .5f);

                
                l.metaData.DrawTime(500, 80 + (40 * i), statsMenuChapter, i, SB, true, Game1.ourPurple, false);

                // A platinum level shows the medal; any other level shows the empty medal frame in
                // the same spot.
                if (GameManager.metaManager.IsPlatinum(statsMenuChapter, i, true))
                    SB.Draw(Game1.sprPlatinumMedal, new Rectangle(620, 72 + (40 * i), 32, 32), null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, .5f);
                else
                    SB.Draw(Game1.sprPlatinum_Setting, new Rectangle(620, 72 + (40 * i), 32, 32), null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, .5f);
            }

            // Gallery and Back are purple when their row (1 or 2) is selected.
            SB.DrawString(Game1.fontSmall, "Gallery", new Vector2(363, 500), currentMenuItem == 1 ? Game1.ourPurple : Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, .5f);
            SB.DrawString(Game1.fontSmall, "Back", new Vector2(378, 540), currentMenuItem == 2 ? Game1.ourPurple : Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, .5f);
        }
        
        public static void DrawOptionsMenu(SpriteBatch SB)
        {
            #region Background
            // White BG
            SB.Draw(sprOptions, Vector2.Zero, null, Color.DarkSlateBlue, 0, Vector2.Zero, 1f, SpriteEffects.None, .1f);
            #endregion

            #region Sound Volume
            // Sound Icon
            SB.Draw(Game1.sprSoundVolumeIcon, new Vector2(315, 186), null, currentMenuItem == 0 ? Color.White : Color.DarkSlateGray, 0, Vector2.Zero, 1f, SpriteEffects.None, .5f);
            // Bar
            SB.Draw(Game1.sprSlider_Bar, new Vector2(355, 186), null, Color.White, 0, Vector2.Zero, 1f, SpriteEffects.None, .5f);
            // Icon
            SB.Draw(Game1.sprSlider_Icon, new Rectangle(361 + (int)((float)(Game1.audioManager.GetSoundVolume()) * 108), 186, 32, 32), null, Color.White, 0, Vector2.Zero, SpriteEffects.None, .6f);
            #endregion

            #region Music Volume
            // Music Icon
            SB.Draw(Game1.sprMusicVolumeIcon, new Vector2(315, 236), null, currentMenuItem == 1 ? Color.White : Color.DarkSlateGray, 0, Vector2.Zero, 1f, SpriteEffects.None, .5f);
            // Bar
            SB.Draw(Game1.sprSlider_Bar, new Vector2(355, 236), null, Color.White, 0, Vector2.Zero, 1f, SpriteEffects.None, .5f);
            // Icon
            SB.Draw(Game1.sprSlider_Icon, new Rectangle(361 + (int)((float)(Game1.audioManager.GetMusicVolume()) * 108), 236, 32, 32), null, Color.White, 0, Vector2.Zero, SpriteEffects.None, .6f);
            #endregion

            #region Gender
            SB.DrawString(Game1.fontSmall, "Character", new Vector2(336, 291), currentMenuItem == 2 ? Game1.ourPurple : Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, .5f);
            // The player sprite sheet is sampled at row 0 for "Boy" and at y 288 for any other
            // gender.
            SB.Draw(Game1.sprPlayer, new Rectangle(455, 286, 32, 32), new Rectangle(0, GameManager.Player1.GetGender() == "Boy" ? 0 : 288, 32, 32), Color.White, 0f, Vector2.Zero, SpriteEffects.None, .5f);
            #endregion

            SB.DrawString(Game1.fontSmall, "Accept", new Vector2(385, 336), currentMenuItem == 3 ? Game1.ourPurple : Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, .5f);
        }

        /// <summary>
        /// Draws the credits screen
        /// </summary>
        /// <param name="SB"></param>
        public static void DrawCreditsMenu( SpriteBatch SB)
        {
            SB.Draw(sprCredits, Vector2.Zero, null, Color.White, 0, Vector2.Zero, 1f, SpriteEffects.None, .1f);
            // The second layer's tint follows the back-and-forth timer advanced in the Credits
            // branch of Update.
            SB.Draw(sprCredits_2, Vector2.Zero, null, creditsSubColor.GetColor(creditsSubTimer / creditsSubTime).ToXnaColor(), 0, Vector2.Zero, 1f, SpriteEffects.None, .2f);
        }

        public static void DrawEndGameCredits(SpriteBatch SB)
        {
            // Display the rest of the images
            CreditsImage currCredit;
            // Each image is tinted by its own progress, alphaTime / totalTime.
            currCredit = lEndGameCredits[currentCreditsImage];
            SB.Draw(currCredit.image, Vector2.Zero, null, currCredit.drawColor.GetColor(currCredit.alphaTime / currCredit.totalTime).ToXnaColor(), 0f, Vector2.Zero, 1, SpriteEffects.None, .1f);
            // The next image is drawn under the same condition that Update uses to start it, so
            // the overlap shows exactly while both timers run.
            if (currentCreditsImage + 1 < lEndGameCredits.Count && lEndGameCredits[currentCreditsImage].alphaTime >= lEndGameCredits[currentCreditsImage].totalTime * lEndGameCredits[currentCreditsImage].time2)
            {
                currCredit = lEndGameCredits[currentCreditsImage + 1];
                SB.Draw(currCredit.image, Vector2.Zero, null, currCredit.drawColor.GetColor(currCredit.alphaTime / currCredit.totalTime).ToXnaColor(), 0f, Vector2.Zero, 1, SpriteEffects.None, .2f);
            }
        }

        /// <summary>
        /// Page 1 shows the controls and goals as text; page 2 shows a picture plus the looping
        /// help animations.
        /// </summary>
        public static void DrawHowToPlayMenu(SpriteBatch SB)
        {
            // White BG
            SB.Draw(sprIndieBG, Vector2.Zero, null, Color.DarkSlateBlue, 0, Vector2.Zero, 1f, SpriteEffects.None, .8f);
            
            // Banner
            SB.Draw(Game1.sprHowToPlayBanner, new Rectangle(400 - (Game1.sprHowToPlayBanner.Width / 2), 5, Game1.sprHowToPlayBanner.Width, Game1.sprHowToPlayBanner.Height), null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, 1);

            // Second screen: the objects and their animations
            if (currentHelpScreen == 2)
            {
                SB.Draw(sprHowToPlay_2, Vector2.Zero, null, Color.White, 0, Vector2.Zero, 1f, SpriteEffects.None, .9f);
                // Animation i is drawn into HelpDestRects[i]. The return skips all of the page-1
                // text.
                for (int i = 0; i < HelpAnims.Count; i++)
                    HelpAnims[i].Draw(SB, HelpDestRects[i], Color.White, 0f, Vector2.Zero, SpriteEffects.None, 1);
                return;
            }

            // Commands
            SB.DrawString(Game1.fontWordBubble, "Movement:      Left Analog Stick", new Vector2(165, 240), Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1);
            SB.DrawString(Game1.fontWordBubble, "   Shoot:      A/X", new Vector2(165, 265), Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1);
            SB.DrawString(Game1.fontWordBubble, "    Undo:      Y", new Vector2(165, 290), Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1);
            SB.DrawString(Game1.fontWordBubble, "    Menu:      Start", new Vector2(165, 315), Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1);

            // Objective
            float midScreen = 400f - Game1.fontWordBubble_Small.MeasureString("Objective:").X / 2f;
            SB.DrawString(Game1.fontWordBubble_Small, "Objective:", new Vector2(midScreen, 390), Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1);

            midScreen = 400f - (Game1.fontWordBubble_Small.MeasureString("Collect all crystals to find the exit!").X / 2f);
            SB.DrawString(Game1.fontWordBubble_Small, "Collect all crystals to find the exit!", new Vector2(midScreen, 423), Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1);
            
            midScreen = 400f - (Game1.fontWordBubble_Small.MeasureString("Get 3 stars by not dying!").X / 2f);
            SB.DrawString(Game1.fontWordBubble_Small, "Get 3 stars by not dying!", new Vector2(midScreen, 451), Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1);
            
            // Medal *Gallery in sentence*
            SB.DrawString(Game1.fontWordBubble_Small, "Beat the target time for a ", new Vector2(187, 479), Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1);
            
            // Right medal
            SB.Draw(Game1.sprPlatinumMedal, new Vector2(562, 474), null, Color.White, 0, Vector2.Zero, new Vector2(1, 1), SpriteEffects.None, 1);

            // Left medal
            SB.Draw(Game1.sprPlatinumMedal, new Vector2(185, 502), null, Color.White, 0, Vector2.Zero, new Vector2(1, 1), SpriteEffects.None, 1);

            // End of sentence
            SB.DrawString(Game1.fontWordBubble_Small, "'s unlock Gallery Pictures!", new Vector2(218, 507), Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1);

        }

        public static void DrawGalleryMenu(SpriteBatch SB)
        {
            // Grid layout: a cell pitch of 157 pixels across (132 + 25) and 125 down (100 + 25),
            // starting at (90, 75).
            int galleryWidth = 132;             // width of the gallery Image
            int widthBuffer = 25;         // Width buffer between each gallery image
            int galleryHeight = 100;                // height of the game=lery image
            int heightBuffer = 25;        // height between the gallery images

            int xPos = 90;                 // Starting X position of the first gallery image
            int yPos = 75;                 // Starting Y position of the first gallery image

            int currentXPos = 0;
            int currentYPos = 0;

            int widthIncNum = 4;          // Number of width images before wrapping to the bottom


            int xVar;           // X location calculator
            int yVar;           // Y location calculator

            for (int i = 0; i < galleryMenuItems.Count; i++)
            {
                // Column is i % 4 and row is i / 4. For example, i = 5 is column 1, row 1, drawn
                // at x 247, y 200.
                xVar = i % widthIncNum;
                yVar = i / widthIncNum;
                currentXPos = xVar * galleryWidth + xVar * widthBuffer + xPos;
                currentYPos = yVar * galleryHeight + yVar * heightBuffer + yPos;

                // Border Around pictures
                SB.Draw(Game1.sprSinglePixel, new Rectangle(currentXPos - 5, currentYPos - 5, galleryWidth + 10, galleryHeight + 10), null,
                    currentMenuItem == i ? Color.BlueViolet : Color.Blue, 0f, Vector2.Zero, SpriteEffects.None, .6f);

                // Picture
                if (CH_AchievementManager.IsAchievementUnlocked(galleryLocks[i]))
                {
                    SB.Draw(galleryPictures[i], new Rectangle(currentXPos, currentYPos, galleryWidth, galleryHeight), null,
                        currentMenuItem == i ? Color.White : Color.DarkSlateGray, 0, Vector2.Zero, SpriteEffects.None, .7f);
                }
                else
                {
                    SB.Draw(sprGalleryLocked, new Rectangle(currentXPos, currentYPos, galleryWidth, galleryHeight), null,
                        currentMenuItem == i ? Color.White : Color.DarkSlateGray, 0, Vector2.Zero, SpriteEffects.None, .7f);

                    // Add chapter names for these
                    switch (i)
                    {
                        // Locked pictures 4 to 7 are labelled "Chapter 1" to "Chapter 4", matching
                        // their "Complete Chapter" locks.
                        case 4: case 5: case 6: case 7:
                            {
                                SB.DrawString(Game1.fontSmall, "Chapter " + (i - 4 + 1),
                                    new Vector2(currentXPos + 15, currentYPos + 40), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, .8f);
                            }
                            break;

                        case 8: case 9: case 10: case 11: case 12: case 13: case 14: case 15:
                            {
                                // Pictures 8 to 15 are labelled 5 + (i - 7) * 5 next to a medal.
                                // For example, i = 8 gives 10 and i = 15 gives 45, matching the
                                // platinum counts in galleryLocks.
                                SB.DrawString(Game1.fontSmall, (5 + ((i - 7) * 5)).ToString(),
                                    new Vector2(currentXPos + 10, currentYPos + 40), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, .8f);
                                SB.Draw(Game1.sprPlatinumMedal, new Vector2(currentXPos + 95, currentYPos + 35), null, Color.White, 0f, Vector2.Zero,
                                    new Vector2(1, 1), SpriteEffects.None, .8f);
                            }
                            break;
                    }
                }
            }


            // Preview Image
            if (currentGalleryItem != -1)
            {
                // The preview is centered at its own size: the spare width and height are split
                // evenly on each side.
                Texture2D gallery = galleryPictures[currentGalleryItem - 1];
                int gWidth = (Game1.ScreenRect.Width - gallery.Width) / 2;
                int gHeight = (Game1.ScreenRect.Height - gallery.Height) / 2;
                SB.Draw(gallery, new Rectangle(gWidth, gHeight, gallery.Width, gallery.Height), null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, 1f);
            }
        }

        public static void DrawHoldMenu(SpriteBatch SBHUD, Color alphaColor, bool drawOptions, bool drawExtras)
        {
            // Background
            SBHUD.Draw(Game1.sprMainMenuBackground, new Vector2(0, 0), Game1.ScreenRect, Color.White, 0f, Vector2.Zero, 1, SpriteEffects.None, .1f);
            // Title
            SBHUD.Draw(Game1.sprMainMenuTitle, new Vector2(0, 0), Game1.ScreenRect, Color.White, 0f, Vector2.Zero, 1, SpriteEffects.None, .5f);
            // The prompt is drawn with whatever text PreGameHold_String holds at the moment.
            SBHUD.DrawString(Game1.fontLarge, PreGameHold_String, new Vector2(303, 422), Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1);

            // Setting the flag after drawing means GameHelper.InitGame starts on the next Update,
            // once "Loading..." is already on screen.
            if (PreGameHold_String == "Loading...")
                PreGame_Loading = true;
        }

        /// <summary>
        /// This ends the caller's batch and begins several new ones in turn, and it leaves a final
        /// batch begun. The caller must therefore have begun SBHUD before Draw and must End it
        /// afterwards.
        /// </summary>
        public static void DrawMainMenu(SpriteBatch SBHUD, Color alphaColor, bool drawOptions, bool drawExtras)
        {
            SBHUD.Draw(Game1.sprMainMenuBackground, new Vector2(0, 0), Game1.ScreenRect, Color.White, 0f, Vector2.Zero, 1, SpriteEffects.None, .1f);
            
            // Draw crystals
            SBHUD.End();
            // Four crystals are drawn, matching the four CrystalRect entries. Each crystal is
            // drawn into the stencil, its chapter background is drawn clipped to that stencil, and
            // the stencil is then cleared.
            for (int i = 0; i < 4; i++)
            {
                // The effect alpha follows the crystal's own fade; for example, A = 128 gives
                // about 0.5.
                Game1.alphaeffect.Alpha = CrystalRect[i].color.A / 255f;

                SBHUD.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend,
                    null, Game1.stencilDrawStencils, null, Game1.alphaeffect);
                CrystalRect[i].Draw(SBHUD, 1f);
                SBHUD.End();

                // Draw the corresponding background in a stencil local to the crystal
                // Only draw the crystals up to the farthest unlocked chapter
                if (i + 1 <= GameManager.mainLevelManager.farthestChapter)
                {
                    SBHUD.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend,
                        null, Game1.stencilDrawInside, null);
                    // The condition reduces to drawOptions being false and i being the zoomed
                    // crystal. Only that crystal's background is drawn white during the zoom;
                    // every other background takes its crystal's fading color.
                    GameManager.mainLevelManager.DrawBackgrounds(SBHUD,
                        (drawOptions == false && (drawOptions || i == (GameManager.mainLevelManager.currentChapter - 1 < 0 ? 0 : GameManager.mainLevelManager.currentChapter - 1))) ? Color.White : CrystalRect[i].color,
                        (i + 1));
                    SBHUD.End();

                    // Draw crystal over it
                    SBHUD.Begin();
                    // The crystal is drawn again with default settings so it sits on top of the
                    // clipped background.
                    CrystalRect[i].Draw(SBHUD, 1f);
                    SBHUD.End();
                }

                // Clear stencils
                SBHUD.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, null, Game1.stencilClear, null);
                SBHUD.Draw(Game1.sprSinglePixel, Game1.ScreenRect, Color.Transparent);
                SBHUD.End();
            }
            // This batch stays open for the button sprites, the title and the caller's remaining
            // drawing.
            SBHUD.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
            // Options
            if (drawOptions)
            {
                Color unSelectedColor = new Color(60,60,60,60);
                Vector2 subStrPos = new Vector2(70, 35);
                // Start and Exit are white only when they are selected on the main menu itself.
                // The middle button is also white while the Extras panel is open. Both scale
                // branches are 1.
                SBHUD.Draw(Game1.sprMainStart, new Vector2(195,542), null, currentMenuItem == 0 && MenuState == MenuState.MainMenu ? Color.White : unSelectedColor, 0, subStrPos, currentMenuItem == 0 && MenuState == MenuState.MainMenu ? 1f : 1f, SpriteEffects.None, .8f);
                SBHUD.Draw(Game1.sprMainCredits, new Vector2(406,542), null, currentMenuItem == 1 || MenuState == MenuState.MainMenu_Extras ? Color.White : unSelectedColor, 0, subStrPos, currentMenuItem == 1 || MenuState == MenuState.MainMenu_Extras ? 1f : 1f, SpriteEffects.None, .8f);
                SBHUD.Draw(Game1.sprMainExit, new Vector2(608,542), null, currentMenuItem == 2 && MenuState == MenuState.MainMenu ? Color.White : unSelectedColor, 0, subStrPos, currentMenuItem == 2 && MenuState == MenuState.MainMenu ? 1f : 1f, SpriteEffects.None, .8f);
            }

            // Draw screen overlay
            SBHUD.Draw(Game1.sprMainMenuTitle, new Vector2(0, 0), Game1.ScreenRect, Color.White, 0f, Vector2.Zero, 1, SpriteEffects.None, .5f);

            if (drawExtras)
            {
                DrawExtrasMenu(SBHUD);
            }
        }
        #endregion

        private static void DrawLevelSelect(SpriteBatch SBHUD, Color alphaColor)
        {
            SBHUD.Draw(Game1.sprSinglePixel, new Vector2(0, 0), Game1.ScreenRect, alphaColor, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1);
            GameManager.mainLevelManager.Draw(SBHUD);
        }

        /// <summary>
        /// Trim the current selection back to the start
        /// </summary>
        public static void DefaultSelection()
        {
            currentMenuItem = 0;
        }

        /// <summary>
        /// Content paths are built from "..\\" plus Game1.g_ContentDir. Game1.sprMenuCrystal and
        /// the help sprites must already be loaded, because the crystal and help animations are
        /// built from them here.
        /// </summary>
        public static void CreateMenuItems(ContentManager Content)
        {
            // Loaded as a base image and overlay pair, the layout the splash code expects.
            lSplashScreens.Add( Content.Load<Texture2D>("..\\" + Game1.g_ContentDir + "Textures\\Menus\\GARRAVEX_Splash"));
            lSplashScreens.Add( Content.Load<Texture2D>("..\\" + Game1.g_ContentDir + "Textures\\Menus\\GARRAVEX_Splash_2"));
            sprHowToPlay_2 = Content.Load<Texture2D>("..\\" + Game1.g_ContentDir + "Textures\\Menus\\HelpScreenObjects");
            sprOptions = Content.Load<Texture2D>("..\\" + Game1.g_ContentDir + "Textures\\Menus\\Options");
            sprCredits = Content.Load<Texture2D>("..\\" + Game1.g_ContentDir + "Textures\\Menus\\Credits");
            sprCredits_2 = Content.Load<Texture2D>("..\\" + Game1.g_ContentDir + "Textures\\Menus\\Credits_2");
            sprStats = Content.Load<Texture2D>("..\\" + Game1.g_ContentDir + "Textures\\Menus\\Stats");
            sprIndieBG = Content.Load<Texture2D>("..\\" + Game1.g_ContentDir + "Textures\\Menus\\HowToPlay");
            sprGalleryLocked = Content.Load<Texture2D>("..\\" + Game1.g_ContentDir + "Textures\\Menus\\Gallery\\Locked");


            // These need to be in the correct order of creditsToExe to align with the credits playback
            lEndGameCredits.Add(new CreditsImage(Content.Load<Texture2D>("..\\" + Game1.g_ContentDir + "Textures\\Menus\\EGCredits_1"), 5, 1f, 1f));
            lEndGameCredits.Add(new CreditsImage(Content.Load<Texture2D>("..\\" + Game1.g_ContentDir + "Textures\\Menus\\EGCredits_2"), 5, 1f, 1f));
            lEndGameCredits.Add(new CreditsImage(Content.Load<Texture2D>("..\\" + Game1.g_ContentDir + "Textures\\Menus\\EGCredits_3"), 5, 1f, 1f));
            lEndGameCredits.Add(new CreditsImage(Content.Load<Texture2D>("..\\" + Game1.g_ContentDir + "Textures\\Menus\\EGCredits_4"), 5, 1f, 1f));
            lEndGameCredits.Add(new CreditsImage(Content.Load<Texture2D>("..\\" + Game1.g_ContentDir + "Textures\\Menus\\EGCredits_5"), 10, 1f, 1f));
            lEndGameCredits.Add(new CreditsImage(Content.Load<Texture2D>("..\\" + Game1.g_ContentDir + "Textures\\Menus\\EGCredits_6"), 4, 1f, 1f));
            
            #region Gallery
            // Counts from 1 so the texture names run from Gallery_1 to Gallery_16 while list index
            // i - 1 lines up with galleryLocks and galleryMenuItems.
            for (int i = 1; i <= galleryPictureNum; i++)
            {
                galleryPictures.Add(Content.Load<Texture2D>("..\\" + Game1.g_ContentDir + "Textures\\Menus\\Gallery\\Gallery_" + i));
                switch (i)
                {
                    case 1: case 2: case 3: case 4:
                        // The first four pictures use the lock name "NONE"; later ones name a
                        // chapter or platinum achievement.
                        galleryLocks.Add("NONE");
                        break;
                    case 5:
                        galleryLocks.Add("Complete Chapter 1");
                        break;
                    case 6:
                        galleryLocks.Add("Complete Chapter 2");
                        break;
                    case 7:
                        galleryLocks.Add("Complete Chapter 3");
                        break;
                    case 8:
                        galleryLocks.Add("Complete Chapter 4");
                        break;
                    case 9:
                        galleryLocks.Add("10 Platinums");
                        break;
                    case 10:
                        galleryLocks.Add("15 Platinums");
                        break;
                    case 11:
                        galleryLocks.Add("20 Platinums");
                        break;
                    case 12:
                        galleryLocks.Add("25 Platinums");
                        break;
                    case 13:
                        galleryLocks.Add("30 Platinums");
                        break;
                    case 14:
                        galleryLocks.Add("35 Platinums");
                        break;
                    case 15:
                        galleryLocks.Add("40 Platinums");
                        break;
                    case 16:
                        galleryLocks.Add("45 Platinums");
                        break;
                }
            }
            #endregion

            #region Menu Items
            // Main
            menuItems.Add(new MenuItem("Start", new Vector2(320, 250)));
            // The order Start, Extras, Exit must match the case numbers in the MainMenu branch of
            // Update.
            menuItems.Add(new MenuItem("Extras", new Vector2(320, 320)));
            menuItems.Add(new MenuItem("Exit Game", new Vector2(320, 390)));

            // Extras
            extrasItems.Add(new MenuItem("How To Play", Vector2.Zero));
            // The order must match both the Extras switch in Update and the highlight positions in
            // DrawExtrasMenu.
            extrasItems.Add(new MenuItem("Options", Vector2.Zero));
            extrasItems.Add(new MenuItem("Stats", Vector2.Zero));
            extrasItems.Add(new MenuItem("Credits", Vector2.Zero));


            characterSelectItems.Add(new MenuItem("Boy", Vector2.Zero));
            characterSelectItems.Add(new MenuItem("Girl", Vector2.Zero));

            // Options
            optionsMenuItems.Add(new MenuItem("Sound", Vector2.Zero));
            // Four rows, matching the cases 0 to 3 of the Options branch in Update and the rows
            // drawn by DrawOptionsMenu.
            optionsMenuItems.Add(new MenuItem("Music", Vector2.Zero));
            optionsMenuItems.Add(new MenuItem("Gender", Vector2.Zero));
            optionsMenuItems.Add(new MenuItem("Accept", Vector2.Zero));

            // Stats
            statsMenuItems.Add(new MenuItem("Chapters", Vector2.Zero));
            statsMenuItems.Add(new MenuItem("Gallery", Vector2.Zero));
            statsMenuItems.Add(new MenuItem("Back", Vector2.Zero));

            // Sixteen entries, one per gallery picture, so the wrapping in NavigateGrid and
            // NavigateMenu spans the whole grid.
            galleryMenuItems.Add(new MenuItem("Gallery_1", Vector2.Zero));
            galleryMenuItems.Add(new MenuItem("Gallery_2", Vector2.Zero));
            galleryMenuItems.Add(new MenuItem("Gallery_3", Vector2.Zero));
            galleryMenuItems.Add(new MenuItem("Gallery_4", Vector2.Zero));
            galleryMenuItems.Add(new MenuItem("Gallery_5", Vector2.Zero));
            galleryMenuItems.Add(new MenuItem("Gallery_6", Vector2.Zero));
            galleryMenuItems.Add(new MenuItem("Gallery_7", Vector2.Zero));
            galleryMenuItems.Add(new MenuItem("Gallery_8", Vector2.Zero));
            galleryMenuItems.Add(new MenuItem("Gallery_9", Vector2.Zero));
            galleryMenuItems.Add(new MenuItem("Gallery_10", Vector2.Zero));
            galleryMenuItems.Add(new MenuItem("Gallery_11", Vector2.Zero));
            galleryMenuItems.Add(new MenuItem("Gallery_12", Vector2.Zero));
            galleryMenuItems.Add(new MenuItem("Gallery_13", Vector2.Zero));
            galleryMenuItems.Add(new MenuItem("Gallery_14", Vector2.Zero));
            galleryMenuItems.Add(new MenuItem("Gallery_15", Vector2.Zero));
            galleryMenuItems.Add(new MenuItem("Gallery_16", Vector2.Zero));




            // Pause
            pauseMenuItems.Add(new MenuItem("Resume", new Vector2(320, 250)));
            // The order Resume, Restart, Help, Quit To Menu matches the pause switch and the arrow
            // rows in DrawPauseMenu.
            pauseMenuItems.Add(new MenuItem("Restart", new Vector2(320, 320)));
            pauseMenuItems.Add(new MenuItem("Help", new Vector2(320, 320)));
            pauseMenuItems.Add(new MenuItem("Quit To Menu", new Vector2(320, 390)));
            #endregion


            /*** Initialize parameters ***/
            // Initial
            alphaTime = 1;
            // With timer also set to 1 below, the first frame's overlay alpha is 1 / 1 * 255, so
            // the first splash fades in from full black.
            transitionAlphaTime = 1f;
            splashDisplayTime = 4f;
            splashSubTime = 4f;
            splashSubTimer = 0f;
            splashDisplayTimer = 0;

            // Reset the timer
            timer = 1;
            // Starts on the first pair of splash images.
            currentSplash = 0;

            splashSubColor = new EffectColorArray();
            // The same three-key color ramp is used for the splash overlay and for the credits
            // overlay.
            splashSubColor.AddColor(0f, 1, 1, 1 , 0f);
            splashSubColor.AddColor(0.3f, 1, 1, 1, 0f);
            splashSubColor.AddColor(.6f, 1, 1, 1, 1f);

            creditsSubColor = new EffectColorArray();
            creditsSubColor.AddColor(0f, 1, 1, 1, 0f);
            creditsSubColor.AddColor(0.3f, 1, 1, 1, 0f);
            creditsSubColor.AddColor(.6f, 1, 1, 1, 1f);
            creditsSubTime = 5;
            creditsSubTimer = 0;
            creditsSub_Forward = true;

            CrystalRect = new List<CH_Rect>();
            baseCrystalRect = new List<CH_Rect>();

            // The crystals are spaced 190 pixels apart. baseCrystalRect below repeats the same
            // values and has to be kept in step with these.
            CrystalRect.Add(new CH_Rect(-40f, 0f, 300, 500));
            CrystalRect.Add(new CH_Rect(150f, 10f, 300, 500));
            CrystalRect.Add(new CH_Rect(340f, 0f, 300, 500));
            CrystalRect.Add(new CH_Rect(530f, 10f, 300, 500));

            for (int i = 0; i < CrystalRect.Count; i++)
            {
                CrystalRect[i].animation = new AnimSet(Game1.sprMenuCrystal);
                // Every crystal gets its own AnimSet, so their animations advance separately.
                CrystalRect[i].animation.AddAnimation("Idle", 8, 3, 0, 0, 0, 300, 500, true);
            }

            baseCrystalRect.Add(new CH_Rect(-40f, 0f, 300, 500));
            baseCrystalRect.Add(new CH_Rect(150f, 10f, 300, 500));
            baseCrystalRect.Add(new CH_Rect(340f, 0f, 300, 500));
            baseCrystalRect.Add(new CH_Rect(530f, 10f, 300, 500));


            // Shifts every help animation down by 20 pixels.
            int helpScrOffSet = 20;
            // Arrows
            AnimSet s = new AnimSet(Game1.sprHelpArrows);
            s.AddAnimation("Arrows", 1, 1, 3, 0, 0, 134, 85, true, false);
            s.SetAnimation("Arrows");
            // Each animation is added together with its destination rectangle so the two lists
            // keep matching indexes.
            HelpAnims.Add(s);
            HelpDestRects.Add( new Rectangle(155, 150 + helpScrOffSet, 134, 85));

            // Movement
            s = new AnimSet(Game1.sprHelpMove);
            s.AddAnimation("Move", 4, 4, 3, 0, 0, 32, 32, true,false);
            s.SetAnimation("Move");
            HelpAnims.Add(s);
            HelpDestRects.Add( new Rectangle(540, 175 + helpScrOffSet, 32, 32));

            // Tapping
            s = new AnimSet(Game1.sprHelpTapSpace);
            s.AddAnimation("Tapping", 2, 1, 1, 0, 0, 291, 64, true,false);
            s.SetAnimation("Tapping");
            HelpAnims.Add(s);
            HelpDestRects.Add( new Rectangle(75, 300 + helpScrOffSet, 291, 64));

            // Shooting
            s = new AnimSet(Game1.sprHelpShootingDefender);
            s.AddAnimation("Shooting", 10, 1, 19, 0, 0, 250, 50, true, false);
            s.SetAnimation("Shooting");
            HelpAnims.Add(s);
            HelpDestRects.Add( new Rectangle(425, 320 + helpScrOffSet, 250, 50));

            // Holding
            s = new AnimSet(Game1.sprHelpHoldSpace);
            s.AddAnimation("Holding", 1, 1, 0, 0, 0, 291, 64, true, false);
            s.SetAnimation("Holding");
            HelpAnims.Add(s);
            HelpDestRects.Add( new Rectangle(75, 470 + helpScrOffSet, 291, 64));

            // Undoing
            s = new AnimSet(Game1.sprHelpUndo);
            s.AddAnimation("Undoing", 10, 1, 21, 0, 0, 288, 64, true, false);
            s.SetAnimation("Undoing");
            HelpAnims.Add(s);
            HelpDestRects.Add( new Rectangle(425, 470 + helpScrOffSet, 288, 64));
        }

        #region Menu Navigation
        /// <summary>
        /// Moves the shared selection by one and wraps at either end; only menu.Count is read.
        /// allowLeftRight true makes left and right move it, and false makes up and down move it.
        /// For example, with three entries, pressing up at 0 goes to 2.
        /// </summary>
        public static void NavigateMenu(List<MenuItem> menu, bool allowLeftRight)
        {
            if ((allowLeftRight == false && InputHelper.WasButtonPressed(Buttons.DPadUp)) ||
                (allowLeftRight == true && InputHelper.WasButtonPressed(Buttons.DPadLeft)) ||
                (allowLeftRight == false && InputHelper.IsDirectionPressed(Direction.Up, .6f, true)) ||
                (allowLeftRight == true && InputHelper.IsDirectionPressed(Direction.Left, .6f, true)) ||
                (allowLeftRight == false && (InputHelper.WasKeyPressed(Keys.Up) || InputHelper.WasKeyPressed(Keys.W))) ||
                (allowLeftRight == true && (InputHelper.WasKeyPressed(Keys.Left) || InputHelper.WasKeyPressed(Keys.A))))
            {
                Game1.audioManager.Play("Sound_Bank", "Menu_Cycle");
                // If both directions are pressed in the same frame, the decrement here and the
                // increment below cancel each other out.
                currentMenuItem--;

                if (currentMenuItem < 0)
                    currentMenuItem = menu.Count - 1;
            }

            if ((allowLeftRight == false && InputHelper.WasButtonPressed(Buttons.DPadDown)) ||
                (allowLeftRight == true && InputHelper.WasButtonPressed(Buttons.DPadRight)) ||
                (allowLeftRight == false && InputHelper.IsDirectionPressed(Direction.Down, .6f, true)) ||
                (allowLeftRight == true && InputHelper.IsDirectionPressed(Direction.Right, .6f, true)) ||
                (allowLeftRight == false && (InputHelper.WasKeyPressed(Keys.Down) || InputHelper.WasKeyPressed(Keys.S))) ||
                (allowLeftRight == true && (InputHelper.WasKeyPressed(Keys.Right) || InputHelper.WasKeyPressed(Keys.D))))
            {
                Game1.audioManager.Play("Sound_Bank", "Menu_Cycle");
                currentMenuItem++;

                if (currentMenuItem >= menu.Count)
                    currentMenuItem = 0;
            }
        }

        /// <summary>
        /// Menu navigation for a grid
        /// </summary>
        /// <param name="menu"></param>
        /// <param name="gridSize"></param>
        public static void NavigateGrid(List<MenuItem> menu, int gridSize)
        {
            // Grid movement on the shared selection with gridSize columns. The sound plays at most
            // once per call.
            bool soundPlay = false;


            // Left 
            if (InputHelper.WasButtonPressed(Buttons.DPadLeft) ||
                InputHelper.WasKeyPressed(Keys.Left) ||
                InputHelper.WasKeyPressed(Keys.A) ||
                InputHelper.IsDirectionPressed(Direction.Left, .6f, true))
            {
                // On edge of screen
                if (currentMenuItem % gridSize == 0)
                {
                    for (int i = 0; i < gridSize - 1; i++)
                    {
                        soundPlay = true;
                        // Move to opposite edge
                        currentMenuItem++;

                        if (currentMenuItem >= menu.Count)
                            currentMenuItem = 0;
                    }
                }
                // Go left normally
                else
                {
                    soundPlay = true;
                    currentMenuItem--;

                    if (currentMenuItem < 0)
                        currentMenuItem = menu.Count - 1;
                }
            }

            // Right
            if (InputHelper.WasButtonPressed(Buttons.DPadRight) ||
                InputHelper.WasKeyPressed(Keys.Right) || 
                InputHelper.WasKeyPressed(Keys.D) ||
                InputHelper.IsDirectionPressed(Direction.Right, .6f, true))
            {
                // On edge of screen
                if (currentMenuItem % gridSize == gridSize - 1)
                {
                    for (int i = 0; i < gridSize - 1; i++)
                    {
                        soundPlay = true;
                        // Move to opposite edge
                        currentMenuItem--;

                        if (currentMenuItem < 0)
                            currentMenuItem = menu.Count - 1;
                    }
                }
                // Go right normally
                else
                {
                    soundPlay = true;
                    currentMenuItem++;

                    if (currentMenuItem >= menu.Count)
                        currentMenuItem = 0;
                }
            }

            // Up
            if (InputHelper.WasButtonPressed(Buttons.DPadUp) ||
                InputHelper.WasKeyPressed(Keys.Up) || 
                InputHelper.WasKeyPressed(Keys.W) ||
                InputHelper.IsDirectionPressed(Direction.Up, .6f, true))
            {
                // Up steps back gridSize times, wrapping each step. With 16 entries, 1 goes 0, 15,
                // 14 and ends on 13, the same column in the bottom row. The column is kept only
                // when the count is a multiple of gridSize.
                for (int i = 0; i < gridSize; i++)
                {
                    soundPlay = true;
                    currentMenuItem--;

                    if (currentMenuItem < 0)
                        currentMenuItem = menu.Count - 1;
                }
            }

            // Down
            if (InputHelper.WasButtonPressed(Buttons.DPadDown) ||
                InputHelper.WasKeyPressed(Keys.Down) || 
                InputHelper.WasKeyPressed(Keys.S) ||
                InputHelper.IsDirectionPressed(Direction.Down, .6f, true))
            {
                // Down steps forward gridSize times with wrapping; for example, 13 goes 14, 15, 0
                // and ends on 1.
                for (int i = 0; i < gridSize; i++)
                {
                    soundPlay = true;
                    currentMenuItem++;

                    if (currentMenuItem >= menu.Count)
                        currentMenuItem = 0;
                }
            }

            if (soundPlay)
                Game1.audioManager.Play("Sound_Bank", "Menu_Cycle");
        }
        #endregion Menu Navigation

        # region Draw
        /// <summary>
        /// Each entry draws itself, white if selected and gray otherwise.
        /// </summary>
        public static void DrawMenu(SpriteBatch SBHUD, List<MenuItem> menu)
        {
            for (int i = 0; i < menu.Count; i++)
            {
                if (i == currentMenuItem)
                {
                    menu[i].Draw(SBHUD, colorSelected);
                }
                else
                {
                    menu[i].Draw(SBHUD, colorStandard);
                }
            }
        }

        public static void DrawPauseMenu( SpriteBatch SBHUD)
        {
            
            // The panel is centered on (400, 300). Each highlight sprite is drawn at the same
            // corner, so all of them are laid out relative to the panel.
            SBHUD.Draw(Game1.sprPauseMenu, new Vector2(400 - (Game1.sprPauseMenu.Width / 2), 300 - (Game1.sprPauseMenu.Height / 2)), null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, .9f);

            // Despite its name, source is used below as the arrow's destination rectangle.
            Rectangle source;
            // Resume
            if (currentMenuItem == 0)
            {
                source = new Rectangle(300, 223, 34, 31);
                SBHUD.Draw(Game1.sprPause_Resume_Highlight, new Vector2(400 - (Game1.sprPauseMenu.Width / 2), 300 - (Game1.sprPauseMenu.Height / 2)), null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1);
            }
            // Restart
            else if (currentMenuItem == 1)
            {
                source = new Rectangle(300, 263, 34, 31);
                SBHUD.Draw(Game1.sprPause_Restart_Highlight, new Vector2(400 - (Game1.sprPauseMenu.Width / 2), 300 - (Game1.sprPauseMenu.Height / 2)), null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1);
            }
            // Help
            else if (currentMenuItem == 2)
            {
                source = new Rectangle(300, 302, 34, 31);
                SBHUD.Draw(Game1.sprPause_Help_Highlight, new Vector2(400 - (Game1.sprPauseMenu.Width / 2), 300 - (Game1.sprPauseMenu.Height / 2)), null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1);
            }
            // Exit to menu
            else
            {
                source = new Rectangle(300, 338, 34, 31);
                SBHUD.Draw(Game1.sprPause_Exit_Highlight, new Vector2(400 - (Game1.sprPauseMenu.Width / 2), 300 - (Game1.sprPauseMenu.Height / 2)), null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1);
            }

            // The arrow is drawn at x 300 beside the selected row, at y 223, 263, 302 or 338.
            SBHUD.Draw(Game1.sprPauseArrow, source, null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, 1);
        }
        #endregion
    }
}
