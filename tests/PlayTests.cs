/*
 * Plays levels of the shared game by simulated keys and checks the resulting game state, object
 * states and positions, which are in pixels at 32 to a tile. Most tests start with
 * GameFixture.StartLevel, which waits out a death or restart, clears the objects and fades the
 * level in, so each test begins from a freshly played level whatever ran before it. Walk moves one
 * tile per letter, and RunUntil clears Gramps' word bubbles, so the scripted paths are not blocked
 * by dialogue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Crystal_Hunters;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Crystal_Hunters.Tests
{
    [Collection("Game")]
    public class PlayTests
    {
        /// <summary>
        /// An alias to the live level manager, so its fields can be set and read directly.
        /// </summary>
        static LevelManager Levels { get { return GameManager.mainLevelManager; } }

        /// <summary>
        /// Finds a level object by name and casts it; an object of another type throws
        /// InvalidCastException, and a missing name gives null.
        /// </summary>
        static T Object<T>(string name) where T : CH_Object { return (T)GameManager.ObjectManager.GetObjectByName(name); }

        [Theory]
        [InlineData(false, 0)]
        [InlineData(true, 1)]
        public void FirstStartShowsThePreludeAndAsksAboutTheTutorial(bool skipTutorial, int chapter)
        {
            GameFixture.InMenu(MenuState.MainMenu);
            // The test sets chapter 1 level 0 as current and locks the second tutorial level; from
            // this state the Enter presses below lead through the prelude.
            Levels.currentChapter = 1;
            Levels.currentLevel = 0;
            Levels.Chapters[0].levels[1].locked = true;

            GameFixture.Press(Keys.Enter);
            Assert.Equal(MenuState.TransitionMainToLevel, MenuManager.MenuState);
            GameFixture.Press(Keys.Enter);
            Assert.Equal(MenuState.LevelSelect, MenuManager.MenuState);
            GameFixture.Press(Keys.Enter);
            Assert.Equal(MenuState.Prelude, MenuManager.MenuState);
            GameFixture.Press(Keys.Enter);
            Assert.Equal(MenuState.Prelude_Inquiry, MenuManager.MenuState);
            // Right moves the tutorial question from its first answer to its second. With the
            // first answer the game starts chapter 0, and with the second it starts chapter 1.
            if (skipTutorial)
                GameFixture.Press(Keys.Right);
            GameFixture.Press(Keys.Enter);

            Assert.True(GameFixture.RunUntil(() => GameManager.GameState == GameState.Playing, 200));
            Assert.Equal(chapter, Levels.currentChapter);
            Assert.Equal(Levels.Chapters[chapter].levels[0].fileName, GameManager.currentLevel);
        }

        [Fact]
        public void LevelSelectScrollsButALockedLevelCannotBeStarted()
        {
            GameFixture.InMenu(MenuState.LevelSelect);
            Levels.currentChapter = 1;
            Levels.currentLevel = 0;
            // The test calls LockInterps right after setting the position by hand, before any keys
            // are held.
            Levels.LockInterps();
            Levels.Chapters[1].levels[1].locked = true;

            // Holding Right for 20 frames, then letting 60 frames settle, moves the selection by
            // one level, to index 1, which was just locked; Enter therefore leaves the level
            // select open.
            GameFixture.Hold(20, Keys.Right);
            GameFixture.Update(60);
            Assert.Equal(1, Levels.currentLevel);
            GameFixture.Press(Keys.Enter);
            Assert.Equal(MenuState.LevelSelect, MenuManager.MenuState);

            GameFixture.Hold(20, Keys.Up);
            Assert.Equal(0, Levels.currentChapter);
        }

        [Fact]
        public void TutorialOneIsPlayedToItsSummaryAndAKeyStartsTheNextLevel()
        {
            GameFixture.StartLevel(0, 0);
            // Tutorial one has a single crystal to collect.
            Assert.Equal(1, GameManager.NumCrystals);

            // Seventeen tile steps collect the crystal and reach the exit; Walk returns false if
            // any step fails.
            Assert.True(GameFixture.Walk("R R D D R R R U U R D D D R U R R"));

            Assert.Equal(GameState.LevelSummary, GameManager.GameState);
            Assert.Equal(3, Levels.GetCurrentLevelData().metaData.GetStars(false));
            // Enter on the summary moves to the next level, which must now be unlocked and loaded
            // as Tutorial_2.xml.
            GameFixture.Press(Keys.Enter);
            Assert.True(GameFixture.RunUntil(() => GameManager.GameState == GameState.Playing, 300));
            Assert.Equal("Tutorial_2.xml", GameManager.currentLevel);
            Assert.False(Levels.Chapters[0].levels[1].locked);
        }

        [Fact]
        public void TutorialTwoGivesShotsThatPushThenHideTheDefenderAndATimeCrystal()
        {
            GameFixture.StartLevel(0, 1);
            GameFixture.Walk("R R R");
            Assert.Equal(2, GameManager.Player1.ShotNumber);
            CH_CrystalDefender defender = Object<CH_CrystalDefender>("Crystal_2_6");

            // The first shot turns the defender into an egg. After 30 frames, holding Right for 12
            // frames pushes it, so its X velocity is nonzero.
            GameFixture.Press(Keys.Space);
            GameFixture.RunUntil(() => defender.myState != DefenderState.Normal, 60);
            Assert.Equal(DefenderState.Egg, defender.myState);
            Vector2 basePosition = defender.Position;
            GameFixture.Update(30);
            GameFixture.Hold(12, Keys.Right);
            Assert.NotEqual(0, defender.Velocity.X);
            // The second shot uses the last of the two shots and hides the defender. After 30
            // frames it is back at the position where it became an egg.
            GameFixture.Press(Keys.Space);
            GameFixture.RunUntil(() => defender.myState == DefenderState.Invisible, 60);
            Assert.Equal(0, GameManager.Player1.ShotNumber);
            Assert.Equal(DefenderState.Invisible, defender.myState);
            GameFixture.Update(30);
            Assert.Equal(basePosition, defender.Position);

            Assert.True(GameFixture.Walk("R R R R U R"));
            Assert.True(GameManager.Player1.hasTimePowerup);
            // Control halves the time rate while the time crystal is held, and after seven seconds
            // of frames the rate is back to 1.0.
            GameFixture.Press(Keys.LeftControl);
            Assert.Equal(0.5f, GameManager.TimeModifier);
            GameFixture.Update(7 * 60);
            Assert.Equal(1.0f, GameManager.TimeModifier);

            GameFixture.Walk("D");
            Assert.Equal(GameState.LevelSummary, GameManager.GameState);
        }

        [Fact]
        public void DirectionalPanelLetsThePlayerCrossOnlyOneWay()
        {
            GameFixture.StartLevel(0, 1);
            // Puts the player on tile (9, 3), which is pixel (288, 96). UpdateCollisionRect is
            // needed because setting Position directly does not move the collision box.
            GameManager.Player1.Position = new Vector2(9 * 32, 3 * 32);
            GameManager.Player1.UpdateCollisionRect();

            // Walking left against the panel fails, and X stays at 288.
            Assert.False(GameFixture.Walk(Keys.Left));
            Assert.Equal(9 * 32, GameManager.Player1.Position.X);
        }

        [Fact]
        public void SwitchesOpenDoorsAndAPressureSwitchClosesItsDoorWhenLeft()
        {
            GameFixture.StartLevel(0, 0);
            // The four steps R R D D reach the wall switch, and the door is checked before and
            // after.
            Assert.False(Object<CH_LockedDoor>("Door1").IsEnabled());

            GameFixture.Walk("R R D D");
            Assert.True(Object<CH_LockedDoor>("Door1").IsEnabled());

            GameFixture.Walk("R R R D D R");
            Assert.True(Object<CH_LockedDoor>("Door2").IsEnabled());
            // Stepping off the pressure switch closes Door2 again within 10 frames.
            GameFixture.Walk("L");
            GameFixture.Update(10);
            Assert.False(Object<CH_LockedDoor>("Door2").IsEnabled());
        }

        [Fact]
        public void ALaserTurnedOnByItsSwitchKillsTheSentinelAndReachesTheWallSwitchThroughTheMirror()
        {
            GameFixture.StartLevel(1, 0);
            CH_CrystalSentinel sentinel = Object<CH_CrystalSentinel>("Sentinel");
            // Five steps right reach the laser's switch; 10 frames later the beam has disabled the
            // sentinel and opened Door1 through the mirror.
            Assert.True(sentinel.bIsActive);

            GameFixture.Walk("R R R R R");
            GameFixture.Update(10);

            Assert.False(sentinel.bIsActive);
            Assert.True(Object<CH_LockedDoor>("Door1").IsEnabled());
        }

        [Fact]
        public void GrampsHoldsThePlayerUntilHisWordsAreDismissed()
        {
            GameFixture.StartLevel(0, 0);
            // While Gramps speaks, holding Right for 40 frames leaves the player at X 32, its
            // start tile. RunUntil then presses Enter on alternate frames until the lock lifts.
            Assert.True(GameHelper.LockCharacterInput);
            GameFixture.Hold(40, Keys.Right);
            Assert.Equal(32, GameManager.Player1.Position.X);

            Assert.True(GameFixture.RunUntil(() => !GameHelper.LockCharacterInput, 400));
            Assert.True(GameFixture.Walk(Keys.Right));
        }

        [Theory]
        [InlineData(2, "U U U")]      // the sentinel sees the player
        [InlineData(3, "U R R R R")]  // the warrior looks down the gap the block was pushed out of
        [InlineData(4, "D D D D")]    // the last crystal wakes the sleeper, which comes for the player
        public void AnEnemyKillsThePlayerAndTheLevelRestarts(int level, string path)
        {
            GameFixture.StartLevel(1, level);
            Vector2 start = GameManager.Player1.Position;

            GameFixture.Walk(path);
            Assert.True(GameFixture.RunUntil(() => GameManager.GameState == GameState.PlayerDeath, 600));
            // One death is counted for the current attempt, and the restart puts the player back
            // at the start with the level's one crystal uncollected again.
            Assert.Equal(1, Levels.GetCurrentLevelData().metaData.GetDeaths(false));

            Assert.True(GameFixture.RunUntil(() => GameManager.GameState == GameState.Playing, 600));
            Assert.Equal(start, GameManager.Player1.Position);
            Assert.Equal(1, GameManager.NumCrystals);
        }

        [Fact]
        public void ASentinelsNoticeSparksGoOnceThePlayerStepsOutOfItsSight()
        {
            GameFixture.StartLevel(1, 2);
            GameFixture.Walk("U U");
            GameFixture.Update(3 * 60);
            // After three seconds in the sentinel's sight its notice effects exist; one step back
            // down and four more seconds remove them without a death.
            Assert.True(NoticeSparks());

            GameFixture.Walk(Keys.Down);
            GameFixture.Update(4 * 60);

            Assert.Equal(GameState.Playing, GameManager.GameState);
            Assert.False(NoticeSparks());
        }

        /// <summary>
        /// Looks for effects named SentinelNoticeEffect_0 to SentinelNoticeEffect_10, which is 11
        /// names.
        /// </summary>
        static bool NoticeSparks() { return Enumerable.Range(0, 11).Any(i => EffectsManager.FindEffect("SentinelNoticeEffect_" + i) != null); }

        [Fact]
        public void TheDeathsOfALevelsFirstFinishAreRecordedAndSavedAndAFinishWithoutDyingLowersThem()
        {
            const string finish = "R R U U D D R R R R R R R";
            // Fresh metadata starts the level with nothing recorded, so the only death is the one
            // caused below.
            Levels.Chapters[1].levels[2].metaData = new CH_LevelMetaData();
            GameFixture.StartLevel(1, 2);
            GameFixture.Walk("U U U");
            Assert.True(GameFixture.RunUntil(() => GameManager.GameState == GameState.PlayerDeath, 600));
            Assert.True(GameFixture.RunUntil(() => GameManager.GameState == GameState.Playing, 600));

            GameFixture.Walk(finish);
            Assert.Equal(GameState.LevelSummary, GameManager.GameState);
            Assert.Equal(1, Levels.Chapters[1].levels[2].metaData.GetDeaths(true));
            // After Enter the next level starts, and a new LevelManager reading the save file must
            // already see the recorded death.
            GameFixture.Press(Keys.Enter);
            Assert.True(GameFixture.RunUntil(() => GameManager.GameState == GameState.Playing, 300));
            LevelManager loaded = new LevelManager();
            loaded.LoadLevels(GameManager.Content);
            Assert.Equal(1, loaded.Chapters[1].levels[2].metaData.GetDeaths(true));

            // A second finish without dying must bring the recorded count down to 0.
            GameFixture.StartLevel(1, 2);
            GameFixture.Walk(finish);
            Assert.Equal(GameState.LevelSummary, GameManager.GameState);
            Assert.Equal(0, Levels.Chapters[1].levels[2].metaData.GetDeaths(true));
        }

        [Fact]
        public void AnimatedTilesAndSpritesStepThroughEveryFrameInTurn()
        {
            // Each update passes 1.1 seconds, which in the result moves every animation on by
            // exactly one frame.
            GameTime second = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.1));
            Tile defined = new Tile(null, new Rectangle(0, 0, 32, 32), 0, Color.White, false);
            defined.DefineAnimations(new List<Rectangle> { new Rectangle(0, 0, 32, 32), new Rectangle(0, 0, 16, 16) }, 12);
            Tile added = new Tile(null, new Rectangle(0, 0, 32, 32), 0, Color.White, false);
            added.AddAnimationFrame(new Rectangle(0, 0, 16, 16));
            AnimSet sprite = new AnimSet(null);
            sprite.AddAnimation("Two rows from the fourth column", 1, 2, 2, 3, 0, 10, 10, true);

            List<string> frames = new List<string>();
            for (int i = 0; i < 3; i++)
            {
                defined.Update(second);
                added.Update(second);
                Rectangle area = sprite.Update(second);
                frames.Add(defined.Center.X + " " + added.Center.X + " " + area.X + "," + area.Y);
            }

            // Both tiles alternate between the 16-wide frame, centre X 8, and the 32-wide frame,
            // centre X 16. The sprite's 10-pixel cells go (40,0), (30,10), (40,10): the step after
            // (30,0) along two columns and two rows.
            Assert.Equal(new[] { "8 8 40,0", "16 16 30,10", "8 8 40,10" }, frames);
        }

        [Fact]
        public void TheBlockerChargesAtAPlayerInItsLine()
        {
            GameFixture.StartLevel(1, 5);
            CH_Blocker blocker = Object<CH_Blocker>("Blocker");
            // The blocker's horizontal gap to the player is taken at the start; after five seconds
            // it must be under half that, with the player still alive.
            float distance = blocker.Position.X - GameManager.Player1.Position.X;

            GameFixture.Update(5 * 60);

            Assert.True(blocker.Position.X - GameManager.Player1.Position.X < distance / 2);
            Assert.Equal(GameState.Playing, GameManager.GameState);
        }

        [Fact]
        public void UndoPutsTheCrystalBackAndTheHudCountsItSpent()
        {
            GameFixture.StartLevel(0, 0);
            // Two steps collect the level's only crystal. After the dialogue ends, R undoes it:
            // the crystal is back, the HUD counts one spent, and the player returns to X 32.
            GameFixture.Walk("R R");
            GameFixture.RunUntil(() => !GameHelper.LockCharacterInput, 400);
            Assert.Equal(0, GameManager.NumCrystals);

            GameFixture.Press(Keys.R);

            Assert.Equal(1, GameManager.NumCrystals);
            Assert.Equal(1, GameManager.CrystalsSpent);
            Assert.Equal(32, GameManager.Player1.Position.X);
        }

        [Fact]
        public void PauseMenuResumesRestartsShowsHelpAndQuitsToTheMenu()
        {
            GameFixture.StartLevel(0, 0);
            GameFixture.RunUntil(() => !GameHelper.LockCharacterInput, 400);
            GameFixture.Walk("R");

            GameFixture.Press(Keys.Escape);
            Assert.Equal(GameState.Paused, GameManager.GameState);
            // Enter resumes the game on the first item. Escape, Down and Enter then choose
            // Restart, which puts the player back at X 32 after the single step right.
            GameFixture.Press(Keys.Enter);
            Assert.Equal(GameState.Playing, GameManager.GameState);

            GameFixture.Press(Keys.Escape, Keys.Down, Keys.Enter);
            Assert.True(GameFixture.RunUntil(() => GameManager.GameState == GameState.Playing, 300));
            Assert.Equal(32, GameManager.Player1.Position.X);

            // Two Downs reach Help. After returning from it, one Down reaches Exit, so the pause
            // menu still has Help selected.
            GameFixture.Press(Keys.Escape, Keys.Down, Keys.Down, Keys.Enter);
            Assert.Equal(MenuState.HowToPlay, MenuManager.MenuState);
            GameFixture.Press(Keys.Enter);
            Assert.Equal(MenuState.PauseMenu, MenuManager.MenuState);

            GameFixture.Press(Keys.Down, Keys.Enter);
            Assert.True(GameFixture.RunUntil(() => MenuManager.MenuState == MenuState.LevelSelect, 300));
            Assert.Equal(GameState.MainMenu, GameManager.GameState);
        }

        [Fact]
        public void AChapterSummaryLeadsOnToTheNextChapterAndTheLastChapterEndsWithTheCreditsThenTheLevelSelect()
        {
            // Achievements are cleared so that both chapter completions must unlock during this
            // test.
            CH_AchievementManager.SetAchievementStates(ExtrasTests.Achievements());
            GameFixture.StartLevel(1, 9);
            // The last level of chapter index 1 is finished; Enter on its level summary leads to
            // the chapter summary, and Enter there starts chapter 2 at level 0.
            GameFixture.Walk("R R R R R R R R U R");
            GameFixture.Press(Keys.Enter);
            Assert.True(GameFixture.RunUntil(() => GameManager.GameState == GameState.ChapterSummary, 300));

            GameFixture.Press(Keys.Enter);
            Assert.True(GameFixture.RunUntil(() => GameManager.GameState == GameState.Playing, 300));
            Assert.Equal(new[] { 2, 0 }, new[] { Levels.currentChapter, Levels.currentLevel });
            Assert.True(GameFixture.RunUntil(() => CH_AchievementManager.IsAchievementUnlocked("Complete Chapter 1"), 6 * 60));

            GameFixture.StartLevel(2, 9);
            GameFixture.Walk("R R R R R R D R R R U");
            GameFixture.Press(Keys.Enter);
            Assert.True(GameFixture.RunUntil(() => GameManager.GameState == GameState.ChapterSummary, 300));
            // After the last chapter's summary, Enter goes to the end credits instead of a next
            // chapter, and the credits may run for up to 60 seconds of frames before returning to
            // the level select.
            GameFixture.Press(Keys.Enter);
            Assert.Equal(MenuState.EndGameCredits, MenuManager.MenuState);
            Assert.True(CH_AchievementManager.IsAchievementUnlocked("Complete Chapter 2"));

            Assert.True(GameFixture.RunUntil(() => MenuManager.MenuState == MenuState.LevelSelect, 60 * 60));
            Assert.Equal(GameState.MainMenu, GameManager.GameState);
        }
    }
}
