using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    public static class Utility
    {
        public static Random Rand = new Random();

        // This is a helper method that is meant to solve all the random and annoying float calculations.
        public static float RandFloat(float min, float max)
        {
            float diff = max - min;
            // There are 1000 steps, so results run from min up to min + 0.999 × (max − min) and
            // never reach max.
            float percent = (Rand.Next(1000) / 1000.0f);
            return min + (diff * percent);
        }
        
        //Used to calculate a point on a quadratic Bezier curve
        public static Vector2 GetBezierPoint(Vector2 a, Vector2 b, Vector2 c, float ratio)
        {
            // Uses (1−t)²a + 2t(1−t)b + t²c. Ratio 0 gives a and 1 gives c, while b only pulls the
            // curve toward itself.
            return new Vector2()
            {
                X = (float)System.Math.Pow(1 - ratio, 2) * a.X + 2 * ratio * (1 - ratio) * b.X + (float)System.Math.Pow(ratio, 2) * c.X,
                Y = (float)System.Math.Pow(1 - ratio, 2) * a.Y + 2 * ratio * (1 - ratio) * b.Y + (float)System.Math.Pow(ratio, 2) * c.Y
            };
        }
    }
}
