/*
 * Runs the game's top-level state machine as static shared state, and every per-frame Update and
 * Draw call branches on GameState. Fade transitions share stateTimer and fadeTime. EndLevel,
 * RestartLevel and the death fade count stateTimer up to fadeTime, BeginLevel counts it back down
 * to zero, and Draw turns the ratio into a black overlay's alpha. CreateTileMap builds each level
 * from an XML file, filling the tile map, collision flags, navigation mesh and objects. The
 * crystal counters and the gameSaves snapshot list back the HUD and the undo (load) feature.
 * Initialize must run before StartLevel, and StartLevel before any Playing frame, since the later
 * steps dereference ObjectManager, Player1, Content and CurrentTileMap.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml.Linq;
#endregion

namespace Crystal_Hunters
{
    static class GameManager
    {
        #region Variables
        /// <summary>
        /// Starts in PreGameHold, where Update skips the achievement, string-event and effect
        /// updates until the state first changes.
        /// </summary>
        public static GameState GameState = GameState.PreGameHold;

        /// <summary>
        /// Shared navigation mesh. CreateTileMap rebuilds it after the collision layer is read, and
        /// level transitions reset its occupancy.
        /// </summary>
        public static NodeMesh_W navigationMesh = new NodeMesh_W();
        public static CH_MetaManager metaManager = new CH_MetaManager();

        /// <summary>
        /// Holds the file name last passed to CreateTileMap, so a full restart can rebuild the same
        /// map.
        /// </summary>
        public static String currentLevel;

        public static List<TileMap> TileMaps;
        public static TileMap CurrentTileMap;
        public static Player Player1;
        public static ContentManager Content;
        public static Rectangle CameraBounds;

        /// <summary>
        /// Crystals still to collect. CreateTileMap zeroes it before parsing and copies it into
        /// MaxCrystals afterwards, and GetCrystal counts it down.
        /// </summary>
        public static int NumCrystals = 0;
        /// <summary>
        /// Total crystals in the level, taken from NumCrystals once the map and its objects are
        /// built. It sets the number of HUD crystal slots.
        /// </summary>
        public static int MaxCrystals = 0;
        /// <summary>
        /// Crystals collected so far as shown on the HUD. GetCrystal_Draw raises it, and
        /// CrystalLoad restores it from a snapshot.
        /// </summary>
        public static int DrawCrystals = 0;
        /// <summary>
        /// Crystals used up by saves and loads. The overlay draws these first, as red slots.
        /// </summary>
        public static int CrystalsSpent = 0;
        
        /// <summary>
        /// Game speed factor: 1.0 normally and 0.5 while slow time runs, as set by ProcessTime.
        /// PitchModifier ramps between 0 and 6 in UpdateSoundVariables.
        /// </summary>
        public static float TimeModifier;
        public static float PitchModifier;

        /// <summary>
        /// Slow time ends once timer_SlowTime has gathered length_SlowTime seconds (7) inside
        /// ProcessTime.
        /// </summary>
        public static bool slowTime = false;
        public static float timer_SlowTime = 0.0f;
        public static float length_SlowTime = 7.0f;

        public static CH_ObjectManager ObjectManager;
        // new level manager
        public static LevelManager mainLevelManager;

        // States
        public static float stateTimer;
        /// <summary>
        /// Length in seconds of every fade, set to 1.0 in Initialize. The overlay alpha is 255 *
        /// stateTimer / fadeTime, so fadeTime must not be zero.
        /// </summary>
        public static float fadeTime;
        /// <summary>
        /// Seconds left of the white flash after a load. CrystalLoad sets it to 1.0, and Playing
        /// frames count it down to zero.
        /// </summary>
        public static float flashTimer;

        // Graphics
        public static Color crystalOverlay_Alpha = Color.White;
        /// <summary>
        /// Counts up while Playing until it reaches crystalOverlay_MaxTime (5.5 s). ResetCrystalHUD
        /// puts it back to zero with a fully opaque overlay colour.
        /// </summary>
        public static float crystalOverlay_Timer = 0.0f;
        public static float crystalOverlay_FadeThreshold = 4.0f;
        public static float crystalOverlay_MaxTime = 5.5f;

        /// <summary>
        /// Set when the level ends through the summary screen, so the summary keeps drawing under
        /// the EndLevel fade. StartLevel clears it.
        /// </summary>
        public static bool bEndWithSummary = false;

        public static bool DebugNodeMesh_Connections;
        public static bool DebugNodeMesh_Nodes;

        /// <summary>
        /// The level's exit object. GetCrystal dereferences it, so it must be set before any
        /// crystal is collected.
        /// </summary>
        public static CH_LevelEnd LevelEnd = null;

        /// <summary>
        /// Chosen by EndLevel(bool). When the EndLevel fade completes it sends play to the main
        /// menu instead of the next map, then resets itself.
        /// </summary>
        public static bool quitToMenu = false;

        /// <summary>
        /// Seeded from the current millisecond, so the seed is one of only 1000 values.
        /// </summary>
        public static Random rand = new Random(DateTime.Now.Millisecond);

        // Saving
        public static List<GameSaveState> gameSaves = new List<GameSaveState>();

        /// <summary>
        /// Player centre captured by StartLevel after the player is reset.
        /// </summary>
        public static float LoadEffectX;
        public static float LoadEffectY;

        /// <summary>
        /// bLoading marks a pending load, which CrystalLoad turns into a flash and a spent crystal.
        /// bRestarting picks a full rebuild over a snapshot rollback in the RestartLevel state.
        /// </summary>
        public static bool bLoading = false;
        public static bool bRestarting = false;

        /// <summary>
        /// Accumulates Playing time but is clamped at inGameTime (0.2 s). Pausing resets it to
        /// zero.
        /// </summary>
        public static float inGameTimer = 0f;
        public static float inGameTime = 0.2f;
        #endregion

        #region Methods

        /// <summary>
        /// Advances one frame. The GameState decides which managers update and which transitions
        /// are checked, and transitions change GameState, stateTimer and menu state for the next
        /// frame.
        /// </summary>
        public static void Update( GameTime gametime )
        {
            // Achievements, string events and effects tick in every state except the initial hold.
            if ( GameState != GameState.PreGameHold )
            {
                CH_AchievementManager.Update( gametime );
                StringEventManager.Update( gametime );
                UpdateEffects( gametime );
            }

            switch ( GameState )
            {
                case GameState.PreGameHold:
                case GameState.MainMenu:
                    // Asks for the menu music each frame unless the menu is mid-transition.
                    if ( MenuManager.MenuState != MenuState.Transition )
                        Game1.audioManager.PlayLevelMusic( (int)CHAPTERS.TECH_DEMO );
                    MenuManager.Update( gametime );
                    break;
                case GameState.Paused:
                case GameState.GameComplete:
                    MenuManager.Update( gametime );
                    break;
                case GameState.HowToPlay:
                    // Any confirm button or key on the how-to-play screen returns to the main
                    // menu.
                    if ( InputHelper.WasButtonPressed( Buttons.A ) || InputHelper.WasKeyPressed( Keys.Space ) || InputHelper.WasKeyPressed( Keys.Enter )
                          || InputHelper.WasKeyPressed( Keys.LeftControl ) || InputHelper.WasKeyPressed( Keys.RightControl ) || InputHelper.WasKeyPressed( Keys.LeftShift )
                          || InputHelper.WasKeyPressed( Keys.RightShift ) )
                        GameState = GameState.MainMenu; 
                    break;
                case GameState.Playing:
                    
                    // Save in-game timer
                    inGameTimer += (float)gametime.ElapsedGameTime.TotalSeconds;
                    // Clamps the timer so it never rises above inGameTime, whatever the frame
                    // length.
                    if (inGameTimer > inGameTime)
                        inGameTimer = inGameTime;
                    Game1.audioManager.PlayLevelMusic( mainLevelManager.currentChapter );

                    // Advances the HUD overlay timer only until the 5.5 s cap, so it stops growing
                    // once the cap is reached.
                    if ( crystalOverlay_Timer < crystalOverlay_MaxTime )
                        crystalOverlay_Timer += (float)gametime.ElapsedGameTime.TotalSeconds;

                    // Order within a Playing frame: tiles, then objects, then the player's
                    // collision correction, then the level timer and sound ramp.
                    CurrentTileMap.Update( gametime );
                    ObjectManager.Update( gametime );
                    // Counts the flash down by frame time. A negative leftover is snapped to zero,
                    // so the Draw alpha never uses a negative value. From 1.0 at 60 fps the flash
                    // lasts about 60 frames.
                    if ( flashTimer > 0 )
                        flashTimer -= (float)gametime.ElapsedGameTime.TotalSeconds;
                    else
                        flashTimer = 0.0f;

                    Player1.RectifyCollisions();
                    
                    mainLevelManager.UpdateCurrentLevel( gametime );
                    UpdateSoundVariables();

                    // F1 and F2 toggle the node mesh debug flags.
                    if ( InputHelper.WasKeyPressed( Keys.F1 ) )
                        DebugNodeMesh_Nodes = !DebugNodeMesh_Nodes;
                    if ( InputHelper.WasKeyPressed( Keys.F2 ) )
                        DebugNodeMesh_Connections = !DebugNodeMesh_Connections;

                    if ( InputHelper.WasButtonPressed( Buttons.RightShoulder ) )
                        EffectsManager.ClearEffects( true );

                    // Pausing restores the crystal overlay, resets the menu selection, zeroes the
                    // in-game timer and opens the pause menu.
                    if (InputHelper.WasKeyPressed(Keys.Escape) || InputHelper.WasButtonPressed(Buttons.Start) )
                    {
                        ResetCrystalHUD();
                        MenuManager.DefaultSelection();
                        GameState = GameState.Paused;
                        inGameTimer = 0f;
                        MenuManager.MenuState = MenuState.PauseMenu;
                    }
                    break;
                // During death only the tile map, the dying player and the objects' death update
                // run. Shots are cleared every frame.
                case GameState.PlayerDeath:
                    CurrentTileMap.Update( gametime );

                    DeathState deathState = Player1.UpdateDying( gametime );

                    switch ( deathState )
                    {
                        // Only the fade phase advances stateTimer, capped at fadeTime, so the
                        // black overlay in Draw ramps to fully opaque and stays there.
                        case DeathState.Death_Fade:
                            stateTimer += (float)gametime.ElapsedGameTime.TotalSeconds;
                            if ( stateTimer >= fadeTime )
                                stateTimer = fadeTime;
                            break;
                        case DeathState.Death_Anim:
                            break;
                        case DeathState.Death_FinalFade:
                            break;
                    }

                    ObjectManager.UpdateOnDeath( gametime );

                    Player1.ClearShots();
                                        
                    break;
                // Waits until the fade to black completes, then tears down the level's objects,
                // mesh occupancy and shots before choosing where to go next.
                case GameState.EndLevel:
                    stateTimer += (float)gametime.ElapsedGameTime.TotalSeconds;
                    if ( stateTimer >= fadeTime )
                    {
                        ObjectManager.ClearObjects();
                        navigationMesh.ResetOccupancy();
                        
                        Player1.ClearShots();
                        if ( !quitToMenu )
                        {
                            
                            // A zero-based level index of 9 or more (the tenth level, shown as
                            // "Level 10") goes to the chapter summary instead of straight to the
                            // next map.
                            if ( mainLevelManager.currentLevel >= 9 )
                            {
                                EffectsManager.ClearEffects( true );
                                GameState = GameState.ChapterSummary;
                            }
                            else
                            {
                                // Load the next level
                                bool gameFinished = !CurrentTileMap.LoadConnectedMap( 0 );

                                // Game is finished
                                if ( gameFinished )
                                {
                                    // Begin end game effects.
                                    GameState = GameState.GameComplete;
                                    MenuManager.MenuState = MenuState.EndGameCredits;
                                    EffectsManager.ClearEffects( true );
                                    MenuManager.currentCreditsImage = 0;
                                }
                                else
                                {
                                    GameState = GameState.BeginLevel;
                                    Player1.Reset();
                                }
                            }
                        }
                        else
                        {
                            GameState = GameState.MainMenu;
                            quitToMenu = false;
                        }
                        // Leaves stateTimer at fadeTime, so a following BeginLevel starts fully
                        // black and fades in as it counts down.
                        stateTimer = fadeTime;
                    }
                    break;
                case GameState.RestartLevel:
                    // After the fade out, bRestarting (set by RestartLevel(false)) rebuilds the
                    // whole map from currentLevel. Otherwise the level rolls back to the oldest
                    // snapshot via CrystalLoad(false).
                    stateTimer += (float)gametime.ElapsedGameTime.TotalSeconds;
                    if (stateTimer >= fadeTime)
                    {
                        if (bRestarting)
                        {
                            ObjectManager.ClearObjects();
                            CreateTileMap(currentLevel);
                            mainLevelManager.ResetLevelTimer();
                            EffectsManager.ClearEffects(true);
                            CrystalSaveReset();
                        }
                        else
                        {
                            CrystalLoad(false);
                            // One extra object update right after the rollback, so enemies take
                            // their restored positions before the fade-in.
                            ObjectManager.Update(gametime);          // cause enemies to re-align
                        }

                        GameState = GameState.BeginLevel;
                        Player1.Reset();
                        stateTimer = fadeTime;
                    }
                    break;
                // Counts stateTimer down from fadeTime while objects run their start update. At
                // zero, play begins.
                case GameState.BeginLevel:
                    stateTimer -= (float)gametime.ElapsedGameTime.TotalSeconds;
                    ObjectManager.UpdateOnStart( gametime );
                    if (stateTimer <= 0)
                    {
                        navigationMesh.ResetOccupancy();
                        GameState = GameState.Playing;

                        // Posts an intro event only if the level has no recorded deaths. For
                        // chapter 2, level index 0 the name is "SE_LEVEL_2_1_1".
                        if (mainLevelManager.GetCurrentLevelData().metaData.GetDeaths( false ) == 0)
                        {
                            String eventName = "SE_LEVEL_" + mainLevelManager.currentChapter + "_" + ( mainLevelManager.currentLevel + 1 ) + "_1";
                            StringEventManager.PostEvent( eventName );
                        }
                    }
                    break;
                // Any key leaves the summary and starts the EndLevel fade from a clear screen
                // (stateTimer 0).
                case GameState.LevelSummary:
                    if ( InputHelper.AnyKeyPressed() )
                    {
                        GameState = GameState.EndLevel;
                        stateTimer = 0.0f;
                    }

                    break;
                case GameState.ChapterSummary:

                    // A key press moves past the chapter summary. With no connected map left, the
                    // game ends with credits, the chapter achievement and the epilogue music.
                    // Otherwise the next level begins.
                    if ( InputHelper.AnyKeyPressed() )
                    {
                        bool gameFinished = !CurrentTileMap.LoadConnectedMap( 0 );

          
                        if ( gameFinished )
                        {
                            
                            GameState = GameState.GameComplete;
                            MenuManager.MenuState = MenuState.EndGameCredits;
                            // Unlock this chapter
                            CH_AchievementManager.UnlockChapterAchievement( mainLevelManager.currentChapter );
                            Game1.audioManager.PlayLevelMusic( (int)CHAPTERS.EPILOGUE );
                            MenuManager.currentCreditsImage = 0;
                        }
                        else
                        {
                            GameState = GameState.BeginLevel;
                            Player1.Reset();
                        }
                    
                    }

                    break;
            }
        }
        
        /// <summary>
        /// Draws one icon per crystal slot in rows of five, 20 px apart horizontally and 25 px
        /// vertically. Spent crystals are red, other collected ones blue and uncollected ones
        /// empty. Nothing is drawn once the overlay alpha reaches zero.
        /// </summary>
        public static void DrawCrystalOverlays( SpriteBatch SB, SpriteBatch SBHUD, int startX, int startY )
        {
            if ( crystalOverlay_Alpha.A > 0 )
            {
                // a counts red slots up to CrystalsSpent. b starts at DrawCrystals and drops for
                // red and blue slots alike, so spent crystals are taken out of the collected
                // count. With MaxCrystals 7, CrystalsSpent 2 and DrawCrystals 4, slots 0-1 are
                // red, slots 2-3 blue and slots 4-6 gray.
                int a = 0;
                int b = DrawCrystals;

                Color tempColor;
                for ( int i = 0; i < MaxCrystals; i++ )
                {
                    tempColor = Color.Gray;

                    if ( a < CrystalsSpent )
                    {
                        tempColor = Color.Red;
                        a++;
                        b--;
                    }
                    else if ( b > 0 )
                    {
                        tempColor = Color.Blue;
                        b--;
                    }

                    // Slot i sits at column i % 5 and row i / 5. Slot 6 is drawn at (startX + 20,
                    // startY + 25).
                    if ( tempColor == Color.Red )
                        SB.Draw( Game1.sprHUDCrystalUsed, new Rectangle( startX + (i % 5) * 20, startY + (i / 5) * 25, 15, 20 ), null, crystalOverlay_Alpha, 0.0f, Vector2.Zero, SpriteEffects.None, 0.65f );
                    else if ( tempColor == Color.Blue )
                        SB.Draw( Game1.sprHUDCrystalFull, new Rectangle( startX + (i % 5) * 20, startY + (i / 5) * 25, 15, 20 ), null, crystalOverlay_Alpha, 0.0f, Vector2.Zero, SpriteEffects.None, 0.65f );
                    else
                        SB.Draw( Game1.sprHUDCrystalEmpty, new Rectangle( startX + (i % 5) * 20, startY + (i / 5) * 25, 15, 20 ), null, crystalOverlay_Alpha, 0.0f, Vector2.Zero, SpriteEffects.None, 0.65f );
                }

                // The extra shot counter is drawn only when the overlay starts at x = 0. DrawHUD
                // passes 140, so that call never draws it.
                if ( startX == 0 )
                {
                    SB.Draw( Game1.sprHUDCrystalUsed, new Rectangle( startX + 105, 25, 15, 20 ), null, crystalOverlay_Alpha, 0.0f, Vector2.Zero, SpriteEffects.None, 0.65f );
                    SB.DrawString( Game1.fontSmall, "x" + Player1.ShotNumber, new Vector2( 125, 27 ), crystalOverlay_Alpha, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.65f );
                }
            }
        }

        // Draw the HUD
        public static void DrawHUD( SpriteBatch SB )
        {
            // Draw heads up display background
            SB.Draw(Game1.sprHUDBar, Vector2.Zero, null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0.6f);

            // Draw number of crystals in this level and number you started with
            SB.Draw(Game1.sprHUDCrystalFull, new Vector2(10, 7), null, crystalOverlay_Alpha, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.65f);
            // The HUD background uses layer depth 0.6 and its icons and text use 0.65, keeping
            // text above the bar.
            SB.DrawString(Game1.fontSmall, DrawCrystals + "/" + MaxCrystals, new Vector2(30, 6), Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.65f);

            // Draw number of shots that player has
            SB.Draw( Game1.sprHUDCrystalUsed, new Vector2( 80, 7 ), null, crystalOverlay_Alpha, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.65f );
            SB.DrawString(Game1.fontSmall, "x" + Player1.ShotNumber, new Vector2(103, 6), Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.65f);

            // Draw the level's crystals: collected, spent on undos and still to find
            DrawCrystalOverlays( SB, SB, 140, 6 );

            // Draw current chapter and level

            String chapterLevel = "Chapter " + mainLevelManager.currentChapter;
            // Chapter 0 is labelled "Tutorial". The level number is shown one-based.
            if ( mainLevelManager.currentChapter == 0 )
                chapterLevel = "Tutorial";

            // The measured width sets the origin to half the text width, which centres the label
            // on x = 400.
            Vector2 sl = Game1.fontSmall.MeasureString( chapterLevel + " Level " + (mainLevelManager.currentLevel + 1) );
            SB.DrawString( Game1.fontSmall, chapterLevel + " Level " + (mainLevelManager.currentLevel + 1), new Vector2( 400, 6 ), Color.White, 0.0f,
                              new Vector2( sl.X / 2, 0.0f ), 1.0f, SpriteEffects.None, 0.65f );

            // Draw current time
            Level tempLevel = mainLevelManager.GetCurrentLevelData();
            // The level time is drawn against the screen's right edge at the same row as the rest
            // of the HUD.
            tempLevel.metaData.DrawTime( Game1.ScreenRect.Width, 6, mainLevelManager.currentChapter, mainLevelManager.currentLevel, SB, false, Color.White, true );
        }

        /// <summary>
        /// Draws the level-complete panel with stars, record state, time and platinum medal at
        /// depth 0.7, above the HUD's 0.65.
        /// </summary>
        public static void DrawLevelSummary( SpriteBatch SB )
        {
            SB.Draw( Game1.sprLevelSummaryFrame, new Vector2( 266, 180 ), null, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.6f );

            Level currentLevelData = mainLevelManager.GetCurrentLevelData();

            SB.DrawString( Game1.fontSmall, "Level Complete", new Vector2( 343, 225 ), Game1.ourPurple, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.7f );

            // Draws three stars, lit for each index below the level's star count. A count of 2
            // lights the first two.
            for ( int i = 0; i < 3; i++ )
            {
                SB.Draw( ( i < currentLevelData.metaData.GetStars( false ) ) ? Game1.sprStar_Lit : Game1.sprStar_Dark, new Rectangle( 369 + ( 35 * i ), 264, 32, 32 ), null, Color.White, 0.0f, Vector2.Zero, SpriteEffects.None, 0.7f );
            }

            if ( currentLevelData.metaData.WasFastest() )
                SB.DrawString( Game1.fontSmall, "New Record!", new Vector2( 362, 321 ), Game1.ourPurple, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.7f );
            else
                SB.DrawString( Game1.fontSmall, "No New Record", new Vector2( 348, 321 ), Game1.ourPurple, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.7f );

            // Called on every summary frame, so the crystal overlay stays fully visible while the
            // panel is up.
            ResetCrystalHUD();

            currentLevelData.metaData.DrawTime(368, 349, mainLevelManager.currentChapter, mainLevelManager.currentLevel, SB, false, Game1.ourPurple, false);

            // Check platinum for display
            if ( metaManager.IsPlatinum( mainLevelManager.currentChapter, mainLevelManager.currentLevel, false ) )
            {
                SB.Draw( Game1.sprPlatinumMedal, new Rectangle( 403, 390, 32, 32 ), null, Color.White, 0.0f, Vector2.Zero, SpriteEffects.None, 0.7f );
                SB.DrawString( Game1.fontSmall, "Medal GET!", new Vector2( 367, 435 ), Game1.ourPurple, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.7f );
            }
            else
                SB.Draw( Game1.sprPlatinum_Setting, new Rectangle( 403, 390, 32, 32 ), null, Color.White, 0.0f, Vector2.Zero, SpriteEffects.None, 0.7f );

        }

        /// <summary>
        /// Fills the screen with a colour per chapter: 0 blue, 1 red, 2 green, 3 orange. Any other
        /// chapter keeps the blue default.
        /// </summary>
        public static void DrawChapterSummary( SpriteBatch SB )
        {
            Color chapterColor = Color.Blue;
            if ( mainLevelManager.currentChapter == 0 )
                chapterColor = Color.Blue;
            else if ( mainLevelManager.currentChapter == 1 )
                chapterColor = Color.Red;
            else if ( mainLevelManager.currentChapter == 2 )
                chapterColor = Color.Green;
            else if ( mainLevelManager.currentChapter == 3 )
                chapterColor = Color.Orange;

            SB.Draw( Game1.sprSinglePixel, Game1.ScreenRect, null, chapterColor, 0.0f, Vector2.Zero, SpriteEffects.None, 0.6f );
        }

        /// <summary>
        /// Draws one frame for the current GameState. Fade states lay a black overlay whose alpha
        /// follows stateTimer / fadeTime, so a ratio of 0.5 gives alpha 127.
        /// </summary>
        public static void Draw( SpriteBatch SB, SpriteBatch SBHUD )
        {
            float alpha = 1.0f;
            Color tempColor;
            int one;
            int two;
            String stringOne;
            String stringTwo;

            switch (GameState)
            {
                case GameState.PreGameHold:
                    MenuManager.Draw( SBHUD );
                    break;
                case GameState.MainMenu:
                    MenuManager.Draw( SBHUD );
                    break;
                case GameState.Paused:
                    DrawGameWorld( SB, alpha );
                    MenuManager.Draw( SBHUD );
                    break;
                case GameState.ChapterSummary:
                    mainLevelManager.DrawChapterSummary( SB );
                    break;
                case GameState.LevelSummary:
                    DrawGameWorld( SB, alpha );
                    EffectsManager.Draw( SB );
                    DrawLevelSummary( SB );
                    break;
                case GameState.Playing:
                    DrawGameWorld( SB, alpha );

                    // The flash overlay sets all four channels to flashTimer * 255, so at
                    // flashTimer 0.5 each channel is 127. At zero it is fully transparent.
                    tempColor = new Color();
                    tempColor.A = tempColor.R = tempColor.G = tempColor.B = (byte)(flashTimer / 1.0f * 255);
                    SB.Draw( Game1.sprSinglePixel, new Vector2( 0, 0 ), Game1.ScreenRect, tempColor, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.7f );

                    #region Debug code
                    mainLevelManager.GetLevelTime_Display( "Min" );
                    mainLevelManager.GetLevelTime_Display( "Min_Fast" );
                    one = (int) mainLevelManager.GetLevelTime_Display( "Sec" );
                    two = (int) mainLevelManager.GetLevelTime_Display( "Sec_Fast" );

                    stringOne = one.ToString();
                    stringTwo = two.ToString();

                    if ( one < 10 )
                        stringOne = "0" + stringOne;
                    if ( two < 10 )
                        stringTwo = "0" + stringTwo;

                    navigationMesh.Draw( SB );
                    #endregion

                    break;
                case GameState.PlayerDeath:
                    DrawGameWorld( SB, alpha );
                    tempColor = Color.Black;

                    // The death fade overlay darkens as stateTimer reaches fadeTime. The player is
                    // drawn after it.
                    tempColor.A = (byte)(255 * ( stateTimer / fadeTime ));
                    SB.Draw( Game1.sprSinglePixel, new Vector2( 0, 0 ), Game1.ScreenRect, tempColor, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.7f );
                    Player1.GetLayerDepth();
                    Player1.Draw( SB, alpha );

                    break;
                case GameState.EndLevel:
                case GameState.RestartLevel:
                    DrawGameWorld( SB, alpha );
                    tempColor = Color.Black;
                    tempColor.A = (byte)(255 * ( stateTimer / fadeTime ));

                    // The summary panel (0.7) stays under the fade overlay (0.8), so it darkens
                    // along with the world.
                    if (bEndWithSummary)
                        DrawLevelSummary( SB );

                    SB.Draw( Game1.sprSinglePixel, new Vector2( 0, 0 ), Game1.ScreenRect, tempColor, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.8f );
                    break;
                case GameState.BeginLevel:
                    DrawGameWorld( SB, alpha );
                    tempColor = Color.Black;
                    tempColor.A = (byte)(255 * ( stateTimer / fadeTime ));

                    // Depth 0.99 puts the fade-in overlay above everything else in the batch while
                    // the level starts.
                    SB.Draw( Game1.sprSinglePixel, new Vector2( 0, 0 ), Game1.ScreenRect, tempColor, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.99f );
                    break;
                case GameState.GameComplete:
                    MenuManager.Draw( SBHUD );
                    break;


                default:
                    break;
            }

            // Effects are drawn here except when paused, on the level summary (whose case already
            // drew them) and during the EndLevel fade.
            if ( GameState != GameState.Paused && GameState != GameState.LevelSummary && GameState != GameState.EndLevel )
            {
                DrawEffects( SB );
            }
        }

        // Draw all draw-able entities
        public static void DrawGameWorld( SpriteBatch SB, float alpha )
        {
            // The HUD comes first. Tile layers 0 and 1 go under the objects and layer 2 over them.
            DrawHUD( SB );
            // Draw the tilemap first, and then draw the entities on top
            CurrentTileMap.Draw( SB, alpha, 0 );
            CurrentTileMap.Draw( SB, alpha, 1 );
            ObjectManager.Draw( SB, alpha );
            CurrentTileMap.Draw( SB, alpha, 2 );

            // Draw Nodemesh Temporarily
            navigationMesh.Draw( SB );
        }

        // Create a tilemap using a specified .xml file
        public static void CreateTileMap( String levelToLoad )
        {
            // Builds the level from XML. It reads the texture legend and map properties, then
            // walks the LAYOUT children as tile, collision or event layers. NumCrystals is zeroed
            // first and copied into MaxCrystals at the end.
            TileMaps = new List<TileMap>();

            currentLevel = levelToLoad;
            // The path is built with backslashes and then converted to forward slashes.
            XDocument xmlDoc = XDocument.Load( ( Game1.g_ContentDir + "\\Scripts\\TileMaps\\" + levelToLoad ).Replace( '\\', '/' ) );

            NumCrystals = 0;
            DrawCrystals = 0;
            CrystalsSpent = 0;

            // Get tilemap properties

            // Extract the .png file names used for the tilemap
            XElement xmlTest = xmlDoc.Element( "MAP" ).Element( "TEXTURE_LEGEND" );
            List<String> textureFileNames = new List<String>();
            // Every descendant of the legend that has a Filename child adds one entry, and tile
            // tokens later index this list by position.
            foreach ( var file in xmlTest.Descendants() )
            {
                if ( file.Element( "Filename" ) != null )
                    textureFileNames.Add( file.Element( "Filename" ).Value );
            }

            // Map properties
            xmlTest = xmlDoc.Element( "MAP" ).Element( "MAP_PROPERTIES" );
            int mapWidth = int.Parse( xmlTest.Element( "Width" ).Value );
            int mapHeight = int.Parse( xmlTest.Element( "Height" ).Value );
            int tileSize = int.Parse( xmlTest.Element( "Tile_Size" ).Value );
            int layerCount = int.Parse( xmlTest.Element( "Layers" ).Value );
            int currentMap = int.Parse( xmlTest.Element( "MapID" ).Value );
            // Map connections in the order top, right, bottom, left. Index 0 (top) is the one
            // LoadConnectedMap(0) follows at level end.
            int[] currentMapConnections = new int[4];
            currentMapConnections[0] = int.Parse( xmlTest.Element( "TopConnection" ).Value );
            currentMapConnections[1] = int.Parse( xmlTest.Element( "RightConnection" ).Value );
            currentMapConnections[2] = int.Parse( xmlTest.Element( "BottomConnection" ).Value );
            currentMapConnections[3] = int.Parse( xmlTest.Element( "LeftConnection" ).Value );

            // <--------- || Make new tilemap with the property data. || --------->
            CurrentTileMap = new TileMap( mapWidth, mapHeight, tileSize, layerCount, currentMap, currentMapConnections );

            // Get tilemap tile info.
            xmlTest = xmlDoc.Element( "MAP" ).Element( "LAYOUT" );

            string toMatchTile = "";
            string toMatchTexture = "";

            int textureToUse = -1;
            List<int> splitValues = new List<int>();

            int levelLayoutCounter = 0;
            int layerX = 0;
            int layerY = 0;

           
            // Visits every descendant of LAYOUT, not only direct children, and skips elements
            // named RowInfo. Every other element is treated as a layer and raises
            // levelLayoutCounter.
            foreach ( XElement levels in xmlTest.Descendants() )
            {
                if ( levels.Name == "RowInfo" )
                    continue;
                else
                {
                    layerX = 0;
                    // For tile layers, layerX is a running tile index across all rows of the
                    // layer, not a column.
                    if ( levels.Name != "CollisionLayer" && levels.Name != "EventLayer" )
                    {
                        layerY = 0;
                        foreach ( XElement row in levels.Descendants() )
                        {
                            toMatchTile = row.Value;
                            // Tile token grammar: ';' ends a tile, ',' separates tile values, '.'
                            // ends a texture index. "2.5,7;" gives legend texture 2 with values 4
                            // and 6, since each value is stored minus one.
                            for ( int i = 0; i < toMatchTile.Length; i++ )
                            {
                                if ( toMatchTile[i] == ';' )
                                {

                                    splitValues.Add( int.Parse( toMatchTexture ) - 1 );
                                    toMatchTexture = "";
                                    // A tile with no "." prefix keeps textureToUse at -1 and is
                                    // added with a null texture.
                                    if ( textureToUse != -1 )
                                        CurrentTileMap.AddTile( levelLayoutCounter, layerX++, Content.Load<Texture2D>( "..\\" + Game1.g_ContentDir + "Textures\\Tilesets\\" + textureFileNames[textureToUse] ), splitValues, Color.White, 12 );
                                    else
                                        CurrentTileMap.AddTile( levelLayoutCounter, layerX++, null, splitValues, Color.White, 12 );
                                    textureToUse = -1;
                                    splitValues.Clear();
                                }
                                else if ( toMatchTile[i] == ',' )
                                {
                                    splitValues.Add( int.Parse( toMatchTexture ) - 1 );
                                    toMatchTexture = "";
                                }
                                else if ( toMatchTile[i] == '.' )
                                {

                                    textureToUse = int.Parse( toMatchTexture );
                                    toMatchTexture = "";

                                }
                                else
                                {
                                    toMatchTexture += toMatchTile[i];
                                }
                            }
                            // The last token of a row has no trailing ';' and is handled here. A
                            // row ending in ';' would pass an empty string to int.Parse, which
                            // throws.
                            splitValues.Add( int.Parse( toMatchTexture ) - 1 );
                            toMatchTexture = "";
                            if ( textureToUse != -1 )
                                CurrentTileMap.AddTile( levelLayoutCounter, layerX++, Content.Load<Texture2D>( "..\\" + Game1.g_ContentDir + "Textures\\Tilesets\\" + textureFileNames[textureToUse] ), splitValues, Color.White, 12 );
                            else
                                CurrentTileMap.AddTile( levelLayoutCounter, layerX++, null, splitValues, Color.White, 12 );
                            textureToUse = -1;
                            splitValues.Clear();
                            layerY++;
                        }
                    }
                    else
                    {
                        if ( levels.Name == "CollisionLayer" )
                        {
                            layerY = 0;
                            foreach ( XElement collisions in levels.Descendants() )
                            {
                                toMatchTile = collisions.Value;
                                for ( int i = 0; i < toMatchTile.Length; i++ )
                                {
                                    if ( toMatchTile[i] == ';' )
                                    {
                                        // Collision cells are ';'-separated. Only the exact text
                                        // "1" marks a tile as colliding, and anything else is
                                        // cleared.
                                        CurrentTileMap.SetTileCollision( layerX++, toMatchTexture == "1" );
                                        toMatchTexture = "";
                                    }
                                    else
                                    {
                                        toMatchTexture += toMatchTile[i];
                                    }
                                }
                                CurrentTileMap.SetTileCollision( layerX++, toMatchTexture == "1" );
                                toMatchTexture = "";
                                layerY++;
                            }
                            // Camera bounds and the navigation mesh are built once the collision
                            // layer is read, so they see its collision flags.
                            CameraBounds = new Rectangle( 0, 0, CurrentTileMap.TileMapWidth, CurrentTileMap.TileMapHeight );


                            navigationMesh.InitNodeMesh( CurrentTileMap );
                        }

                        else if ( levels.Name == "EventLayer" )
                        {
                            // Event cells are ';'-separated object codes, with "-1" meaning empty.
                            // The column counter resets each row. With 32 px tiles the third cell
                            // of the second row is placed at (64, 32).
                            String toMatchObject = "";
                            int layerXCounter = 0;
                            layerY = 0;
                            foreach ( XElement objects in levels.Descendants() )
                            {
                                layerXCounter = 0;
                                String tempString = objects.Value;
                                for ( int i = 0; i < tempString.Length; i++ )
                                {
                                    if ( tempString[i] == ';' )
                                    {
                                        if ( toMatchObject != "-1" )
                                        {
                                            ObjectManager.ProcessCH_Object( toMatchObject, new Vector2( layerXCounter * CurrentTileMap.TileSize, layerY * CurrentTileMap.TileSize ) );
                                        }
                                        toMatchObject = "";
                                        layerXCounter++;
                                    }
                                    else
                                    {
                                        toMatchObject += tempString[i];
                                    }
                                }

                                if ( toMatchObject != "-1" )
                                    ObjectManager.ProcessCH_Object( toMatchObject, new Vector2( layerXCounter * CurrentTileMap.TileSize, layerY * CurrentTileMap.TileSize ) );

                                toMatchObject = "";
                                layerY++;
                            }
                        }
                    }
                    levelLayoutCounter++;
                }
            }

            // MaxCrystals takes whatever NumCrystals holds after all layers are processed.
            MaxCrystals = NumCrystals;
        }

        // Initialize the GameManager
        public static void Initialize( int defaultTileMap, ContentManager content )
        {
            // Creates the shared object manager and player and stores the content manager. Fades
            // get a 1 s length, and levels are loaded before the initial save call.
            ObjectManager = new CH_ObjectManager();

            Player1 = new Player( Game1.sprPlayer, Camera.Position, 32, 32, "Player" );
            Content = content;

            DebugNodeMesh_Connections = false;
            DebugNodeMesh_Nodes = false;

            TimeModifier = 1.0f;
            PitchModifier = 0.0f;
            stateTimer = 0.0f;
            fadeTime = 1.0f;

            // New level manager
            mainLevelManager = new LevelManager();
            mainLevelManager.LoadLevels( content );

            mainLevelManager.SaveGame( true );

            quitToMenu = false;
        }

        /// <summary>
        /// Order matters here: stateTimer is set first so BeginLevel fades in from black. The map
        /// is built before the player reset, and CrystalSaveReset runs last so the first snapshot
        /// holds the new level's counts and the reset player position.
        /// </summary>
        public static void StartLevel( String currentLevel )
        {
            stateTimer = fadeTime;

            CreateTileMap( currentLevel );
            
            GameState = GameState.BeginLevel;
            Player1.Reset();

            flashTimer = 0.0f;

            LoadEffectX = Player1.CenterPoint.X;
            LoadEffectY = Player1.CenterPoint.Y;

            bLoading = false;

            ResetCrystalHUD();
            CrystalPickupEffect.name_count = 0;

            bEndWithSummary = false;

            mainLevelManager.ResetLevelTimer();
            mainLevelManager.LockInterps();
            EffectsManager.ClearEffects( true );
            CrystalSaveReset();
        }

        // Increase the number of crystals in the world
        public static void GetCrystal_Draw()
        {
            // Raises the HUD's collected count and makes the overlay fully visible again.
            DrawCrystals++;
            {
                ResetCrystalHUD();
            }
        }

        // A crystal has been picked up
        public static void GetCrystal(CrystalType type)
        {
            // Reaching fewer than one remaining crystal opens the exit, plays the last-crystal
            // sound, adds door dust and wakes actors.
            NumCrystals--;

            {
                ResetCrystalHUD();

                if (NumCrystals < 1)
                {
                    Game1.audioManager.Play("Sound_Bank", "Last_Crystal_Get");
                    LevelEnd.SetOpen(true);

                    float cx = LevelEnd.CenterPoint.X;
                    float cy = LevelEnd.CenterPoint.Y;
                    DustSquare.CreateEffect("Door Dust", new Vector2(cx, cy), 2f);

                    ObjectManager.WakeActors( true );
                }
            }


            // The normal pickup sound plays only while the exit is still closed, so the final
            // crystal plays only the last-crystal sound. Shot crystals add two shots, and time
            // crystals grant the time powerup.
            switch ( type )
            {
                case CrystalType.Normal:
                    if ( !LevelEnd.IsOpen() )
                        Game1.audioManager.Play( "Sound_Bank", "Normal_Crystal_Get" );
                    break;
                case CrystalType.Shot:
                    if (!LevelEnd.IsOpen())
                        Game1.audioManager.Play( "Sound_Bank", "Normal_Crystal_Get" );
                    Player1.AddShot( 2 );
                    break;
                case CrystalType.Time:
                    if (!LevelEnd.IsOpen())
                        Game1.audioManager.Play( "Sound_Bank", "Normal_Crystal_Get" );
                    Player1.hasTimePowerup = true;
                    break;
            }
        }

        /// <summary>
        /// While slowTime is set, each call adds frame time and holds TimeModifier at 0.5. After 7
        /// accumulated seconds slow time turns off and the modifier returns to 1.0.
        /// </summary>
        public static void ProcessTime( GameTime gametime )
        {
            if ( slowTime )
            {
                timer_SlowTime += (float)gametime.ElapsedGameTime.TotalSeconds;
                TimeModifier = 0.5f;
                if ( timer_SlowTime >= length_SlowTime )
                {
                    slowTime = false;
                    timer_SlowTime = 0.0f;
                    TimeModifier = 1.0f;
                }
            }
            else
                TimeModifier = 1.0f;
        }

        // Kill the player
        public static void KillPlayer()
        {
            // The state guard makes repeated calls during one death record only one death.
            if (GameState != GameState.PlayerDeath)
            {
                mainLevelManager.AddDeath();
                Player1.Kill();
                GameState = GameState.PlayerDeath;
            }
        }

        // Restart the level fully
        public static void RestartLevel( bool Load )
        {
            // A full restart (Load false) drops the snapshots and clears shots, and bRestarting
            // tells the RestartLevel state to rebuild the map. With Load true the state rolls back
            // to the oldest snapshot instead.
            if (!Load)
            {
                CrystalSaveReset();
                Player1.ClearShots();
            }

            bRestarting = !Load;
            GameState = GameState.RestartLevel;
            StringEventManager.ResetBlurbs();
        }

        // End the current level
        public static void EndLevel()
        {
            // Acts only once every crystal is collected, and only once per level because of the
            // state guard.
            if ( NumCrystals <= 0 )
            {
                if ( GameState != GameState.LevelSummary )
                {
                    GameState = GameState.LevelSummary;
                    bEndWithSummary = true;

                    // Score is 3 minus deaths, never below 1. Zero deaths give 3, one death gives
                    // 2, and four deaths give 1.
                    int score = 3 - mainLevelManager.GetCurrentLevelData().metaData.GetDeaths(false);
                    if (score < 1)
                        score = 1;

                    mainLevelManager.SetLevelScore( score );
                }
            }
        }

        // End the current level
        public static void EndLevel(bool ToMenu)
        {
            // Starts the fade out from a clear screen. The music fades, effects are cleared and
            // string-event blurbs are reset.
            quitToMenu = ToMenu;

            GameState = GameState.EndLevel;
            stateTimer = 0.0f;
            
            Game1.audioManager.FadeLevelMusic();
            EffectsManager.ClearEffects(true);

            StringEventManager.ResetBlurbs();
        }

        public static bool CheckAdjacent( Vector2 position, bool topBottom )
        {
            bool adjacent = false;
            
            return adjacent;
        }

        #region Sound and display updates

        // Change the pitch based on gamestate
        public static void UpdateSoundVariables()
        {
            // Game is in slow time
            // Sound pitch is higher
            // Visual stuff is faster
            if ( TimeModifier != 1.0f && PitchModifier != 6.0f )
            {
                // Each call moves the pitch 0.1 toward 6 while time is modified and back toward 0
                // otherwise, clamped at both ends. Called once per Playing frame, a full ramp
                // takes about 60 frames.
                PitchModifier += 0.1f;
                if ( PitchModifier > 6.0f )
                    PitchModifier = 6.0f;
            }
            else
            {
                if ( PitchModifier != 0.0f )
                {
                    PitchModifier -= 0.1f;
                    if ( PitchModifier < 0.0f )
                        PitchModifier = 0.0f;
                }
            }
        }

        /// <summary>
        /// Makes the crystal overlay fully opaque and restarts its timer.
        /// </summary>
        public static void ResetCrystalHUD()
        {
            crystalOverlay_Alpha = Color.White;
            crystalOverlay_Timer = 0.0f;
        }

        /// <summary>
        /// Appends a snapshot whose second value is MaxCrystals - NumCrystals, the collected count
        /// that CrystalLoad restores into DrawCrystals. With GameHelper.numSaves 3, adding the
        /// third entry removes the oldest, leaving two.
        /// </summary>
        public static bool CrystalSave( bool increaseSpent )
        {
            gameSaves.Add(new GameSaveState(NumCrystals, MaxCrystals - NumCrystals, CrystalPickupEffect.name_count,
                Player1.CenterPoint.X, Player1.CenterPoint.Y));
            if(gameSaves.Count >= GameHelper.numSaves)
                gameSaves.RemoveAt(0);
            
            ObjectManager.Save();

            // A spending save counts a crystal and marks a pending load.
            if (increaseSpent)
            {
                CrystalsSpent++;
                bLoading = true;
            }
            return true;
        }

        /// <summary>
        /// With Restart true the player is killed and false is returned. Otherwise the oldest
        /// snapshot (index 0) is restored, and a pending load flashes the screen and counts another
        /// spent crystal.
        /// </summary>
        public static bool CrystalLoad( bool Restart )
        {
            if (!Restart)
            {
                if (bLoading)
                {
                    flashTimer = 1.0f;
                    bLoading = false;
                    CrystalsSpent++;
                }

                NumCrystals = gameSaves[0].s_NumCrystals;
                DrawCrystals = gameSaves[0].s_DrawCrystals;
                CrystalPickupEffect.name_count = gameSaves[0].s_name_count;

                ObjectManager.Load();
                StringEventManager.ResetBlurbs();
                // After a rollback the list is replaced by a single snapshot of the restored
                // state, so the next load returns here.
                CrystalSaveReset();
                return true;
            }

            KillPlayer();
            return false;
        }

        /// <summary>
        /// Leaves exactly one snapshot of the current counts and player centre, which keeps index 0
        /// valid for CrystalLoad and StartLoadEffect.
        /// </summary>
        public static void CrystalSaveReset()
        {
            gameSaves.Clear();
            gameSaves.Add(new GameSaveState(NumCrystals, DrawCrystals, CrystalPickupEffect.name_count,
                Player1.CenterPoint.X, Player1.CenterPoint.Y));
            

            ObjectManager.ResetSaves();
        }

        public static void StartLoadEffect()
        {
            // Reuses the named effect if it still exists, moving it to the oldest snapshot's
            // coordinates and reviving it. Otherwise a new one is created there. gameSaves must
            // not be empty.
            EnergyField ef = EffectsManager.FindEffect( "Load Effect" ) as EnergyField;
            if ( ef == null )
                EnergyField.CreateEffect( "Load Effect", new Vector2( gameSaves[0].s_LoadEffectX, gameSaves[0].s_LoadEffectY ), 200, 1.0f );
            else
            {
                ef.Pos.X = gameSaves[0].s_LoadEffectX;
                ef.Pos.Y = gameSaves[0].s_LoadEffectY;
                ef.SetDying( false );
            }

            bLoading = true;
        }

        public static void StopLoadEffect()
        {
            // Marks the named load effect as dying if present. Without one it does nothing.
            EnergyField ef = EffectsManager.FindEffect( "Load Effect" ) as EnergyField;
            if ( ef != null )
                ef.SetDying( true );
        }

        #endregion

        #region Effects
        //
        // Effects
        public static void UpdateEffects( GameTime gt )
        {
            // Update calls this in every state but PreGameHold.
            EffectsManager.Update( gt );
        }

        public static void DrawEffects( SpriteBatch SB )
        {
            // Draw calls this except when paused, on the level summary or during the EndLevel
            // fade.
            EffectsManager.Draw( SB );
        }
        #endregion

        #endregion
    }
}
