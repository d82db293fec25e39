using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
        /// <summary>
        /// A new folder for each run keeps saves from one run out of the next.
        /// </summary>
        public static readonly string SaveRoot = Path.Combine(Path.GetTempPath(), "ch-tests-" + Guid.NewGuid().ToString("N"));
        internal readonly Game1 Game;
        internal readonly List<string> StartStates = new List<string>();
        /// <summary>
        /// Each update advances 1/60 s.
        /// </summary>
        static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.0 / 60));

        public GameFixture()
        {
            // This has to be set before Game1 is built, so the save location resolves under
            // SaveRoot.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", SaveRoot);
            Game = new Game1();
            Game.RunOneFrame();
            Record();
            Press(Keys.Enter);
            Record();
            Press(Keys.Enter);
            Record();
            // The save device may take a few frames. This gives up after three frames whether or
            // not it is acquired.
            for (int i = 0; i < 3 && !Game1.bSaveDeviceAcquired; i++)
                Game.RunOneFrame();
            Record();
        }

        void Record() { StartStates.Add(MenuManager.MenuState + "/" + GameManager.GameState); }

        /// <summary>
        /// These are the keys the next Update reports as down. It is shared by Press, Hold and
        /// Walk.
        /// </summary>
        static Keys[] held = new Keys[0];

        /// <summary>Key presses in turn: for each, one frame of the game's own update with the key down, then one with it up.</summary>
        internal static void Press(params Keys[] keys)
        {
            Keys[] before = held;
            foreach (Keys key in keys)
            {
                // The key is added to what is already held. One frame down, then one frame up,
                // makes each press a new key-down edge even when the same key repeats.
                held = before.Concat(new[] { key }).ToArray();
                Update();
                held = before;
                Update();
            }
        }

        /// <summary>What Game1.Update does, with the keys held as InputHelper would read them.</summary>
        internal static void Update(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                // NKS moves to OKS before the new state is read, because a press is seen as a key
                // in NKS but not in OKS. Reversing the order loses that edge.
                InputHelper.OKS = InputHelper.NKS;
                InputHelper.NKS = new KeyboardState(held);
                GameManager.Update(Frame);
                GameManager.ProcessTime(Frame);
                Game1.audioManager.Update();
            }
        }

        /// <summary>Starts a level as the level select does and runs its fade-in until it is played.</summary>
        internal static void StartLevel(int chapter, int level)
        {
            // This waits out a pending death or restart first, so it cannot replace the level
            // started below.
            RunUntil(() => GameManager.GameState != GameState.PlayerDeath && GameManager.GameState != GameState.RestartLevel, 600);
            // Objects and word bubbles left from the previous level are cleared before loading.
            GameManager.ObjectManager.ClearObjects();
            StringEventManager.ResetBlurbs();
            GameManager.mainLevelManager.currentChapter = chapter;
            GameManager.mainLevelManager.currentLevel = level;
            GameManager.StartLevel(GameManager.mainLevelManager.GetCurrentLevel());
            RunUntil(() => GameManager.GameState == GameState.Playing, 200);
        }

        /// <summary>Updates frame by frame, clearing Gramps' word bubbles with Enter, until the condition holds.</summary>
        internal static bool RunUntil(Func<bool> done, int frames)
        {
            for (int i = 0; i < frames && !done(); i++)
            {
                // Enter is pressed on every other step. Press itself takes two updates, so one
                // call runs more than `frames` updates.
                if (GameHelper.LockCharacterInput && i % 2 == 0)
                    Press(Keys.Enter);
                else
                    Update();
            }
            // The condition is checked again, so reaching it on the last frame still counts.
            return done();
        }

        /// <summary>Holds a direction key, as a player does, until the player has walked one tile.</summary>
        internal static bool Walk(Keys key)
        {
            Vector2 start = GameManager.Player1.Position;
            held = new[] { key };
            bool arrived = RunUntil(() =>
            {
                Vector2 moved = GameManager.Player1.Position - start;
                // A tile is 32 px. Leaving Playing also ends the walk, as when the player dies or
                // steps onto the exit.
                return Math.Abs(moved.X) + Math.Abs(moved.Y) >= 32 || GameManager.GameState != GameState.Playing;
            }, 260);
            // The key is released for one frame, so the next Walk starts with a new press.
            held = new Keys[0];
            Update();
            return arrived;
        }

        /// <summary>Walks a path such as "R R D", one tile a letter (U, D, L, R); false if a step could not be made.</summary>
        internal static bool Walk(string path)
        {
            bool all = true;
            foreach (string step in path.Split(' '))
                all &= Walk(step == "U" ? Keys.Up : step == "D" ? Keys.Down : step == "L" ? Keys.Left : Keys.Right);
            return all;
        }

        /// <summary>Holds keys down for a number of frames.</summary>
        internal static void Hold(int frames, params Keys[] keys)
        {
            held = keys;
            Update(frames);
            held = new Keys[0];
        }

        internal static void InMenu(MenuState state)
        {
            GameManager.GameState = GameState.MainMenu;
            MenuManager.MenuState = state;
            MenuManager.DefaultSelection();
            // These 90 frames let the forced menu state settle before keys are pressed.
            Update(90);
        }

        public void Dispose()
        {
            Game.Dispose();
            // The save folder is removed with the game.
            if (Directory.Exists(SaveRoot))
                Directory.Delete(SaveRoot, true);
        }
    }

    /// <summary>
    /// Every class in this collection shares one GameFixture, and tests never run in parallel.
    /// </summary>
    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
