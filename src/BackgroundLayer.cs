/*
 * Holds one background texture with a speed and two positions; the constructor puts the first at
 * the origin and the second 1000 units to its left.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    class BackgroundLayer
    {
        public Vector2 position_1;
        public Vector2 position_2;
        public Texture2D texture;
        public float speed;

        public BackgroundLayer()
        {
            this.position_1 = new Vector2(0, 0);
            this.position_2 = new Vector2(-1000, 0);
            
        }
    }
}
