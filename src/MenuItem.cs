/*
 * A value type for one menu entry: text, optional image, position and lock flag. Draw renders the
 * text alone with Game1.fontSmall at the stored position, in the caller's color, at layer depth
 * 0.95.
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
    struct MenuItem
    {
        string text;
        Texture2D myImage;
        Vector2 position;
        bool bIsLocked;

        /// <summary>
        /// Struct constructors must assign every field, so this form sets no image and leaves the
        /// item unlocked.
        /// </summary>
        public MenuItem(string text, Vector2 position)
        {
            this.text = text;
            this.position = position;
            myImage = null;
            bIsLocked = false;
        }

        public MenuItem(string text, Texture2D image, Vector2 position, bool locked)
        {
            this.text = text;
            this.position = position;
            this.myImage = image;
            bIsLocked = locked;
        }

        public void Draw(SpriteBatch SBHUD, Color drawColor)
        {
            SBHUD.DrawString(Game1.fontSmall, this.text, this.position, drawColor, 0, Vector2.Zero, 1, SpriteEffects.None, 0.95f);
        }
    }
}
