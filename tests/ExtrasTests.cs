/*
 * Drives the shared running game through its menus, save file and audio, and checks what the
 * player would see and what gets saved. Every test acts on the same static game state, so each one
 * first sets the volumes, gender, achievements or menu state it depends on. Keys go in through
 * GameFixture.Press, and RunOneFrame adds a real update and draw.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Crystal_Hunters;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Crystal_Hunters.Tests
{
    /// <summary>
    /// Joins the fixture's "Game" collection, so these tests share the single GameFixture game and
    /// never run alongside the other classes.
    /// </summary>
    [Collection("Game")]
    public class ExtrasTests
    {
        readonly GameFixture fixture;

        public ExtrasTests(GameFixture fixture) { this.fixture = fixture; }

        /// <summary>
        /// An alias to the live level manager, so changes made through it act on the running game.
        /// </summary>
        static LevelManager Levels { get { return GameManager.mainLevelManager; } }

        /// <summary>
        /// Reopens the file on each call, so it always sees the latest write under the fixture's
        /// temporary SaveRoot.
        /// </summary>
        static XElement SavedOptions()
        {
            string file = Path.Combine(GameFixture.SaveRoot, "SavedGames", "Crystal Hunters Save Data", "Savegame.xml");
            return XDocument.Load(file).Root.Element("Options");
        }

        /// <summary>
        /// Twelve flags that are true only at the given indices: Achievements(0, 4) is true at 0
        /// and 4, and Achievements() is all false.
        /// </summary>
        internal static List<bool> Achievements(params int[] unlocked)
        {
            return Enumerable.Range(0, 12).Select(i => unlocked.Contains(i)).ToList();
        }

        [Fact]
        public void ASaveWrittenByOneLevelManagerIsReadBackByANewOne()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // German formatting writes 42.5 as "42,5", so the round trip also checks that saving
            // and loading agree under a comma-decimal culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Levels.currentChapter = 1;
            Levels.currentLevel = 2;
            Levels.farthestChapter = 1;
            Levels.farthestLevel = 2;
            Levels.UnlockLevel(1, 1);
            Levels.Chapters[1].levels[3].locked = true;
            Levels.Chapters[1].levels[1].metaData = new CH_LevelMetaData(2, 1, 42.5f);
            Game1.audioManager.SetMusicVolume(0.3f);
            Game1.audioManager.SetSoundVolume(0.6f);
            GameManager.Player1.SetGender("Girl");
            CH_AchievementManager.SetAchievementStates(Achievements(0, 4));
            Levels.SaveGame(false);

            // The live volumes, gender and achievements are overwritten after saving, so the
            // assertions can pass only if the values come back from the file.
            Game1.audioManager.SetMusicVolume(1);
            Game1.audioManager.SetSoundVolume(1);
            GameManager.Player1.SetGender("Boy");
            CH_AchievementManager.SetAchievementStates(Achievements());
            LevelManager loaded = new LevelManager();
            loaded.LoadLevels(GameManager.Content);

            Assert.Equal(new[] { 1, 2, 1, 2 }, new[] { loaded.currentChapter, loaded.currentLevel, loaded.farthestChapter, loaded.farthestLevel });
            // Expects three chapters, holding 2, 10 and 10 levels.
            Assert.Equal(new[] { 2, 10, 10 }, loaded.Chapters.Select(c => c.levels.Count));
            Level level = loaded.Chapters[1].levels[1];
            Assert.False(level.locked);
            Assert.True(loaded.Chapters[1].levels[3].locked);
            Assert.Equal(2, level.metaData.GetStars(true));
            Assert.Equal(1, level.metaData.GetDeaths(true));
            Assert.Equal(42.5f, level.metaData.GetDisplayTime_Fastest("NONE"));
            Assert.Equal(0.3f, Game1.audioManager.GetMusicVolume());
            Assert.Equal(0.6f, Game1.audioManager.GetSoundVolume());
            Assert.Equal("Girl", GameManager.Player1.GetGender());
            Assert.Equal(Achievements(0, 4), CH_AchievementManager.GetAchievementStates());
            Assert.Equal(0.5f, loaded.Chapters[1].backgrounds[1].speed);
            CultureInfo.CurrentCulture = culture;
        }

        [Fact]
        public void OptionsKeysMoveTheVolumesAndChangeTheCharacterAndEscapeSavesThem()
        {
            Game1.audioManager.SetMusicVolume(1);
            Game1.audioManager.SetSoundVolume(1);
            GameManager.Player1.SetGender("Boy");
            GameFixture.InMenu(MenuState.MainMenu);
            // Right and Enter open Extras from the main menu, and a second Right and Enter open
            // its second item, Options.
            GameFixture.Press(Keys.Right, Keys.Enter, Keys.Right, Keys.Enter);
            Assert.Equal(MenuState.Options, MenuManager.MenuState);

            // Each press moves a volume by 0.1: one Left on the first row gives sound 0.9, two
            // Lefts on the second give music 0.8, and Right on the third switches Boy to Girl. The
            // music check reads MediaPlayer.Volume, so it proves the value reached the player.
            GameFixture.Press(Keys.Left, Keys.Down, Keys.Left, Keys.Left, Keys.Down, Keys.Right);
            Assert.Equal(0.9f, Game1.audioManager.GetSoundVolume(), 3);
            Assert.Equal(0.8f, MediaPlayer.Volume, 3);
            Assert.Equal("Girl", GameManager.Player1.GetGender());

            // Escape leaves Options for Extras and writes the options to the save file. The
            // float.Parse calls below read them back under the current culture.
            GameFixture.Press(Keys.Escape);
            Assert.Equal(MenuState.MainMenu_Extras, MenuManager.MenuState);
            Assert.Equal(0.9f, float.Parse(SavedOptions().Attribute("SoundVolume").Value), 3);
            Assert.Equal(0.8f, float.Parse(SavedOptions().Attribute("MusicVolume").Value), 3);
            Assert.Equal("Girl", SavedOptions().Attribute("Gender").Value);
        }

        [Fact]
        public void EveryExtrasScreenOpensAndIsDrawn()
        {
            GameFixture.InMenu(MenuState.MainMenu);
            GameFixture.Press(Keys.Right, Keys.Enter);
            Assert.Equal(MenuState.MainMenu_Extras, MenuManager.MenuState);
            fixture.Game.RunOneFrame();

            // Enter on the default first item opens HowToPlay. Each loop pass then moves right
            // once from the item just left, reaching Options, Stats and Credits in turn.
            GameFixture.Press(Keys.Enter);
            Assert.Equal(MenuState.HowToPlay, MenuManager.MenuState);
            fixture.Game.RunOneFrame();
            GameFixture.Press(Keys.Right);
            fixture.Game.RunOneFrame();
            GameFixture.Press(Keys.Escape);

            foreach (MenuState screen in new[] { MenuState.Options, MenuState.Stats, MenuState.Credits })
            {
                GameFixture.Press(Keys.Right, Keys.Enter);
                Assert.Equal(screen, MenuManager.MenuState);
                GameFixture.Press(Keys.Right);
                fixture.Game.RunOneFrame();
                if (screen == MenuState.Stats)
                {
                    // Down then Enter in Stats opens the Gallery, so that screen is drawn too.
                    GameFixture.Press(Keys.Down, Keys.Enter);
                    Assert.Equal(MenuState.Gallery, MenuManager.MenuState);
                    fixture.Game.RunOneFrame();
                    GameFixture.Press(Keys.Escape);
                }
                GameFixture.Press(Keys.Escape);
                Assert.Equal(MenuState.MainMenu_Extras, MenuManager.MenuState);
            }
        }

        [Theory]
        [InlineData(false, "Stats")]
        [InlineData(true, "Gallery")]
        public void AGalleryPictureOpensOnlyOnceItsAchievementIsUnlocked(bool chapterOneDone, string afterEscape)
        {
            // Achievement 0 alone decides the case. When it is unlocked, Enter opens the picture
            // and Escape only closes it, so the Gallery stays open; when it is locked, Enter does
            // nothing and Escape goes back to Stats.
            CH_AchievementManager.SetAchievementStates(chapterOneDone ? Achievements(0) : Achievements());
            GameFixture.InMenu(MenuState.Gallery);
            GameFixture.Press(Keys.Down);

            GameFixture.Press(Keys.Enter, Keys.Escape);

            Assert.Equal(afterEscape, MenuManager.MenuState.ToString());
        }

        [Fact]
        public void TenPlatinumMedalsUnlockTheirAchievementWhichPopsUpAndIsSaved()
        {
            CH_AchievementManager.SetAchievementStates(Achievements());
            // Gives each of the ten levels of chapter index 1 three stars and a time recorded
            // right after its timer is reset.
            foreach (Level level in Levels.Chapters[1].levels)
            {
                level.metaData.ResetTimer();
                level.metaData.SetStars(3);
                level.metaData.RecordTime();
            }

            GameFixture.InMenu(MenuState.MainMenu);

            // The check may take up to 6 * 60 fixture frames, six seconds of game time at 1/60
            // second each; ten medals must not also unlock the fifteen-medal achievement.
            Assert.True(GameFixture.RunUntil(() => CH_AchievementManager.IsAchievementUnlocked("10 Platinums"), 6 * 60));
            Assert.False(CH_AchievementManager.IsAchievementUnlocked("15 Platinums"));
            Assert.NotNull(EffectsManager.FindEffect("10 Platinums"));
            string special = XDocument.Load(Path.Combine(GameFixture.SaveRoot, "SavedGames", "Crystal Hunters Save Data", "Savegame.xml")).Root.Element("Special").Value;
            Assert.True(special[2 + 4] >= '5');
        }

        [Fact]
        public void ChapterMusicAndEverySoundCueOfTheGamePlay()
        {
            Game1.audioManager.PlayLevelMusic((int)CHAPTERS.CHAPTER_ONE);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            // The fade is driven only by audio updates, and 120 of them must stop the music;
            // playing again afterwards checks that music can restart after a fade.
            Game1.audioManager.FadeLevelMusic();
            for (int i = 0; i < 120; i++)
                Game1.audioManager.Update();
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);
            Game1.audioManager.PlayLevelMusic((int)CHAPTERS.CHAPTER_ONE);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);

            // Plays each of the game's cue names from "Sound_Bank" in turn, then runs one audio
            // update.
            foreach (string cue in new[] { "Bullet_Hit_Defender_1", "Bullet_Hit_Defender_2", "Bullet_Shot", "Enemy_Spot_Kill", "Laser_Death",
                "Last_Crystal_Get", "LevelEnd_Open", "Locked_Door_Closing", "Locked_Door_Open", "Menu_Back", "Menu_Cycle", "Menu_Select",
                "Normal_Crystal_Get", "Player_Death", "Pressure_Switch_Released", "Switch_Hit" })
                Game1.audioManager.Play("Sound_Bank", cue);
            Game1.audioManager.Update();
        }
    }
}
