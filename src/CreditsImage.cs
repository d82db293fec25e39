/*
 * Holds one credits image and its timing. The constructor turns the fade-in, display and fade-out
 * durations into fractions of their total and builds a four-key EffectColorArray at those
 * fractions, whose last argument goes 0, 1, 1, 0. alphaTime starts at 0 and is not advanced here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace Crystal_Hunters
{
    class CreditsImage
    {
        public Texture2D image;
        public float displayTime;
        public float fadeInTime;
        public float fadeOutTime;
        public float totalTime;
        public float time1;
        public float time2;
        public float time3;

        public float alphaTime;

        //draw stuff
        public EffectColorArray drawColor;

        public CreditsImage(Texture2D theImage, float theDisplayTime,
            float theFadeInTime, float theFadeOutTime)
        {
            image = theImage;
            displayTime = theDisplayTime;
            fadeInTime = theFadeInTime;
            fadeOutTime = theFadeOutTime;

            //set the alpha timer to ZERO :D
            alphaTime = 0;

            //define the array
            totalTime = fadeInTime + fadeOutTime + displayTime;
            // Fade-in 1, display 2 and fade-out 1 give total 4 and keys at 0.25, 0.75 and 1.0; if
            // all three are 0 the divisions yield NaN.
            time1 = fadeInTime / totalTime;
            time2 = time1 + (displayTime / totalTime);
            time3 = time2 + (fadeOutTime / totalTime);

            drawColor = new EffectColorArray();
            drawColor.AddColor(0.0f, 1, 1, 1, 0f);
            drawColor.AddColor(time1, 1, 1, 1, 1f);
            drawColor.AddColor(time2, 1, 1, 1, 1f);
            drawColor.AddColor(time3, 1, 1, 1, 0f);
        }

    }
}
