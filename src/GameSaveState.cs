/*
 * Holds five values, two crystal counts, a name counter and a load effect's X and Y, which the
 * constructor copies into public fields.
 */
using Microsoft.Xna.Framework;

namespace Crystal_Hunters
{
    class GameSaveState
    {
        public int s_NumCrystals;
        public int s_DrawCrystals;
        public int s_name_count;
        public float s_LoadEffectX;
        public float s_LoadEffectY;

        /// <summary>
        /// Stores each argument as given, with no range checks.
        /// </summary>
        public GameSaveState(int numCrystals, int drawCrystals, int name_count, float LoadEffectX, float LoadEffectY)
        {
            s_NumCrystals = numCrystals;
            s_DrawCrystals = drawCrystals;
            s_name_count = name_count;
            s_LoadEffectX = LoadEffectX;
            s_LoadEffectY = LoadEffectY;
        }
    }
}
