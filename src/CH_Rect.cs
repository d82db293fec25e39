/*
 * Holds a tinted rectangle's position and size and hands timing and drawing to an AnimSet. The
 * constructor leaves animation unset, so it must be assigned before Update or Draw is called; Draw
 * truncates position and size to whole pixels.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    class CH_Rect
    {
        public AnimSet animation;
        
        public Vector2 position;
        public Vector2 dimensions;
        public Color color;

        public CH_Rect(float x, float y, float width, float height)
        {
            position = new Vector2(x, y);
            dimensions = new Vector2(width, height);
            color = new Color(1f, 1f, 1f, 1f);
        }

        public void SetAlpha(float alpha)
        {
            // Sets all four channels to the same value, so alpha 0.5 gives 127 in each.
            color.R = color.G = color.B = color.A = (byte)(255f * alpha);
        }

        public void SetAlpha(byte alpha)
        {
            color.R = color.G = color.B = color.A = alpha;
        }

        public void Update(GameTime gametime)
        {
            animation.Update(gametime);
        }

        public void Draw(SpriteBatch SB, float layerDepth)
        {
            animation.Draw(SB, new Rectangle((int)position.X, (int)position.Y, (int)dimensions.X, (int)dimensions.Y), color);
        }
    }
}
