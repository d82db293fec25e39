/*
 * Tracks one level's run statistics (stars, deaths, elapsed seconds) against its stored bests, and
 * holds a par-time table per chapter and level for comparing those figures. During play, Update
 * advances the level's timer each frame and AddDeath counts deaths. When a level ends, SetStars,
 * RecordDeaths and RecordTime fold the run into the bests, and ResetTimer clears the run for the
 * next attempt. CH_MetaManager looks up each level's CH_LevelMetaData through
 * GameManager.mainLevelManager, and DrawTime calls back into GameManager.metaManager, so both
 * objects must exist before drawing. A fastestTime of -1 means the level has no recorded time.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    /// <summary>
    /// Per-level record kept for each Level, read through lvl.metaData by CH_MetaManager.
    /// </summary>
    class CH_LevelMetaData
    {
        int NumStars;       //How many stars have been obtained already
        int NumDeaths;      //How many totals deaths have been accumulated in this run
        int MostStars;      //How many stars were obtained in a previous run
        int MostDeaths;     //How many total deaths are recorded
        bool bFastestRun;   //whether this run was the fastest so far

        //Time
        float fastestTime;
        /// <summary>
        /// Elapsed time of the current attempt in seconds, advanced only by Update and cleared by
        /// ResetTimer.
        /// </summary>
        CH_Timer levelTime;
        public CH_LevelMetaData()
        {
            NumStars = 0;
            NumDeaths = 0;
            MostStars = 0;
            MostDeaths = 0;
            fastestTime = -1;
            levelTime = new CH_Timer();
            bFastestRun = false;
        }
        /// <summary>
        /// Starts the current and best star counts equal, with no recorded time.
        /// </summary>
        public CH_LevelMetaData(int Stars)
        {
            MostStars = NumStars = Stars;
            NumDeaths = 0;
            MostDeaths = 0;
            fastestTime = -1;
            levelTime = new CH_Timer();
            bFastestRun = false;
        }
        /// <summary>
        /// Loads stored bests; the current run's death count still starts at 0, and NumStars begins
        /// at the stored star count.
        /// </summary>
        public CH_LevelMetaData(int Stars, int Deaths, float time)
        {
            MostStars = NumStars = Stars;
            NumDeaths = 0;
            MostDeaths = Deaths;
            fastestTime = time;
            levelTime = new CH_Timer();
            bFastestRun = false;
        }
        /// <summary>
        /// Result of the last RecordTime call; false until RecordTime has run.
        /// </summary>
        public bool WasFastest()
        {
            return bFastestRun;
        }
        //GETTERS
        public int GetStars(bool most)
        {
            if (most)
                return MostStars;
            else
                return NumStars;
        }
        /// <summary>
        /// most selects the recorded count; otherwise the count for the current run.
        /// </summary>
        public int GetDeaths(bool most)
        {
            if (most)
                return MostDeaths;
            else
                return NumDeaths;
        }
        /// <summary>
        /// Min is a fractional float, so callers truncate it: 135 s gives Min 2.25, shown as 2, and
        /// Sec 135 % 60 = 15. The _Fast variants return the same values as Min and Sec, and any
        /// other string returns raw seconds.
        /// </summary>
        public float GetDisplayTime_Current(string type)
        {
            //NOTE THAT THERE IS NO "CURRENT FASTEST TIME"
            //BY DEFINITION, WE ARE ABOVE OUR PERSONAL BEST
            //UNLESS WE HAVEN'T PLAYED THAT LEVEL AT ALL
            if (type == "Min")
                return levelTime.GetCurTime() / 60;
            else if (type == "Sec")
            {
                return levelTime.GetCurTime() % 60;
            }
            else if (type == "Min_Fast")
                return levelTime.GetCurTime() / 60;
            else if (type == "Sec_Fast")
                return levelTime.GetCurTime() % 60;
            else
                return levelTime.GetCurTime();
        }
        /// <summary>
        /// With no record, fastestTime is -1, so Min gives -1/60, which truncates to 0, and Sec
        /// gives -1 because C# % keeps the dividend's sign; DrawTime relies on that -1.
        /// </summary>
        public float GetDisplayTime_Fastest(string type)
        {
            //NOTE THAT THIS DOES NOT TAKE INTO ACCOUNT
            //OUR LEVEL'S PAR TIME
            if (type == "Min")
                return fastestTime / 60;
            else if (type == "Sec")
                return fastestTime % 60;
            else if (type == "Min_Fast")
                return fastestTime / 60;
            else if (type == "Sec_Fast")
                return fastestTime % 60;
            else
                return fastestTime;
        }

        //SETTERS
        public void AddDeath()
        {
            NumDeaths++;
        }
        /// <summary>
        /// Only ever raises the best; a lower star count changes the current run only.
        /// </summary>
        public void SetStars(int Stars)
        {
            NumStars = Stars;
            if (NumStars > MostStars)
                MostStars = NumStars;
        }
        /// <summary>
        /// Takes the first run's deaths as the best while fastestTime is still -1, so it must run
        /// before RecordTime on a first completion. Otherwise MostDeaths stays 0, which no count
        /// can beat.
        /// </summary>
        public void RecordDeaths()
        {
            if (NumDeaths < MostDeaths || fastestTime == -1)
                MostDeaths = NumDeaths;
        }
        public void RecordTime()
        {
            // Whole seconds are compared, so 40.9 s against a best of 40.2 s gives 40 vs 40 and is
            // not a new best. A new best still stores the full float time.
            int curTime = (int)levelTime.GetCurTime();
            int fastTime = (int)fastestTime;
            
            if (curTime < fastTime || fastestTime == -1)
            {
                bFastestRun = true;
                fastestTime = levelTime.GetCurTime();
            }
            else
            {
                bFastestRun = false;
            }
        }
        /// <summary>
        /// Clears the run's deaths and stars too; the bests are kept.
        /// </summary>
        public void ResetTimer()
        {
            levelTime.Reset();
            NumDeaths = 0;
            NumStars = 0;
        }
        public void Update(GameTime gametime)
        {
            levelTime.Update(gametime);
        }

        public void DrawTime(int posX, int posY, int currentChapter, int currentLevel, SpriteBatch SB, bool fastest, Color theColor, bool bInHud)
        {
            // Either the best time or the current run's time, split into whole minutes and
            // seconds.
            int minutes = (fastest == true) ? (int)GetDisplayTime_Fastest("Min") : (int)GetDisplayTime_Current("Min");
            int seconds = (fastest == true) ? (int)GetDisplayTime_Fastest("Sec") : (int)GetDisplayTime_Current("Sec");

            // In the HUD the right-hand figure is GetFastestTime (the best when it is under par,
            // otherwise par); elsewhere it is the plain par time.
            int parmin = (bInHud) ? (int)GameManager.metaManager.GetFastestTime(currentChapter, currentLevel, "Min") :
                                    (int)GameManager.metaManager.GetTargetTime(currentChapter, currentLevel, "Min");
            int parsec = (bInHud) ? (int)GameManager.metaManager.GetFastestTime(currentChapter, currentLevel, "Sec") :
                                    (int)GameManager.metaManager.GetTargetTime(currentChapter, currentLevel, "Sec");
            String secstr = seconds.ToString();
            String parsecstr = parsec.ToString();

            // Pads seconds to two digits. A negative value means no record (the -1 from
            // GetDisplayTime_Fastest) and is shown as 00, so an unplayed level reads 0:00.
            if (seconds < 0)
                secstr = "00";
            else if (seconds < 10)
                secstr = '0' + secstr;

            if (parsec < 0)
                parsecstr = "00";
            else if (parsec < 10)
                parsecstr = '0' + parsecstr;

            // In the HUD the text is shifted left by its measured width plus 8 pixels, so it ends
            // left of posX. Elsewhere it starts at posX.
            Vector2 offsetPos = (bInHud) ? (new Vector2(Game1.fontSmall.MeasureString(minutes.ToString() + ":" + secstr + "/" + parmin.ToString() + ":" + parsecstr).X + 8, 0)) : Vector2.Zero;
            // Colour is theColor while IsFastest holds, white when there is no record (seconds -1
            // with minutes 0), and red otherwise. The layer depth is 0.65.
            SB.DrawString(Game1.fontSmall,
                minutes.ToString() + ":" + secstr + "/" + parmin.ToString() + ":" + parsecstr,
                new Vector2(posX - offsetPos.X, posY),
                (GameManager.metaManager.IsFastest(currentChapter, currentLevel, bInHud)) ? ((seconds == -1 && minutes == 0) ? Color.White : theColor) : Color.Red
                ,0,Vector2.Zero,1,SpriteEffects.None,.65f);
        }
    }
    /// <summary>
    /// Holds par times in seconds and answers comparisons between them and each level's
    /// CH_LevelMetaData.
    /// </summary>
    public class CH_MetaManager
    {
        //GAMEPLAY
        float[][] LevelTimes;

        public CH_MetaManager()
        {
            // Chapter 0 has 5 levels and chapters 1 to 4 have 10 each. Any chapter or level index
            // passed to this class must fall inside these lengths.
            LevelTimes = new float[5][];
            LevelTimes[0] = new float[5];
            LevelTimes[1] = new float[10];
            LevelTimes[2] = new float[10];
            LevelTimes[3] = new float[10];
            LevelTimes[4] = new float[10];

            //Chapter 0
            LevelTimes[0][0] = 75;
            LevelTimes[0][1] = 90;
            LevelTimes[0][2] = 75;
            LevelTimes[0][3] = 60;
            LevelTimes[0][4] = 100;
            //Chapter 1
            LevelTimes[1][0] = 30;
            LevelTimes[1][1] = 20;
            LevelTimes[1][2] = 50;
            LevelTimes[1][3] = 35;
            LevelTimes[1][4] = 35;
            LevelTimes[1][5] = 45;
            LevelTimes[1][6] = 45;
            LevelTimes[1][7] = 70;
            LevelTimes[1][8] = 40;
            LevelTimes[1][9] = 40;
            //Chapter 2
            LevelTimes[2][0] = 120;
            LevelTimes[2][1] = 80;
            LevelTimes[2][2] = 30;
            LevelTimes[2][3] = 100;
            LevelTimes[2][4] = 90;
            LevelTimes[2][5] = 60;
            LevelTimes[2][6] = 70;
            LevelTimes[2][7] = 40;
            LevelTimes[2][8] = 65;
            LevelTimes[2][9] = 90;
            //Chapter 3
            LevelTimes[3][0] = 80;
            LevelTimes[3][1] = 115;
            LevelTimes[3][2] = 50;
            LevelTimes[3][3] = 115;
            LevelTimes[3][4] = 45;
            LevelTimes[3][5] = 70;
            LevelTimes[3][6] = 70;
            LevelTimes[3][7] = 100;
            LevelTimes[3][8] = 120;
            LevelTimes[3][9] = 60;
            //Chapter 4
            LevelTimes[4][0] = 80;
            LevelTimes[4][1] = 150;
            LevelTimes[4][2] = 90;
            LevelTimes[4][3] = 140;
            LevelTimes[4][4] = 85;
            LevelTimes[4][5] = 65;
            LevelTimes[4][6] = 90;
            LevelTimes[4][7] = 95;
            LevelTimes[4][8] = 150;
            LevelTimes[4][9] = 165;

        }
        //GETTERS
        public float GetTargetTime(int chapter, int level, string type)
        {
            // Same split as the metadata getters: a par of 75 gives Min 1.25 (shown as 1) and Sec
            // 15.
            if (type == "Min")
                return LevelTimes[chapter][level] / 60;
            else if (type == "Sec")
                return LevelTimes[chapter][level] % 60;
            else
                return LevelTimes[chapter][level];
        }
        /// <summary>
        /// Returns the recorded best only when it exists and is strictly under par, otherwise par.
        /// With a par of 90, a best of 85 gives Min 1 and Sec 25, while a best of 95 or no record
        /// gives the 90 s par.
        /// </summary>
        public float GetFastestTime(int chapter, int level, string type)
        {
            Level lvl = GameManager.mainLevelManager.Chapters[chapter].levels[level];
            float parTime = LevelTimes[chapter][level];
            float curFastTime = lvl.metaData.GetDisplayTime_Fastest("None");

            bool underPar = true;
            if (curFastTime >= parTime || curFastTime == -1)
                underPar = false;
                
            if (type == "Min")
            {
                if (underPar)
                    return lvl.metaData.GetDisplayTime_Fastest("Min");
                else
                    return (parTime / 60);
            }
            else if (type == "Sec")
            {
                if (underPar)
                    return lvl.metaData.GetDisplayTime_Fastest("Sec");
                else
                    return (parTime % 60);
            }
            else
            {
                if (underPar)
                    return curFastTime;
                else
                    return parTime;
            }
        }
        /// <summary>
        /// In the HUD, true while the running time is at or under the best, falling back to par
        /// when nothing is recorded. Elsewhere, compares the recorded best with par; with no record
        /// the -1 best is below any par, so this returns true.
        /// </summary>
        public bool IsFastest(int chapter, int level, bool bInHud)
        {
            Level lvl = GameManager.mainLevelManager.Chapters[chapter].levels[level];
            float currentTime = (bInHud) ? lvl.metaData.GetDisplayTime_Current("NONE") : lvl.metaData.GetDisplayTime_Fastest("NONE");
            float fastestTime = (bInHud) ? lvl.metaData.GetDisplayTime_Fastest("NONE") : LevelTimes[chapter][level];
            if (fastestTime == -1)
                fastestTime = LevelTimes[chapter][level];

            if (currentTime <= fastestTime)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Strict comparison of the current run's elapsed time with par.
        /// </summary>
        public bool IsUnderPar(int chapter, int level, bool bInHud)
        {
            Level lvl = GameManager.mainLevelManager.Chapters[chapter].levels[level];

            return lvl.metaData.GetDisplayTime_Current("NONE") < LevelTimes[chapter][level];
        }
        /// <summary>
        /// With most true, uses recorded bests: best time at or under par, exactly 3 stars and 0
        /// deaths.
        /// </summary>
        public bool IsPlatinum(int chapter, int level, bool most)
        {
            Level lvl = GameManager.mainLevelManager.Chapters[chapter].levels[level];

            return (
                        (IsFastest(chapter, level, false) == true)
                        && (lvl.metaData.GetStars(most) == 3)
                        && (lvl.metaData.GetDeaths(most) == 0));
        }
        /// <summary>
        /// Walks every chapter and level known to mainLevelManager, so LevelTimes must cover all of
        /// them.
        /// </summary>
        public int GetPlatinums()
        {
            int count = 0;
            for (int i = 0; i < GameManager.mainLevelManager.Chapters.Count; i++)
            {
                for (int j = 0; j < GameManager.mainLevelManager.Chapters[i].levels.Count; j++)
                {
                    if (IsPlatinum(i, j, true))
                        count++;
                }
            }
            return count;
        }
    }
}
