using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    /// <summary>
    /// Parent achievement class
    /// </summary>
    public class CH_Achievement
    {
        /// <summary>
        /// IC_UID stays -1 when the name-only constructor is used, until SetICID or the id
        /// constructor assigns one.
        /// </summary>
        public int IC_UID;
        public string myName;
        public bool unlocked;
        public Texture2D texture;
        public AchievementType myType;

        public CH_Achievement(string name, Texture2D myTexture)
        {
            IC_UID = -1;
            myName = name;
            unlocked = false;
            texture = myTexture;
        }

        public CH_Achievement(string name, int id, Texture2D myTexture)
        {
            IC_UID = id;
            myName = name;
            unlocked = false;
            texture = myTexture;
        }

        public void SetICID(int id)
        {
            IC_UID = id;
        }

        /// <summary>
        /// This function unlocks the achievement and saves to outside sources
        /// </summary>
        public void UnlockAchievement()
        {
            // This guard means the banner and the save happen once per achievement, and repeated
            // calls do nothing.
            if (!unlocked)
            {

                DisplayAchievement();
                // The flag is set before saving so the saved state already includes this unlock.
                unlocked = true;
            
                // Save the game.
                GameManager.mainLevelManager.SaveGame(false);
            }
        }

        /// <summary>
        /// This function displays the achievement banner with a name and image
        /// </summary>
        public void DisplayAchievement()
        {
            AchievementEffect.CreateEffect(myName, texture, myName);
        }

        //Used to calculate if the achievement has been unlocked
        public virtual bool CheckUnlock()
        {
            return unlocked;
        }
    }

    /// <summary>
    /// A static class that creates the reference for all the achievements inside the game
    /// </summary>
    public static class CH_AchievementManager
    {
        /// <summary>
        /// List order is the save format: GetAchievementStates and SetAchievementStates match
        /// entries by index, so adding, removing or reordering entries shifts which saved flag
        /// lands on which achievement.
        /// </summary>
        private static List<CH_Achievement> achievements;

        // For keeping track of when to do the detection.
        private static float AC_DisplayTimer = 5.0f;
        /// <summary>
        /// Seconds between unlock scans. The timer starts at the full interval, so the first Update
        /// scans at once.
        /// </summary>
        private static float AC_DisplayTime = 5.0f;

        public static void InitializeAchievements()
        {
            achievements = new List<CH_Achievement>();

            // Names must stay exactly "Complete Chapter N", because UnlockChapterAchievement
            // builds the lookup string from the number.
            achievements.Add(new CH_ChapterAchievement("Complete Chapter 1", Game1.sprTestAchievement, 1));
            achievements.Add(new CH_ChapterAchievement("Complete Chapter 2", Game1.sprTestAchievement, 2));
            achievements.Add(new CH_ChapterAchievement("Complete Chapter 3", Game1.sprTestAchievement, 3));
            achievements.Add(new CH_ChapterAchievement("Complete Chapter 4", Game1.sprTestAchievement, 4));
            // Several thresholds can become reachable at the same time, but Update unlocks only
            // one per scan, so their banners appear one interval apart.
            achievements.Add(new CH_PlatinumAchievement( "10 Platinums"  , Game1.sprTestAchievement, 10));
            achievements.Add(new CH_PlatinumAchievement("15 Platinums", Game1.sprTestAchievement, 15));
            achievements.Add(new CH_PlatinumAchievement("20 Platinums", Game1.sprTestAchievement, 20));
            achievements.Add(new CH_PlatinumAchievement("25 Platinums", Game1.sprTestAchievement, 25));
            achievements.Add(new CH_PlatinumAchievement("30 Platinums", Game1.sprTestAchievement, 30));
            achievements.Add(new CH_PlatinumAchievement("35 Platinums", Game1.sprTestAchievement, 35));
            achievements.Add(new CH_PlatinumAchievement("40 Platinums", Game1.sprTestAchievement, 40));
            achievements.Add(new CH_PlatinumAchievement("45 Platinums", Game1.sprTestAchievement, 45));
        }

        /// <summary>
        /// This function returns the achievement with the specific name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static CH_Achievement GetAchievementByName(string name)
        {
            CH_Achievement ach = null;
            for (int i = 0; i < achievements.Count; i++)
            {
                // This is an exact, case-sensitive match: the first entry with the name wins, and
                // the result is null if none matches.
                if (achievements[i].myName == name)
                {
                    ach = achievements[i]; break;
                }
            }
            return ach;
        }

        /// <summary>
        /// This function returns if the achievement with the specific name is unlocked
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool IsAchievementUnlocked(string name)
        {
            bool unlocked = false;
            CH_Achievement achieve = GetAchievementByName(name);
            // Unknown names report as unlocked, so gating on an undefined achievement never blocks
            // the caller.
            if (achieve == null)
            {
                // Don't unlock stuff that doesn't exist, but shouldn't conflict with stuff that exists.
                return true;
            }

            if (achieve.unlocked)
                unlocked = true;

            return unlocked;
        }

        /// <summary>
        /// This function updates the detection of when to unlock an achievement
        /// </summary>
        /// <param name="gametime"></param>
        public static void Update(GameTime gametime)
        {
            if (gametime != null)
            {
                AC_DisplayTimer += (float)gametime.ElapsedGameTime.TotalSeconds;
            }

            // A null gametime forces an immediate scan whatever the timer holds.
            if (AC_DisplayTimer >= AC_DisplayTime || !(gametime != null))
            {
                // Clamped so a long frame doesn't bank extra time toward later scans.
                AC_DisplayTimer = AC_DisplayTime;
                // Check for unlocks.
                for (int i = 0; i < achievements.Count; i++)
                {
                    // The subclasses unlock inside CheckUnlock and return true only for a new
                    // unlock. Resetting the timer after the first one spaces out banners and saves
                    // by AC_DisplayTime seconds.
                    if (achievements[i].CheckUnlock())
                    {
                        // Don't check for the rest of the frame.
                        AC_DisplayTimer = 0;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// This function unlocks the chapter achievement that has the chapter number
        /// </summary>
        /// <param name="chapterNum"></param>
        public static void UnlockChapterAchievement(int chapterNum)
        {
            // Only chapters 1 to 4 have matching entries here.
            CH_Achievement achieve = GetAchievementByName("Complete Chapter " + chapterNum);
            achieve.UnlockAchievement();
        }

        /// <summary>
        /// This function returns the states of all the achievements
        /// </summary>
        /// <returns></returns>
        public static List<bool> GetAchievementStates()
        {
            // Null until InitializeAchievements has run.
            if (achievements == null)
                return null;
            List<bool> states = new List<bool>();
            for (int i = 0; i < achievements.Count; i++)
            {
                if (achievements[i].unlocked)
                    states.Add(true);
                else
                    states.Add(false);
            }

            return states;
        }

        /// <summary>
        /// This function sets all the achievement states based on a list of bools
        /// </summary>
        /// <param name="states"></param>
        public static void SetAchievementStates(List<bool> states)
        {
            // Saved states beyond the list are ignored, and entries without a saved state keep
            // their value. Flags are written directly, with no banner and no save.
            for (int i = 0; i < states.Count; i++)
            {
                if (i < achievements.Count)
                {
                    achievements[i].unlocked = states[i];
                }
            }
        }
    }

    /// <summary>
    /// This class is an overloaded achievement for the chapter complete achievements
    /// It allows you to specify the chapter that this achievement is linked to and auto unlocks it
    /// the chapter is completed
    /// </summary>
    public class CH_ChapterAchievement : CH_Achievement
    {
        private int chapter;

        public CH_ChapterAchievement(string name, Texture2D myTexture, int chap)
            : base(name, myTexture)
        {
            chapter = chap;
        }

        public CH_ChapterAchievement(string name, int id, Texture2D myTexture, int chap)
            : base(name, id, myTexture)
        {
            chapter = chap;
        }

        public override bool CheckUnlock()
        {
            // Strictly greater, so a chapter counts as complete once play has moved past it. For
            // example, chapter 2 unlocks when farthestChapter reaches 3.
            if (!unlocked && (GameManager.mainLevelManager.farthestChapter > chapter))
            {
                UnlockAchievement();
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// This class is an extended achievement class that is linked to platinums.
    /// It allows you to set the amount of platinums you need to unlock the achievement and unlocks
    /// itself when you have the amount of platinums you need.
    /// </summary>
    public class CH_PlatinumAchievement : CH_Achievement
    {
        // This is the number of platinums needed to unlock the achievement.
        private int platinums;

        public CH_PlatinumAchievement(string name, Texture2D myTexture, int plats)
            : base(name, myTexture)
        {
            platinums = plats;
        }

        public CH_PlatinumAchievement(string name, int id, Texture2D myTexture, int plats)
            : base(name, id, myTexture)
        {
            platinums = plats;
        }

        public override bool CheckUnlock()
        {
            if (!unlocked && (GameManager.metaManager.GetPlatinums() >= platinums))
            {
                UnlockAchievement();
                return true;
            }

            return false;
        }
    }
}
