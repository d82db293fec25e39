/*
 * A level object that starts disabled and non-collidable and shows its enabled state through
 * DebugColor, white when enabled and blue when not. When CollisionReaction receives an actor of
 * type Player it resets the crystal HUD before the Actor bounce-back, and IsCollidable always
 * answers false. Draw and GetLayerDepth defer to the base versions.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    class CH_SavePanel : CH_Object
    {
        public CH_SavePanel(AnimSet animations, Vector2 position, int width, int height,
            string name, Color color, CH_Type type)
            : base (animations, position, width, height, name, color)
        {
            this.type = type;
            // Dispatches to the override below, so the panel starts with a blue DebugColor.
            Enable(false);
            this.bIsCollidable = false;
            this.bIsSeeThrough = false;
        }

        public override void Draw(SpriteBatch SB, float alpha)
        {
            base.Draw(SB, alpha);
        }

        public override void Enable(bool enabled)
        {
            if (enabled)
            {
                DebugColor = Color.White;
                
            }
            else
            {
                DebugColor = Color.Blue;
            }

            base.Enable(enabled);
        }

        public override bool CollisionReaction(Actor collidingActor)
        {
            //on collision with the player we reset the crystal HUD.
            if (collidingActor.type == CH_Type.Player)
            {

                        GameManager.ResetCrystalHUD();
            }

            return base.CollisionReaction(collidingActor);
        }

        public override bool IsCollidable(Actor toCheck)
        {
            return false; //we should never collide!
        }

        public override void GetLayerDepth()
        {
            base.GetLayerDepth();
        }

    }
}
