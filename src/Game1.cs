/*
 * Runs the game loop: the constructor asks for an 800 by 600 back buffer with a stencil buffer,
 * and LoadContent fills the public static font, texture, stencil, effect and audio fields. Other
 * classes read those shared statics, so they work only after LoadContent has run. Each frame,
 * Update reads input before handing the time to GameManager, and Draw gives GameManager a world
 * batch and a HUD batch. InitGame reads the gamertag, picks a save device and initializes
 * GameManager once. ExitGame and ToggleFullScreen act on the running instance.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Crystal_Hunters
{
    /// <summary>
    /// Explicit values let a chapter be cast to an int, so (int)CHAPTERS.CHAPTER_ONE is 1 and
    /// TECH_DEMO is 5; the tests pass such casts to PlayLevelMusic.
    /// </summary>
    enum CHAPTERS
    {
        TUTORIAL = 0, CHAPTER_ONE = 1, CHAPTER_TWO = 2, CHAPTER_THREE = 3, CHAPTER_FOUR = 4, TECH_DEMO = 5, EPILOGUE = 6
    }

    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Created in the constructor, before the device exists, so that the preferred sizes and
        /// formats set there take effect; ToggleFullScreen later changes the mode through it.
        /// </summary>
        GraphicsDeviceManager graphics;
        /// <summary>
        /// GameManager draws into two batches in one pass. SBHUD is ended after SB, so everything
        /// in it is drawn over the world whatever layer depths the world sprites use.
        /// </summary>
        SpriteBatch SB;
        SpriteBatch SBHUD;
        /// <summary>
        /// Set by the constructor so that the static ExitGame can reach the instance; it is null
        /// until a Game1 has been constructed.
        /// </summary>
        static Game1 theGame;

        /// <summary>
        /// Prefix with a trailing backslash for asset paths. Texture and font loads put "..\\" in
        /// front of it because ContentManager already roots at "Content", while the audio paths
        /// pass it to AudioManager as is.
        /// </summary>
        public static string g_ContentDir = "Content\\";
        public static AudioManager audioManager;
        /// <summary>
        /// The single source of the resolution. The back buffer, the camera viewport and the alpha
        /// effect's projection all read it, so changing it here changes all three.
        /// </summary>
        public static Rectangle ScreenRect = new Rectangle(0, 0, 800, 600);
        public static Color ourPurple = new Color(156, 102, 194);

        // Saving
        public static StorageDevice saveDevice;
        public static StorageContainer saveContainer;
        /// <summary>
        /// Keeps this placeholder unless InitGame finds at least one signed-in gamer.
        /// </summary>
        public static string xboxGamertag = "INVALID_GAMER";
        /// <summary>
        /// Set only at the end of InitGame; after that, later calls to InitGame return at once.
        /// </summary>
        public static bool bSaveDeviceAcquired = false;
        /// <summary>
        /// ToggleFullScreen copies this value to the device unchanged, so callers must set it to
        /// the wanted mode before calling.
        /// </summary>
        public bool bFullScreen = false;

        // Fonts
        public static SpriteFont fontSmall, fontLarge, fontWordBubble, fontWordBubble_Small, fontAchievement;

        // Sprites
        public static Texture2D sprPlayer, sprMenuCrystal, sprLevelEnd, sprLockedDoor, sprGroundSwitch, sprDirectionalPanel,
            sprCrystal_Normal, sprCrystal_Shot, sprCrystal_Time, sprCrystal_ShotSingle, sprWallSwitch, sprLaser,
            sprLaserBeam, sprMirror, sprDefender, sprDefenderOutline, sprWarrior, sprSentinel, sprBlocker,
            sprSleeper, sprMovableBlock, sprShortWall, sprBullet;
        public static Texture2D sprElectricSpark, sprSpark, sprLightSpark, sprPlayerZap, sprWake, sprEnergyBolt, sprDust,
            sprDustBright, sprCrystalShatter, sprLightningBeam, sprWordBubbleFrame, sprAchievementFrame,
            sprTestAchievement, sprGramps;
        public static Texture2D sprHelpArrows, sprHelpMove, sprHelpTapSpace, sprHelpShootingDefender, sprHelpHoldSpace, sprHelpUndo;
        public static Texture2D sprMainMenuBackground, sprMainMenuTitle, sprPrelude_Screen, sprExtrasBanner, sprMainStart,
            sprMainCredits, sprMainExit, sprExtras_HowToPlay_Highlight, sprExtras_Options_Highlight,
            sprExtras_Stats_Highlight, sprExtras_Credits_Highlight, sprPauseMenu, sprPause_Resume_Highlight,
            sprPause_Restart_Highlight, sprPause_Help_Highlight, sprPause_Exit_Highlight, sprPauseArrow,
            sprPlayTutorial_Menu, sprPlayTutorial_Yes, sprPlayTutorial_No, sprHowToPlayBanner;
        public static Texture2D sprHUDBar, sprHUDCrystalFull, sprHUDCrystalUsed, sprHUDCrystalEmpty, sprLevelSummaryFrame,
            sprStar_Lit, sprStar_Dark, sprPlatinumMedal, sprPlatinum_Setting, sprDeathIcon, sprSlider_Icon,
            sprSlider_Bar, sprMusicVolumeIcon, sprSoundVolumeIcon, sprArrowHorizontal, sprArrowVertical,
            sprSinglePixel;

        // Menu crystal stencils
        public static DepthStencilState stencilDrawStencils, stencilDrawInside, stencilClear;
        public static AlphaTestEffect alphaeffect;

        /// <summary>
        /// The preferred settings must be in place before the device is created when the game
        /// starts. Depth24Stencil8 supplies the 8 stencil bits that the menu stencil states need;
        /// with a format that has no stencil, those tests would have no buffer to use.
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = ScreenRect.Width;
            graphics.PreferredBackBufferHeight = ScreenRect.Height;
            graphics.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;
            Content.RootDirectory = "Content";
            theGame = this;
            GameHelper.Init(this);
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// </summary>
        protected override void Initialize()
        {
            // The viewport is set before base.Initialize, because the framework's Initialize calls
            // LoadContent and the camera then already has the screen size.
            Camera.Viewport = ScreenRect;
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // SpriteBatch needs GraphicsDevice, which exists only by the time LoadContent runs, so
            // the batches cannot be built in the constructor.
            SB = new SpriteBatch(GraphicsDevice);
            SBHUD = new SpriteBatch(GraphicsDevice);

            // The root is "Content", so "..\\" + "Content\\" + "Fonts\\fontSmall" resolves from
            // Content back into Content\Fonts\fontSmall. Every asset below is loaded the same way.
            fontSmall = Content.Load<SpriteFont>("..\\" + g_ContentDir + "Fonts\\fontSmall");
            fontLarge = Content.Load<SpriteFont>("..\\" + g_ContentDir + "Fonts\\fontLarge");
            fontWordBubble = Content.Load<SpriteFont>("..\\" + g_ContentDir + "Fonts\\fontWordBubble");
            fontWordBubble_Small = Content.Load<SpriteFont>("..\\" + g_ContentDir + "Fonts\\fontWordBubble_Small");
            fontAchievement = Content.Load<SpriteFont>("..\\" + g_ContentDir + "Fonts\\fontAchievement");

            sprPlayer = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Sprites\\Player");
            sprMenuCrystal = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Sprites\\MenuCrystal");
            sprLevelEnd = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Sprites\\LevelEnd");
            sprLockedDoor = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Sprites\\LockedDoor");
            sprGroundSwitch = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Sprites\\GroundSwitch");
            sprDirectionalPanel = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Sprites\\DirectionalPanel");
            sprCrystal_Normal = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Sprites\\Crystal_Normal");
            sprCrystal_Shot = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Sprites\\Crystal_Shot");
            sprCrystal_Time = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Sprites\\Crystal_Time");
            sprCrystal_ShotSingle = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Sprites\\Crystal_ShotSingle");
            sprWallSwitch = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Sprites\\WallSwitch");
            sprLaser = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Sprites\\Laser");
            sprLaserBeam = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Sprites\\LaserBeam");
            sprMirror = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Sprites\\Mirror");
            sprDefender = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Sprites\\Defender");
            sprDefenderOutline = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Sprites\\DefenderOutline");
            sprWarrior = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Sprites\\Warrior");
            sprSentinel = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Sprites\\Sentinel");
            sprBlocker = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Sprites\\Blocker");
            sprSleeper = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Sprites\\Sleeper");
            sprMovableBlock = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Sprites\\MovableBlock");
            sprShortWall = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Sprites\\ShortWall");
            sprBullet = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Sprites\\Bullet");
            sprElectricSpark = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Effects\\ElectricSpark");
            sprSpark = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Effects\\Spark");
            sprLightSpark = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Effects\\LightSpark");
            sprPlayerZap = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Effects\\PlayerZap");
            sprWake = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Effects\\Wake");
            sprEnergyBolt = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Effects\\EnergyBolt");
            sprDust = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Effects\\Dust");
            sprDustBright = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Effects\\DustBright");
            sprCrystalShatter = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Effects\\CrystalShatter");
            sprLightningBeam = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Effects\\LightningBeam");
            sprWordBubbleFrame = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Effects\\WordBubbleFrame");
            sprAchievementFrame = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Effects\\AchievementFrame");
            sprTestAchievement = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Effects\\TestAchievement");
            sprGramps = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Effects\\Gramps");
            sprHelpArrows = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Help\\HelpArrows");
            sprHelpMove = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Help\\HelpMove");
            sprHelpTapSpace = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Help\\HelpTapSpace");
            sprHelpShootingDefender = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Help\\HelpShootingDefender");
            sprHelpHoldSpace = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Help\\HelpHoldSpace");
            sprHelpUndo = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Help\\HelpUndo");
            sprMainMenuBackground = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Menus\\MainMenuBackground");
            sprMainMenuTitle = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Menus\\MainMenuTitle");
            sprPrelude_Screen = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Menus\\Prelude_Screen");
            sprExtrasBanner = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Menus\\ExtrasBanner");
            sprMainStart = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Menus\\MainStart");
            sprMainCredits = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Menus\\MainCredits");
            sprMainExit = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Menus\\MainExit");
            sprExtras_HowToPlay_Highlight = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Menus\\Extras_HowToPlay_Highlight");
            sprExtras_Options_Highlight = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Menus\\Extras_Options_Highlight");
            sprExtras_Stats_Highlight = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Menus\\Extras_Stats_Highlight");
            sprExtras_Credits_Highlight = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Menus\\Extras_Credits_Highlight");
            sprPauseMenu = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Menus\\PauseMenu");
            sprPause_Resume_Highlight = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Menus\\Pause_Resume_Highlight");
            sprPause_Restart_Highlight = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Menus\\Pause_Restart_Highlight");
            sprPause_Help_Highlight = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Menus\\Pause_Help_Highlight");
            sprPause_Exit_Highlight = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Menus\\Pause_Exit_Highlight");
            sprPauseArrow = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Menus\\PauseArrow");
            sprPlayTutorial_Menu = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Menus\\PlayTutorial_Menu");
            sprPlayTutorial_Yes = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Menus\\PlayTutorial_Yes");
            sprPlayTutorial_No = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Menus\\PlayTutorial_No");
            sprHowToPlayBanner = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\Menus\\HowToPlayBanner");
            sprHUDBar = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\HUD\\HUDBar");
            sprHUDCrystalFull = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\HUD\\HUDCrystalFull");
            sprHUDCrystalUsed = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\HUD\\HUDCrystalUsed");
            sprHUDCrystalEmpty = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\HUD\\HUDCrystalEmpty");
            sprLevelSummaryFrame = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\HUD\\LevelSummaryFrame");
            sprStar_Lit = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\HUD\\Star_Lit");
            sprStar_Dark = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\HUD\\Star_Dark");
            sprPlatinumMedal = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\HUD\\PlatinumMedal");
            sprPlatinum_Setting = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\HUD\\Platinum_Setting");
            sprDeathIcon = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\HUD\\DeathIcon");
            sprSlider_Icon = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\HUD\\Slider_Icon");
            sprSlider_Bar = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\HUD\\Slider_Bar");
            sprMusicVolumeIcon = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\HUD\\MusicVolumeIcon");
            sprSoundVolumeIcon = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\HUD\\SoundVolumeIcon");
            sprArrowHorizontal = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\HUD\\ArrowHorizontal");
            sprArrowVertical = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\HUD\\ArrowVertical");
            sprSinglePixel = Content.Load<Texture2D>("..\\" + g_ContentDir + "Textures\\HUD\\SinglePixel");

            // The menu crystals write 1 to the stencil, the chapter backgrounds draw where it is 1, then it is cleared
            stencilDrawStencils = new DepthStencilState { StencilEnable = true, DepthBufferEnable = false,
                StencilFunction = CompareFunction.Always, StencilPass = StencilOperation.Replace, ReferenceStencil = 1 };
            // Equal with Keep passes only pixels whose stencil value is 1 and leaves the value
            // alone, so several draws can reuse the same mask.
            stencilDrawInside = new DepthStencilState { StencilEnable = true, DepthBufferEnable = false,
                StencilFunction = CompareFunction.Equal, StencilPass = StencilOperation.Keep, ReferenceStencil = 1 };
            // Always with Zero writes 0 wherever something is drawn, so only the area that is
            // drawn over gets reset.
            stencilClear = new DepthStencilState { StencilEnable = true, DepthBufferEnable = false,
                StencilFunction = CompareFunction.Always, StencilPass = StencilOperation.Zero, ReferenceStencil = 0 };

            // A custom effect is needed for the stencil pass, because stencil writes ignore alpha
            // blending.
            alphaeffect = new AlphaTestEffect(GraphicsDevice);
            // Maps pixel coordinates, x from 0 to 800 and y from 0 down to 600, onto the screen
            // the way SpriteBatch does, so that sprites drawn with this effect line up with normal
            // sprites.
            alphaeffect.Projection = Matrix.CreateOrthographicOffCenter(0, ScreenRect.Width, ScreenRect.Height, 0, 0, 1);
            alphaeffect.View = Matrix.Identity;
            alphaeffect.World = Matrix.Identity;
            alphaeffect.VertexColorEnabled = true;
            // Greater than 0 discards fully transparent texels, so a crystal sprite writes stencil
            // only where it is visible and not across its whole rectangle.
            alphaeffect.AlphaFunction = CompareFunction.Greater;
            alphaeffect.ReferenceAlpha = 0;

            // Loads the audio settings file and registers a wave bank and a sound bank under
            // names; later Play calls choose the bank by that name, as "Sound_Bank" in the tests.
            audioManager = new AudioManager(g_ContentDir + "Audio\\Crystal_Hunters.xgs", Content);
            audioManager.AddWaveBank("Wave_Bank", g_ContentDir + "Audio\\Wave_Bank.xwb", false);
            audioManager.AddSoundBank("Sound_Bank", g_ContentDir + "Audio\\Sound_Bank.xsb");

            // These run after every asset is loaded; MenuManager is handed Content to build its
            // menu items.
            CH_AchievementManager.InitializeAchievements();
            StringEventManager.Initialize();
            MenuManager.CreateMenuItems(Content);
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // Input is read first so that GameManager sees this frame's keys. The test fixture
            // repeats the same three steps in this order.
            InputHelper.UpdateStates();
            GameManager.Update(gameTime);
            GameManager.ProcessTime(gameTime);
            // Audio advances once per frame; the tests drive a music fade to its end purely by
            // calling this.
            audioManager.Update();

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            // Both batches gather sprites until End, and FrontToBack sorts each batch by
            // layerDepth on its own; nothing appears on screen before the End calls.
            SB.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);
            SBHUD.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);
            GameManager.Draw(SB, SBHUD);
            SB.End();
            SBHUD.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Signs the gamer in, opens the save device and loads the game; MenuManager calls it until it succeeds.
        /// </summary>
        public bool InitGame()
        {
            // Once a device has been acquired, every later call returns true without doing
            // anything.
            if (bSaveDeviceAcquired)
                return true;

            // Takes the first signed-in gamer's tag; with nobody signed in, the placeholder stays.
            if (Gamer.SignedInGamers.Count > 0)
                xboxGamertag = Gamer.SignedInGamers[0].Gamertag;
            // EndShowSelector waits for the result of BeginShowSelector, so this line blocks until
            // the selector finishes.
            saveDevice = StorageDevice.EndShowSelector(StorageDevice.BeginShowSelector(null, null));

            // Runs only after a save device is chosen.
            GameManager.Initialize(0, Content);

            // The flag is set last, so if anything above throws, the next call starts over from
            // the beginning.
            bSaveDeviceAcquired = true;
            return true;
        }

        /// <summary>
        /// Static so that menu code can quit without holding the instance; it depends on theGame
        /// having been set by the constructor.
        /// </summary>
        public static void ExitGame()
        {
            theGame.Exit();
        }

        public void ToggleFullScreen()
        {
            // Applies bFullScreen as it stands; ApplyChanges is what makes the device actually
            // switch mode.
            graphics.IsFullScreen = bFullScreen;
            graphics.ApplyChanges();
        }
    }
}
