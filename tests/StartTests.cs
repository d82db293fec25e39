/*
 * Checks, against a startup run recorded by the shared game fixture, that key presses move the
 * game from splash to main menu and that saving and level data are ready.
 */
using System.IO;
using Crystal_Hunters;
using Xunit;

namespace Crystal_Hunters.Tests
{
    /// <summary>
    /// xUnit runs classes in one collection one at a time, which matters because these asserts read
    /// static game state.
    /// </summary>
    [Collection("Game")]
    public class StartTests
    {
        readonly GameFixture fixture;

        public StartTests(GameFixture fixture) { this.fixture = fixture; }

        [Fact]
        public void KeyPressesLeadFromSplashThroughLoadingToMainMenu()
        {
            Assert.Equal(new[] { "SplashScreens/PreGameHold", "PreGameHold/PreGameHold", "PreGameHold/PreGameHold", "MainMenu/MainMenu" },
                fixture.StartStates);
            Assert.True(Game1.bSaveDeviceAcquired);
            Assert.NotNull(Game1.saveDevice);
            Assert.Equal(3, GameManager.mainLevelManager.Chapters.Count);
            Assert.NotNull(GameManager.Player1);
            // The save file must exist under the fixture's save root.
            Assert.True(File.Exists(Path.Combine(GameFixture.SaveRoot, "SavedGames", "Crystal Hunters Save Data", "Savegame.xml")));
        }
    }
}
