using System;
using System.Collections.Generic;
using System.IO;
using Crystal_Hunters;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Crystal_Hunters.Tests
{
    /// <summary>
    /// One real Game1 for the whole run (MonoGame keeps one window per process), started as a player starts it:
    /// splash, a key, "Loading...", main menu. Saves go to a temporary folder, never the user's own.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        public static readonly string SaveRoot = Path.Combine(Path.GetTempPath(), "ch-tests-" + Guid.NewGuid().ToString("N"));
        internal readonly Game1 Game;
        internal readonly List<string> StartStates = new List<string>();
        static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.0 / 60));

        public GameFixture()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", SaveRoot);
            Game = new Game1();
            Game.RunOneFrame();
            Record();
            Press(Keys.Enter);
            Record();
            Press(Keys.Enter);
            Record();
            for (int i = 0; i < 3 && !Game1.bSaveDeviceAcquired; i++)
                Game.RunOneFrame();
            Record();
        }

        void Record() { StartStates.Add(MenuManager.MenuState + "/" + GameManager.GameState); }

        /// <summary>One frame of the game's own update with the key down now and up the frame before.</summary>
        internal static void Press(params Keys[] keys)
        {
            InputHelper.OKS = new KeyboardState();
            InputHelper.NKS = new KeyboardState(keys);
            Update();
            InputHelper.OKS = InputHelper.NKS;
            InputHelper.NKS = new KeyboardState();
        }

        /// <summary>What Game1.Update does after reading the devices.</summary>
        internal static void Update(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                GameManager.Update(Frame);
                GameManager.ProcessTime(Frame);
                Game1.audioManager.Update();
            }
        }

        public void Dispose()
        {
            Game.Dispose();
            Directory.Delete(SaveRoot, true);
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
