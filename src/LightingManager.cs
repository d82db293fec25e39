/*
 * Keeps a list of flickering orange light sprites and a half-transparent black overlay, drawn by
 * separate calls, DarkenScreen at depth 0.8 and DrawLights at 0.9, while Update advances each
 * light's animation.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Crystal_Hunters
{
    /// <summary>
    /// An orange-tinted animated sprite drawn in a square whose side is twice radius, 400 px at the
    /// default 200, with the given position as its top-left corner.
    /// </summary>
    class Light
    {
        Vector2 position;
        Color drawColor;
        float radius;
        int brightness;
        int jitterX, jitterY;
        public AnimSet animation;
        public Light(Vector2 position, Texture2D anim)
        {
            this.position = position;
            this.radius = 200;
            this.brightness = 255;
            this.jitterX = 3;
            this.jitterY = 3;
            drawColor = new Color(255, 128, 40, brightness);
            animation = new AnimSet(anim);
            
        }

        public void Update(GameTime gametime)
        {
            animation.Update(gametime);
            if (jitterX < 0)
            {
                jitterX = jitterY = 0;
            }
        }

        public void Draw(SpriteBatch SB)
        {
            Vector2 temp = this.position;
            // Random.Next excludes its upper bound, so with jitter 3 each draw shifts by -3 to 2
            // pixels on each axis, giving a flicker that changes every frame.
            temp.X += GameManager.rand.Next(-jitterX, jitterX);
            temp.Y += GameManager.rand.Next(-jitterY, jitterY);
            Rectangle drawArea=new Rectangle((int)temp.X, (int)temp.Y, (int)(this.radius*2), (int)(this.radius*2));
            animation.Draw(SB, drawArea,
                drawColor, 0, Vector2.Zero, SpriteEffects.None, 0.9f);
        }
    }
    /// <summary>
    /// Manages the lighting effects for the game screen.
    /// </summary>
    class LightingManager
    {
        List<Light> myLights;
        Color overlayColor;
        public LightingManager()
        {
            myLights = new List<Light>();
            // Black at alpha 128 of 255 dims the whole screen by about half when drawn.
            this.overlayColor = new Color(0, 0, 0, 128);
        }

        public void AddLight(Vector2 position)
        {
            // Uses the single-pixel texture and gives the light an Idle animation before passing
            // it to the list overload.
            Light workingLight = new Light(position,Game1.sprSinglePixel);
            workingLight.animation.AddAnimation("Idle", 12, 0, 0, 0, 0, 100, 100, false);
            AddLight(workingLight);
        }

        public void AddLight(Light newLight)
        {
            this.myLights.Add(newLight);
        }
        public void ClearLights()
        {
            this.myLights.Clear();
        }

        public void Update(GameTime gametime)
        {
            for (int i = 0; i < this.myLights.Count; ++i)
            {
                myLights[i].Update(gametime);
            }
        }

        public void DarkenScreen(SpriteBatch SB)
        {
            SB.Draw(Game1.sprSinglePixel, new Vector2(0.0f, 0.0f),
                Game1.ScreenRect, overlayColor,
                0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.8f);
        }
        public void DrawLights(SpriteBatch SB)
        {
            for (int i = 0; i < this.myLights.Count; ++i)
            {
                myLights[i].Draw(SB);
            }
        }
    }
}
