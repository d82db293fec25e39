/*
 * Defines an invisible, non-blocking trigger that posts its string tag through StringEventManager
 * when a non-bullet actor's collision centre is aligned with its own on either axis.
 */
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Crystal_Hunters
{
    class CH_StringEvent : CH_Object
    {
        /// <summary>
        /// Tag passed to StringEventManager.PostEvent when the trigger fires.
        /// </summary>
        private string StringTag;
        
        public CH_StringEvent(AnimSet animations, Vector2 position, int width, int height, string name, Color color, CH_Type type, string strTag)
            : base(animations, position, width, height, name, color)
        {
            this.type = type;
            StringTag = strTag;
            bIsCollidable = false;
        }

        public override bool CollisionReaction(Actor collidingActor)
        {
            if (collidingActor.type != CH_Type.Bullet)
            {
                // Fires only while not enabled; an enabled trigger ignores contacts.
                if (!bEnabled)
                {
                    // Alignment on either axis is enough, for example an actor whose centre X
                    // equals the trigger's at any height.
                    if (collidingActor.CollisionRect.Center.X == CollisionRect.Center.X
                        || collidingActor.CollisionRect.Center.Y == CollisionRect.Center.Y)
                    {
                        StringEventManager.PostEvent(StringTag);
                    }
                }
            }
            // Always false, so nothing is ever stopped by the trigger.
            return false;
        }

        public override void Draw(SpriteBatch SB, float alpha)
        {
        }
    }
}
