/*
 * Gives static access to the Game1 instance passed to Init: its graphics device, full-screen flag
 * and game setup. Init must run first, since every other method dereferences the stored game.
 */
namespace Crystal_Hunters
{
    static class GameHelper
    {
        static Game1 theGame;

        public static int numSaves = 10;

        public static bool LockCharacterInput = false;

        static long currentAchievement = 0;

        public static void Init(Game1 newGame)
        {
            theGame = newGame;
            currentAchievement = 160;
        }

        public static Microsoft.Xna.Framework.Graphics.GraphicsDevice GetDevice()
        {
            return theGame.GraphicsDevice;
        }

        public static void ToggleFullScreen()
        {
            // Flipping the flag first means the game's ToggleFullScreen runs with the new value
            // already stored.
            theGame.bFullScreen = !theGame.bFullScreen;
            theGame.ToggleFullScreen();
        }

        public static bool GetFullScreen()
        {
            return theGame.bFullScreen;
        }

        public static bool InitGame()
        {
            return theGame.InitGame();
        }
    }
}
