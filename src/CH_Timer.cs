/*
 * Accumulates elapsed game seconds over Update calls until Reset sets the count back to zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    class CH_Timer
    {
        float curTime;
        float maxTime;
        public CH_Timer()
        {
            curTime = maxTime = 0;
        }
        public CH_Timer(float MaxTime)
        {
            curTime = 0;
            maxTime = MaxTime;
        }
        public void Update(GameTime gametime)
        {
            // Uses the frame's ElapsedGameTime unscaled, unlike Tile, which multiplies by
            // GameManager.TimeModifier.
            curTime += (float)gametime.ElapsedGameTime.TotalSeconds;
        }
        public void Reset()
        {
            curTime = 0;
        }
        public float GetCurTime()
        {
            return curTime;
        }
    }
}
